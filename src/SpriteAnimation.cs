/*
 * Advances sprites by Time.deltaTime, so the pace follows the time scale, and restarts from frame
 * 0 whenever the object is enabled.
 */
using UnityEngine;

/// <summary>
/// Plays frames on this object's SpriteRenderer, one every frameTime seconds; DelegateMethod runs
/// on each frame change with index already set.
/// </summary>
public class SpriteAnimation : MonoBehaviour
{
    public delegate void FrameDelegate();

    public Sprite[] frames;
    public float frameTime = 0.08f;
    public bool loop = true;
    public int index;
    public FrameDelegate DelegateMethod;

    private float elapsed;

    void OnEnable()
    {
        index = 0;
        elapsed = 0f;
        ShowFrame();
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < frameTime)
        {
            return;
        }
        // Reset to zero rather than reduced by frameTime, so leftover time is dropped and at most
        // one frame advances per Update.
        elapsed = 0f;
        // With no frames the index still counts through 0 to 2, so DelegateMethod keeps firing as
        // if there were three frames.
        int count = frames != null && frames.Length > 0 ? frames.Length : 3;
        // Without loop the last frame holds, and DelegateMethod is not called again.
        if (index + 1 >= count && !loop)
        {
            return;
        }
        index = (index + 1) % count;
        ShowFrame();
    }

    private void ShowFrame()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        // An index beyond frames leaves the current sprite in place but still calls the delegate.
        if (spriteRenderer != null && frames != null && index < frames.Length)
        {
            spriteRenderer.sprite = frames[index];
        }
        if (DelegateMethod != null)
        {
            DelegateMethod();
        }
    }
}
