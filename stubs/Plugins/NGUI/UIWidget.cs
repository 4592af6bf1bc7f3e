// Stand-in for NGUI (Tasharen) widgets: UIRect anchors, UIWidget, sprites, textures and labels; state only, no drawing.
using System;
using System.Text;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    // A struct, so that a copied widget gets its own anchors.
    [Serializable]
    public struct AnchorPoint
    {
        public Transform target { get; set; }
        public float relative;
        public int absolute;

        public AnchorPoint(float relative) { target = null; this.relative = relative; absolute = 0; }

        // Keeps the edge where it is (localPos in parent's space) by working out the absolute offset.
        public void SetVertical(Transform parent, float localPos)
        {
            if (!Sides(target, parent, out _, out float bottom, out _, out float top)) return;
            float y = bottom + (top - bottom) * relative;
            absolute = (int)Math.Floor(localPos - y + 0.5f);
        }

        public void SetHorizontal(Transform parent, float localPos)
        {
            if (!Sides(target, parent, out float left, out _, out float right, out _)) return;
            float x = left + (right - left) * relative;
            absolute = (int)Math.Floor(localPos - x + 0.5f);
        }
    }

    /// <summary>
    /// In NGUI AnchorPoint is a class, so `var a = widget.leftAnchor; a.target = t;` changes the
    /// widget's own anchor there. With this struct it changes only the copy. Only assignments made
    /// through the field itself, as SetAnchor makes them, reach the widget.
    /// </summary>
    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }

    internal bool isAnchored => leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target;

    // The edges of target (a widget's rectangle, a panel's view, or a point) in the space of relativeTo.
    internal static bool Sides(Transform target, Transform relativeTo, out float left, out float bottom, out float right, out float top)
    {
        left = bottom = right = top = 0f;
        if (target == null) return false;
        Vector3 p = target.position;
        if (relativeTo != null) p = relativeTo.InverseTransformPoint(p);
        left = right = p.x; bottom = top = p.y;
        var w = target.GetComponent<UIWidget>();
        if (w != null)
        {
            Vector2 po = w.pivotOffset;
            left -= po.x * w.width; right = left + w.width;
            bottom -= po.y * w.height; top = bottom + w.height;
            return true;
        }
        var panel = target.GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector2 size = panel.GetViewSize(), off = panel.clipOffset;
            left += off.x - size.x * 0.5f; right = left + size.x;
            bottom += off.y - size.y * 0.5f; top = bottom + size.y;
        }
        return true;
    }

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        Transform t = go != null ? go.transform : null;
        leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
        leftAnchor.relative = 0f; leftAnchor.absolute = left;
        rightAnchor.relative = 1f; rightAnchor.absolute = right;
        bottomAnchor.relative = 0f; bottomAnchor.absolute = bottom;
        topAnchor.relative = 1f; topAnchor.absolute = top;
        ResetAnchors();
        UpdateAnchors();
    }

    // NGUI caches the anchor targets' rectangles here; nothing is cached in the stand-in.
    public void ResetAnchors() { }

    public void UpdateAnchors() { if (isAnchored) OnAnchor(); }

    public void ResetAndUpdateAnchors()
    {
        ResetAnchors();
        UpdateAnchors();
    }

    protected virtual void OnAnchor() { }

    // Anchors follow their targets every frame, as NGUI's default update mode does.
    protected void Update() { UpdateAnchors(); }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    float aspectRatio = 1f;

    public Color color { get => mColor; set => mColor = value; }

    public override float alpha
    {
        get => mColor.a;
        set { Color c = mColor; c.a = value; mColor = c; }
    }

    public int depth { get => mDepth; set => mDepth = value; }

    // Changing the pivot keeps the rectangle in place, moving the transform instead.
    public Pivot pivot
    {
        get => mPivot;
        set
        {
            if (mPivot == value) return;
            Vector2 before = pivotOffset;
            mPivot = value;
            Vector2 after = pivotOffset;
            Transform t = transform;
            Vector3 s = t.localScale, pos = t.localPosition;
            pos.x = (float)Math.Round(pos.x + (after.x - before.x) * mWidth * s.x);
            pos.y = (float)Math.Round(pos.y + (after.y - before.y) * mHeight * s.y);
            t.localPosition = pos;
        }
    }

    // (0,0) = bottom-left pivot, (1,1) = top-right.
    internal Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }

    protected virtual int minWidth => 2;
    protected virtual int minHeight => 2;

    public int width
    {
        get => mWidth;
        set
        {
            mWidth = Math.Max(value, minWidth);
            if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = (int)Math.Round(mWidth / aspectRatio);
            else if (keepAspectRatio == AspectRatioSource.Free) aspectRatio = mWidth / (float)mHeight;
        }
    }

    public int height
    {
        get => mHeight;
        set
        {
            mHeight = Math.Max(value, minHeight);
            if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = (int)Math.Round(mHeight * aspectRatio);
            else if (keepAspectRatio == AspectRatioSource.Free) aspectRatio = mWidth / (float)mHeight;
        }
    }

    public void SetDimensions(int w, int h)
    {
        mWidth = Math.Max(w, minWidth);
        mHeight = Math.Max(h, minHeight);
        if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = (int)Math.Round(mWidth / aspectRatio);
        else if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = (int)Math.Round(mHeight * aspectRatio);
        else aspectRatio = mWidth / (float)mHeight;
    }

    // Nothing is drawn: there is no geometry to rebuild.
    public void MarkAsChanged() { }

    // Rounds the position to whole pixels and resets the scale, as NGUI does.
    public virtual void MakePixelPerfect()
    {
        Transform t = transform;
        Vector3 pos = t.localPosition;
        pos.x = (float)Math.Round(pos.x); pos.y = (float)Math.Round(pos.y);
        t.localPosition = pos;
        Vector3 s = t.localScale;
        t.localScale = new Vector3(Math.Sign(s.x), Math.Sign(s.y), 1f);
    }

    // Moves and resizes the rectangle so its anchored edges sit on their targets.
    protected override void OnAnchor()
    {
        Transform parent = transform.parent;
        Vector2 po = pivotOffset;
        Vector3 pos = transform.localPosition;
        float lt = pos.x - po.x * mWidth, rt = lt + mWidth;
        float bt = pos.y - po.y * mHeight, tp = bt + mHeight;
        bool l = Edge(leftAnchor, parent, false, ref lt), r = Edge(rightAnchor, parent, false, ref rt);
        bool b = Edge(bottomAnchor, parent, true, ref bt), t = Edge(topAnchor, parent, true, ref tp);
        if (l && !r) rt = lt + mWidth; else if (r && !l) lt = rt - mWidth;
        if (b && !t) tp = bt + mHeight; else if (t && !b) bt = tp - mHeight;
        int w = Math.Max((int)Math.Round(rt - lt), minWidth), h = Math.Max((int)Math.Round(tp - bt), minHeight);
        pos.x = (float)Math.Round(lt + po.x * w);
        pos.y = (float)Math.Round(bt + po.y * h);
        if (transform.localPosition != pos) transform.localPosition = pos;
        if (w != mWidth || h != mHeight) SetDimensions(w, h);
    }

    static bool Edge(AnchorPoint a, Transform parent, bool vertical, ref float value)
    {
        if (!Sides(a.target, parent, out float left, out float bottom, out float right, out float top)) return false;
        value = vertical ? bottom + (top - bottom) * a.relative + a.absolute : left + (right - left) * a.relative + a.absolute;
        return true;
    }
}

public abstract class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [SerializeField] protected float mFillAmount = 1f;
    [SerializeField] protected Flip mFlip = Flip.Nothing;

    public float fillAmount { get => mFillAmount; set => mFillAmount = Math.Clamp(value, 0f, 1f); }
    public Flip flip { get => mFlip; set => mFlip = value; }
}

// An atlas asset; sprites are looked up by name only, so no sprite data is kept.
public class UIAtlas : MonoBehaviour { }

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas { get; set; }
    [SerializeField] string mSpriteName;
    public string spriteName { get => mSpriteName; set => mSpriteName = value; }
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D { get; set; }

    // Takes the sprite's own size, as NGUI does.
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        Sprite sp = sprite2D;
        if (sp == null) return;
        Rect r = sp.rect;
        int w = (int)Math.Round(r.width), h = (int)Math.Round(r.height);
        if (w > 0 && h > 0) SetDimensions(w, h);
    }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture { get; set; }
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
    public Rect uvRect { get => mRect; set => mRect = value; }
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] int mSpacingY;

    public Font trueTypeFont { get; set; }
    public Color effectColor = Color.black;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f, 1f);

    public string text
    {
        get => mText;
        set
        {
            mText = value ?? "";
            Fit();
        }
    }

    public int fontSize { get => mFontSize; set { mFontSize = Math.Max(0, value); Fit(); } }
    public Overflow overflowMethod { get => mOverflow; set { mOverflow = value; Fit(); } }
    public int spacingY { get => mSpacingY; set { mSpacingY = value; Fit(); } }

    // Text is not laid out by glyphs; nothing to refresh.
    public void UpdateNGUIText() { }

    // Resizing overflow modes size the label from the text, counting half the font size for
    // narrow (Latin) characters and the full size for wide ones; [..] colour codes take no room.
    void Fit()
    {
        // Only ResizeFreely and ResizeHeight change anything here. With ShrinkContent and
        // ClampContent the rectangle stays as set and the text is never scaled down, whereas NGUI
        // shrinks the printed text to fit under ShrinkContent.
        if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
        string[] lines = StripCodes(mText).Split('\n');
        float widest = 0f;
        foreach (var line in lines)
        {
            float w = 0f;
            foreach (char c in line) w += c < 0x2E80 || (c >= 0xFF61 && c <= 0xFFDC) ? mFontSize * 0.5f : mFontSize;
            widest = Math.Max(widest, w);
        }
        int h = Math.Max(lines.Length * (mFontSize + mSpacingY) - mSpacingY, minHeight);
        if (mOverflow == Overflow.ResizeFreely) SetDimensions(Math.Max((int)Math.Ceiling(widest), minWidth), h);
        else height = h;
    }

    static string StripCodes(string s)
    {
        if (s.IndexOf('[') < 0) return s;
        var sb = new StringBuilder(s.Length);
        for (int i = 0; i < s.Length; ++i)
        {
            if (s[i] == '[')
            {
                int end = s.IndexOf(']', i);
                // Any bracketed run with at most eight characters between the brackets is removed,
                // whether or not it is a code. For example, [ff0000] (end - i = 7) and [hi] both
                // go, while [longer text] (end - i = 12) stays. NGUI removes only the codes it
                // recognises, and only when encoding is on.
                if (end > i && end - i <= 9) { i = end; continue; }
            }
            sb.Append(s[i]);
        }
        return sb.ToString();
    }
}
