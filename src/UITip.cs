/*
 * Shows a message box with a title, up to two content lines and up to two buttons. Start registers
 * press handlers on both buttons. ShowMessageBoxInfo fills the texts and hides any button or
 * second line whose text is null. OnClickBtn runs on release and picks showLeft or showRight by
 * the button's name, so callers must assign both callbacks before a release.
 */
using UnityEngine;
using System;

public class UITip : UIBase {

    public UILabel uiTitleLabel;
    public UILabel[] uiContentLabel;
    public UILabel uiLeftLabel;
    public UILabel uiRightLabel;

    public GameObject m_LeftBtn;
    public GameObject m_RightBtn;

    [HideInInspector]
    public Callback showLeft;
    [HideInInspector]
    public Callback showRight;

    /// <summary>
    /// The default right-button position, used when ShowMessageBoxInfo gets Vector3.zero.
    /// </summary>
    public UnityEngine.Vector3 twoBtns = new UnityEngine.Vector3(160.0f, -175.0f, 0.0f);

    public GameObject buyDetailRoot;
    public UILabel uiDiamonds;
    public UILabel uiTargetCount;
    public UISprite uiTargetSprite;

    void Start()
    {
        RegisterEvent();
    }

    protected override void RegisterEvent()
    {
        UIEventListener.Get(m_LeftBtn).onPress = OnClickBtn;
        UIEventListener.Get(m_RightBtn).onPress = OnClickBtn;
    }

    public void ShowMessageBoxInfo(string left, string right, string title, string firstcont, string secondcont, Vector3 rightPos)
    {

        if (rightPos == Vector3.zero)
        {
            rightPos = twoBtns;
        }

        if (left == null)
        {
            UIHelper.SetVisible(m_LeftBtn, false);
        }
        else
        {
            UIHelper.SetVisible(m_LeftBtn, true);
            UIHelper.SetLabelText(uiLeftLabel, left);
        }
        if (right == null)
        {
            UIHelper.SetVisible(m_RightBtn, false);
        }
        else
        {
            UIHelper.SetVisible(m_RightBtn, true);
            // After the default above, rightPos is zero only if twoBtns itself was set to zero in
            // the inspector; then (85, -84) is used.
            if (rightPos != Vector3.zero)
            {
                m_RightBtn.transform.localPosition = rightPos;
            }
            else
            {
                m_RightBtn.transform.localPosition = new Vector3(85.0f, -84.0f, 0.0f);
            }
            UIHelper.SetLabelText(uiRightLabel, right);
        }

        if (title != null)
        {
            UIHelper.SetLabelText(uiTitleLabel, title);
        }
        else
        {
            // A null title clears the label instead of keeping the old text.
            UIHelper.SetLabelText(uiTitleLabel, string.Empty);
        }

        // uiContentLabel needs at least two entries, because index 1 is used below.
        UIHelper.SetLabelText(uiContentLabel[0], firstcont);

        if (secondcont == null)
        {
            UIHelper.SetVisible(uiContentLabel[1], false);

        }
        else
        {
            UIHelper.SetVisible(uiContentLabel[1], true);
            UIHelper.SetLabelText(uiContentLabel[1], secondcont);
        }

    }

    private void OnClickBtn(GameObject btn, bool bState)
    {
        // onPress reports true on press and false on release; the action runs on release only, for
        // objects named exactly leftBtn or rightBtn.
        if (bState == false)
        {
            if (btn.name.Equals("leftBtn"))
            {
                showLeft();
            }
            else if (btn.name.Equals("rightBtn"))
            {
                showRight();
            }
        }
    }

}
