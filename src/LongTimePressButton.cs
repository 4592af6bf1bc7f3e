using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Button that fires LongTimePress after the press is held longer than delayTime, and onClick for a
/// normal tap.
/// </summary>
public class LongTimePressButton : UIButton
{
	public List<EventDelegate> LongTimePress = new List<EventDelegate>();			// 일정시간 입력 이상일때 동작(긴터치)
	private Vector2 pos;															// 입력 위치 저장(터치 했을 떄의 위치와 떼었을 때의 위치가 다르면 클릭으로 간주)
	public float delayTime;															// 긴터치로 판단될 시간(초)
	private bool isPress;															// 누르고 있을 때 체크
	private bool isLongPressed;
	private float pressTime = 0;													// 계산을 위한 시간 값

	void Awake()
	{
		isPress = false;
		pressTime = 0f;
		pos = Vector2.zero;
	}

	protected override void OnPress(bool press)
	{
		base.OnPress(press);

		if (press)																	// 눌렀을 때
		{
			isPress = true;
			isLongPressed = false;
			pressTime = 0;															// 누르고 있는 시간을 0으로 초기화
		}
		else																		// 뗏을 때
		{
			isPress = false;
			pressTime = 0;
			pos = Vector2.zero;
		}
	}

	protected override void OnClick()
	{
		// pos is only ever reset to zero in this class, so the distance test always passes. The
		// click goes through only when the last hit collider is this one, no long press fired
		// during this hold, and the global buttonEnable flag is set; that flag is then cleared,
		// which blocks further clicks.
		if( UICamera.lastHit.collider == gameObject.collider 
		   && Vector2.Distance(pos, Vector2.zero) < 50
		   && !isLongPressed
		   && SceneManager.Instance.buttonEnable)
		{
			SceneManager.Instance.buttonEnable = false;
			isPress = false;
			pressTime = 0;
			Excute(onClick);

		}

		pos = Vector2.zero;
	}

	void Update()
	{
		if(isPress)
		{
			// Unscaled time lets the long press still fire while timeScale is zero or slowed.
			pressTime += Time.unscaledDeltaTime;
			if(pressTime > delayTime)
			{
				// isPress is cleared before the callbacks run, so one hold fires only once.
				isPress = false;
				pressTime = 0;
				pos = Vector2.zero;
				isLongPressed = true;
				Excute(LongTimePress);
			}
		}
	}
	
	void Excute(List<EventDelegate> delegateValue)									// onClick = Callback를 생성할 수 없어서 만든 EventDelegate Callback 생성 하는 함수
	{
		// Sets current the same way UIButton does, so callbacks can read the sender. A call is
		// skipped when another button's callbacks are already running.
		if(current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(delegateValue);
			current = null;
		}
	}

	/// <summary>
	/// Dragging cancels the long press, but the click path is not affected.
	/// </summary>
	void OnDrag(Vector2 delta)														// 스크롤이 되었으므로 긴 터치 값 초기화
	{
		isPress = false;
	}
}
