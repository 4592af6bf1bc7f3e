/*
 * Switches on stages of a lightning effect; each numbered method activates one of the start, idle
 * or end objects and deactivates nothing.
 */
using UnityEngine;

namespace Shield.InGame.Effect{
public class Lightning : MonoBehaviour {
	public GameObject startObject;
	public GameObject idleObject;
	public GameObject endObject;

	/// <param name="AnimationObject">Animation object.</param>
	public void AnimationStart(GameObject AnimationObject) {
		AnimationObject.SetActive(true);
	}

	public void firstAnimation() {
		AnimationStart(startObject);
	}

	public void secondAnimation() {
		AnimationStart(idleObject);
    }

	public void thirdAnimation() {
		AnimationStart(endObject);
	}
}
}
