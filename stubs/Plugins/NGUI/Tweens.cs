// Stand-in for NGUI (Tasharen) tweens: UITweener and the position, scale, alpha, colour, rotation and width tweens, run by frames.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;

    public Style style = Style.Once;
    public float duration = 1f;
    [SerializeField] float delay;
    [SerializeField] bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    // NGUI's editor-set finish message (a prefab's "fields"): eventReceiver.SendMessage(callWhenFinished). Not filled with a fresh object.
    [NonSerialized] public GameObject eventReceiver;
    public string callWhenFinished;

    bool mStarted;
    float mWait;
    float mAmountPerDelta = 1000f;
    float mDuration;
    float mFactor;

    // Factor change per second, negative when playing in reverse.
    float amountPerDelta
    {
        get
        {
            if (duration == 0f) return 1000f;
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Math.Abs(1f / duration) * (mAmountPerDelta < 0f ? -1f : 1f);
            }
            return mAmountPerDelta;
        }
    }

    // 0 = from, 1 = to.
    public float tweenFactor { get => mFactor; set => mFactor = Math.Clamp(value, 0f, 1f); }

    protected void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        if (!mStarted) { mStarted = true; mWait = delay; }
        if (mWait > 0f) { mWait -= delta; if (mWait > 0f) return; }

        mFactor += duration == 0f ? (mAmountPerDelta < 0f ? -1f : 1f) : amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= (float)Math.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - (float)Math.Floor(mFactor)); mAmountPerDelta = -mAmountPerDelta; }
            else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= (float)Math.Floor(mFactor); mAmountPerDelta = -mAmountPerDelta; }
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Math.Clamp(mFactor, 0f, 1f);
            Sample(mFactor, true);
            enabled = false;
            if (current != this)
            {
                UITweener before = current;
                current = this;
                // Callbacks may add new ones; those kept are added back afterwards (NGUI's order).
                var list = onFinished;
                onFinished = new List<EventDelegate>();
                try { EventDelegate.Execute(list); }
                finally
                {
                    foreach (var ed in list) if (ed != null && !ed.oneShot) EventDelegate.Add(onFinished, ed, ed.oneShot);
                    current = before;
                }
                if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            }
        }
        else Sample(mFactor, false);
    }

    protected void OnDisable() { mStarted = false; }

    public void SetOnFinished(EventDelegate del) { EventDelegate.Set(onFinished, del); }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    void Play(bool forward)
    {
        mAmountPerDelta = Math.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        if (!enabled) { enabled = true; mStarted = false; }
        Update();
    }

    // Back to the start of the current direction, applied at once.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// <summary>
    /// The factor is passed on unshaped, so every tween here is linear, while NGUI's UITweener
    /// first applies its easing method and animation curve.
    /// </summary>
    void Sample(float factor, bool isFinished) { OnUpdate(Math.Clamp(factor, 0f, 1f), isFinished); }

    protected abstract void OnUpdate(float factor, bool isFinished);

    // Finds or adds a T on go and starts it from the beginning.
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        // NGUI's Begin clears onFinished, the finish receiver and message, and sets the delay to
        // zero, while this keeps all of those from any earlier use of the component.
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mAmountPerDelta = Math.Abs(comp.amountPerDelta);
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }

    // With no duration the end value is applied at once.
    protected void EndIfInstant()
    {
        if (duration > 0f) return;
        Sample(1f, true);
        enabled = false;
    }

    protected static float Lerp(float a, float b, float f) => a + (b - a) * f;
    protected static Vector3 Lerp(Vector3 a, Vector3 b, float f) => a * (1f - f) + b * f;
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    Vector3 value { get => transform.localPosition; set => transform.localPosition = value; }

    protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        comp.EndIfInstant();
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    Vector3 value { get => transform.localScale; set => transform.localScale = value; }

    protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        comp.EndIfInstant();
        return comp;
    }
}

// Fades the UIRect (widget or panel) on its object, or else its SpriteRenderer.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    /// <summary>
    /// With neither component on the object this reads 1 and ignores writes, while NGUI's
    /// TweenAlpha also tries the renderer's material and a UIRect on a child.
    /// </summary>
    float value
    {
        get
        {
            var rect = GetComponent<UIRect>();
            if (rect != null) return rect.alpha;
            var sr = GetComponent<SpriteRenderer>();
            return sr != null ? sr.color.a : 1f;
        }
        set
        {
            var rect = GetComponent<UIRect>();
            if (rect != null) { rect.alpha = value; return; }
            var sr = GetComponent<SpriteRenderer>();
            if (sr != null) { Color c = sr.color; c.a = value; sr.color = c; }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        comp.EndIfInstant();
        return comp;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    /// <summary>
    /// Only a UIWidget or SpriteRenderer on this object is coloured, while NGUI's TweenColor also
    /// drives a renderer's material or a Light.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished)
    {
        Color c = new Color(Lerp(from.r, to.r, factor), Lerp(from.g, to.g, factor), Lerp(from.b, to.b, factor), Lerp(from.a, to.a, factor));
        var w = GetComponent<UIWidget>();
        if (w != null) { w.color = c; return; }
        var sr = GetComponent<SpriteRenderer>();
        if (sr != null) sr.color = c;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        Vector3 e = Lerp(from, to, factor);
        transform.localRotation = Quaternion.Euler(e.x, e.y, e.z);
    }
}

public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        var w = GetComponent<UIWidget>();
        if (w != null) w.width = (int)Math.Round(from * (1f - factor) + to * factor);
    }

    public static TweenWidth Begin(UIWidget widget, float duration, int width)
    {
        var comp = Begin<TweenWidth>(widget.gameObject, duration);
        comp.from = widget.width;
        comp.to = width;
        comp.EndIfInstant();
        return comp;
    }
}
