/*
 * Shows a message label that fades out through a TweenAlpha and then removes itself. ShowErrorInfo
 * places the label, restarts the fade, enables the error camera and sets the text. When the tween
 * finishes, the handler registered in Awake hides the label, disables the camera and asks
 * UIManager to destroy the "UIErrorInfo" UI.
 */
using UnityEngine;

public class UIErrorInfo : MonoBehaviour
{
    static public Vector3 defaultPos = new Vector3(0, 165, 0);
    /// <summary>
    /// This is public and static, so any code can change where the one-argument ShowErrorInfo puts
    /// the label; it starts equal to defaultPos.
    /// </summary>
    static public Vector3 manualCtrl = new Vector3(0, 165, 0);

    public UILabel errorInfoLabel;
    public TweenAlpha labelTweenAlpha;
    public Camera cameraError;

    void Awake()
    {
        if (null != labelTweenAlpha)
        {
            EventDelegate.Add(labelTweenAlpha.onFinished, OnLabelTweenAlphaFinish);
        }
    }

    void OnLabelTweenAlphaFinish()
    {
        UIHelper.SetVisible(errorInfoLabel, false);
        if (null != cameraError)
        {
            if (cameraError.enabled)
                cameraError.enabled = false;
        }

        UIManager.DestroyUI("UIErrorInfo");
    }

    void SetErrorInfo(string strInfo)
    {
        if (null != labelTweenAlpha)
        {
            // Factor 0 puts the fade back at its start, so a message shown while an earlier one is
            // fading starts over.
            labelTweenAlpha.Factor = 0;
        }
        if (null != cameraError)
        {
            if (!cameraError.enabled)
                cameraError.enabled = true;
        }
        UIHelper.SetEnabled(labelTweenAlpha, true);
        UIHelper.SetVisible(errorInfoLabel, true);
        UIHelper.SetLabelText(errorInfoLabel, strInfo);
    }

    void SetInfoPosition(Vector3 pos)
    {
        if (null != errorInfoLabel)
        {
            errorInfoLabel.transform.localPosition = pos;
        }
    }

    public void ShowErrorInfo(string strInfo)
    {
        SetInfoPosition(manualCtrl);
        SetErrorInfo(strInfo);
    }

    public void ShowErrorInfo(string strInfo, Vector3 offset)
    {
        // offset is used as the label's local position itself, not added to another position.
        SetInfoPosition(offset);
        SetErrorInfo(strInfo);
    }
}
