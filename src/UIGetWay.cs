/*
 * Shows where a material can be obtained. ShowMaterialWay fills the item panel (icon, frame, name,
 * owned count) and then puts up to three drop levels into the way slots. ShowWay draws each slot
 * with its lock state, stars and click handler. Clicking an unlocked slot opens UISelect for that
 * level, or UICrazyModeEnter for the crazy slot. It passes ReturnCallback as the new UI's return
 * action and then calls JumpCallback. The static m_Caller decides, when it equals "Armor", whether
 * the crazy slot can replace the first level.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine;
public class UIGetWay : UIBase
{
    [System.Serializable]
    public class C_MaterialInfo
    {
       public GameObject m_MaterialRoot;
       public UISprite m_MaterialICON;
       public UISprite m_MaterialBkg;
       public UILabel m_MaterialName;
       public UILabel m_MaterialSmallTitle;
    }
    [System.Serializable]
    public class C_MaterialWay
    {
       public GameObject m_MaterialWayRoot;
       public GameObject m_LevelStarsRoot;
       public UISprite m_MaterialWayBkg;
       public UILabel m_MaterialWayButtonLabel;
       public UILabel m_MaterialWayLevelName;
       public UISprite m_LevelLocked;
       /// <summary>
       /// Needs at least three sprites, because ShowWay indexes 0 to 2.
       /// </summary>
       public List<UISprite> m_LevelStars;
       [HideInInspector]
       public int m_LevelsID;
       public UIButton PathfindingBtn;
    }
    [System.Serializable]
    public class C_TheWay
    {
       public GameObject m_TheWayRoot;
       public List<C_MaterialWay> m_MaterialWay;
    }


    public C_MaterialInfo m_MaterialInfo;

    public UILabel m_haveNum_label;

    public C_TheWay m_TheWay;

    /// <summary>
    /// Static, so the value is shared by all instances and persists between them; ShowMaterialWay
    /// compares it with "Armor".
    /// </summary>
    [NonSerialized]
    public static string m_Caller = string.Empty;

    public ReturnCallback ReturnCallback;

    public ReturnCallback JumpCallback;

    int item_template_id;
    int need_count;
    int single_price;

    int NeedItemID;
    int NeedItemNum;

    /// <summary>
    /// Inspector position of the material frame, captured in Awake before ShowMaterialWay moves the
    /// frame to the origin.
    /// </summary>
    private Vector3 oriMaterialPos = Vector3.zero;

    /// <summary>
    /// Shared click handler for all level slots. It matches the clicked object by PathfindingBtn
    /// name, so those names must be distinct across slots or the first match wins.
    /// </summary>
    private void IntoTheLevel(GameObject m_Button)
    {
        for (int a = 0; a < m_TheWay.m_MaterialWay.Count; a++)
        {
            if (m_Button.name.Equals(m_TheWay.m_MaterialWay[a].PathfindingBtn.name))
            {
                UIFunctionRoot.mTurnUI = TurnUI.uiEquipRebuilds;
                PlayerInfo.ShowUISelect_ByDifficultyAreaLevel(m_TheWay.m_MaterialWay[a].m_LevelsID);
                GameObject mUISelect=UIHelper.ShowUIAndDestroyPre("UISelect");
                mUISelect.GetComponent<UIBase>().setReturn(ReturnCallback);
                // JumpCallback and ReturnCallback must be assigned before any slot is clicked.
                JumpCallback();
                break;
            }
        }
    }


    /// <summary>
    /// Same hand-off as IntoTheLevel, but it opens UICrazyModeEnter and leaves
    /// UIFunctionRoot.mTurnUI unchanged.
    /// </summary>
    private void IntoCrazyBattle(GameObject go)
    {
        GameObject mUICrazyModeEnter=UIHelper.ShowUIAndDestroyPre("UICrazyModeEnter");
        mUICrazyModeEnter.GetComponent<UIBase>().setReturn(ReturnCallback);
        JumpCallback();
    }

    void Awake()
    {
        oriMaterialPos = m_MaterialInfo.m_MaterialBkg.transform.localPosition; 
    }
    void Start()
    {
        RegisterEvent();
    }

    /// <summary>
    /// No listeners are added here; slot buttons get their handlers in ShowWay.
    /// </summary>
    protected override void RegisterEvent()
    {

    }

    private static void returnCallback()
    {
        UIManager.SetUIVisible("UIEquipRebuilds", true);
    }

    public void ShowMaterialWay(ItemTemplate m_ItemTemplate, int _need_count)
    {
        NeedItemID = m_ItemTemplate.id;
        NeedItemNum = _need_count;
        m_MaterialInfo.m_MaterialICON.atlas = m_ItemTemplate.LoadAtlas();
        UIHelper.SetLabelText(m_MaterialInfo.m_MaterialSmallTitle, LanguageParser.TranslateLanguageID("07200026"));
        UIHelper.SetLabelText(m_MaterialInfo.m_MaterialName, m_ItemTemplate.name);
        UIHelper.SetSprite(m_MaterialInfo.m_MaterialICON, m_ItemTemplate.icon);
        UIHelper.SetSprite(m_MaterialInfo.m_MaterialBkg, m_ItemTemplate.coloricon);
        item_template_id = m_ItemTemplate.id;
        need_count = _need_count;
        single_price = m_ItemTemplate.quick_buy_cost;
        // The owned count is shown in white whatever _need_count is.
        int num = PlayerInfo.GetItemCount(m_ItemTemplate.id);
        UIHelper.SetLabelText(m_haveNum_label, num.ToString());
        UIHelper.SetLabelColor(m_haveNum_label, Color.white);
        
        m_MaterialInfo.m_MaterialBkg.transform.localPosition = Vector3.zero;
        List<int> tmp;
        // When GetItemDropLevel returns false, no slot is drawn or hidden here.
        if (Level.GetItemDropLevel(m_ItemTemplate.id, out tmp))
        {
            // These four item ids get a three-level window that follows the player's progress;
            // other items show the first three drop levels.
            if (m_ItemTemplate.id == 227 || m_ItemTemplate.id == 228 || m_ItemTemplate.id == 229 || m_ItemTemplate.id == 230)
            {
                int start;
                // Finds the first level that cannot be entered. If index k is locked, start
                // becomes max(k-4, 0): with k = 6 the window is indices 2, 3, 4. If every level
                // can be entered, the last three levels are shown.
                for (start = -1; start < tmp.Count - 1; start++)
                {
                    if (!PlayerInfo.CanEnterLevel(tmp[start + 1]))
                    {
                        start = Mathf.Max(start - 3, 0);
                        break;
                    } 
                }

                // Reached when the loop ran to the end, that is, no level was locked. The last
                // three are then shown: with 5 levels, indices 2, 3, 4.
                if (start == tmp.Count - 1)
                {
                    start = Mathf.Max(tmp.Count - 3, 0);
                }

                int slot_index = 0;
                for (int i = start; i < start + 3 && i < tmp.Count; ++i)
                {
                    // The first slot becomes the crazy-mode entry, so level tmp[start] is not
                    // shown and that slot's m_LevelsID keeps its old value.
                    if (m_Caller == "Armor" && i == start && PlayerInfo_Crazy.isOpen)
                    {
                        UIEventListener.VoidDelegate del = new UIEventListener.VoidDelegate(IntoCrazyBattle);
                        ShowWay(m_TheWay,slot_index, "id#681", "CrazyBattle_Bk01", false, del);
                    }
                    else
                    {
                        ShowWay(m_TheWay,slot_index, tmp[i]);
                    }
                    slot_index++;
                }
            }
            else
            {
                // With fewer than three drop levels, the remaining slots are left untouched and a
                // warning is logged for each one.
                for (int i = 0; i < 3; i++)
                {
                    if (i < tmp.Count)
                    {
                        ShowWay(m_TheWay,i, tmp[i]);
                    }
                    else
                    {
                        Debug.LogWarning("Drop levels less than 3.");
                    }
                }
            }

        }
    }

    public void DestroySelf()
    {
        GameObject.Destroy(this.gameObject);
    }

    void ShowWay(C_TheWay way,int m_Inx, int levelId)
    {
        LevelInfo mLevelInfo = Level.GetLevelInfo(levelId);
        m_TheWay.m_MaterialWay[m_Inx].m_LevelsID = levelId;
        // Stars are passed only for a passed level; null hides the star row.
        ShowWay(way, m_Inx, mLevelInfo.GetShowName(), mLevelInfo.level_pic.ToString(), !PlayerInfo.CanEnterLevel(levelId), IntoTheLevel, PlayerInfo.IsLevelPassed(levelId) ? PlayerInfo.GetLevelStar(levelId) : (int?)null);

    }

    /// <summary>
    /// A locked slot gets the gray atlas, the lock icon, a visible red label, a hidden pathfinding
    /// button and a disabled root button. An unlocked slot gets the normal atlas, a hidden green
    /// label and guide on its button.
    /// </summary>
    void ShowWay(C_TheWay way,int m_Inx,string levelName,string levelImageName,bool locked=false,UIEventListener.VoidDelegate guide=null, int? stars = null)
    {
        UIHelper.SetVisible(m_TheWay.m_TheWayRoot, true);
        UIHelper.SetVisible(m_TheWay.m_MaterialWay[m_Inx].m_MaterialWayRoot, true);
        UIHelper.SetLabelText(m_TheWay.m_MaterialWay[m_Inx].m_MaterialWayLevelName, levelName);

        UIHelper.SetSprite(m_TheWay.m_MaterialWay[m_Inx].m_MaterialWayBkg, null, locked? "Atlases/UIGetWay/UIGetWay Gray" : "Atlases/UIGetWay/UIGetWay");
        UIHelper.SetVisible(m_TheWay.m_MaterialWay[m_Inx].m_LevelLocked, locked);
        UIHelper.SetLabelText(m_TheWay.m_MaterialWay[m_Inx].m_MaterialWayButtonLabel, LanguageParser.TranslateLanguageID(locked?"07200028":"07200027"));
        UIHelper.SetLabelColor(m_TheWay.m_MaterialWay[m_Inx].m_MaterialWayButtonLabel, locked ? Color.red : Color.green);
        UIHelper.SetVisible(m_TheWay.m_MaterialWay[m_Inx].m_MaterialWayButtonLabel, locked);

		if (!locked) {
			// A locked slot keeps any handler added by an earlier call, but its button is hidden
			// below.
			UIHelper.AddBtnClickEventListener (m_TheWay.m_MaterialWay [m_Inx].PathfindingBtn, guide);
		}
		UIHelper.SetVisible (m_TheWay.m_MaterialWay [m_Inx].PathfindingBtn, !locked);

        UIHelper.SetLabelColor(m_TheWay.m_MaterialWay[m_Inx].m_MaterialWayLevelName, locked?Color.gray:Color.white);
		m_TheWay.m_MaterialWay [m_Inx].m_MaterialWayRoot.GetComponent <UIButton>().isEnabled=locked?false:true;

        if (stars.HasValue)
        {
            // stars = 2 lights sprites 0 and 1 and darkens sprite 2; stars = 0 darkens all three.
            for (int i = 0; i < 3; i++)
            {
                UIHelper.SetSprite(m_TheWay.m_MaterialWay[m_Inx].m_LevelStars[i], stars.HasValue && i < stars.Value ? "Star_Shine" : "Star_Black");
            }
        }

        UIHelper.SetVisible(m_TheWay.m_MaterialWay[m_Inx].m_LevelStarsRoot, stars.HasValue);
    }

}
