/*
 * Selection screen that shows the next unclaimed star reward of the current area and lets the
 * player claim it. UpdateAreaStarAward reads the area's three reward tiers and claimed bits and
 * picks the first unclaimed tier. It then shows either progress toward that tier's star count or
 * an available marker with a red dot. OnClickStarAward_btn repeats the same lookup and asks the
 * local server for the reward only when enough stars are held. OnEnable redraws the last area
 * shown, raises the home-button event and hands a fixed list of tutorial steps to TeachController.
 */
using System.Collections.Generic;
using UnityEngine;
using LS;

public class UISelect : UIBase
{
    public static LevelInfo sLevelInfo;
    public static int PlayerLevels;
    public static float PlayerExp;

    public GameObject m_areaStarAwardRoot;
    public GameObject m_areaStarAwardStarRoot;
    public UILabel m_areaStarAwardStarNum;
    public UILabel m_areaStarAwardAvailable;
    public UISprite m_areaStarAwardItemSprite;
    public UISprite m_areaStarAwardItemQualitySprite;
    public UILabel m_areaStarAwardItemNum;
    public GameObject m_areaStarAwardButton;
    /// <summary>
    /// Set in Start to this instance.
    /// </summary>
    public static UISelect m_UISelect = null;

    public static void returnCallback()
    {
        UIManager.SetUIVisible("UISelect", true);
    }
    public void OnBack()
    {
        base.HandleReturnLogic();

        UIManager.SetUIVisible("UISelect", false);
    }
    private void Start()
    {
        m_UISelect = this;
        RegisterEvent();
    }

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(m_areaStarAwardButton, OnClickStarAward_btn);
    }

    int awardarea = 0;

    /// <summary>
    /// Zero means no area has been shown yet; UpdateAreaStarAward returns early for it, so the
    /// first OnEnable draws nothing.
    /// </summary>
    private int curArea = 0;
    private void OnEnable()
    {
        UpdateAreaStarAward(curArea);

        UIManager.TriggerEventListener("EVENT_UI_HOMEBTN", null, true);

        // The list goes to TeachController in this order, and TeachController decides which step
        // runs.
        List<StepInfo> liststep = new List<StepInfo>();
        liststep.Add(new StepInfo(E_Teach.avoidGrenades, string.Empty, false));
        liststep.Add(new StepInfo(E_Teach.passLevel1_5, string.Empty, false));

        liststep.Add(new StepInfo(E_Teach.useGrenades, string.Empty, false));
        liststep.Add(new StepInfo(E_Teach.useRPG, string.Empty, false));
        liststep.Add(new StepInfo(E_Teach.useUAV, string.Empty, false));

        liststep.Add(new StepInfo(E_Teach.weaponUpgrade, string.Empty, false));


        liststep.Add(new StepInfo(E_Teach.useSniperRifle, string.Empty, false));
        liststep.Add(new StepInfo(E_Teach.openHardPVE, string.Empty, false));
        TeachController.ExecutionNextStep(liststep, this.gameObject, false);
    }

    public void UpdateAreaStarAward(int area)
    {
        if (area == 0) return;
        curArea = area;
        // The lookup key packs area and difficulty as area x 10 + difficulty, so area 3 on
        // difficulty 2 reads entry 32.
        List<C_Area_Star_Award> listAwards = Level.GetDifficultyAreaAward(area * 10 + PlayerInfo.CurrentDifficulty).levelAreaStarAwards;
        if (listAwards.Count != 3)
        { // 奖励个数不正确
            return;
        }
        int nStarNum = PlayerInfo.GetAreaStar(area);
        // 已领奖宝箱
        int awardinfo = PlayerInfo.GetAwardInfoByAreaID(area);

        // star award index
        int targetIndex = -1;
        // Bit i+1 of awardinfo marks tier i as claimed, and bit 0 is not read. With awardinfo 2
        // (bit 1 set), tier 0 is claimed and targetIndex becomes 1. With bits 1 to 3 all set it
        // stays -1 and the panel is hidden.
        for (int i = 0; i < 3; i++)
        {
            if (((awardinfo >> (i + 1)) & 1) == 0)
            {
                targetIndex = i;
                break;
            }
        }
        if (targetIndex != -1)
        {
            // Only one of the two tips shows: star progress while the player is short of the
            // tier's star count, the available marker once it is reached.
            bool hasStarTips = nStarNum < listAwards[targetIndex].starCount;
            bool hasAwardTips = !hasStarTips;
            C_Item_With_Number[] awardItems = listAwards[targetIndex].levelAreaStarAwards;
            // Only the tier's first item is displayed.
            if (awardItems.Length > 0)
            {
                ItemTemplate itemTemplate;
                Item.GetItemTemplate(awardItems[0].item_template_id, out itemTemplate);
                m_areaStarAwardItemSprite.spriteName = itemTemplate.icon;
                m_areaStarAwardItemQualitySprite.spriteName = itemTemplate.coloricon;
                m_areaStarAwardItemNum.text = "x" + awardItems[0].item_number;
            }
            m_areaStarAwardStarRoot.SetActive(hasStarTips);
            m_areaStarAwardAvailable.gameObject.SetActive(hasAwardTips);

            if (hasStarTips)
            {
                m_areaStarAwardStarNum.text = string.Format("{0}/{1}", nStarNum, listAwards[targetIndex].starCount);
            }

            m_areaStarAwardRoot.SetActive(true);
            if (hasAwardTips)
            {
                UIHelper.SetVisible(m_RedDot, true);
            }
            else
            {
                UIHelper.SetVisible(m_RedDot, false);
            }
        }
        else
        {
            m_areaStarAwardRoot.SetActive(false);
            UIHelper.SetVisible(m_RedDot, false);
        }

    }



    private void OnClickStarAward_btn(GameObject go)
    {
        // 星星数
        int nStarNum = PlayerInfo.GetAreaStar(curArea);
        // 已领奖宝箱
        int awardinfo = PlayerInfo.GetAwardInfoByAreaID(curArea);
        List<C_Area_Star_Award> listAwards = Level.GetDifficultyAreaAward(curArea * 10 + PlayerInfo.CurrentDifficulty).levelAreaStarAwards;
        // star award index
        int targetIndex = -1;
        for (int i = 0; i < 3; i++)
        {
            if (((awardinfo >> (i + 1)) & 1) == 0)
            {
                targetIndex = i;
                break;
            }
        }
        // The server message uses a 1-based index, so tier 1 is sent as award_index 2.
        if (targetIndex != -1 && nStarNum >= listAwards[targetIndex].starCount)
        {
            MsgTakeStarAward msg = new MsgTakeStarAward();
            msg.difficulty_area_id = curArea * 10 + PlayerInfo.CurrentDifficulty;
            msg.award_index = targetIndex + 1;
            LocalServer.Inst.Request(msg);
        }
    }

    /// <summary>
    /// Red dot, shown only while the next unclaimed tier can be claimed.
    /// </summary>
    public GameObject m_RedDot;
}
