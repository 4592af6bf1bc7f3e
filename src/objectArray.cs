/*
 * Holds an inspector-assigned array of game objects for other code to read.
 */
using UnityEngine;

public class ObjectArray : MonoBehaviour
{
		public GameObject[] obejctArray;
}
