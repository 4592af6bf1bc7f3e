using UnityEngine;

/// <summary>
/// A battle character button: a tap runs onClick (a normal attack), an upward swipe fires the
/// bound character's skill through the ButtonListener once its skill turn has counted down to 0.
/// </summary>
public class SlingButton : UIButton
{
    /// <summary>
    /// The character of this slot, bound by CharacterCreate.
    /// </summary>
    public Player_Character player;

    /// <summary>
    /// Upward drag (in UI units) from which a release counts as a swipe.
    /// </summary>
    public float slingDistance = 40f;

    private bool isPress;
    private Vector2 deltaPosition;

    protected override void OnPress(bool isDown)
    {
        base.OnPress(isDown);

        if (isDown)
        {
            deltaPosition = Vector2.zero;
            isPress = true;
            return;
        }

        // A release without any drag is a plain tap: the click comes on its own.
        if (isPress && deltaPosition != Vector2.zero)
        {
            if (deltaPosition.y > slingDistance)
            {
                Sling();
            }
            else
            {
                OnClick();
            }
        }
        isPress = false;
        deltaPosition = Vector2.zero;
    }

    private void OnDrag(Vector2 delta)
    {
        if (isPress)
        {
            deltaPosition += delta;
        }
    }

    /// <summary>
    /// Fires the skill when the button is usable and the character's skill is ready.
    /// </summary>
    public void Sling()
    {
        if (!isEnabled || player == null || player.currentSkillTurn > 0) return;

        ButtonListener listener = FindObjectOfType<ButtonListener>() as ButtonListener;
        if (listener != null)
        {
            listener.button_click(gameObject.name, true);
        }
    }
}
