/*
 * Tracks two lists of game objects that register through EventIO and BreakEventIO components. It
 * answers whether any event objects are still pending, and whether the break objects match the
 * live enemy count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class EventManager
{
	public List<GameObject> eventList;

	public List<GameObject> breakEventList;

	public EventManager()
	{
		this.eventList = new List<GameObject>();
		this.breakEventList = new List<GameObject>();
	}

	public bool EventStatusChecker()
	{
		// True when no event objects are registered, including right after construction or
		// RemoveEventList.
		return this.eventList.Count <= 0;
	}

	public bool BreakEventChecker(int liveEnemyCount)
	{
		// Example: three break objects and three live enemies gives true; an empty break list
		// gives false even when liveEnemyCount is zero.
		return this.breakEventList.Count > 0 && this.breakEventList.Count == liveEnemyCount;
	}

	public void EventObjectInput(GameObject input_object)
	{
		this.eventList.Add(input_object);
	}

	public void BreakEventInput(GameObject input_object)
	{
		this.breakEventList.Add(input_object);
	}

	public void EventObjectDelete(GameObject delete_object)
	{
		// OnDisable and OnDestroy both call this, so the second call finds nothing and does
		// nothing.
		if (this.eventList.Contains(delete_object))
		{
			this.eventList.Remove(delete_object);
		}
	}

	public void BreakEventDelete(GameObject delete_object)
	{
		if (this.breakEventList.Contains(delete_object))
		{
			this.breakEventList.Remove(delete_object);
		}
	}

	/// <summary>
	/// Clears both lists without touching the objects; they are added back when their components
	/// are enabled again.
	/// </summary>
	public void RemoveEventList()
	{
		this.eventList.Clear();
		this.breakEventList.Clear();
	}
}
