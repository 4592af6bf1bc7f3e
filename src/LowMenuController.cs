/*
 * Shows or hides the assigned callObject through its two public methods.
 */
using UnityEngine;

public class LowMenuController : MonoBehaviour
{
	public GameObject callObject;	

	public void LowMenuActive()
	{
		callObject.SetActive(true);
	}

	public void LowMenuInactive()
	{
		callObject.SetActive(false);
	}
}
