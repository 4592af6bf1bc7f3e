/*
 * Enumerates three quality levels, LOW, MIDDLE and HIGH, valued 0 to 2.
 */
using UnityEngine;

public enum GRAPHIC_QUALITY
{
	LOW,
	MIDDLE,
	HIGH
}
