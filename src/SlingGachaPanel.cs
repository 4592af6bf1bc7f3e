/*
 * Turns a press, drag and release on this button into a left or right swipe, or into a click when
 * the horizontal drag is short.
 */
using UnityEngine;

public class SlingGachaPanel : UIButton
{
    /// <summary>
    /// 左へスワイプされたときのイベントハンドラ.
    /// </summary>
    public SlingGachaPanel.EventDelegate goLeft;

    /// <summary>
    /// 右へスワイプされたときのイベントハンドラ.
    /// </summary>
    public SlingGachaPanel.EventDelegate goRight;

    /// <summary>
    /// スワイプ中かどうか.
    /// </summary>
    private bool isPress;

    private Vector2 deltaPosition;

    protected override void OnPress(bool isDown)
    {
        if (isDown)
        {
            this.deltaPosition = Vector2.zero;
            this.isPress = true;
        }
        else
        {
            // A release acts only if some drag was summed by OnDrag since the press. Example:
            // drags of 25 and 20 sum to 45 and call goRight, while a sum of exactly 40 or -40
            // falls back to OnClick.
            if (this.deltaPosition != Vector2.zero && this.isPress && !isDown)
            {
                this.isPress = false;
                this.DetermineSling();
            }
            this.deltaPosition = Vector2.zero;
        }
    }

    protected override void OnClick()
    {
        base.OnClick();
    }

    private void DetermineSling()
    {
        if (this.deltaPosition.x > 40)
        {
            goRight();
        }
        else if (this.deltaPosition.x < -40)
        {
            goLeft();
        }
        else
        {
            OnClick();
        }
    }

    private void OnDrag(Vector2 delta)
    {
        this.deltaPosition += delta;
    }

    public delegate void EventDelegate();
}
