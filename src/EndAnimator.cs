/*
 * Switches off the Animator on this GameObject when Excute is called.
 */
using UnityEngine;

public class EndAnimator : MonoBehaviour 
{
	public void Excute()
    {
        GetComponent<Animator>().enabled = false;
    }
}
