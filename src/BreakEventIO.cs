/*
 * Adds its game object to the shared event manager's break list while enabled, and removes it when
 * disabled or destroyed.
 */
using UnityEngine;
public class BreakEventIO : MonoBehaviour
{
	public virtual void OnEnable()
	{
		GameData.Instance.eventManager.BreakEventInput(base.gameObject);
	}

	public virtual void OnDestroy()
	{
		GameData.Instance.eventManager.BreakEventDelete(base.gameObject);
	}

	public virtual void OnDisable()
	{
		GameData.Instance.eventManager.BreakEventDelete(base.gameObject);
	}
}
