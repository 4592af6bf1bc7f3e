/*
 * Moves the object with the arrow keys; each held key adds 0.1 times speed 4, or 0.4 units per
 * frame, along its axis, so opposite keys cancel out.
 */
using UnityEngine;

public class testmove : MonoBehaviour
{
	Vector3 temp_position;
	Vector3 up = new Vector3(0, 0.1f, 0);
	Vector3 down = new Vector3(0, -0.1f, 0);
	Vector3 left = new Vector3(-0.1f, 0, 0);
	Vector3 right = new Vector3(0.1f, 0, 0);
	float speed = 4;

	// Update is called once per frame
	void Update ()
	{
		// Working on a copy lets every held key add its step before the single write-back; holding
		// two perpendicular keys moves 0.4 on both axes.
		temp_position = transform.position;

		if (Input.GetKey (KeyCode.UpArrow)) {
			temp_position += up*speed;
		}
		if (Input.GetKey (KeyCode.DownArrow)) {
			temp_position += down*speed;
		}
		if (Input.GetKey (KeyCode.LeftArrow)) {
			temp_position += left*speed;
		}
		if (Input.GetKey (KeyCode.RightArrow)) {
			temp_position += right*speed;
		}

		transform.position = temp_position;
	}
}
