using UnityEngine;

public class GameButtons {
	/// <summary>
	/// 주어진 버튼의 상태 및 버튼 색상을 제어한다.
	/// </summary>
	/// <param name="button">버튼.</param>
	/// <param name="enabled">활성/비활성 여부.</param>
	/// <param name="textColor">버튼 텍스트 색상.</param>
	/// <param name="immediate">즉시 변경 여부.</param>
	public static void SetButtonTouchable(ExtButton button, bool enabled, Color textColor, bool immediate = true)
	{
		// Forwards the button's GameObject; all state handling is in the GameObject overload.
		SetButtonTouchable(button.gameObject, enabled, textColor, immediate);
	}
		
	/// <summary>
	/// 주어진 버튼의 상태 및 버튼 색상을 제어한다.
	/// </summary>
	/// <param name="button">버튼.</param>
	/// <param name="enabled">활성/비활성 여부.</param>
	/// <param name="textColor">버튼 텍스트 색상.</param> 
	/// <param name="immediate">즉시 변경 여부.</param>
	public static void SetButtonTouchable(GameObject button, bool enabled, Color textColor, bool immediate = true)
	{
		UIButtonColor.State state = (enabled) ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;

		// 버튼 활성/비활성
		button.GetComponent<BoxCollider>().enabled = enabled;
		// Both BoxCollider and UIButton must be present, or this throws. With the collider off,
		// touches no longer reach a disabled button.
		button.GetComponent<UIButton>().SetState(state, immediate);

		// GetComponentInChildren skips inactive objects, so the fallback still colours an inactive
		// direct child named Label.
		if(button.GetComponentInChildren<UILabel>() != null)
		{
			// 버튼 색상 변경
			button.GetComponentInChildren<UILabel>().color = textColor;
		}
		else
		{
			// 버튼의 자식 리스트에 Label 이름으로 존재하는지 확인한다.
			Transform labelTransform = button.transform.FindChild("Label");
			GameObject labelObj = (labelTransform != null) ? labelTransform.gameObject : null;
		
			if(labelObj != null)
			{
				// Label이 있으면 컴포넌트 UILabel 객체도 있는지 확인한다.
				if(labelObj.GetComponent<UILabel>() != null)
				{
					// 해당 컴포넌트 라벨의 색상을 변경한다.
					labelObj.GetComponent<UILabel>().color = textColor;
				}
			}
		}
	}
}
