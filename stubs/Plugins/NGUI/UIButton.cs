// Stand-in for NGUI (Tasharen) buttons and value controls: UIButton(Color), UIToggle, UIToggledObjects, UIProgressBar/UISlider, UIInput, UIPopupList.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    GameObject mTweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    [SerializeField] Color disabledColor = Color.gray;

    protected State mState = State.Normal;
    Color mDefaultColor = Color.white;
    bool mInitDone;

    // The object whose widget is coloured; the button's own by default.
    public GameObject tweenTarget { get => mTweenTarget ? mTweenTarget : gameObject; set { mTweenTarget = value; mInitDone = false; } }

    // The widget's colour in the Normal state; setting it repaints the current state.
    public Color defaultColor
    {
        get { Init(); return mDefaultColor; }
        set
        {
            Init();
            mDefaultColor = value;
            UpdateColor(true);
        }
    }

    protected UIWidget targetWidget => tweenTarget.GetComponent<UIWidget>();

    protected virtual void Start() { Init(); }

    void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        UIWidget w = targetWidget;
        if (w != null) mDefaultColor = w.color;
        OnInit();
    }

    protected virtual void OnInit() { }

    public virtual void SetState(State state, bool instant)
    {
        Init();
        if (mState == state) return;
        mState = state;
        UpdateColor(instant);
    }

    // Colours the target for the current state (at once: there are no colour tweens here).
    public void UpdateColor(bool instant)
    {
        Init();
        UIWidget w = targetWidget;
        if (w == null) return;
        w.color = mState == State.Hover ? hover : mState == State.Pressed ? pressed : mState == State.Disabled ? disabledColor : mDefaultColor;
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] string mNormalSprite;
    [SerializeField] string hoverSprite, pressedSprite, disabledSprite;
    Sprite mNormalSprite2D;

    // Sprite of the target's UISprite in the Normal state.
    public string normalSprite
    {
        get => mNormalSprite;
        set
        {
            mNormalSprite = value;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    // Keeps sprite as the target UI2DSprite's Normal-state sprite.
    public void SpriteUpdate(Sprite sprite)
    {
        mNormalSprite2D = sprite;
        if (mState == State.Normal) SetSprite(sprite);
    }

    // Off when the component or its collider is off; setting it toggles the collider (or the component).
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value; else enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    protected override void OnInit()
    {
        var sp = targetWidget as UISprite;
        if (sp != null && string.IsNullOrEmpty(mNormalSprite)) mNormalSprite = sp.spriteName;
        var sp2 = targetWidget as UI2DSprite;
        if (sp2 != null && mNormalSprite2D == null) mNormalSprite2D = sp2.sprite2D;
    }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        string name = state == State.Hover ? hoverSprite : state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : null;
        SetSprite(string.IsNullOrEmpty(name) ? mNormalSprite : name);
        SetSprite(mNormalSprite2D);
    }

    void SetSprite(string name)
    {
        var sp = targetWidget as UISprite;
        if (sp != null && !string.IsNullOrEmpty(name)) sp.spriteName = name;
    }

    void SetSprite(Sprite sprite)
    {
        var sp = targetWidget as UI2DSprite;
        if (sp != null && sprite != null) sp.sprite2D = sprite;
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
    }

    // Runs onClick with current set to this button, unless another button's click is running.
    protected virtual void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            try { EventDelegate.Execute(onClick); }
            finally { current = null; }
        }
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    public bool startsActive;

    bool mIsActive = true;
    bool mStarted;

    // Before Start this is startsActive; a change after Start runs onChange.
    public bool value
    {
        get => mStarted ? mIsActive : startsActive;
        set => Set(value);
    }

    protected void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    void Set(bool state)
    {
        if (!mStarted) { mIsActive = state; startsActive = state; return; }
        if (mIsActive == state) return;
        mIsActive = state;
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = null; }
    }
}

// Shows the listed objects while the UIToggle on the same object is on.
public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();

    protected void Awake()
    {
        var toggle = GetComponent<UIToggle>();
        if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
    }

    void Toggle()
    {
        if (!enabled || UIToggle.current == null) return;
        bool val = UIToggle.current.value;
        foreach (var go in activate) if (go != null) go.SetActive(val);
    }
}

public class UIProgressBar : MonoBehaviour
{
    public delegate void OnDragFinished();

    public static UIProgressBar current;

    public OnDragFinished onDragFinished;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] float mValue = 1f;
    float mAlpha = 1f;

    // The alpha of the bar's widgets.
    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value; foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) w.alpha = value; }
    }

    // 0..1; a change runs onChange.
    public float value
    {
        get => mValue;
        set
        {
            float v = Math.Clamp(value, 0f, 1f);
            if (mValue == v) return;
            mValue = v;
            Changed();
        }
    }

    protected void Start() { Changed(); }

    void Changed()
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = null; }
    }
}

public class UISlider : UIProgressBar
{
    // The thumb let go after a drag (NGUI's OnPressForeground/Background): the drag is over.
    void OnPress(bool isPressed) { if (!isPressed && onDragFinished != null) onDragFinished(); }
}

public class UIInput : MonoBehaviour
{
    [SerializeField] string mValue = "";
    public string value { get => mValue; set => mValue = value ?? ""; }
}

public class UIPopupList : MonoBehaviour
{
    [SerializeField] string mSelectedItem;
    public string value { get => mSelectedItem; set => mSelectedItem = value; }
}
