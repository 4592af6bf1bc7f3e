using UnityEngine;

/// <summary>
/// Tracks whether a character button is held down; EventListener keeps the target while one is.
/// </summary>
public class Button_ObjectStore : MonoBehaviour
{
    private bool pressed;

    void OnEnable()
    {
        if (!GameData.Instance.Buttons_store.Contains(this))
        {
            GameData.Instance.Buttons_store.Add(this);
        }
    }

    void OnDisable()
    {
        pressed = false;
        GameData.Instance.Buttons_store.Remove(this);
    }

    void OnPress(bool isPressed)
    {
        pressed = isPressed;
    }

    public bool Get_pressbutton()
    {
        return pressed;
    }
}
