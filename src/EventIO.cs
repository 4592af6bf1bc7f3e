/*
 * Keeps its game object in the event manager's event list while enabled; disabling and destroying
 * both remove it, and the manager ignores a second removal.
 */
using UnityEngine;
public class EventIO : MonoBehaviour
{
	public virtual void OnEnable()
	{
		GameData.Instance.eventManager.EventObjectInput(base.gameObject);
	}

	public virtual void OnDestroy()
	{
		GameData.Instance.eventManager.EventObjectDelete(base.gameObject);
	}

	public virtual void OnDisable()
	{
		GameData.Instance.eventManager.EventObjectDelete(base.gameObject);
	}
}
