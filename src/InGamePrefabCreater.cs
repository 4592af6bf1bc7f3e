/*
 * On Awake, loads the in-game bar prefab, places it under parentsObject at a height that depends
 * on device type, and hands its InGameBarManager to GameData.
 */
using UnityEngine;
public class InGamePrefabCreater : MonoBehaviour
{
	public GameObject parentsObject;

	private void Awake()
	{
		GameObject gameObject = NGUITools.AddChild(base.gameObject, ObjectLoader.Load("Prefabs/UI/InGameBar", false) as GameObject);
		// The position is set after reparenting, so it is relative to parentsObject.
		gameObject.transform.parent = this.parentsObject.transform;
		if (DeviceSettings.IsTablet)
		{
			gameObject.transform.localPosition = Vector3.up * 450f;
		}
		else
		{
			gameObject.transform.localPosition = Vector3.up * 287f;
		}
		GameData.Instance.ingamebarmng = gameObject.GetComponent<InGameBarManager>();
	}
}
