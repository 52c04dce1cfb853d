/*
 * Drives the weapon rebuild screen for the weapon whose id is in the static mCurWeaponId. The
 * screen shows that weapon's 3D model, its base info and attribute bars, and tab pages for
 * advancing, starring up and inheriting. OnEnable loads the model, runs the refresh methods, then
 * selects the tab named by the static m_iCurPage. Button handlers check currency and send protocol
 * requests, and the success callbacks (or OnEvent) re-run the same refreshers. currentTab decides
 * which one-level preview RefreshUpgradeAttribute and RefershCostButtonLabel compute. gold and
 * lvyehejin cache the star-up cost, and mainCamera.depth is switched between 5 and -1 around
 * overlays and tutorial steps that reparent a shared hint and collider and raise widget depths.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Implements the event listener interface so Start can register the screen with PlayerInfo and
/// UIManager; OnEvent then refreshes both condition pages on currency changes and runs the star-up
/// success path on the rebuild event.
/// </summary>
public class UIEquipRebuilds : UIBase, NEventSystem.ffIEventListener
{
	#region Public Fields and Serialized Private Fields
	/// <summary>
	/// Filled by RefershCostButtonLabel from the weapon's diamond price and turned red when the
	/// diamond check fails.
	/// </summary>
	[SerializeField] protected UILabel ImproveDiamondUpgradeCostLabel;
	/// <summary>
	/// Same as the advance label, but written only while tab 1 is selected and the weapon is below
	/// MaxStarLv.
	/// </summary>
	[SerializeField] protected UILabel StarDiamondUpgradeCostLabel;
	/// <summary>
	/// Gets the store price string in RefreshExtra, and only when both the product and its IAP
	/// detail are found.
	/// </summary>
	[SerializeField] protected UILabel OneKeyUpgradeCostLabel;
	/// <summary>
	/// Shown by RefreshExtra while either the advance rank or the star level is still below its
	/// maximum.
	/// </summary>
	[SerializeField] protected UIButton OneKeyUpgradeButton;
    #endregion
    /// <summary>
    /// Gold part of the current star-up cost, written by RefreshStarUp_Condition and read later by
    /// OnClick_StarUp, so the star page must have been refreshed before the click.
    /// </summary>
    private int gold;
    /// <summary>
    /// Second star-up cost from the same config lookup; it is compared against
    /// PlayerInfo.NewCurrency to color cond1 and to enable the star button.
    /// </summary>
    private int lvyehejin;
    /// <summary>
    /// Starting y of the rise tween in OnClickAdvBtnSuccess, which moves the label from 280 up to
    /// 480.
    /// </summary>
    const float PART_MOVE_DELTA = 280f;
	#region environment values and styles
	/// <summary>
	/// Parent of the UIGetWay panel; OnEnable drops the model camera to depth -1 while this root is
	/// active so the panel is not covered.
	/// </summary>
	public UnityEngine.GameObject m_UIWeaponPartOrganizeRoot;
	/// <summary>
	/// Kept so ShowAdvanceMaterial_First reuses an existing get-way panel under the organize root
	/// before loading a new one.
	/// </summary>
	private UIGetWay uiGetWay;
	/// <summary>
	/// Tutorial hint whose root is reparented onto whichever button the current tutorial step
	/// points at.
	/// </summary>
	public TutorialClick m_TutorialClick;
	/// <summary>
	/// Extra collider that tutorial branches reparent onto the return or upgrade button and show
	/// during guided steps.
	/// </summary>
	public GameObject m_BoxCollider;

    public WeaponStarUpCondition starUpCondition;
    public WeaponAdvanceUpCondition advanceUpCondition;
    public WeaponInheritCondition inheritCondition;
    public UIGrid m_WeaponAttrsRoot;

	public WeaponBaseInfo weaponBaseInfo;

	public GameObject weaponRootNode;
    public GameObject returnBtn;
	public Camera mainCamera;
	private GameObject mCurWeapon;
    /// <summary>
    /// Index 0 is the advance-page dot and index 1 the star-page dot; OnEnable hides them all
    /// before the refreshers decide again.
    /// </summary>
    public List<UISprite> m_MainRedDot = new List<UISprite>();
    /// <summary>
    /// Parallel to tabRoot: change_tab activates the tabRoot entry whose index matches the clicked
    /// button, and RegisterEvent reads indices 0, 1 and 3.
    /// </summary>
    public List<UIImageButtonSupportSelect> tabButton = new List<UIImageButtonSupportSelect>(3);
    public List<GameObject> tabRoot = new List<GameObject>(3);
    public Vector3 posOne = new Vector3(335f, 0f);
    public Vector3 posTwo = new Vector3(175f, 0f);
    public Vector3 posThree = Vector3.zero;
    /// <summary>
    /// Id of the weapon whose model is currently loaded; -1 means none, and a mismatch with
    /// mCurWeaponId makes LoadAndSetRebulidWeapon reload.
    /// </summary>
    private int curWeaponInstanceID = -1;
    /// <summary>
    /// Set by change_tab; 0 is the advance tab and 1 the star tab, and any other value makes the
    /// preview and diamond label methods do nothing.
    /// </summary>
    private int currentTab;
    [HideInInspector]
    public List<Vector3> m_ItemsLocalPos = new List<Vector3>();
    /// <summary>
    /// Hidden when the screen is closed through the return button.
    /// </summary>
    public GameObject fx_advance;
	/// <summary>
	/// Label that rises after a successful advance and hides itself when its tween ends.
	/// </summary>
	public UILabel showAllValueImprove;
	private Dictionary<int, int> weapon_OldStarsattrs;
	private Dictionary<int, int> weapon_NewStarsattrs;

	#endregion

	#region implement MonoBehaviour Methods
	/// <summary>
	/// Set in Start and cleared in OnDestroy only when it still points at this instance, so a newer
	/// screen's reference is not wiped.
	/// </summary>
	public static UIEquipRebuilds m_UIEquipRebuilds = null;
	/// <summary>
	/// Every weapon lookup in this class reads this id; nothing in this class assigns it.
	/// </summary>
	public static int mCurWeaponId = -1;
	/// <summary>
	/// Index into tabButton; set to 3 before leaving for the inherit screen so the next OnEnable
	/// reopens the inherit tab, and reset to 0 in OnDestroy.
	/// </summary>
	public static int m_iCurPage = 0;		//打开页面的时候显示哪个页面。默认为第一页
    private List<UIEquipRebuildMenuBtn> weaponMenuBtns;
    static Color sColorGray = new Color(0.3529412f, 0.3529412f, 0.3529412f);
    /// <summary>
    /// Translated once in Awake and kept for the lifetime of the screen.
    /// </summary>
    private string canEquiptext, canHeCheng, cannotEquiptext, str_item_own_count;
    /// <summary>
    /// Static so it can be handed to the inherit screen without an instance; it only makes this
    /// screen visible again.
    /// </summary>
    static void returnCallback()
    {
        UIManager.SetUIVisible("UIEquipRebuilds", true);
    }
    /// <summary>
    /// Twelve translated names filled in Awake from consecutive language ids.
    /// </summary>
    private string[] attrimember;
    private string lotterytext;  //可重铸
    private string basetext;     //基础属性
    /// <summary>
    /// Translates texts, wires the button handlers and creates any missing attribute bars before
    /// the first OnEnable uses them.
    /// </summary>
    protected override void Awake()
    {
        canEquiptext = LanguageParser.TranslateLanguageID("07700000");
        canHeCheng = LanguageParser.TranslateLanguageID("07700043");
        cannotEquiptext = LanguageParser.TranslateLanguageID("07700001");
        str_item_own_count = LanguageParser.TranslateLanguageID("07700009");
        
        lotterytext = LanguageParser.TranslateLanguageID("07200013");
        basetext = LanguageParser.TranslateLanguageID("06700002");
        attrimember = new string[12];
        // Keys are built as "077000" plus 10 through 21, giving "07700010" for the first slot and
        // "07700021" for the twelfth.
        int attrNum = 10;
        for (int i = 0; i < attrimember.Length; i++)
        {
            attrimember[i] = LanguageParser.TranslateLanguageID("077000" + attrNum);
            attrNum++;
        }
        // Runs in Awake so the tab and button handlers exist before OnEnable calls change_tab.
        RegisterEvent();
        weaponMenuBtns = new List<UIEquipRebuildMenuBtn>();

        #region 搬了个可耻的坐标。。
        m_ItemsLocalPos.Add(new Vector3(0, 0, 0));
        m_ItemsLocalPos.Add(new Vector3(0, 0, 0));
        m_ItemsLocalPos.Add(new Vector3(0, 0, 0));
        m_ItemsLocalPos.Add(new Vector3(0, 0, 0));
        #endregion

        int[] attributes = ItemTemplate.show_attr_ids;
        // Creates only the bars still missing: with 3 existing children and 8 attribute ids it
        // adds 5, so GetChild(i) in RefreshAttribute and RefreshUpgradeAttribute finds a bar for
        // every id.
        for (int i = this.m_WeaponAttrsRoot.transform.childCount; i < attributes.Length; i++) {
            UIWeaponAttributeBar uiAttri = ResourcesLoad.LoadUI_RemovePanel<UIWeaponAttributeBar>();
            ResourcesLoad.AddToParent<UIWeaponAttributeBar>(m_WeaponAttrsRoot.gameObject, uiAttri);
        }
    }

    /// <summary>
    /// Unity calls Start after the first OnEnable, so events raised during the first enable reach
    /// no listener here.
    /// </summary>
    void Start()
    {
        UIEquipRebuilds.m_UIEquipRebuilds = this;
        PlayerInfo.Instance.AddEventListener(this);
        UIManager.AddEventListener(this);
    }

    /// <summary>
    /// Hides the red dots first so the refreshers that follow are the only ones to turn them back
    /// on.
    /// </summary>
    void OnEnable()
    {
        for (int i = 0; i < m_MainRedDot.Count; i++)
            UIHelper.SetVisible(m_MainRedDot[i], false);
        if (m_UIWeaponPartOrganizeRoot.activeSelf)
            this.mainCamera.depth = -1;
        else
            this.mainCamera.depth = 5;
		// The model must be loaded before the refreshers; they all read mCurWeaponId as well.
		LoadAndSetRebulidWeapon();
		InitWeaponBaseInfo(0);
		RefreshStarUp_Condition();
		RefreshAdvanceUp_Condition();
		RefreshAttribute();
		// The refreshers above ran with the previous currentTab; change_tab sets the new tab and
		// recomputes the upgrade preview for it.
		change_tab(tabButton[m_iCurPage].gameObject);

        // Shows the three build shortcuts while the screen is open; OnDisable passes null to clear
        // them.
        UIFunctionMenu_new menu = UIFunctionRoot.Instance.GetComponentInChildren<UIFunctionMenu_new>();
        menu.show(new List<int> { (int)FunctionShortcutType.WeaponBuild, (int)FunctionShortcutType.HeroBuild, (int)FunctionShortcutType.MagicAmorBuild });
        
        // Advances the weapon-upgrade teaching step each time the screen is enabled.
        var steps = new List<StepInfo>();
        steps.Add( new StepInfo( E_Teach.weaponUpgrade, string.Empty, false ) );
        TeachController.ExecutionNextStep(steps, gameObject, false);
	}

    void OnDisable()
    {
        var menu = UIFunctionRoot.Instance.GetComponentInChildren<UIFunctionMenu_new>();
        if (menu)
            menu.show(null);
    }

	public string ListenerName()
	{
		return GetType().FullName;
	}
	
	/// <summary>
	/// Gold and alloy changes can flip affordability on both pages, so both condition pages are
	/// redrawn.
	/// </summary>
	public void OnEvent(string event_name, object event_sender, object event_args)
	{
		if ("EVENT_ACCOUNT_HEJIN_CHANGED" == event_name || "EVENT_ACCOUNT_GOLD_CHANGED" == event_name)
        {
			RefreshStarUp_Condition();
			RefreshAdvanceUp_Condition();
        }
		else if ("EVENT_UI_WEAPON_REBUILD_STAR_UP" == event_name)
		{
			// Same handler as the diamond star-up success callback, so both paths redraw and show
			// the result screen.
			OnClickIpmBtnSuccess();
		}
	}


	/// <summary>
	/// Unregisters from both event sources so neither sends events to a destroyed object.
	/// </summary>
	void OnDestroy()
	{
		PlayerInfo.Instance.DelEventListener(this);
        UIManager.DelEventListener(this);
        if (UIEquipRebuilds.m_UIEquipRebuilds == this)
        {
            UIEquipRebuilds.m_UIEquipRebuilds = null;
        }
        // Makes the next created screen open on the first tab.
        m_iCurPage = 0;
	}

	
	#endregion

    #region UI Callback Events
    /// <summary>
    /// Tab 0 opens advancing, tab 1 star-up and tab 3 inheriting; index 2 gets no click handler
    /// here.
    /// </summary>
    protected override void RegisterEvent()
    {
        // 主界面框
        UIEventListener.Get(tabButton[0].gameObject).onClick = onClickTab_AdvanceUp;
        UIEventListener.Get(tabButton[1].gameObject).onClick = onClickTab_StarUp;
        UIEventListener.Get(tabButton[3].gameObject).onClick = onClickTab_Inherit;

        UIHelper.AddBtnClickEventListener(returnBtn, OnClickReturnBtn);

        UIHelper.AddBtnClickEventListener(this.advanceUpCondition.btn_up, OnClick_AdvanceUp0);

        UIHelper.AddBtnClickEventListener(this.starUpCondition.btn_up, OnClick_StarUp);

        UIHelper.AddBtnClickEventListener(this.inheritCondition.btn_star_inherit, OnClick_Inherit_Star);
        UIHelper.AddBtnClickEventListener(this.inheritCondition.btn_advance_inherit, OnClick_Inherit_Advance);
    }

    //处理进阶
    void SendAdvanceRequest(WeaponData weapon)
    {
        // At max rank the camera is dropped so the message box shows in front, and
        // DiscontentRightBtn restores depth 5 when it is closed.
        if (weapon.weaponAdvanceLv == weapon.MaxAdvanceRank)
        {
			mainCamera.depth = -1;
            ShowUnIncreaseMessageBox("07700029", "07700030");
        }
        else
        {
            // Sends the request for mCurWeaponId, not for the passed weapon's id.
            Protocol_AdvanceWeapon.Request(mCurWeaponId, 0, 0, 0);
        }
    }
    #endregion
    

    #region Button OnClick
    /// <summary>
    /// Hides the advance effect and the rising label before running the return logic and hiding the
    /// screen.
    /// </summary>
    private void OnClickReturnBtn(GameObject go) {
        UIHelper.SetVisible(fx_advance, false);
        UIHelper.SetVisible(showAllValueImprove, false);
        HandleReturnLogic();
        UIManager.SetUIVisible("UIEquipRebuilds", false);
    }

    /// <summary>
    /// During tutorial 1102 it moves the hint to the return button, adds a 150-unit collider on
    /// non-16:9 screens, lowers the advance button's raised depths back to 4, 5 and 10, and marks
    /// the step finished.
    /// </summary>
    private void OnClick_AdvanceUp0(GameObject go) {
        WeaponData weaponData;
        PlayerInfo.GetWeaponData(mCurWeaponId, out weaponData);
        
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_WeaponPart))
        {
            HideTutorialClick();
            ShowTutorialClick(returnBtn.transform, false);
            this.m_BoxCollider.transform.parent = returnBtn.transform;
            UISprite mysprite = returnBtn.GetComponent<UISprite>();
            if (!UIRoot.is_16_9)
            {
                BoxCollider mybox = mysprite.gameObject.AddComponent<BoxCollider>();
                mybox.enabled = true;
                mybox.size = new Vector3(150, 150, 150);
                mybox.center = new Vector3(0, 0, 0);
                UIHelper.AddBtnClickEventListener(mybox.gameObject, OnClickReturnBtn);
            }
            mysprite.depth = 31;
            UIHelper.SetVisible(m_BoxCollider, true);
            this.advanceUpCondition.btn_up.GetComponent<UITexture>().depth = 5;
            this.advanceUpCondition.btn_up.transform.FindChild("Background").GetComponent<UISprite>().depth = 4;
            this.advanceUpCondition.btn_up.transform.FindChild("Label").GetComponent<UILabel>().depth = 5;
            this.advanceUpCondition.btn_up.transform.FindChild("RedDot").GetComponent<UISprite>().depth = 10;
            PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_1102_WeaponPart);
        }

        // The cost is the requirement stored under key 1, the same entry
        // RefreshAdvanceUp_Condition treats as money and leaves out of the material list.
        if (PlayerInfo.check_money(0, weaponData.AdvanceUpRequirements[1], true))
            SendAdvanceRequest(weaponData);
        
		// Steps the upgrade teaching sequence on every click, whether or not a request was sent.
		var steps = new List<StepInfo>();
		steps.Add( new StepInfo( E_Teach.weaponUpgrade, string.Empty, false ) );
		TeachController.ExecutionNextStep(steps, gameObject, false);
    }

    /// <summary>
    /// Uses the gold cached by the last RefreshStarUp_Condition; after the check passes it hides
    /// the hint and undoes the 32, 33 and 34 depths set during the star tutorial.
    /// </summary>
    void OnClick_StarUp(GameObject go) {
		WeaponData weaponData;
		PlayerInfo.GetWeaponData(mCurWeaponId, out weaponData);
        if (PlayerInfo.check_money(0, gold, true))
        {
            HideTutorialClick();
            UIHelper.SetVisible(m_BoxCollider, false);
            this.starUpCondition.btn_up.gameObject.transform.FindChild("Background").GetComponent<UISprite>().depth = 6;
            this.starUpCondition.btn_up.gameObject.transform.FindChild("Label").GetComponent<UILabel>().depth = 8;
            this.starUpCondition.btn_up.gameObject.transform.FindChild("RedDot").GetComponent<UISprite>().depth = 10;
            Protocol_ImproveWeapon.Request(mCurWeaponId);
        }
    }
	
	/// <summary>
	/// Hides the model while the diamond request runs; on success OnClickAdvBtnSuccess takes over
	/// the camera, otherwise the last callback shows the model again.
	/// </summary>
	public void OnClickAdvanceUpWithDiamond()
	{
		this.HideWeaponModel();
		Protocol_AdvanceWeapon.AdvanceUpAsync(mCurWeaponId, 1
			, OnClickAdvBtnSuccess
			, this.ShowWeaponModel);
	}
	
	/// <summary>
	/// Diamond star-up; mirrors the advance path with OnClickIpmBtnSuccess as its success handler.
	/// </summary>
	public void OnClickStarUpWithDiamond()
	{
		this.HideWeaponModel();
		Protocol_ImproveWeapon.ImproveUpAsync(mCurWeaponId, 1
			, OnClickIpmBtnSuccess
			, this.ShowWeaponModel);
	}

    public void OnClickOneKeyFullUpgrade() {
        // A clone is taken first because the stored weapon data changes once the upgrade
        // completes, and the result screen compares before and after.
        var before = (WeaponData)PlayerInfo.GetWeaponData(mCurWeaponId).Clone();
        this.HideWeaponModel();
        Protocol_WeaponBuild.OnKeyFullUpgradeAsync( mCurWeaponId, () =>
        {
            var after = PlayerInfo.GetWeaponData(mCurWeaponId);
            // ShowWeaponModel is passed so the model returns when the result screen closes.
            UISuccessful.ShowWeaponUpgrade(before, after, ShowWeaponModel);
            InitWeaponBaseInfo(0);
            this.RefreshAdvanceUp_Condition();
            this.RefreshStarUp_Condition();
            this.RefreshAttribute();
            this.m_WeaponAttrsRoot.repositionNow = true;
            this.InitWeaponBaseInfo(1);
            foreach (var v in m_MainRedDot)
                UIHelper.SetVisible(v, false);
        }, this.ShowWeaponModel );
    }
    #endregion
	
	#region Inherit Related
    /// <summary>
    /// The true flag asks for advance inheritance sources; a null list shows an error and leaves
    /// the screen open.
    /// </summary>
    private void OnClick_Inherit_Advance(GameObject go) {
        HideTutorialClick();
		WeaponData weapondata;
		if(!PlayerInfo.GetWeaponData(mCurWeaponId,out weapondata)) return;
		var inherits = PlayerInfo_Weapon.GetInheritSourceWeapons(true,weapondata);
		if (null == inherits)
		{
			UIHelper.ShowErrorInfo(LanguageParser.TranslateLanguageID("id#407"));
			return;
		}
		// Setting page 3 before hiding makes the next OnEnable select the inherit tab when
		// returnCallback shows this screen again.
		m_iCurPage = 3;
		UIManager.SetUIVisible("UIEquipRebuilds", false);
		var inherit_ui = UIHelper.ShowUIAndDestroyPre("UIWeaponInherit").GetComponent<UIWeaponInherit>();
		inherit_ui.setReturn(returnCallback);
		inherit_ui.ShowInherit(true, weapondata, inherits);
    }

    /// <summary>
    /// Same flow as the advance inheritance handler but asks for star inheritance sources with
    /// false.
    /// </summary>
    private void OnClick_Inherit_Star(GameObject go) {
		WeaponData weapondata;
		if(!PlayerInfo.GetWeaponData(mCurWeaponId,out weapondata)) return;
		var inherits = PlayerInfo_Weapon.GetInheritSourceWeapons(false,weapondata);
		if (null == inherits)
		{
			UIHelper.ShowErrorInfo(LanguageParser.TranslateLanguageID("id#407"));
			return;
		}
		m_iCurPage = 3;
		UIManager.SetUIVisible("UIEquipRebuilds", false);
		var inherit_ui = UIHelper.ShowUIAndDestroyPre("UIWeaponInherit").GetComponent<UIWeaponInherit>();
		inherit_ui.setReturn(returnCallback);
		inherit_ui.ShowInherit(false, weapondata, inherits);
    }
	#endregion

    #region Tutorial related
    /// <summary>
    /// Hides the hint before moving it, places it at (90,-30) on the return button or at the origin
    /// elsewhere, then reparents it.
    /// </summary>
    void ShowTutorialClick(Transform parent, bool show_black)
    {
        UIHelper.SetVisible(m_TutorialClick.m_TutorialClickRoot, false);
        if (parent == this.returnBtn.transform)
        {
            this.m_TutorialClick.m_TutorialClickRoot.transform.localPosition = new Vector3(90, -30, 0);
        }
        else
        {
            this.m_TutorialClick.m_TutorialClickRoot.transform.localPosition = new Vector3(0, 0, 0);
        }

        //武器继承还要单独处理一下图片的位置否则“武器属性不足”等图片会挡住。
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_4102_WeaponInherited) && !PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_4102_WeaponInherited, 1))
        {
            // While inheritance tutorial step 1 is pending, black textures at x of -1360 or 1360
            // are pushed 30 units outward; after the shift x no longer matches, so repeated calls
            // move each texture only once.
            List<UITexture> lists = new List<UITexture>();
            this.m_TutorialClick.m_Black.transform.GetComponentsInChildren(true, lists);

            if (lists.Count > 0)
            {
                for (int i = 0; i < lists.Count; i++)
                {
                    if (lists[i].transform.localPosition.x == -1360)
                    {
                        lists[i].transform.localPosition = new Vector3(-1390, lists[i].transform.localPosition.y, lists[i].transform.localPosition.z);
                    }
                    else if (lists[i].transform.localPosition.x == 1360)
                    {
                        lists[i].transform.localPosition = new Vector3(1390, lists[i].transform.localPosition.y, lists[i].transform.localPosition.z);
                    }
                }
            }
        }

        // With worldPositionStays false the local position set above is kept relative to the new
        // parent.
        this.m_TutorialClick.m_TutorialClickRoot.transform.SetParent(parent, false);
        UIHelper.SetVisible(m_TutorialClick.m_Black, show_black);
        UIHelper.SetVisible(m_TutorialClick.m_TutorialClickRoot, true);
        // Re-enables the animator so the hint animates again after being hidden.
        this.m_TutorialClick.m_TutorialClickRoot.GetComponent<Animator>().enabled = true;
    }

    /// <summary>
    /// Hides only the hint root; the black overlay and the box collider keep their state.
    /// </summary>
    void HideTutorialClick()
    {
        UIHelper.SetVisible(m_TutorialClick.m_TutorialClickRoot, false);
    }
    #endregion

    #region 升阶 related

    /// <summary>
    /// RefreshExtra runs before the weapon check, so cost labels and previews update even when the
    /// lookup fails.
    /// </summary>
    public void RefreshAdvanceUp_Condition()
    {
        this.RefreshExtra();
        WeaponData weapon;
        if (!PlayerInfo.GetWeaponData(mCurWeaponId, out weapon)) return;

        if (weapon.weaponAdvanceLv == weapon.MaxAdvanceRank)
        {
            UIHelper.SetVisible(this.advanceUpCondition.root_highest, true);
            UIHelper.SetVisible(this.advanceUpCondition.root_normal, false);
        }
        else
        {

            UIHelper.SetVisible(this.advanceUpCondition.root_highest, false);
            UIHelper.SetVisible(this.advanceUpCondition.root_normal, true);
            ItemTemplate itemTemplate = Item.ItemLinkIDToItemTemplate[weapon.weaponID];
            // Key 1 is the money cost and is shown separately; the remaining entries are
            // materials, one button each.
            var advanceUpRequirements = weapon.AdvanceUpRequirements
                .Where(r => r.Key != 1).ToList();
            int idx = 0;
            // Buttons are pooled: missing ones are created under part_root[idx], and extra ones
            // are hidden, so 3 materials with 4 pooled buttons shows 3 and hides 1.
            for (; idx < advanceUpRequirements.Count; idx++)
            {
                if (idx >= weaponMenuBtns.Count)
                {
                    var one = ResourcesLoad.LoadUI_RemovePanel<UIEquipRebuildMenuBtn>();
                    ResourcesLoad.AddToParent<UIEquipRebuildMenuBtn>(advanceUpCondition.part_root[idx], one);
                    weaponMenuBtns.Add(one);
                }
                UIHelper.SetVisible(weaponMenuBtns[idx], true);
            }
            for (; idx < weaponMenuBtns.Count; idx++)
                UIHelper.SetVisible(weaponMenuBtns[idx], false);
            int cost;
            // TryGetValue leaves cost at 0 when there is no key-1 entry.
            weapon.AdvanceUpRequirements.TryGetValue(1, out cost);
            UIHelper.SetLabelText(this.advanceUpCondition.moneyCost, cost.ToString());
            // Fills the buttons in a delayed callback; idx1 is captured per iteration so each
            // click handler opens the get-way panel for its own material.
            DelayedDo(() =>
            {
                var v = 0;
                foreach (var r in advanceUpRequirements)
                {
                    var idx1 = v++;
                    var one = weaponMenuBtns[idx1];
                    one.itemId = r.Key;
                    one.need = r.Value;
                    // state is true when the owned count meets the need, e.g. 5 owned against 4
                    // needed.
                    one.state = PlayerInfo.GetItemCount(r.Key) >= r.Value;
                    UIHelper.AddBtnClickEventListener(one.gameObject, (go) =>
                    {
                        ShowAdvanceMaterial_First(one.itemId, one.need, idx1, one.state);
                    });
                    one.Refresh();
                }
            }, 0, 1, 2);
            // canAdv looks at materials only; the money cost is not part of it.
            bool canAdv = true;
            for (int i = 0; i < advanceUpRequirements.Count; i++)
            {
                var i1 = advanceUpRequirements[i];
                if (PlayerInfo.GetItemCount(i1.Key) < i1.Value)
                    canAdv = false;
            }

            var diamond_ok = PlayerInfo.check_money(0, cost, false);
            // Colors the cost red when PlayerInfo.golds is below it.
            SetWidgetColorOrDefault(advanceUpCondition.moneyCost, PlayerInfo.golds < cost, Color.red);
            // Tutorial 1101 points the hint at the return button, adds a collider on non-16:9
            // screens, raises the button sprite to depth 31 and marks the step finished.
            if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101_WeaponPart))
            {
                ShowTutorialClick(returnBtn.transform, false);
                this.m_BoxCollider.transform.parent = returnBtn.transform;
                UISprite boxSprite = returnBtn.GetComponent<UISprite>();
                if (!UIRoot.is_16_9)
                {
                    BoxCollider mybox = boxSprite.gameObject.AddComponent<BoxCollider>();
                    mybox.enabled = true;
                    mybox.size = new Vector3(150, 150, 150);
                    mybox.center = new Vector3(0, 0, 0);
                    UIHelper.AddBtnClickEventListener(mybox.gameObject, OnClickReturnBtn);
                }
                boxSprite.depth = 31;
                UIHelper.SetVisible(this.m_BoxCollider, true);
                PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_1101_WeaponPart);
            }
            else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_WeaponPart))
            {
                // When materials are short, tutorial 1102 is marked finished here.
                if (!canAdv)
                {
                    PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_1102_WeaponPart);
                }

            }

            // With materials ready during tutorial 1102 the advance button's parts go to depths 31
            // to 34 above the overlay; OnClick_AdvanceUp0 lowers them again.
            if (canAdv && PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_WeaponPart))
            {
                ShowTutorialClick(this.advanceUpCondition.btn_up.transform, false);
                this.m_BoxCollider.transform.parent = this.advanceUpCondition.btn_up.transform;
                this.advanceUpCondition.btn_up.GetComponent<UITexture>().depth = 31;
                this.advanceUpCondition.btn_up.transform.FindChild("Background").GetComponent<UISprite>().depth = 32;
                this.advanceUpCondition.btn_up.transform.FindChild("Label").GetComponent<UILabel>().depth = 33;
                this.advanceUpCondition.btn_up.transform.FindChild("RedDot").GetComponent<UISprite>().depth = 34;
                UIHelper.SetVisible(this.m_BoxCollider, true);
                m_BoxCollider.transform.localPosition = new Vector3(-507, 290, 0);

            }
            // Unlike canAdv this includes the key-1 entry, also checked through GetItemCount, and
            // it drives both advance red dots.
            bool canAdvanceUp = weapon.AdvanceUpRequirements.All(item => PlayerInfo.GetItemCount(item.Key) >= item.Value);
            UIHelper.SetVisible(advanceUpCondition.m_RedDot, canAdvanceUp);
            UIHelper.SetVisible(m_MainRedDot[0], canAdvanceUp);

        }
    }

    #endregion

    #region 升星 related

    /// <summary>
    /// Hides the star tab dot first, so any early return below leaves it hidden.
    /// </summary>
    private void RefreshStarUp_Condition()
    {
        RefreshExtra();
        m_MainRedDot[1].gameObject.SetActive(false);

        WeaponData weapon;
        if (!PlayerInfo.GetWeaponData(mCurWeaponId, out weapon)) return;

        if (weapon.weaponStarLv >= weapon.MaxStarLv)
        {
            UIHelper.SetVisible(this.starUpCondition.root_highest, true);
            UIHelper.SetVisible(this.starUpCondition.root_normal, false);
        }
        else
        {
            UIHelper.SetVisible(this.starUpCondition.root_highest, false);
            UIHelper.SetVisible(this.starUpCondition.root_normal, true);
            // Preview values come from the inherited star attributes at the next star level, e.g.
            // star 2 reads the level-3 attributes.
            var inheritattrs = PlayerInfo_Weapon.GetInheritStarAttrs(weapon, (int)weapon.weaponStarLv + 1);
            String strattri1 = String.Format(LanguageParser.TranslateLanguageID("get_weaponstarup_attri_01"), Item.AttrValueStr(4, inheritattrs[G_CONST.ATTR_SHOW_ORDER_NORMAL[1]]));
            String strattri2 = String.Format(LanguageParser.TranslateLanguageID("get_weaponstarup_attri_02"), Item.AttrValueStr(3, inheritattrs[G_CONST.ATTR_SHOW_ORDER_NORMAL[2]]));
            UIHelper.SetLabelText(this.starUpCondition.m_StarAttri[0], strattri1);
            UIHelper.SetLabelText(this.starUpCondition.m_StarAttri[1], strattri2);
            ItemTemplate itemTemplate = Item.ItemLinkIDToItemTemplate[weapon.weaponID];
            gold = 0;
            lvyehejin = 0;
            // If no star-up config is found, the method returns and leaves the cost widgets as
            // they were.
            if (!Item.GetStarUp_Config(itemTemplate, (int)weapon.weaponStarLv, out gold, out lvyehejin))
                return;
			// First visit during the rank-up tutorial: the tab red dot is lifted to depth 33 and
			// the hint is put on the tab.
			if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Other_WeaponRankUp))
			{
                UIHelper.SetVisible(this.m_BoxCollider, true);
                this.tabButton[1].gameObject.transform.FindChild("RedDot").GetComponent<UISprite>().depth = 33;
				//如果是第一次打开升星界面
				ShowTutorialClick(tabButton[1].transform, false);
			}
            ItemTemplate consumeTemplate;
            Item.GetItemTemplate(Item.ItemTemplateID_SecretToken, out consumeTemplate);
            UIHelper.SetSprite(this.starUpCondition.cond1_sprite, consumeTemplate.icon);
            // cond1 is red when NewCurrency is below the alloy cost and green otherwise.
            if (PlayerInfo.NewCurrency < lvyehejin)
            {
                UIHelper.SetLabelColor(this.starUpCondition.cond1_label, Color.red);
            }
            else
            {
                UIHelper.SetLabelColor(this.starUpCondition.cond1_label, Color.green);
            }
            UIHelper.SetLabelText(this.starUpCondition.cond1_label, lvyehejin.ToString());

            Item.GetItemTemplate(Item.ItemTemplateID_Gold, out consumeTemplate);
            UIHelper.SetSprite(this.starUpCondition.cond2_sprite, consumeTemplate.icon);
            // cond2 is red when the gold check fails.
            SetWidgetColorOrDefault(this.starUpCondition.cond2_label, !PlayerInfo.check_money(0, gold, false), Color.red);
            UIHelper.SetLabelText(this.starUpCondition.cond2_label, gold.ToString());
            // The button is enabled on the alloy amount alone; gold affects only the red dots,
            // e.g. enough alloy but too little gold gives an active button with hidden dots, and
            // OnClick_StarUp then checks gold.
            if (PlayerInfo.NewCurrency >= lvyehejin)
            {
                UIHelper.SetSprite(this.starUpCondition.btn_Bk, "LevelUp_Btn");
                starUpCondition.btn_label.effectStyle = UILabel.Effect.Shadow;
                starUpCondition.btn_label.effectColor = new Color(255f / 255, 255f / 255, 255f / 255);
                starUpCondition.btn_label.effectDistance = new Vector2(1, 1);
                UIHelper.SetLabelColor(this.starUpCondition.btn_label, new Color(47f / 255, 16f / 255, 0f / 255));
                starUpCondition.btn_up.GetComponent<BoxCollider>().enabled = true;
                m_MainRedDot[1].gameObject.SetActive(PlayerInfo.check_money(0, gold, false));
                this.starUpCondition.m_RedDot.gameObject.SetActive(PlayerInfo.check_money(0, gold, false));
            }
            else
            {
				m_MainRedDot[1].gameObject.SetActive(false);
                UIHelper.SetSprite(this.starUpCondition.btn_Bk, "Btn_Gray");
                starUpCondition.btn_label.effectStyle = UILabel.Effect.Shadow;
                starUpCondition.btn_label.effectColor = new Color(0, 0, 0);
                starUpCondition.btn_label.effectDistance = new Vector2(2, 3);
                UIHelper.SetLabelColor(this.starUpCondition.btn_label, Color.white);
                UIHelper.SetVisible(this.starUpCondition.m_RedDot, false);
                // Disabling the collider stops clicks on the grayed button.
                starUpCondition.btn_up.GetComponent<BoxCollider>().enabled = false;

            }
        }
    }

    #endregion

    #region Common Part

    /// <summary>
    /// Reloads only when no model exists or the weapon id changed, destroying the old model first.
    /// </summary>
    private void LoadAndSetRebulidWeapon()
    {
		
        if (mCurWeapon == null || curWeaponInstanceID != mCurWeaponId)
        {
            if (mCurWeapon != null)
            {
                GameObject.Destroy(mCurWeapon);
            }

            WeaponData weapondata;
            PlayerInfo.GetWeaponData(mCurWeaponId,out weapondata);
			
            mCurWeapon = WeaponAssembly.LoadWeaponModel(weapondata.weaponID);
            // If loading fails, curWeaponInstanceID stays unchanged and mCurWeapon stays null, so
            // the next call tries again.
            if (mCurWeapon != null)
            {
                curWeaponInstanceID = mCurWeaponId;
                mCurWeapon.transform.SetParent(weaponRootNode.transform, false);
                // Fixed orientation used for every weapon model under weaponRootNode.
                mCurWeapon.transform.localEulerAngles = new Vector3(270f, 85, 0);
            }
        }
    }
	/// <summary>
	/// Returns at once when enough of the item is owned, so clicking a satisfied material does
	/// nothing.
	/// </summary>
	private void ShowAdvanceMaterial_First(int itemId, int itemNum, int m_Index, bool m_State)
    {
        if (PlayerInfo.GetItemCount(itemId) >= itemNum) return;
		mainCamera.depth = -1;
        // Reuses a UIGetWay already under the organize root and loads a new one only if none is
        // found.
        uiGetWay = UnityCompatibilityHelper.GetComponentInChildren<UIGetWay>(m_UIWeaponPartOrganizeRoot, true);
        if (uiGetWay == null)
        {
            uiGetWay = ResourcesLoad.LoadUI_RemovePanel<UIGetWay>();
        }
        ResourcesLoad.AddToParent(m_UIWeaponPartOrganizeRoot, uiGetWay);
        uiGetWay.ShowMaterialWay(Item.GetItemTemplate(itemId), itemNum);
        // Jumping elsewhere hides this screen and returning from the panel shows it again.
        uiGetWay.JumpCallback = () =>
        {
            UIManager.SetUIVisible("UIEquipRebuilds", false);
        };
        uiGetWay.ReturnCallback = () =>
        {
            UIManager.SetUIVisible("UIEquipRebuilds", true);
        };
        UIHelper.SetVisible(m_UIWeaponPartOrganizeRoot, true);
    }
    /// <summary>
    /// attrs holds eight stat values in fixed order and is indexed in step with show_attr_ids, so
    /// the two must line up entry for entry.
    /// </summary>
    private void RefreshAttribute()
    {
        int[] attributes = ItemTemplate.show_attr_ids;
        WeaponData ownerWeapon = PlayerInfo.GetWeaponData(mCurWeaponId);
        ItemTemplate itemTemplate = Item.ItemLinkIDToItemTemplate[ownerWeapon.weaponID];
        var attrs = new[] { ownerWeapon.firePower, ownerWeapon.criticalHit, ownerWeapon.penetration, ownerWeapon.fireSpeed, ownerWeapon.clipCapacity, ownerWeapon.reload_time, ownerWeapon.accurate, ownerWeapon.recoil };
        for (int i = 0; i < attributes.Length; i++)
        {
            string attriName = string.Format(E_NEWATTR.enum_name(attributes[i]), Item.AttrValueStr(attributes[i], attrs[i]));
            //基础属性 + 继承属性。
            var advattrs = PlayerInfo_Weapon.GetInheritAdvanceAttrs(ownerWeapon, ownerWeapon.MaxAdvanceRank);
            var starattrs = PlayerInfo_Weapon.GetInheritStarAttrs(ownerWeapon, ownerWeapon.MaxStarLv);
            m_WeaponAttrsRoot.transform.GetChild(i).GetComponent<UIWeaponAttributeBar>().Show(attriName,
                Item.AttrValuePerformance(itemTemplate.subType, attributes[i], attrs[i] + advattrs[G_CONST.ATTR_SHOW_ORDER_NORMAL[i]] + starattrs[G_CONST.ATTR_SHOW_ORDER_NORMAL[i]]),
                Item.AttrValuePerformance(itemTemplate.subType, attributes[i], attrs[i]));
        }

        //属性区域属性
        RefreshUpgradeAttribute();
        m_WeaponAttrsRoot.Reposition();
    }
    /// <summary>
    /// why selects the parts to update: 0 updates all, 1 adds the advance level, 2 adds the stars,
    /// e.g. why 2 leaves the name and advance level untouched.
    /// </summary>
    private void InitWeaponBaseInfo(int why)
    {
        WeaponData weaponData = null;
        if (!PlayerInfo.GetWeaponData(mCurWeaponId, out weaponData)) return;
        ItemTemplate itemTemplate = Item.ItemLinkIDToItemTemplate[weaponData.weaponID];
        // Quality values 1 to 4 map to sprites; other values keep the previous sprite.
        if (weaponData.weaponQualityLv == 1)
            UIHelper.SetSprite(weaponBaseInfo.m_Quality, "Level_One");
        else if (weaponData.weaponQualityLv == 2)
            UIHelper.SetSprite(weaponBaseInfo.m_Quality, "Level_Two");
        else if (weaponData.weaponQualityLv == 3)
            UIHelper.SetSprite(weaponBaseInfo.m_Quality, "Level_Three");
        else if (weaponData.weaponQualityLv == 4)
            UIHelper.SetSprite(weaponBaseInfo.m_Quality, "Level_Four");
        if (why == 0)
            UIHelper.SetLabelText(weaponBaseInfo.name, itemTemplate.name);
        string str = E_WEAPON.enum_name(itemTemplate.subType);
        UIHelper.SetLabelText(weaponBaseInfo.m_Type, str);
        UIHelper.SetLabelText(weaponBaseInfo.fire, weaponData.firePower.ToString());
        if (why == 0 || why == 1)
            weaponBaseInfo.advance_level.Level = (int)weaponData.weaponAdvanceLv;
        UIHelper.SetSprite(weaponBaseInfo.gradeLevel, "grade_" + itemTemplate.grade);
        if (why == 0 || why == 2)
            PlayerInfo_Weapon.FillWeaponStars((int)weaponData.weaponStarLv, weaponBaseInfo.stars);
    }

    #region Inherit Page
    /// <summary>
    /// Called when the rise tween of the improvement label ends.
    /// </summary>
    void OnShowAllValueEnd()
    {
        UIHelper.SetVisible(this.showAllValueImprove, false);
    }
	
	
	#endregion

    #endregion

    #region External Calls
    //升阶

    public void OnClickAdvBtnSuccess()
    {
        // Places the label at y 280 and tweens it to y 480 over one second before hiding it.
        showAllValueImprove.transform.position = new Vector3(-526, PART_MOVE_DELTA);
        UIHelper.SetVisible(showAllValueImprove, true);
        UIHelper.SetWidgetTweenPosition(showAllValueImprove.gameObject,
            1f,
            new Vector3(-526, PART_MOVE_DELTA),
            new Vector3(-526, 480),
            () => { this.OnShowAllValueEnd(); });

        // before is rebuilt from after with one advance level less, e.g. after at 5 gives before
        // at 4, so it assumes a single-level gain.
        var after = PlayerInfo.GetWeaponData(mCurWeaponId);
        var before = (WeaponData)after.Clone();
        --before.weaponAdvanceLv;
        // Keeps the model camera hidden and hands it to the result screen, which gets no close
        // callback here.
        this.mainCamera.depth = -1;
        var successUI = UISuccessful.ShowWeaponUpgrade(before, after, null);
        successUI.mainCamera = this.mainCamera;

        // Refreshes conditions, bars and the advance level display to match the new rank.
        this.RefreshAdvanceUp_Condition();
        this.RefreshAttribute();
        this.m_WeaponAttrsRoot.repositionNow = true;
        this.InitWeaponBaseInfo(1);
    }

    //升星
    void OnClickIpmBtnSuccess()
    {
        // Refreshes the star page first, then rebuilds before as one star lower than after, e.g. 3
        // stars gives 2, for the result screen.
        this.RefreshStarUp_Condition();
        var after = PlayerInfo.GetWeaponData(mCurWeaponId);
        var before = (WeaponData)after.Clone();
        --before.weaponStarLv;
        this.mainCamera.depth = -1;
        var successUI = UISuccessful.ShowWeaponUpgrade(before, after, null);
        successUI.mainCamera = this.mainCamera;
        RefreshAttribute();
        m_WeaponAttrsRoot.repositionNow = true;
        // why 2 updates only the stars among the optional base info parts.
        InitWeaponBaseInfo(2);
    }
    #endregion
    /// <summary>
    /// Shared by both condition refreshers: diamond label, upgrade preview, one-key price and
    /// one-key button visibility.
    /// </summary>
    void RefreshExtra()
    {
        this.RefershCostButtonLabel();
        this.RefreshUpgradeAttribute();

        // The price label is written only when both the product and its IAP detail exist;
        // otherwise it keeps its old text.
        var iapProduct = PlayerInfo_IAP.GetProduct(PlayerInfo_IAP.PRODUCT_ID_WEAPON_MAX);
        var iapDetail = iapProduct != null ? PlayerInfo_IAP.GetIAP(iapProduct.iapId) : null;
        if (iapDetail != null)
            UIHelper.SetLabelText(OneKeyUpgradeCostLabel, iapDetail.str_pay_cny);
        var weapon = PlayerInfo.GetWeaponData(mCurWeaponId);
        UIHelper.SetVisible(OneKeyUpgradeButton, weapon.weaponAdvanceLv < weapon.MaxAdvanceRank || weapon.weaponStarLv < weapon.MaxStarLv);
    }

    /// <summary>
    /// Only tabs 0 and 1 have a diamond label; at max level the label keeps its previous text.
    /// </summary>
    void RefershCostButtonLabel()
    {
        WeaponData weapon = PlayerInfo.GetWeaponData(mCurWeaponId);
		switch (currentTab)
		{
		case 0:
			if (weapon.weaponAdvanceLv < weapon.MaxAdvanceRank)
			{
                ImproveDiamondUpgradeCostLabel.text = weapon.AdvanceUpDiamond.ToString();
                // Money type 1 is used for diamond prices, where the gold checks pass 0.
                SetWidgetColorOrDefault(ImproveDiamondUpgradeCostLabel, !PlayerInfo.check_money(1, weapon.AdvanceUpDiamond, false), Color.red);
			}
			break;
		case 1:
			if (weapon.weaponStarLv < weapon.MaxStarLv)
			{
                StarDiamondUpgradeCostLabel.text = weapon.StarUpDiamond.ToString();
                SetWidgetColorOrDefault(StarDiamondUpgradeCostLabel, !PlayerInfo.check_money(1, weapon.StarUpDiamond, false), Color.red);
			}
			break;
		}
    }
    //刷新绿色提升标签显示
    void RefreshUpgradeAttribute()
    {
        // Clones the weapon and raises the level on the selected tab's axis by one, e.g. rank 3
        // becomes 4 on tab 0.
        WeaponData weapon = PlayerInfo.GetWeaponData(mCurWeaponId);

        int[] attributes = ItemTemplate.show_attr_ids;
        WeaponData weaponAfter = (WeaponData)weapon.Clone();
        bool canImprove;
        switch (currentTab)
        {
            case 0:
                canImprove = weapon.weaponAdvanceLv < weapon.MaxAdvanceRank;
                ++weaponAfter.weaponAdvanceLv;
                break;
            case 1:
                canImprove = weapon.weaponStarLv < weapon.MaxStarLv;
                ++weaponAfter.weaponStarLv;
                break;
            // Other tabs such as inherit leave the previews untouched.
            default:
                return;
        }
        for (int i = 0; i < attributes.Length; i++)
        {
            var curAttri = m_WeaponAttrsRoot.transform.GetChild(i).GetComponent<UIWeaponAttributeBar>();
            // When the weapon is already at max, the bars are not touched and keep their earlier
            // preview state.
            if (canImprove)
            {
                // Shows the green value only when the raised clone differs, e.g. 100 before and
                // 110 after shows 110; equal values hide it.
                int attrValAfter = weaponAfter.GetAttr(attributes[i]);
                if (attrValAfter != weapon.GetAttr(attributes[i]))
                    curAttri.ShowUpgradeProp(Item.AttrValueStr(attributes[i], attrValAfter));
                else
                    curAttri.HideUpgradeProp();
            }
        }
    }

    

	/// <summary>
	/// Translates the title and body ids and attaches DiscontentRightBtn to the right button.
	/// </summary>
	public void ShowUnIncreaseMessageBox(string title, string content)
	{
		string content1 = null;
		string context2 = LanguageParser.TranslateLanguageID("06900057");
		string title1 = LanguageParser.TranslateLanguageID(title);
		string content02 = LanguageParser.TranslateLanguageID(content);
		string btn = null;
		UIHelper.showMessageBox(content1,
			context2,
			title1, content02, 
			btn,
			null,
			DiscontentRightBtn, Vector3.zero);
	}

	/// <summary>
	/// Closes the tip box and brings the model camera back to depth 5, undoing the drop in
	/// SendAdvanceRequest.
	/// </summary>
	private void DiscontentRightBtn()
	{
		UIManager.HideUI("UITip");
		mainCamera.depth = 5;

	}

	/// <summary>
	/// Matches by GameObject; if go matches no tab button, currentTab keeps its value and all
	/// buttons are deselected.
	/// </summary>
	private void change_tab(GameObject go)
	{
		for (int i = 0; i < tabButton.Count; i++)
		{
			if (tabButton[i].gameObject == go)
			{
				tabButton[i].isSelected = true;
				currentTab = i;
			}
			else
			{
				tabButton[i].isSelected = false;
			}
		}

		for (int i = 0; i < tabRoot.Count; i++)
		{
			tabRoot[i].SetActive(i == currentTab);
		}

		// While the inheritance tutorial is active, the hint and black overlay go onto the advance
		// inheritance button on every tab switch.
		if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_4102_WeaponInherited))
		{
			ShowTutorialClick(inheritCondition.btn_advance_inherit.transform, true);
		}
		// Recomputes the green previews for the newly selected tab.
		this.RefreshUpgradeAttribute();
	}

	/// <summary>
	/// change_tab runs first so RefreshExtra inside the refresh sees the new currentTab.
	/// </summary>
	private void onClickTab_AdvanceUp(GameObject go)
	{
        change_tab(go);
        this.RefreshAdvanceUp_Condition();
    }
	
	/// <summary>
	/// Switches tab, then refreshes so costs and previews use tab 1.
	/// </summary>
	private void onClickTab_StarUp(GameObject go)
    {
        change_tab(go);
        this.RefreshStarUp_Condition();

		//如果是第一次打开升星界面
		if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Other_WeaponRankUp))
		{
			// Finishes the rank-up tutorial step, lowers the tab dot back to depth 5, lifts the
			// star button parts to 32, 33 and 34 and points the hint at it.
			PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_Other_WeaponRankUp);
			this.tabButton[1].gameObject.transform.FindChild("RedDot").GetComponent<UISprite>().depth = 5;
			this.starUpCondition.btn_up.gameObject.transform.FindChild("Background").GetComponent<UISprite>().depth = 32;
			this.starUpCondition.btn_up.gameObject.transform.FindChild("Label").GetComponent<UILabel>().depth = 33;
			this.starUpCondition.btn_up.gameObject.transform.FindChild("RedDot").GetComponent<UISprite>().depth = 34;
			ShowTutorialClick(starUpCondition.btn_up.transform, false);
			UIHelper.SetVisible(this.m_BoxCollider, true);
		}
    }

    /// <summary>
    /// The inherit page has no refresh; the tab switch alone sets it up.
    /// </summary>
    private void onClickTab_Inherit(GameObject go)
    {
        change_tab(go);
    }


    /// <summary>
    /// Static check on any weapon id: true only when every requirement, including the key-1 entry,
    /// is covered by GetItemCount.
    /// </summary>
    private static bool GetWeaponAdvanceCondition(int EquipedWeapon)
    {
        WeaponData weaponData;
        PlayerInfo.GetWeaponData(EquipedWeapon, out weaponData);
        return weaponData.AdvanceUpRequirements.All(item => PlayerInfo.GetItemCount(item.Key) >= item.Value);
    }

    /// <summary>
    /// Static check used without an open screen: ids of zero or less give false; otherwise it is
    /// true if star-up is affordable in both currencies or PlayerInfo_Weapon.CanAdvanceUp allows an
    /// advance.
    /// </summary>
    public static bool GetWeaponCanInteractive(int weaponOid)
    {
        if (weaponOid <= 0)
            return false;
        WeaponData weapon;
        PlayerInfo.GetWeaponData(weaponOid, out weapon);
        ItemTemplate itemTemplate = Item.ItemLinkIDToItemTemplate[weapon.weaponID];
        int gold;
        int hejin;
        if (Item.GetStarUp_Config(itemTemplate, (int)weapon.weaponStarLv, out gold, out hejin)
            && PlayerInfo.NewCurrency >= hejin
            && PlayerInfo.check_money(0, gold, false))
            return true;
        if (PlayerInfo_Weapon.CanAdvanceUp(weapon))
            return true;
        return false;
    }

	/// <summary>
	/// Depth 5 puts the model camera back in front; HideWeaponModel uses -1.
	/// </summary>
	public void ShowWeaponModel()
	{
		mainCamera.depth = 5;
	}
	public void HideWeaponModel()
	{
		mainCamera.depth = -1;
	}

    #region Embeded Class
    /// <summary>
    /// Inspector references for the tutorial hint; m_Black is the overlay whose textures
    /// ShowTutorialClick may shift.
    /// </summary>
    [System.Serializable]
    public class TutorialClick
    {
        public GameObject m_TutorialClickRoot;
        public GameObject m_Fig;
        public GameObject m_Ring;
        public GameObject m_Black;
    }
    /// <summary>
    /// One material slot; the red dot is only turned on here, when the item can be combined and its
    /// count label is red.
    /// </summary>
    [System.Serializable]
    public class C_AdvanceOneItem
    {
        public UILabel number;
        public UISprite icon;
        public UISprite background;
        public UISprite redDot;
        [HideInInspector]
        public int item_template_id;

        public void ShowByItemTemplate(ItemTemplate item_template)
        {
            // The atlas bundle name is set before the sprite names.
            this.icon.atlasBundleName = item_template.LoadAtlasName();
            UIHelper.SetSprite(this.icon, item_template.icon);
            UIHelper.SetSprite(this.background, item_template.coloricon);
            if (item_template.CanHeCheng() && this.number.color == Color.red)
            {
                UIHelper.SetVisible(this.redDot, true);
            }
        }
    }

    /// <summary>
    /// Shared fields for material panels: item display, money row and four item slots.
    /// </summary>
    [System.Serializable]
    public class C_MaterialBase
    {
        public UISprite itemIcon;
        public UISprite itemBackground;
        public UILabel itemName;
        public UILabel itemCount;

        public GameObject moneyRoot;
        public UILabel moneyNum;
        public UISprite moneyIcon;

        public C_AdvanceOneItem[] items = new C_AdvanceOneItem[4];

        public void ShowByItemTemplate(ItemTemplate item_template)
        {
            this.itemIcon.atlasBundleName = item_template.LoadAtlasName();
            UIHelper.SetSprite(this.itemIcon, item_template.icon);
            UIHelper.SetSprite(this.itemBackground, item_template.coloricon);
        }
    }

    /// <summary>
    /// Material panel with combine, equip and confirm buttons and three attribute name and value
    /// labels.
    /// </summary>
    [System.Serializable]
    public class C_MaterialFirst : C_MaterialBase
    {
        public GameObject ItemsRoot;
        public UIButton synthesisBtn;
        public UIButton equipBtn;
        public UIButton confirmBtn;
        public GameObject root;
        public GameObject m_Finger;
        public UILabel[] attr_name = new UILabel[3];
        public UILabel[] attr_value = new UILabel[3];
    }

    /// <summary>
    /// Second material panel with its own combine button and the template shown.
    /// </summary>
    [System.Serializable]
    public class C_MaterialSecond : C_MaterialBase
    {
        public UIButton synthesisBtn;
        public GameObject ItemsRoot;

        public GameObject root;
        [HideInInspector]
        public ItemTemplate template;
    }

    /// <summary>
    /// Part display for a get-way entry; ShowByItemTemplate sets atlas, icon and color background.
    /// </summary>
    [System.Serializable]
    public class C_MaterialGetWay
    {
        public UILabel partname;
        public UISprite partsprite;
        public UISprite backgroupd;
        public GameObject root;
        [HideInInspector]
        public ItemTemplate template;
        public void ShowByItemTemplate(ItemTemplate item_template)
        {
            this.partsprite.atlasBundleName = item_template.LoadAtlasName();
            UIHelper.SetSprite(this.partsprite, item_template.icon);
            UIHelper.SetSprite(this.backgroupd, item_template.coloricon);

        }
    }

    /// <summary>
    /// One acquisition button with the level, area and kind values it is shown for.
    /// </summary>
    [System.Serializable]
    public class getWayBTN
    {
        public UILabel getwaylabel;
        [HideInInspector]
        public int level;
        [HideInInspector]
        public int difficulty_area_level_id;
        [HideInInspector]
        public int getwaykind;
        public UIButton getwaybtn;
    }

    /// <summary>
    /// Widgets for the star page; m_StarAttri needs at least two labels because
    /// RefreshStarUp_Condition writes indices 0 and 1.
    /// </summary>
    [System.Serializable]
    public class WeaponStarUpCondition
    {
        public GameObject root_normal;
        public GameObject root_highest;

        //上星条件部分，后一个是 背景 label、 sprite 
        public UISprite cond1_sprite;          //需要乐也和紫金
        /// <summary>
        /// Shows the alloy cost, colored by RefreshStarUp_Condition.
        /// </summary>
        public UILabel cond1_label;

        public UISprite cond2_sprite;
        public UILabel cond2_label;

        /// <summary>
        /// Its BoxCollider is switched off when the alloy amount is too low.
        /// </summary>
        public UIButton btn_up;
        public UISprite btn_Bk;
        public UILabel btn_label;
        public GameObject m_RedDot;
        public List<UILabel> m_StarAttri = new List<UILabel>();
    }

    /// <summary>
    /// Widgets for the advance page; part_root needs one entry per material because buttons are
    /// created under part_root[idx].
    /// </summary>
    [System.Serializable]
    public class WeaponAdvanceUpCondition
    {
        public GameObject root_normal;
        public GameObject root_highest;
        public GameObject[] part_root;    //部件 标签 sprite每个四个

        public UILabel moneyCost;       //条件金钱花费 
        public UIButton btn_up;
        public UISprite btn_Bk;
        public UILabel btn_label;
        public GameObject m_RedDot;
    }
    /// <summary>
    /// Two buttons opening the inherit screen for advance or star inheritance.
    /// </summary>
    [System.Serializable]
    public class WeaponInheritCondition
    {
        public GameObject root_normal;
        public UIButton btn_advance_inherit;//原始升阶材料继承
        public UIButton btn_star_inherit;//星级属性继承
    }

    /// <summary>
    /// Header widgets written by InitWeaponBaseInfo; stars is filled by
    /// PlayerInfo_Weapon.FillWeaponStars.
    /// </summary>
    [System.Serializable]
    public class WeaponBaseInfo
    {
        public UILabel name;
        public UILabel m_Type;
        public UISprite m_Quality;
        public UILabel fire;
        public UIAdvanceLevel advance_level;
        public UISprite gradeLevel;
        public UISprite[] stars;
    }
    #endregion
}
