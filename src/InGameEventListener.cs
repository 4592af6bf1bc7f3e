/*
 * Declares an empty component with no fields or methods of its own.
 */
using UnityEngine;
using Shield;

public class InGameEventListener : MonoBehaviour
{
}
