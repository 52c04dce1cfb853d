/*
 * Drives a pre-battle screen. On every enable it reads the static caller string and the tutorial
 * and teaching progress to decide which buttons, labels and skill items to show. It fills the
 * skill grid from the shop's skill items and keeps the equipped-slot icons in skills in step with
 * PlayerInfo_Skill. A lazily created weapon-and-armor panel gets four callbacks; each one, like
 * the team button, opens another UI, hands it the static returnCallback, destroys the panel and
 * hides this screen, so the getter builds a new panel on the next enable. The continue button
 * either shows a match panel or waits and then sends an enter request chosen by caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIStandBy : UIBase
{
    /// <summary>
    /// Static handle to the live instance. It is assigned in Start, which Unity runs after the
    /// first Awake and OnEnable, so it is still null during that first OnEnable.
    /// </summary>
    public static UIStandBy m_UIStandBy = null;

    /// <summary>
    /// Set by other code before the screen is shown. It is compared with "OnMatch1v1",
    /// "AreaContent", "OnDestroyBattle" and "OnCrazyBattle" to choose the button text, the power
    /// labels, the skill item rules and the request sent on continue. Any other value takes the
    /// default branches, and ShowLoadingUI then sends no request.
    /// </summary>
    public static string caller;
    public Tutorial m_Tutorial;
    public TutorialClick m_TutorialClick;
    public GameObject m_BoxCollider;
    public GameObject m_SkillSD;

    public GameObject m_Panel;
    public GameObject weaponParent;
    public GameObject m_TeamBtn;
    public GameObject m_ReturnBtn;
    public GameObject m_Continue;

    public UIGrid skillGrid;
    [SerializeField]
    private BoxCollider skillGridBox;
    public UILabel m_curPower_label;
    public UILabel m_recommendPower_label;

    public bool m_Act = false;
    public static bool m_IsEquipMercenary = false;
    /// <summary>
    /// One entry per equip slot, indexed by the slot numbers from PlayerInfo_Skill.
    /// UpdateSkillItemToggle indexes it with NextEmptySlot results and skilldata.slot, so it must
    /// have an entry for every slot those can return.
    /// </summary>
    public SkillIconsInfo[] skills;
    
    public GameObject m_Rotate;
    public UILabel m_IntoDes;
    public GameObject matchObj;

    [HideInInspector]
    private Vector3 CloseBtnPos = Vector3.zero;
    /// <summary>
    /// Seconds the continue coroutine waits before ShowLoadingUI runs; the 1v1 branch ignores it.
    /// </summary>
    public float m_WaitTime = 0.0f;

	// 奖励的黄点
	public GameObject m_RedDot;

    /// <summary>
    /// Captured together with standySkillItem in doShowSkillItem when an unlocked item has item id
    /// 3003.
    /// </summary>
    private UIToggle GrenadesToggle;
    private UIStandySkillItem standySkillItem;
    /// <summary>
    /// Created on first read, parented under weaponParent and activated. The handlers below Destroy
    /// the panel, and a destroyed Unity object compares equal to null, so the next read (in
    /// OnEnable) loads and parents a new one. Destroy is deferred to the end of the frame, so reads
    /// in the same frame still return the old instance.
    /// </summary>
    public UIShowWeaponAndArmor weaponAndArmor
    {
        get
        {
            if (mWeaponAndArmor == null)
            {
                mWeaponAndArmor = ResourcesLoad.LoadUI_RemovePanel<UIShowWeaponAndArmor>();
                ResourcesLoad.AddToParent(weaponParent, mWeaponAndArmor.gameObject);
                mWeaponAndArmor.gameObject.SetActive(true);
            }
            return mWeaponAndArmor;
        }
    }

    private UIShowWeaponAndArmor mWeaponAndArmor;

    /// <summary>
    /// Static so any child screen can call it after this object is hidden. Each screen opened from
    /// here receives it through setReturn; it re-shows UIStandBy and hides the exhibited player
    /// model.
    /// </summary>
    private static void returnCallback()
    {
        UIManager.SetUIVisible("UIStandBy",true);
        SetVisiblePlayerModel(false);
    }

    /// <summary>
    /// Binds the three click handlers once, before the first OnEnable.
    /// </summary>
    protected override void Awake()
    {
        RegisterEvent();
    }

    void Start()
    {
        m_UIStandBy = this;
        // Refreshes the dot again after the first OnEnable has finished its own refresh.
        RefreshRedDot();
    }

    /// <summary>
    /// Rebuilds the whole screen on each activation. The order matters: the team button lock and
    /// the skill grid cover are set first, InitTutorialUI may then clear or cover the grid, and
    /// ShowSkillItems finally destroys any grid children and recreates the items. The armorUpgrade
    /// check runs last, so it sets the team button's final sprite and enabled state.
    /// </summary>
    void OnEnable()
    {
        // A new tutorial is started only when none is active, so a running one is not replaced.
        if (PlayerInfo_Tutorial.NoTutorialTypeActiving())
        {
            PlayerInfo_Tutorial.NextAvailableTutorial("UIStandBy");
        }
        PlayerInfo_Skill.CheckSkillSlot();
        UILabel lable_title = m_Continue.GetComponentInChildren<UILabel>();
        // 1v1 matching hides the team button and uses another continue label; every other caller
        // shows the team button.
        if (caller == "OnMatch1v1")
        {
            m_TeamBtn.SetActive(false);
            UIHelper.SetLabelText(lable_title, LanguageParser.TranslateLanguageID("id#502"));
        }
        else
        {
            m_TeamBtn.SetActive(true);
            UIHelper.SetLabelText(lable_title, LanguageParser.TranslateLanguageID("id#503"));
        }
        UIFunctionRoot.mTurnUI = TurnUI.uiStandBy;
        // Reading the property here recreates the panel if the previous one was destroyed, so the
        // four callbacks are bound again on every enable.
        if (weaponAndArmor != null)
        {
            weaponAndArmor.OnRebuildWeapon = new Callback(OnRebuildWeapon);
            weaponAndArmor.OnChangeWeapon = new Callback(ChangeWeapon);
            weaponAndArmor.OnFwChangeWeapon = new Callback(FwChangeWeapon);
            weaponAndArmor.OnSwChangeWeapon = new Callback(SwChangeWeapon);
            // While either weapon-part tutorial is active, the sw change button and the fw change
            // and upgrade buttons are disabled, and the colliders on swRoot and fwRoot are turned
            // off. The sw button is restyled gray with a dark label.
            if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101_WeaponPart)
                || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_WeaponPart))
            {
                weaponAndArmor.swChangeBtn.isEnabled = false;
                weaponAndArmor.swRoot.GetComponent<BoxCollider>().enabled = false;
                weaponAndArmor.swChangeBtn.GetComponentInChildren<UILabel>().effectStyle = UILabel.Effect.Shadow;
                weaponAndArmor.swChangeBtn.GetComponentInChildren<UILabel>().effectColor = new Color(1f, 1f, 1f);
                UIHelper.SetSprite(weaponAndArmor.swChangeBtn.GetComponentInChildren<UISprite>().gameObject, "Btn_Gray");
                // Unity colors take 0–1 floats, so byte values are divided by 255; 47/255 ≈ 0.184
                // and 16/255 ≈ 0.063.
                UIHelper.SetLabelColor(weaponAndArmor.swChangeBtn.GetComponentInChildren<UILabel>().gameObject, new Color(47f / 255f, 16f / 255f, 0f));

                weaponAndArmor.fwChangeBtn.isEnabled = false;
                weaponAndArmor.fwUpgradeBtn.isEnabled = false;
                weaponAndArmor.fwRoot.GetComponent<BoxCollider>().enabled = false;
            }
        }

        m_Continue.SetActive(true);

        // Only the AreaContent path shows power. It compares the player's fighting force with the
        // recommended power of the level found by PlayerInfo.CurrentDifficultyAreaLevelId.
        if (caller == "AreaContent")
        {
            LevelInfo level = Level.GetLevelInfo(PlayerInfo.CurrentDifficultyAreaLevelId);
            UIHelper.SetLabelText(m_curPower_label, PlayerInfo.GetPlayerFightingForce(true).ToString());
            UIHelper.SetLabelText(m_recommendPower_label, level.recommend_power.ToString());
        }
        else
        {
            //只在单机模式下展示战斗力
            m_curPower_label.gameObject.SetActive(false);
            m_recommendPower_label.gameObject.SetActive(false);
        }

        // The second argument, 1, is passed through as given. Until this tutorial counts as
        // finished, the team button gets a locked sprite and its collider is turned off.
        // RefreshRedDot reads that collider, so the lock also hides the red dot.
        if (!PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_1103_BuySniper, 1))
        {
            UIHelper.SetSprite(m_TeamBtn.GetComponentInChildren<UISprite>().gameObject, "Btn_Gray_Lock");
            m_TeamBtn.GetComponentInChildren<UILabel>().effectStyle = UILabel.Effect.Shadow;
            m_TeamBtn.GetComponentInChildren<UILabel>().effectColor = new Color(1f, 1f, 1f);
            UIHelper.SetLabelColor(m_TeamBtn.GetComponentInChildren<UILabel>().gameObject, new Color(47f / 255f, 16f / 255f, 0f));
            m_TeamBtn.GetComponent<BoxCollider>().enabled = false;
        }

        // Until the 1104 tutorial has started or finished, the grid is emptied and covered by
        // m_SkillSD, and its collider is turned off. Unity's Destroy only takes effect at the end
        // of the frame, so childCount does not shrink during this forward loop and every child is
        // reached.
        if (!PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_1104_BuyRPG, 1)
            && !PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1104_BuyRPG))
        {
            if (skillGrid.transform.childCount != 0)
            {
                for (int i = 0; i < skillGrid.transform.childCount; i++)
                {
                    Destroy(skillGrid.transform.GetChild(i).gameObject);
                }
            }
            m_SkillSD.SetActive(true);
            skillGridBox.enabled = false;
        }
        else
        {
            m_SkillSD.SetActive(false);
            skillGridBox.enabled = true;
        }

        // InitTutorialUI runs before ShowSkillItems. The tutorial click marker it places can then
        // be reparented by AddSkillItem onto the item that the active buy tutorial targets.
        InitTutorialUI();
        ShowSkillItems();

		// Runs on every enable because the team button's collider may have been turned off above.
		RefreshRedDot();

        // The same call is made on continue with a shorter list; each StepInfo here carries an
        // empty string and false.
        List<StepInfo> list = new List<StepInfo>();
        list.Add(new StepInfo(E_Teach.avoidGrenades, string.Empty, false));
        list.Add(new StepInfo(E_Teach.passLevel1_5, string.Empty, false));
        list.Add(new StepInfo(E_Teach.useGrenades, string.Empty, false));
        list.Add(new StepInfo(E_Teach.useRPG, string.Empty, false));
        list.Add(new StepInfo(E_Teach.useUAV, string.Empty, false));
        list.Add(new StepInfo(E_Teach.weaponUpgrade, string.Empty, false));
        list.Add(new StepInfo(E_Teach.useSniperRifle, string.Empty, false));
        list.Add(new StepInfo(E_Teach.openHardPVE, string.Empty, false));

        TeachController.ExecutionNextStep(list, gameObject, false);

        // Once the armorUpgrade teaching is complete, the team button is enabled, given
        // LevelUp_Btn and its child named redDot made opaque. Otherwise it is disabled, grayed and
        // the dot made transparent. This changes UIButton.isEnabled, not the BoxCollider that
        // RefreshRedDot reads.
        if (TeachController.IsComplete(E_Teach.armorUpgrade)) 
        {
            m_TeamBtn.GetComponent<UIButton>().isEnabled = true;
            UIHelper.SetSprite(m_TeamBtn.GetComponent<UISprite>(), "LevelUp_Btn");
            UIHelper.SetSpriteAlpha(m_TeamBtn.transform.Find("redDot").GetComponent<UISprite>(), 1);
        }
        else
        {
            m_TeamBtn.GetComponent<UIButton>().isEnabled = false;
            UIHelper.SetSprite(m_TeamBtn.GetComponent<UISprite>(), "Btn_Gray");
            UIHelper.SetSpriteAlpha(m_TeamBtn.transform.Find("redDot").GetComponent<UISprite>(), 0);
        }
    }

    protected override void RegisterEvent()
    {
        // Assigning onClick replaces any earlier delegate, so calling RegisterEvent again does not
        // stack handlers.
        UIEventListener.Get(m_ReturnBtn).onClick = OnClickReturnBtn;
        UIEventListener.Get(m_TeamBtn).onClick = OnClickTeamBtn;
        UIEventListener.Get(m_Continue).onClick = OnClickContinueBtn;
    }

    /// <summary>
    /// Opens the rebuild screen on page 0 and replaces the previous UI. During a weapon-part
    /// tutorial it first hides both tutorial overlays so they do not stay above the new screen. It
    /// then destroys the panel and hides this screen until returnCallback runs.
    /// </summary>
    void OnRebuildWeapon()
    {
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101_WeaponPart)
            || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_WeaponPart))
        {
            UIHelper.SetVisible(m_Tutorial.m_TutorialRoot, false);
            UIHelper.SetVisible(m_TutorialClick.m_TutorialClickRoot, false);
        }

        UIEquipRebuilds.m_iCurPage = 0;
        GameObject GO = UIHelper.ShowUIAndDestroyPre("UIEquipRebuilds");
        GO.GetComponent<UIBase>().setReturn(returnCallback);
        Destroy(weaponAndArmor.gameObject);
        UIManager.SetUIVisible("UIStandBy", false);
    }

    /// <summary>
    /// Opens the backpack under the function root and leaves mTurnUI on uiStandBy; the fw and sw
    /// handlers set uiCharacter instead.
    /// </summary>
    void ChangeWeapon()
    {
        UIFunctionRoot.mTurnUI = TurnUI.uiStandBy;
        GameObject GO = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIBackPack");
        GO.GetComponent<UIBase>().setReturn(returnCallback);
        Destroy(weaponAndArmor.gameObject);
        UIManager.SetUIVisible("UIStandBy",false);
    }

    /// <summary>
    /// Setting come to 2 selects which weapon list GetWeaponListByComeType returns. When the list
    /// is null or empty, only a warning tagged NOWeaponFromUIStandBy opens, and this screen and its
    /// panel stay as they are.
    /// </summary>
    void FwChangeWeapon()
    {
        UIWeaponChangeCLT.come = 2;
        List<WeaponData> Weaponlist = UIWeaponChangeCLT.GetWeaponListByComeType();
        if (Weaponlist != null && Weaponlist.Count > 0)
        {
            UIFunctionRoot.mTurnUI = TurnUI.uiCharacter;
            GameObject GO = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "WeaponChangeCLT");
            GO.GetComponent<UIBase>().setReturn(returnCallback);
            Destroy(weaponAndArmor.gameObject);
            UIManager.SetUIVisible("UIStandBy",false);
        }
        else
        {
            UIWarning.caller = "NOWeaponFromUIStandBy";
            UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIWarning");
        }
    }

    /// <summary>
    /// Same flow as FwChangeWeapon, but come is set to 1 to select the other list.
    /// </summary>
    void SwChangeWeapon()
    {
        UIWeaponChangeCLT.come = 1;
        List<WeaponData> Weaponlist = UIWeaponChangeCLT.GetWeaponListByComeType();
        if (Weaponlist != null && Weaponlist.Count > 0)
        {
            UIFunctionRoot.mTurnUI = TurnUI.uiCharacter;

            GameObject GO = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "WeaponChangeCLT");
            GO.GetComponent<UIBase>().setReturn(returnCallback);
            Destroy(weaponAndArmor.gameObject);
            UIManager.SetUIVisible("UIStandBy", false);
        }
        else
        {
            UIWarning.caller = "NOWeaponFromUIStandBy";
            UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIWarning");
        }
    }

    /// <summary>
    /// Clears the grid from the last child down, then walks the shop's skill items in order. Items
    /// with no template, no skill data or a locked skill are skipped. show_count counts only the
    /// items AddSkillItem reports as added, so rows stay consecutive: if the first shop item is
    /// skipped and the next two are added, they get rows 0 and 1.
    /// </summary>
    private void ShowSkillItems()
    {
        if (skillGrid.transform.childCount != 0)
        {
            for (int j = skillGrid.transform.childCount - 1; j >= 0; j--)
            {
                Destroy(skillGrid.transform.GetChild(j).gameObject);
            }
        }

        int show_count = 0;
        for (int i = 0; i < Shop.Instance.skillItems.Count; i++)
        {
            var commodity = Shop.Instance.skillItems[i];

            ItemTemplate template = null;
            SkillData skillData = null;
            Item.GetItemTemplate(commodity.itemId, out template);
            if (template == null) continue;
            PlayerInfo_Skill.GetSkillData(template.linkID, out skillData);
            if (skillData == null) continue;

            if (!skillData.isUnlock) continue;

            if (AddSkillItem(commodity, show_count))
            {
                show_count++;
            }
        }
    }

    /// <summary>
    /// Returns true whenever a prefab loaded and was parented, including the case where it is then
    /// destroyed for lacking skill data, so the caller's row count still advances. It returns false
    /// for a null commodity, a failed load or an item the tutorial filter rejects.
    /// </summary>
    private bool AddSkillItem(ShopItemData commodity, int show_count)
    {
        if (commodity != null)
        {
            // In 1v1 every commodity gets a row, with no tutorial filtering. The row is placed by
            // hand at y = -cellHeight × show_count; with cellHeight 100, the third row (show_count
            // 2) sits at y -200.
            if(caller=="OnMatch1v1")
            {
                UIStandySkillItem uiMatchSkillItem = ResourcesLoad.LoadUI_RemovePanel<UIStandySkillItem>("UIStandByItem/");
                if (uiMatchSkillItem != null)
                {
                    ResourcesLoad.AddToParent<UIStandySkillItem>(skillGrid.gameObject, uiMatchSkillItem);
                    uiMatchSkillItem.mcommodity = commodity;
                    uiMatchSkillItem.transform.localPosition = new Vector3(0, -skillGrid.cellHeight * show_count);

                    SkillData skillData = uiMatchSkillItem.GetSkillData();
                    if (skillData != null)
                        doShowSkillItem(commodity, uiMatchSkillItem, skillData);

                    return true;
                }
            }
            else if (  commodity.itemId == 107 && (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1104_BuyRPG) || PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_1104_BuyRPG,1))
                || commodity.itemId == 101 && (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_BuyMedical) || PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_1105_BuyMedical,1))
                || commodity.itemId == 103 && PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2101_BuyGrenade) || PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_2101_BuyGrenade,1) )                                                
            {
                // The row is built only when its item passes the tutorial conditions above; it is
                // placed the same way as in the 1v1 branch.
                UIStandySkillItem uiStandySkillItem = ResourcesLoad.LoadUI_RemovePanel<UIStandySkillItem>("UIStandByItem/");
                if (uiStandySkillItem != null)
                {
                    // When this item's own buy tutorial is the active one, the tutorial click
                    // marker moves onto the item's toggle, and the purchase button is grayed and
                    // its collider disabled. That leaves the toggle as the row's only clickable
                    // target.
                    if ((commodity.itemId == 107 && PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1104_BuyRPG))
                        || (commodity.itemId == 101 && PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_BuyMedical))
                        || (commodity.itemId == 103 && PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2101_BuyGrenade)))
                    {
                        // SetParent with false keeps the local values, which the next line then
                        // resets to the toggle's centre.
                        m_TutorialClick.m_TutorialClickRoot.transform.SetParent(uiStandySkillItem.toggle.transform, false);
                        m_TutorialClick.m_TutorialClickRoot.transform.localPosition = new Vector3(0f, 0, 0);
                        UIHelper.SetSprite(uiStandySkillItem.purchaseBtn.GetComponentInChildren<UISprite>(), "Btn_Gray");
                        uiStandySkillItem.purchaseBtn.GetComponent<UIButton>().isEnabled = false;
                        uiStandySkillItem.purchaseBtn.GetComponent<BoxCollider>().enabled = false;
                    }
                    
                    ResourcesLoad.AddToParent<UIStandySkillItem>(skillGrid.gameObject, uiStandySkillItem);
                    uiStandySkillItem.mcommodity = commodity;
                    uiStandySkillItem.transform.localPosition = new Vector3(0, -skillGrid.cellHeight * show_count);

                    SkillData skillData = uiStandySkillItem.GetSkillData();
                    if (skillData != null)
                        doShowSkillItem(commodity, uiStandySkillItem, skillData);
                    else
                        Destroy(uiStandySkillItem.gameObject);

                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Sets the toggle to the saved equip state, then calls UpdateSkillItemToggle with no tween
    /// icon, so slot icons are painted straight away with no animation. For example, isEquip true
    /// with slot 2 gives operateType 0 and repaints skills[2]; isEquip true with slot -1 gives
    /// operateType 1 and equips into the next empty slot.
    /// </summary>
    private void doShowSkillItem(ShopItemData commodity, UIStandySkillItem uiStandySkillItem, SkillData skillData)
    {
        uiStandySkillItem.toggle.value = skillData.isEquip;
        UpdateSkillItemToggle(uiStandySkillItem.toggle, commodity, null, skillData);

        ItemTemplate template = null;
        Item.GetItemTemplate(commodity.itemId, out template);
        UIHelper.SetSprite(uiStandySkillItem.icon, template.icon);
        UIHelper.SetSprite(uiStandySkillItem.tweenIcon, template.icon);
        // name
        UIHelper.SetLabelText(uiStandySkillItem.sellName, template.name);
        // name-num门缝
        Vector3 pos = new Vector3(uiStandySkillItem.sellName.transform.localPosition.x + uiStandySkillItem.sellName.width + 0.5f, uiStandySkillItem.sellName.transform.localPosition.y);
        // Places the count just right of the name: a name at x 10 with width 80 puts the count at
        // x 90.5, on the same y.
        uiStandySkillItem.sellNum.transform.localPosition = pos;
        // A count of 3 is shown as "*3".
        UIHelper.SetLabelText(uiStandySkillItem.sellNum, "*" + commodity.count.ToString());

        UIHelper.SetMoney(uiStandySkillItem.priceIcon, uiStandySkillItem.priceLabel, commodity.money_type, commodity.sellprice);
		
		// ui元素有变化，需要重新设置
		uiStandySkillItem.RefreshSkillNum();

        // The lock overlay shows only for locked skills; unlocked rows get the click handler and,
        // when level info is found, its description.
        UIHelper.SetVisible(uiStandySkillItem.m_LockRoot, !skillData.isUnlock);
        if (skillData.isUnlock)
        {
            uiStandySkillItem.OnClickToggle = OnClickSkillItemToggle;

            // Remembers the row for item id 3003 in the two fields declared above.
            if (commodity.itemId == 3003)
            {
                GrenadesToggle = uiStandySkillItem.toggle;
                standySkillItem = uiStandySkillItem;
            }

            SkillLevelInfo skill_level = null;
            // When no level info is found, desc keeps whatever text the prefab already had.
            if (PlayerInfo_Skill.GetSkillLevelInfo(skillData.skillID, skillData.skillLevel, out skill_level))
            {
                UIHelper.SetLabelText(uiStandySkillItem.desc, skill_level.desc);
            }
        }
        else
        {
            // Locked rows hide the toggle, purchase button and both count labels. The description
            // is built from the unlock level in SkillInfo and drawn at font size 30.
            UIHelper.SetVisible(uiStandySkillItem.toggle.gameObject, false);
            UIHelper.SetVisible(uiStandySkillItem.purchaseBtn, false);
            UIHelper.SetVisible<UILabel>(uiStandySkillItem.num, false);
            UIHelper.SetVisible<UILabel>(uiStandySkillItem.sellNum, false);

            SkillInfo skillInfo = null;
            PlayerInfo_Skill.GetSkillInfo(skillData.skillID, out skillInfo);
            UIHelper.SetLabelText(uiStandySkillItem.desc, string.Format(LanguageParser.TranslateLanguageID("07000104"), skillInfo.unLockLevel));

            uiStandySkillItem.desc.fontSize = 30;
        }
    }

    void OnClickReturnBtn(GameObject go)
    {
        // Delegates entirely to the override below.
        HandleReturnLogic();
    }
    /// <summary>
    /// Hides UIFunction_new and opens the armor screen in place of the previous UI. Like the other
    /// openers, it destroys the panel and hides this screen until returnCallback runs.
    /// </summary>
    void OnClickTeamBtn(GameObject go)
    {
        UIManager.SetUIVisible("UIFunction_new", false);
        GameObject GO = UIHelper.ShowUIAndDestroyPre("UIArmor");
        GO.GetComponent<UIBase>().setReturn(returnCallback);
        Destroy(weaponAndArmor.gameObject);
        UIManager.SetUIVisible("UIStandBy", false);
    }

    /// <summary>
    /// For 1v1 it never yields. It creates a PVP match panel, shows it with 1 and PVP1, and parents
    /// it at the origin of matchObj. For other callers it disables continue, shows the spinner and
    /// the start text, waits waitTime seconds, and then calls ShowLoadingUI. Continue stays
    /// disabled until CloseMRotate is called.
    /// </summary>
    IEnumerator WaitTimeForContinue(float waitTime)
    {
        if (caller == "OnMatch1v1")
        {
            UIPVP_Match m_PVPMatch = ResourcesLoad.LoadUI_RemovePanel<UIPVP_Match>();
            if (m_PVPMatch != null)
            {
                m_PVPMatch.Show(1, eGameMode.PVP1);
                ResourcesLoad.AddToParent<UIPVP_Match>(matchObj, m_PVPMatch);
                m_PVPMatch.gameObject.transform.localPosition = Vector3.zero;
            }
        }
        else
        {
            m_Continue.GetComponent<UIButton>().isEnabled = false;
            UIHelper.SetVisible(m_Rotate, true);
            UIHelper.SetVisible<UILabel>(m_IntoDes, true);
            UIHelper.SetLabelText(m_IntoDes, LanguageParser.TranslateLanguageID("fb_start"));
            yield return new WaitForSeconds(waitTime);
            ShowLoadingUI();
        }
    }

    /// <summary>
    /// Public so other code can undo the waiting state that WaitTimeForContinue sets.
    /// </summary>
    public void CloseMRotate()
    {
        UIHelper.SetVisible(m_Rotate, false);
        UIHelper.SetVisible<UILabel>(m_IntoDes, false);
        m_Continue.GetComponent<UIButton>().isEnabled = true;
    }

    void OnClickContinueBtn(GameObject go)
    {
        // StartCoroutine runs the coroutine up to its first yield straight away. In 1v1 the match
        // panel therefore exists before the teaching steps below are offered.
        StartCoroutine(WaitTimeForContinue(m_WaitTime));

        List<StepInfo> list = new List<StepInfo>();
        list.Add(new StepInfo(E_Teach.passLevel1_5, string.Empty, false));
        list.Add(new StepInfo(E_Teach.weaponUpgrade, string.Empty, false));
        list.Add(new StepInfo(E_Teach.openHardPVE, string.Empty, false));
        TeachController.ExecutionNextStep(list, gameObject, false);
    }

    public override void HandleReturnLogic()
    {
        // Base return handling runs first; this screen is hidden afterwards.
        base.HandleReturnLogic();
        UIManager.SetUIVisible("UIStandBy", false);
    }

    /// <summary>
    /// AreaContent always switches the game mode to NormalBattle, but it sends the story-level
    /// request only when UISelect.sLevelInfo is set. The packet carries
    /// CurrentDifficultyAreaLevelId, not a value read from sLevelInfo. The other two callers send
    /// the template id held by UIZombieMode or UICrazyBattle, and any other caller sends nothing.
    /// </summary>
    private void ShowLoadingUI()
    {
        if (caller == "AreaContent")
        {
            GameMode.CurGameMode = eGameMode.NormalBattle;
            if (UISelect.sLevelInfo != null)
            {
                LS.MsgEnterStoryLevel packet = new LS.MsgEnterStoryLevel("UIStandBy");
                packet.difficulty_area_level_id = PlayerInfo.CurrentDifficultyAreaLevelId;
                LS.LocalServer.Inst.Request(packet);
            }
        }
        else if (caller  == "OnDestroyBattle")
        {
            LS.MsgEnterDestroy packet = new LS.MsgEnterDestroy();
            packet.templateid = UIZombieMode.m_TempID;
            LS.LocalServer.Inst.Request(packet);
        }
        else if (caller == "OnCrazyBattle")
        {
            LS.MsgEnterCrazy packet = new LS.MsgEnterCrazy();
            packet.templateid = UICrazyBattle.m_TempID;
            LS.LocalServer.Inst.Request(packet);
        }
    }

    //Toggle装备处理（装备前判断装备槽是否已经饱和）
    private void UpdateSkillItemToggle(UIToggle toggle, ShopItemData commodity, UISprite tweenIcon,
        SkillData skilldata)
    {
        // Example: unchecking a row whose skill sits in slot 1 gives -1, which hides both icons of
        // skills[1] and saves slot -1. Checking a row whose skill has no slot gives 1. A checked
        // row that already has a slot gives 0 and only repaints.
        if (toggle == null || commodity == null) return;

        ItemTemplate itemTemp = null;
        if (!Item.GetItemTemplate(commodity.itemId, out itemTemp)) return;

        //操作行为  1：添加 -1：移除 0：无需操作
        int operateType = 0;
        if (toggle.value)
            operateType = skilldata.slot < 0 ? 1 : 0;
        else
            operateType = skilldata.slot >= 0 ? -1 : 0;

        if (operateType == 1)
        {
            // A locked skill cannot be equipped, so the toggle is turned back off.
            if (!skilldata.isUnlock)
            {
                toggle.value = false;
                return;
            }

            int slot = -1;
            slot = PlayerInfo_Skill.NextEmptySlot();
            // -1 means no free slot. A message box with the left and right texts and a left button
            // opens, the toggle is reset, and no slot data changes.
            if (slot == -1)
            {
                ShowFullMessageBox(null, "06900057", "99990073", "99990074", null);
                toggle.value = false;
                return;
            }

            // This is the animated path used on clicks. The toggle's collider is turned off so it
            // cannot be clicked again mid-flight. The icon is reparented to the slot with its
            // world position kept, so its new localPosition is its offset from the slot, and it
            // tweens from there to zero. WaitTime_next restores everything after 0.35 s, while
            // UpdateSkillSlot below saves the slot at once.
            if (tweenIcon != null)
            {
                BoxCollider curBC = toggle.GetComponent<BoxCollider>();
                curBC.enabled = false;
                Transform temp_parent = tweenIcon.transform.parent;
                tweenIcon.transform.SetParent(skills[slot].Parent.transform, true);
                UIHelper.SetVisible(tweenIcon.gameObject, false);
                UIHelper.SetVisible(tweenIcon.gameObject, true);
                TweenPosition tp = tweenIcon.GetComponent<TweenPosition>();
                tp.from = tweenIcon.transform.localPosition;
                tp.to = Vector3.zero;
                tp.enabled = true;
                tp.Reset();
                StartCoroutine(WaitTime_next(0.35f, skills[slot] , commodity , itemTemp , temp_parent , tweenIcon, curBC));
            }
            else
            {
                // Without a tween icon, as on enable, the slot's background and skill icons are
                // painted straight away.
                UIHelper.SetVisible<UISprite>(skills[slot].bkgIcon, true);
                UIHelper.SetSprite(skills[slot].bkgIcon, itemTemp.coloricon);
                UIHelper.SetVisible<UISprite>(skills[slot].skillIcon, true);
                UIHelper.SetSprite(skills[slot].skillIcon, itemTemp.icon);
            }
            PlayerInfo_Skill.UpdateSkillSlot(skilldata.skillID, slot);
        }
        else if (operateType == -1)
        {
            // Indexes skills with the saved slot before clearing it.
            UIHelper.SetVisible<UISprite>(skills[skilldata.slot].skillIcon, false);
            UIHelper.SetVisible<UISprite>(skills[skilldata.slot].bkgIcon, false);
            PlayerInfo_Skill.UpdateSkillSlot(skilldata.skillID, -1);
        }
        else if (skilldata.slot >= 0)
        {
            // A checked row that already has a slot: its slot icons are repainted. This is how
            // doShowSkillItem restores the equipped icons on every enable.
            UIHelper.SetVisible<UISprite>(skills[skilldata.slot].bkgIcon, true);
            UIHelper.SetSprite(skills[skilldata.slot].bkgIcon, itemTemp.coloricon);
            UIHelper.SetVisible<UISprite>(skills[skilldata.slot].skillIcon, true);
            UIHelper.SetSprite(skills[skilldata.slot].skillIcon, itemTemp.icon);
        }
    }

    /// <summary>
    /// The skills parameter hides the field of the same name. After the delay it hides the flying
    /// icon, returns it to its old parent at local zero and paints the slot icons. The toggle's
    /// collider is turned back on only when none of the three buy tutorials is active.
    /// </summary>
    IEnumerator WaitTime_next(float waitTime , SkillIconsInfo skills , ShopItemData commodity , ItemTemplate itemTemp , Transform parent , UISprite tweenIcon , BoxCollider BC)
    {
        yield return new WaitForSeconds(waitTime);

        UIHelper.SetVisible(tweenIcon.gameObject, false);
        tweenIcon.transform.SetParent(parent, true);
        tweenIcon.transform.localPosition = Vector3.zero;

        UIHelper.SetVisible<UISprite>(skills.bkgIcon, true);
        UIHelper.SetSprite(skills.bkgIcon, itemTemp.coloricon);
        UIHelper.SetVisible<UISprite>(skills.skillIcon, true);
        UIHelper.SetSprite(skills.skillIcon, itemTemp.icon);

        if (!(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1104_BuyRPG) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_BuyMedical) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2101_BuyGrenade)))
        {
            BC.enabled = true;
        }
    }

    /// <summary>
    /// Set as each unlocked row's OnClickToggle. It resolves the item template, then the skill data
    /// through linkID; if either lookup fails, the toggle is unchecked and no slot changes.
    /// </summary>
    void OnClickSkillItemToggle(UIToggle toggle, ShopItemData commodity, UISprite tweenIcon)
    {

        ItemTemplate itemTemp = null;
        if (!Item.GetItemTemplate(commodity.itemId, out itemTemp))
        {
            toggle.value = false;
            return;
        }

        SkillData skilldata = null;
        if (PlayerInfo_Skill.GetSkillData(itemTemp.linkID, out skilldata))
        {
            UpdateSkillItemToggle(toggle, commodity, tweenIcon, skilldata);
        }
        else
        {
            toggle.value = false;
        }
    }

     /// <summary>
     /// The title and right button text are passed as given, while the two contents and the left
     /// button are translated as language ids. Both button callbacks only hide UITip.
     /// </summary>
     void ShowFullMessageBox(string title, string leftContent, string rightContent, string leftBtn, string rightBtn)
     {
         string titles = title;
         string leftContents = LanguageParser.TranslateLanguageID(leftContent);
         string rightContents = LanguageParser.TranslateLanguageID(rightContent);
         string leftBtns = LanguageParser.TranslateLanguageID(leftBtn);
         string rightBtns = rightBtn;
         UIHelper.showMessageBox(titles, leftContents, rightContents, leftBtns, rightBtns, FullLeftBtn, FullRightBtn, CloseBtnPos);
     }
     private void FullLeftBtn()
     {
         UIManager.HideUI("UITip");
     }
     private void FullRightBtn()
     {
         UIManager.HideUI("UITip");
     }

     /// <summary>
     /// The root is tested with Unity's bool conversion, so a missing or destroyed root skips
     /// everything. Camera2 follows visible, while camera1 is turned off either way.
     /// </summary>
     private static void SetVisiblePlayerModel(bool visible)
     {
         if (UIFunctionRoot.Instance.ExhibitPlayer_Root)
         {
             UIFunctionRoot.Instance.ExhibitPlayer_Root.SetActive(visible);
             UIFunctionRoot.Instance.ExhibitPlayerCamera2.gameObject.SetActive(visible);
             UIFunctionRoot.Instance.ExhibitPlayerCamera1.gameObject.SetActive(false);
         }
     }

	
	/// <summary>
	/// 刷新黄点
	/// </summary>
	private void RefreshRedDot()
	{
		// The dot shows only when the team button's collider is enabled, which it is not while the
		// 1103 tutorial is unfinished, and some armor can level up.
		bool isCanUpGrade = m_TeamBtn.GetComponent<BoxCollider>().enabled && PlayerInfo_Armor.IsAnyArmorCanLevelUp();
		UIHelper.SetVisible(m_RedDot, isCanUpGrade);
	}

    #region UI上的教学功能
    /// <summary>
    /// Acts only for AreaContent. It first styles continue with Ten_Buy and a shadowed label, then
    /// branches on the active tutorial. With none active, continue is enabled. The 1101, 1102 and
    /// 1103 tutorials lock the screen through LockOnTutorial. The weapon-part tutorials clear and
    /// cover the grid and disable continue's collider. The buy tutorials show dialog text that is
    /// typed out after 0.5 s.
    /// </summary>
    void InitTutorialUI()
    {
        if (caller == "AreaContent")
        {

            m_Continue.GetComponent<BoxCollider>().enabled = true;

            UIHelper.SetSprite(m_Continue, "Ten_Buy"); 
            UILabel tLableTitle = m_Continue.GetComponentInChildren<UILabel>();
            tLableTitle.effectStyle = UILabel.Effect.Shadow;
            tLableTitle.effectDistance = new Vector2(1f, 1f);
            // 255/255, 204/255 and 22/255 give about (1, 0.8, 0.086).
            tLableTitle.effectColor = new Color(255 / 255f, 204 / 255f, 22 / 255f);
            UIHelper.SetLabelColor(tLableTitle, new Color(46 / 255f, 16 / 255f, 0f));

            if (PlayerInfo_Tutorial.NoTutorialTypeActiving())
            {
                m_Continue.GetComponent<UIButton>().isEnabled = true;
            }
            else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101)
                || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102)
                || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103))
            {
                LockOnTutorial();
            }
            else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101_WeaponPart)
                || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_WeaponPart))
            {
                UIHelper.SetVisible(m_Tutorial.m_TutorialRoot, false);
                UIHelper.SetVisible(m_TutorialClick.m_TutorialClickRoot, true);

                // Same deferred-Destroy forward loop as in OnEnable.
                if (skillGrid.transform.childCount != 0)
                {
                    for (int i = 0; i < skillGrid.transform.childCount; i++)
                    {
                        Destroy(skillGrid.transform.GetChild(i).gameObject);
                    }
                }
                m_SkillSD.gameObject.SetActive(true);
                m_TutorialClick.m_SD.gameObject.SetActive(false);

                // The click marker keeps its current parent and is moved to (-200, 375) in that
                // parent's space, with its m_Cur sprite hidden.
                m_TutorialClick.m_TutorialClickRoot.transform.localPosition = new Vector3(-200f, 375f, 0f);
                UIHelper.SetVisible<UISprite>(m_TutorialClick.m_Cur, false);

                // Continue is blocked by its collider here, not by UIButton.isEnabled, so its own
                // button state is left unchanged.
                m_Continue.GetComponent<BoxCollider>().enabled = false;
                UIHelper.SetSprite(m_Continue, "Btn_Gray");
                tLableTitle = m_Continue.GetComponentInChildren<UILabel>();
                tLableTitle.effectStyle = UILabel.Effect.Shadow;
                tLableTitle.effectDistance = new Vector2(1f, 1f);
                tLableTitle.effectColor = new Color(255 / 255f, 255 / 255f, 255 / 255f);
                UIHelper.SetLabelColor(tLableTitle, new Color(0f, 0f, 0f));

                UIHelper.SetVisible(m_BoxCollider, true);
            }
            else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1104_BuyRPG)
                || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_BuyMedical)
                || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2101_BuyGrenade))
            {
                UIHelper.SetVisible(m_TutorialClick.m_TutorialClickRoot, false);
                UIHelper.SetVisible(m_Tutorial.m_TutorialRoot, true);

                // Picks the dialog text by the active buy tutorial; the first match wins.
                if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1104_BuyRPG))
                {
                    m_Tutorial.m_Des.text = LanguageParser.TranslateLanguageID("guild018");
                }
                else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_BuyMedical))
                {
                    m_Tutorial.m_Des.text = LanguageParser.TranslateLanguageID("guild019");
                }
                else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2101_BuyGrenade))
                {
                    m_Tutorial.m_Des.text = LanguageParser.TranslateLanguageID("guild020");
                }

                StartCoroutine(WaitTime(0.5f));
            }
        }
    }
    /// <summary>
    /// Moves the click marker under continue at its centre and shows m_SD. It then destroys the
    /// grid children and covers the grid, leaving continue as the target.
    /// </summary>
    private void LockOnTutorial()
    {
        m_TutorialClick.m_TutorialClickRoot.gameObject.SetActive(true);
        m_TutorialClick.m_TutorialClickRoot.transform.parent = m_Continue.transform;
        m_TutorialClick.m_TutorialClickRoot.transform.localPosition = new Vector3(0f, 0, 0);
        m_TutorialClick.m_SD.gameObject.SetActive(true);

        if (skillGrid.transform.childCount != 0)
        {
            for (int i = 0; i < skillGrid.transform.childCount; i++)
            {
                Destroy(skillGrid.transform.GetChild(i).gameObject);
            }
        }
        m_SkillSD.gameObject.SetActive(true);
    }

    /// <summary>
    /// After the delay it shows the description and adds a TypewriterEffect that types 60
    /// characters per second. When typing ends, OnWriterFinished runs.
    /// </summary>
    IEnumerator WaitTime(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        m_Tutorial.m_Des.gameObject.SetActive(true);
        TypewriterEffect TwEffect = null;
        m_Tutorial.m_Des.gameObject.AddComponent<TypewriterEffect>();
        TwEffect = m_Tutorial.m_Des.GetComponent<TypewriterEffect>();
        TwEffect.OnWriterFinished = OnWriterFinished;
        TwEffect.charsPerSecond = 60;
        TwEffect.enabled = true;
    }
    /// <summary>
    /// The click button is hooked only after typing ends, so the dialog cannot be dismissed
    /// mid-text.
    /// </summary>
    void OnWriterFinished(GameObject obj)
    {
        m_Tutorial.m_Commond.gameObject.SetActive(true);
        UIHelper.AddBtnClickEventListener(m_Tutorial.m_ClickBtn, OnClickContinueText);
    }
    /// <summary>
    /// Dismisses the dialog and shows the click marker. Continue is disabled and grayed with a
    /// black label. m_SD moves under continue at (-402, 300), and the grid cover is removed so the
    /// skill rows can be used.
    /// </summary>
    void OnClickContinueText(GameObject go)
    {
        UIHelper.SetVisible(m_Tutorial.m_TutorialRoot, false);
        UIHelper.SetVisible(m_TutorialClick.m_TutorialClickRoot, true);

        m_Continue.GetComponent<UIButton>().isEnabled =false;

        UIHelper.SetSprite(m_Continue, "Btn_Gray"); 
        UILabel tLableTitle = m_Continue.GetComponentInChildren<UILabel>();
        tLableTitle.effectStyle = UILabel.Effect.Shadow;
        tLableTitle.effectDistance = new Vector2(1f, 1f);
        tLableTitle.effectColor = new Color(255 / 255f, 255 / 255f, 255 / 255f);
        UIHelper.SetLabelColor(tLableTitle, new Color(0f, 0f, 0f));

        m_TutorialClick.m_SD.transform.parent = m_Continue.transform;
        m_TutorialClick.m_SD.transform.localPosition = new Vector3(-402f, 300f, 0f); 
        UIHelper.SetVisible(m_TutorialClick.m_SD, true);
        m_SkillSD.gameObject.SetActive(false);
    }
    #endregion
    /// <summary>
    /// Serializable so these references are set as one group in the inspector.
    /// </summary>
    [Serializable]
    public class Tutorial
    {
        public GameObject m_TutorialRoot;
        public GameObject m_ClickBtn;
        public UILabel m_Des;
        public UISprite m_Commond;
    }
    /// <summary>
    /// Serializable so these references are set as one group in the inspector.
    /// </summary>
    [Serializable]
    public class TutorialClick
    {
        public GameObject m_TutorialClickRoot;
        public UISprite m_Dot;
        public UISprite m_Sng;
        public UISprite m_Cur;
        public GameObject m_SD;
    }

    /// <summary>
    /// One equip slot: Parent is the slot's transform, which the flying icon tweens into, and the
    /// two sprites are its icon layers.
    /// </summary>
    [Serializable]
    public class SkillIconsInfo
    {
        public GameObject Parent;
        public UISprite skillIcon;
        public UISprite bkgIcon;

        /// <summary>
        /// Sets the atlas bundle before the icon sprite, so the sprite name is looked up in the
        /// template's atlas.
        /// </summary>
        public void ShowByItemTemplate(ItemTemplate item_template)
        {
            skillIcon.atlasBundleName = item_template.LoadAtlasName();
            UIHelper.SetSprite(skillIcon, item_template.icon);
            UIHelper.SetSprite(bkgIcon, item_template.coloricon);
        }
    }
}
