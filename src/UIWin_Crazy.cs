/*
 * Fills a result screen. Start shows the passed wave count from CrazyBattle.m_CrazyBattle in a
 * translated text and lays out the items in PlayerInfo_Crazy.addItemList. ContinuePlay loads the
 * GameFunction scene, steering it to the crazy battle selection when the last mode was
 * CrazyBattle. Music volume is set back to 1 whenever the window is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
/// <summary>
/// 疯狂按钮界面
/// </summary>
public class UIWin_Crazy : UIBase
{
    [Serializable]
    public class C_DropItem
    {
        public UISprite m_Item;
        public UILabel m_ItemName;
        public UILabel m_ItemNumber;
    }
    public UILabel m_PassString; //通关文本
    public GameObject m_DropItemRoot; //掉落物根节点
    public List<C_DropItem> m_DropItem = new List<C_DropItem>(); //掉落物列表
	void Start () 
    {
        ShowItems();
        //通关波
        UIHelper.SetLabelText(m_PassString, string.Format(LanguageParser.TranslateLanguageID("id#667"), CrazyBattle.m_CrazyBattle.m_PassWave));
    }
    void OnDisable()
    {
        SoundManager.SetVolumeMusic(1);
    }
    void Update()
    {
	
	}
    /// <summary>
    /// 显示掉落物
    /// </summary>
    private void ShowItems()
    {
        if (PlayerInfo_Crazy.addItemList != null)
        {
            // The root moves left as more items show: x is 215, 145, 75 and 0 for one to four
            // items, and any other count leaves it where it is.
            switch (PlayerInfo_Crazy.addItemList.Count)
            {
                case 1:
                    m_DropItemRoot.transform.localPosition = new Vector3(215, -36.3f, 0);
                    break;
                case 2:
                    m_DropItemRoot.transform.localPosition = new Vector3(145, -36.3f, 0);
                    break;
                case 3:
                    m_DropItemRoot.transform.localPosition = new Vector3(75, -36.3f, 0);
                    break;
                case 4:
                    m_DropItemRoot.transform.localPosition = new Vector3(0, -36.3f, 0);
                    break;
            }
            // Item i fills slot i of m_DropItem, so the list needs at least as many slots as there
            // are items; an item with no template leaves its slot unchanged.
            for (int i = 0; i < PlayerInfo_Crazy.addItemList.Count;++i )
            {
                //获取物品ID
                ItemTemplate iT;
                
                Item.GetItemTemplate(PlayerInfo_Crazy.addItemList[i].id,out iT);
                if (iT != null)
                {
                    UIHelper.SetVisible<UISprite>(m_DropItem[i].m_Item, true);
                    UIHelper.SetSprite(m_DropItem[i].m_Item, iT.icon, null, false);
                    UIHelper.SetLabelText(m_DropItem[i].m_ItemName, LanguageParser.TranslateLanguageID(iT.name));
                    UIHelper.SetLabelText(m_DropItem[i].m_ItemNumber, PlayerInfo_Crazy.addItemList[i].number.ToString());
                }
            }
        }
    }
    /// <summary>
    /// 继续播放
    /// </summary>
    public void ContinuePlay()
    {
        if (GameMode.LastGameMode == eGameMode.CrazyBattle)
        {
            UIFunctionRoot.mTurnUI = TurnUI.UiCrazyBattleSelect;
        }
        UIHelper.LoadLevel("GameFunction", 2);
        GameMode.IsBulletPlayingEffect = false;
    }
}
