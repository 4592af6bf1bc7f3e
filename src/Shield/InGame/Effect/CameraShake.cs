/*
 * Shakes the main camera up and down for sixteen frames after ShakeCamera, each step moving toward
 * a rest height of 0, or 4.5 for skills, so the camera swings around that height. When the shake
 * ends the fields reset, and the camera snaps to the origin unless a CameraZoom is on the main
 * camera object.
 */
using UnityEngine;

namespace Shield.InGame.Effect
{
public class CameraShake : MonoBehaviour 
{
	bool shake = false;
	int time = 0;
	private float range = 1.0f;
	private float power = 2.0f;
	private CameraZoom camera_effect;
	private float currentPosition;
	private float resultValue;

	
	public void ShakeCamera(bool skill)
	{
		shake = true;

		if(skill)
			currentPosition = 4.5f;
		else
			currentPosition = 0.0f;
	}
	
	void LateUpdate()
	{
		resultValue = range;

		if(shake)
		{	
			// Above the rest height the step is downward, otherwise upward; e.g. rest 0 and y 0
			// gives a first half step of +1, then y 1 steps -2 to -1, then +2, and so on.
			if(Camera.main.transform.localPosition.y > currentPosition)
				resultValue = range * -1;

			if(time == 0)
				Camera.main.transform.localPosition += new Vector3(0, resultValue * power * 0.5f, 0);
			else
				Camera.main.transform.localPosition += new Vector3(0, resultValue * power, 0);
			
			time++;
		}

		// After nine shaking frames the step halves to 1 unit (range 0.5 times power 2), so the
		// last seven frames swing less.
		if(time > 8) 
		{
			range = 0.5f;
		}

		if(time > 15) 
		{
			shake = false;
			time = 0;
			range = 1.0f;

			if(GameData.Instance.MainCamera_Object.GetComponent<CameraZoom>()== null)	
				ResetCamera();
		}
	}
	
	public void ResetCamera()
	{
		Camera.main.transform.localPosition = Vector3.zero;
	}

}
}
