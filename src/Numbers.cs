/*
 * Hands its assigned number textures to GameData.Instance.Numbers when it wakes.
 */
using UnityEngine;
using Shield;

public class Numbers : MonoBehaviour
{
	public Texture2D[] numbers;

	void Awake()
	{
		GameData.Instance.Numbers = numbers;
	}
}
