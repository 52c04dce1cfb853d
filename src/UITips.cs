/*
 * Holds inspector references for a prompt's labels, item icon and two buttons; the empty Start and
 * Update add no behaviour.
 */
using UnityEngine;

/// <summary>
/// 物品不足提示页面脚本
/// </summary>
public class UITips : UIBase {
    public UILabel m_TitleName;
    public UILabel m_ItemName;
    public UILabel m_ItemCount;
    public UILabel m_Des;
    public UISprite m_ItemICON;
    public UISprite m_ItemBkg;
    public UIButton m_CancelBtn;
    public UIButton m_GoBtn;


	void Start () {

	}
	
	void Update () {
	
	}

}
