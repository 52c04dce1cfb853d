// Stand-in for NGUI's layout pieces: UIPanel, UIGrid, UIDraggablePanel, UIDragPanelContents, UIRoot, UIAnchor, TypewriterEffect.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public int depth;
    // Clip area: center x, center y, width, height.
    public Vector4 clipRange;

    public void Refresh() { }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    // Cells per row (Horizontal) or per column (Vertical); 0 is one unbroken line.
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;
    public bool hideInactive = true;
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    /// <summary>Lays the children out from the grid's origin: to the right and downward, a new line after maxPerLine.</summary>
    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) children.Add(t);
        }
        if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

        int x = 0, y = 0;
        foreach (Transform t in children)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

public class UIDraggablePanel : MonoBehaviour
{
    // How much a drag moves the content on each axis.
    public Vector3 scale = new Vector3(1f, 0f, 0f);

    bool mHasStart;
    Vector3 mStartPos;

    void Awake() { KeepStart(); }

    void KeepStart()
    {
        if (mHasStart) return;
        mHasStart = true;
        mStartPos = transform.localPosition;
    }

    /// <summary>Scrolls back to where the content started; the clip area moves against the panel as in a drag.</summary>
    public void ResetPosition()
    {
        KeepStart();
        Vector3 moved = mStartPos - transform.localPosition;
        transform.localPosition = mStartPos;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipRange = new Vector4(panel.clipRange.x - moved.x, panel.clipRange.y - moved.y, panel.clipRange.z, panel.clipRange.w);
    }
}

// Lets drags on a list item scroll its draggable panel.
public class UIDragPanelContents : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;
}

public class UIRoot : MonoBehaviour
{
    // Whether the screen has the 16:9 shape the screens were laid out for.
    public static bool is_16_9 { get { return Mathf.Abs((float)Screen.width / Screen.height - 16f / 9f) < 0.01f; } }
}

public class UIAnchor : MonoBehaviour
{
    public Camera uiCamera;
}

/// <summary>Types the label's text out at charsPerSecond (a colour tag at once), then calls OnWriterFinished and removes itself.</summary>
public class TypewriterEffect : MonoBehaviour
{
    public delegate void CallBack(GameObject obj);

    public int charsPerSecond = 40;
    public CallBack OnWriterFinished;

    UILabel mLabel;
    string mText;
    int mShown;
    float mBudget;

    void Update()
    {
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();
            mText = mLabel.text ?? "";
        }
        mBudget += charsPerSecond * RealTime.deltaTime;
        while (mBudget >= 1f && mShown < mText.Length)
        {
            int end = mText[mShown] == '[' ? mText.IndexOf(']', mShown) : -1;
            mShown = end > mShown && end - mShown <= 7 ? end + 1 : mShown + 1;
            mBudget -= 1f;
        }
        mLabel.text = mText.Substring(0, mShown);
        if (mShown < mText.Length) return;
        Destroy(this);
        if (OnWriterFinished != null) OnWriterFinished(gameObject);
    }
}
