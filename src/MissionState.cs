/*
 * Enumerates two mission kinds, Story valued 0 and Event valued 1.
 */
using UnityEngine;

public enum MissionState{

	Story,
	Event

}
