/*
 * Slides a button group between posFrom and posTo when the arrow is clicked, then swaps the arrow
 * sprite. The direction comes from an exact comparison of the group's x with posFrom.x, so the
 * group must rest exactly at one of the two positions between clicks.
 */
using UnityEngine;

public class TurnButtonToHide : UIBase
{
    #region 自定义变量
    public GameObject arrowTurn;
    public GameObject btnParent;
    public Vector3 posFrom = new Vector3(-570f, 500f);
    public Vector3 posTo = new Vector3(-777f, 500f);
    public float posDura = 0.5f;

    public string leftArrowName = "Area-Left";
    public string rightArrowName = "Area-Right";
    #endregion

    private void Start()
    {
        RegisterEvent();
    }

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(arrowTurn, OnClickArrow);
    }

    #region UI点击事件
    private void OnClickArrow(GameObject go)
    {
        // Any x other than posFrom.x, including a position mid-slide, sends the group back toward
        // posFrom.
        if (btnParent.transform.localPosition.x == posFrom.x)
        {
            UIHelper.SetWidgetTweenPosition(btnParent, posDura, posFrom, posTo, setArrowSprite);
        }
        else
        {
            UIHelper.SetWidgetTweenPosition(btnParent, posDura, posTo, posFrom, setArrowSprite);
        }
    }

    private void setArrowSprite()
    {
        // Back at posFrom the arrow gets rightArrowName; anywhere else it gets leftArrowName.
        if(btnParent.transform.localPosition.x == posFrom.x)
        {
            UIHelper.SetSprite(arrowTurn, rightArrowName);
        }
        else
        {
            UIHelper.SetSprite(arrowTurn, leftArrowName);
        }
    }
    #endregion
}
