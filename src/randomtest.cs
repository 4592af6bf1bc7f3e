using UnityEngine;


/// <summary>
/// Randomtest.
/// </summary>
public class randomtest : MonoBehaviour 
{
	/// <summary>
	/// The max.
	/// </summary>
	public int max;

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// The integer Range(0, 1001) returns 0–1000, so a max of 1000 or more never warns.
		if(UnityEngine.Random.Range(0, 1001) > max)
		{
			Debug.LogWarning("1001");
		}
	}
}
