/*
 * Changes when a UIButton reacts. On release, it fires OnClick itself if the last raycast hit this
 * collider and the drag since the press is nonzero but shorter than 50 units. OnClick always plays
 * the OK sound, but passes the click on to UIButton only while SceneManager.buttonEnable is true,
 * and then clears that shared flag. Later clicks on any ExtButton then do nothing until
 * buttonEnable is set true again.
 */
using UnityEngine;

/// <summary>
/// ボタンの連打防止
/// </summary>
public class ExtButton : UIButton
{
    Vector2 pos;
    bool isPress;

    protected override void OnPress(bool isDown)
    {
        base.OnPress(isDown);

        if (isDown == false)
        {
            // A release with no recorded drag, where pos is zero, does not call OnClick here.
            if ((UICamera.lastHit.collider == gameObject.collider) &&
                (pos != Vector2.zero) && (Vector2.Distance(pos, Vector2.zero) < 50f))
            {
                OnClick();
            }
            pos = Vector2.zero;
            isPress = false;
        }
        else
        {
            isPress = true;
        }
    }

    protected override void OnClick()
    {
        SoundManager.Instance.OKSoundPlay();
        if (SceneManager.Instance.buttonEnable)
        {
            SceneManager.Instance.buttonEnable = false;
            base.OnClick();
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (isPress)
        {
            // Drag deltas add up only between a press and its release; the release resets them to
            // zero.
            pos += delta;
        }
    }
}
