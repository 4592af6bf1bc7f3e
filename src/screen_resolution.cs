using UnityEngine;

/// <summary>
/// Screen_resolution.
/// </summary>
[ExecuteInEditMode]
public class screen_resolution : MonoBehaviour {

	/// <summary>
	/// The height_value.
	/// </summary>
	public float height_value;

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
		// Logs a 16:9 width:height for the given height. 720 gives 1280:720. ExecuteInEditMode
		// makes this log in the editor too.
		float tem = height_value / 9;
		Debug.Log(""+(tem*16) + ":" + (tem*9));
	}
}
