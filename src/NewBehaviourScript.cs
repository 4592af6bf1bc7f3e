/*
 * Logs a random integer, 1 or 2, every frame.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
        Debug.Log(Random.Range(1, 3));
	}
}
