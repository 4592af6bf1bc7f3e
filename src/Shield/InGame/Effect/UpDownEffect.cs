/*
 * Drives its lightning effects through their stages. Start activates the start objects, waits,
 * then activates the idle objects. LightningEnd hides the idle objects and activates the end ones.
 */
using UnityEngine;
using System.Collections;

namespace Shield.InGame.Effect{
public class UpDownEffect : MonoBehaviour
    {
	public Lightning[] lightning;

    void Start () {
		StartCoroutine(LightningStart ());
    }

	public void FirstAnimation()
	{
			foreach(var lightningeffect in lightning){
				lightningeffect.firstAnimation();
			}
	}

	public void SecondAnimation()
	{
			foreach(var lightningeffect in lightning){
				lightningeffect.secondAnimation();
			}
	}

	public void ThirdAnimation()
	{
			foreach(var lightningeffect in lightning){
				lightningeffect.thirdAnimation();
			}
	}

	IEnumerator LightningStart()
	{
		FirstAnimation();
		while(true)
		{
			// Only the first entry is watched; the check turns true once that start object has
			// been destroyed.
			if(lightning[0].startObject == null)
                break;
			yield return null;
		}
		SecondAnimation();
	}

	public void LightningEnd()
	{
		foreach(var light in lightning) {
			light.idleObject.SetActive(false);
		}
		ThirdAnimation ();
	}
}

public class SpriteEffectDestroyer : EventIO
{
	public GameObject destroyObject;

	public void effect_Destroy()
	{
		if(destroyObject != null)
		{
			Destroy(destroyObject);
		}
	}
}
}
