/*
 * Slides a card panel out and back with a TweenPosition, one direction per call to
 * PlayTweenPosition, tracked by the moved flag. Outside scenes whose name contains "Tutorial",
 * sliding out pushes PlayForward as the back-button handler and sliding back pops it. The back key
 * therefore re-calls the toggle with the stored callObject.
 */
using UnityEngine;
using Shield;

public class CardMove : MonoBehaviour
{
	public TweenPosition tweenPosition;
	public GameObject callObject;	
	
	private Vector3 originalLocalPosition;
	private bool moved;
	
	void Awake()
	{
		moved = false;
		originalLocalPosition = this.transform.localPosition;
	}

	private void OnEnable()
	{
		if (moved)
		{
			if (!SceneManager.Instance.CurrentSceneName.Contains("Tutorial"))
				BackButtonManager.Instance.PushPopup(this.gameObject, PlayForward);
		}
	}

	public void PlayTweenPosition(GameObject callObject)
	{
		if (tweenPosition == null)
			return;
		
		if (moved)
		{ 
			moved = false;
			// The passed object must carry a LowMenuController, which is deactivated on the way
			// back.
			callObject.GetComponent<LowMenuController>().LowMenuInactive();
			tweenPosition.PlayReverse();

			SoundManager.Instance.SoundEffectPlay("sound/SE_0004");

			if (!SceneManager.Instance.CurrentSceneName.Contains("Tutorial"))
				BackButtonManager.Instance.PopPopup();
        }
		else
		{ 
			moved = true;
			this.callObject = callObject;
			tweenPosition.PlayForward();

			SoundManager.Instance.SoundEffectPlay("sound/SE_0004");

        	if (!SceneManager.Instance.CurrentSceneName.Contains("Tutorial"))
				BackButtonManager.Instance.PushPopup(this.gameObject, PlayForward);
        }
	}

	public void nullProcess()
	{
	}

	public void PlayForward()
	{
		PlayTweenPosition(callObject);
	}
}
