/*
 * Scrolls a notice label across a panel in a loop, starting with the lobby floating notice from
 * the configuration. Empty text disables the TweenPosition. Otherwise SetNoticeDetail sets the
 * label text and tweens it from half the panel's view width right of the panel's center to a full
 * view width plus the label's width left of it.
 */
using UnityEngine;

public class NoticeScrollManager : MonoBehaviour {

	public UIPanel panel;

	UILabel label;
	TweenPosition tp;

	string noticeText;
	float duration;
	void Awake()
	{
		SetNotice(Configuration.Instance.CommonConfig.mainLobbyFloatingNotice);
	}

	public void SetNotice(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			if (tp == null)
				tp = GetComponent<TweenPosition> ();
			if (tp != null)
				tp.enabled = false;
		}
		else
		{
			noticeText = text;
			SetNoticeDetail();
		}
	}
	public void SetNotice(string text,float duration)
	{
		noticeText = text;
		this.duration = duration;
		SetNoticeDetail();
	}
	void SetNoticeDetail()
	{
		label = GetComponent<UILabel> ();
		tp = GetComponent<TweenPosition> ();
		if (label != null && tp != null)
		{
			label.text = noticeText;

			float labelwidth = label.width;

			// 시작 : panel 오른쪽 밖 에서,  endx 만큼, 끝:  panel 왼쪽 밖 endw 만큼 까지
			float startx = panel.transform.position.x + panel.GetViewSize().x / 2;
			float endx = panel.transform.position.x - panel.GetViewSize().x - labelwidth;

			tp.style = UITweener.Style.Loop;
			tp.from = new Vector3(startx, panel.transform.position.y, panel.transform.position.z);
			tp.to = new Vector3(endx, panel.transform.position.y, panel.transform.position.z);
			// A zero duration means none was set, so the speed follows the width: a 600-wide label
			// takes 3 seconds per pass.
			if (duration == 0)
			{
				tp.duration = labelwidth / 200f;
			}
			else
			{
				tp.duration = duration;
			}
		}
	}
}
