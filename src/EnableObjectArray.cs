using UnityEngine;

public class EnableObjectArray : MonoBehaviour {
	/// <summary>
	/// 주어진 오브젝트를 Active 시킨다. (파라미터로 비활성 여부도 넣을 수 있다.)
	/// </summary>
	/// <param name="enableObject">Enable object.</param>
	/// <param name="disableObject">Disable object.</param>
	public void EnableObjectActive(GameObject enableObject, GameObject disableObject = null)
	{
		// Enabled before the optional disable, so passing the same object for both leaves it
		// inactive. A null enableObject throws.
		enableObject.SetActive (true);
		
		if(disableObject != null) 
		{
			disableObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// 주어진 오브젝트 목록을 Active 시킨다.
	/// </summary>
	/// <param name="enableObjects">Enable objects.</param>
	public void EnableArrayObjectActive(GameObject[] enableObjects)
	{
		// A null array or null element throws.
		foreach(GameObject enableObj in enableObjects) 
		{
			enableObj.SetActive (true);
		}
	}

	/// <summary>
	/// 주어진 객체에서 충돌 감지 처리를 하지 않게 비활성화 시킨다.
	/// </summary>
	/// <param name="collider">Collider.</param>
	public void DisableCollider(Collider collider)
	{
		collider.enabled = false;
	}
}
