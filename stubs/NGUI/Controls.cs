// Stand-in for NGUI's input side: UICamera (event sending), UIEventListener, UIButton, UIImageButton, UIToggle, UISlider, UIInput.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public GameObject current;
        public GameObject pressed;
        // True while the touch presses a UI object, so the game leaves it to the UI.
        public bool capturedByUI;
    }

    public static MouseOrTouch currentTouch;
    public static int currentTouchID = -1;
    public static GameObject selectedObject;

    static Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();

    public static MouseOrTouch GetTouch(int id)
    {
        MouseOrTouch touch;
        if (!mTouches.TryGetValue(id, out touch)) mTouches[id] = touch = new MouseOrTouch();
        return touch;
    }

    /// <summary>Sends an event to the object's components, as the mouse (touch -1) on that object. A disabled button is not hit.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null) return;
        UIButton button = go.GetComponent<UIButton>();
        UIImageButton imageButton = go.GetComponent<UIImageButton>();
        if ((button != null && !button.hittable) || (imageButton != null && !imageButton.hittable)) return;
        currentTouchID = -1;
        currentTouch = GetTouch(-1);
        currentTouch.current = go;
        if (funcName == "OnPress")
        {
            bool down = (bool)obj;
            currentTouch.pressed = down ? go : null;
            currentTouch.capturedByUI = down;
            if (down && selectedObject != go)
            {
                if (selectedObject != null) selectedObject.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
                selectedObject = go;
                go.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
            }
        }
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        currentTouch = null;
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    // Whether the button plays NGUI's default click sound.
    public bool enableDefaultAudio = true;
    [SerializeField] bool mEnabled = true;

    public bool isEnabled { get { return enabled && mEnabled; } set { mEnabled = value; } }
    // A button switched off by isEnabled takes no touches (NGUI turns its collider off).
    internal bool hittable { get { return mEnabled; } }

    void OnClick()
    {
        if (!isEnabled) return;
        UIButton prev = current;
        current = this;
        EventDelegate.Execute(onClick);
        current = prev;
    }
}

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string pressedSprite;
    public string disabledSprite;
    [SerializeField] bool mEnabled = true;

    public bool isEnabled
    {
        get { return enabled && mEnabled; }
        set { mEnabled = value; SetSprite(value ? normalSprite : disabledSprite); }
    }
    internal bool hittable { get { return mEnabled; } }

    void OnPress(bool pressed) { if (isEnabled) SetSprite(pressed ? pressedSprite : normalSprite); }

    void SetSprite(string sprite) { if (target != null && !string.IsNullOrEmpty(sprite)) target.spriteName = sprite; }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    public static List<UIToggle> list = new List<UIToggle>();

    // Toggles of the same non-zero group switch each other off.
    public int group;
    public UIWidget activeSprite;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive = true;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }

    void Start()
    {
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    void OnClick() { if (enabled) value = !value; }

    void Set(bool state)
    {
        if (!mStarted) { startsActive = state; return; }
        if (mIsActive == state) return;
        if (group != 0 && state)
            foreach (UIToggle other in list.ToArray())
                if (other != this && other.group == group) other.Set(false);
        mIsActive = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        UIToggle prev = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = prev;
    }
}

public class UISlider : MonoBehaviour
{
    public static UISlider current;

    public UIWidget foregroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue = 1f;

    /// <summary>0..1; a filled foreground sprite shows it as its fill amount.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            UISprite sprite = foregroundWidget as UISprite;
            if (sprite != null && sprite.type == UISprite.Type.Filled) sprite.fillAmount = v;
            UISlider prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }
}

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public UILabel label;
    public int characterLimit;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    // Run when the input gains and loses the focus.
    public List<EventDelegate> onSelect = new List<EventDelegate>();
    public List<EventDelegate> onUnSelect = new List<EventDelegate>();
    [SerializeField] string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            if (value != null && characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (value == mValue) return;
            mValue = value;
            if (label != null) label.text = value;
            Run(onChange);
        }
    }

    void OnSelect(bool selected) { Run(selected ? onSelect : onUnSelect); }

    void Run(List<EventDelegate> list)
    {
        UIInput prev = current;
        current = this;
        EventDelegate.Execute(list);
        current = prev;
    }
}
