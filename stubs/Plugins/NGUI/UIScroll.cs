// Stand-in for NGUI (Tasharen) panels, scroll views, grids and SpringPanel: offsets and layout kept, nothing drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPanel : UIRect
{
    // View used when the panel does not clip (the game's 1280x720 layout).
    static readonly Vector2 screenSize = new Vector2(1280f, 720f);

    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    [SerializeField] Vector2 mClipOffset;
    [SerializeField] Vector2 mClipSize;   // zero: no clipping

    public override float alpha { get => mAlpha; set => mAlpha = Math.Clamp(value, 0f, 1f); }
    public int depth { get => mDepth; set => mDepth = value; }
    public Vector2 clipOffset { get => mClipOffset; set => mClipOffset = value; }

    public Vector2 GetViewSize() => mClipSize.x > 0f && mClipSize.y > 0f ? mClipSize : screenSize;
}

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public OnDragNotification onDragFinished;
    public OnDragNotification onMomentumMove;
    public OnDragNotification onStoppedMoving;

    [SerializeField] bool horizontal;          // moves vertically unless set
    [SerializeField] float scrollWheelFactor = 0.25f;

    Vector3 mMomentum;
    float mScroll;
    bool mMoving;

    public UIPanel panel => GetComponent<UIPanel>();

    // There is no touch input, so no drag is ever in progress.
    public bool isDragging => false;

    // Moves the content so that its top (or left) edge lines up with the panel's view.
    public void ResetPosition()
    {
        mMomentum = Vector3.zero; mScroll = 0f; mMoving = false;
        var sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
        UIPanel p = panel;
        if (p == null) return;
        bool any = false;
        float left = float.MaxValue, top = float.MinValue;
        foreach (var w in GetComponentsInChildren<UIWidget>())
        {
            if (!UIRect.Sides(w.transform, transform, out float l, out _, out _, out float t)) continue;
            any = true; left = Math.Min(left, l); top = Math.Max(top, t);
        }
        if (!any) return;
        Vector2 size = p.GetViewSize(), off = p.clipOffset;
        MoveRelative(horizontal ? new Vector3(off.x - size.x * 0.5f - left, 0f, 0f) : new Vector3(0f, off.y + size.y * 0.5f - top, 0f));
    }

    // The mouse wheel's scroll: builds momentum that moves the content over the next frames.
    public void Scroll(float delta)
    {
        if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f) return;
        var sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
        if (Math.Sign(mScroll) != Math.Sign(delta)) mScroll *= 0.5f;
        mScroll += delta * scrollWheelFactor;
        mMoving = true;
    }

    // Moves the content; the panel's clip offset moves the other way so the view stays put.
    internal void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            co.x -= relative.x; co.y -= relative.y;
            p.clipOffset = co;
        }
    }

    protected void LateUpdate()
    {
        if (!mMoving) return;
        float delta = RealTime.deltaTime;
        if (mMomentum.magnitude > 0.0001f || mScroll != 0f)
        {
            mMomentum -= horizontal ? new Vector3(mScroll * 0.05f, 0f, 0f) : new Vector3(0f, mScroll * 0.05f, 0f);
            mScroll *= 1f - NGUIMath.SpringLerp(20f, delta);
            if (Math.Abs(mScroll) < 0.0001f) mScroll = 0f;
            MoveRelative(NGUIMath.SpringDampen(ref mMomentum, 9f, delta));
            onMomentumMove?.Invoke();
        }
        else
        {
            mMomentum = Vector3.zero;
            var sp = GetComponent<SpringPanel>();
            if (sp != null && sp.enabled) return;
            mMoving = false;
            onStoppedMoving?.Invoke();
        }
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView { get; set; }

    protected void Start()
    {
        if (scrollView == null) scrollView = GetComponentInParent<UIScrollView>();
    }
}

public class UIGrid : MonoBehaviour
{
    enum Arrangement { Horizontal, Vertical }

    [SerializeField] Arrangement arrangement = Arrangement.Horizontal;
    [SerializeField] int maxPerLine;
    [SerializeField] bool sorted;   // by name, like NGUI's Alphabetic sorting
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive;

    bool mReposition;

    // Lays the grid out on its next Update.
    public bool repositionNow
    {
        set
        {
            if (!value) return;
            mReposition = true;
            enabled = true;
        }
    }

    protected void Start()
    {
        Reposition();
        enabled = false;
    }

    protected void Update()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    // Children in layout order: active ones only when hideInactive; by name when sorted.
    public List<Transform> GetChildList()
    {
        Transform t = transform;
        var list = new List<Transform>();
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform c = t.GetChild(i);
            if (!hideInactive || (c && c.gameObject.activeSelf)) list.Add(c);
        }
        if (sorted) list = list.OrderBy(c => c.name, StringComparer.Ordinal).ToList();
        return list;
    }

    // Puts each child in its cell: along a row (or column) of maxPerLine, then the next one.
    public void Reposition()
    {
        mReposition = false;
        int x = 0, y = 0;
        foreach (Transform t in GetChildList())
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}

// Springs a panel's content to target, moving the clip offset the other way.
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    protected void Update()
    {
        float delta = RealTime.deltaTime;
        Transform t = transform;
        Vector3 before = t.localPosition;
        Vector3 after = before + (target - before) * NGUIMath.SpringLerp(strength, delta);
        bool done = false;
        Vector3 d = after - target;
        if (d.x * d.x + d.y * d.y + d.z * d.z < 0.01f) { after = target; enabled = false; done = true; }
        t.localPosition = after;
        UIPanel p = GetComponent<UIPanel>();
        if (p != null)
        {
            Vector3 off = after - before;
            Vector2 cr = p.clipOffset;
            cr.x -= off.x; cr.y -= off.y;
            p.clipOffset = cr;
        }
        if (done) onFinished?.Invoke();
    }
}

static class NGUIMath
{
    // Share of the way covered in deltaTime by a spring of the given strength (NGUI's millisecond steps).
    internal static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = (int)Math.Round(deltaTime * 1000f);
        return 1f - (float)Math.Pow(1.0 - Math.Min(1.0, 0.001 * strength), ms);
    }

    // Slows velocity down and returns the distance covered meanwhile.
    internal static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        double factor = 1.0 - strength * 0.001;
        int ms = (int)Math.Round(deltaTime * 1000f);
        float total = (float)Math.Pow(factor, ms);
        Vector3 covered = velocity * (float)((total - 1.0) / Math.Log(factor));
        velocity = velocity * total;
        return covered * 0.06f;
    }
}
