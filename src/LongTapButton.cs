/*
 * An NGUI button that executes notify once a press has been held longer than delayTime seconds.
 * Releasing early resets the count, and after firing the button waits for a new press.
 */
using UnityEngine;

public class LongTapButton : UIButton
{
	public float delayTime = 0f;
	public EventDelegate notify;
	private bool isPress = false;
	private float pressTime = 0f; 

	protected override void OnPress(bool press)
	{
		base.OnPress (press);

		if ( press )
		{
			isPress = true;
			pressTime = 0f;
		}
		else
		{
			isPress = false;
			pressTime = 0f;
		}
	}

	void Update()
	{
		if (isPress)
		{
			pressTime += Time.deltaTime;
			if (pressTime > delayTime)
			{
				isPress = false;
				pressTime = 0f;

				Excute();
			}
		}
	}

	void Excute()
	{
		notify.Execute();
	}
}
