/*
 * Shows a tooltip label over a background. Each time the object is enabled, the label text is set
 * from strLanguageID. With FadeOut, both widgets get an alpha tween over showTime, and its finish
 * calls OnFadeOutFinished and hides the tooltip. With Alwaysshow, the tooltip stays until
 * SetTooltipvisible hides it.
 */
using UnityEngine;

//向玩家提供各种指示的提示框
public class UITooltips : MonoBehaviour
{
	// 提示框显示类型：<0:show_always:保持常显>，<1:fade_out:渐隐显示>
    public  enum ShowType{
        Alwaysshow = 0,
        FadeOut = 1,
    }
    public ShowType showType = ShowType.Alwaysshow;
    public GameObject background;
    public GameObject tooltipLabel;

    //语言ID
    public string strLanguageID;

    //"渐隐"时间 in seconds
    public float showTime = 2.0f;
    public Callback OnFadeOutFinished;
	void OnEnable()
	{
		// The text is set again on every enable, so any text from SetTooltipText is replaced the
		// next time the tooltip is shown.
		UIHelper.SetLabelText(tooltipLabel, strLanguageID);
		if (showType.Equals(ShowType.FadeOut))
		{

            // Both tweens use the same finish handler.
            UIHelper.SetWidgetTweenAlpha(background, showTime, 1.0f, 0.2f, OnTweenAlphaFinished);
            UIHelper.SetWidgetTweenAlpha(tooltipLabel, showTime, 1.0f, 0.2f, OnTweenAlphaFinished);
		}
	}

	void OnTweenAlphaFinished()
	{
		if (OnFadeOutFinished != null)
				OnFadeOutFinished();
        // Hiding the object means the next SetTooltipvisible(true) runs OnEnable and starts the
        // fade again.
        UIHelper.SetVisible(gameObject, false);

	}

	//设置提示框显示
	public void SetTooltipvisible(bool bVisible)
	{
		UIHelper.SetVisible(gameObject, bVisible);		
	}
	//设置提示框的文本
	public void SetTooltipText(string strText)
	{
        UIHelper.SetLabelText(tooltipLabel, strText);
    }

}
