/*
 * Runs the character screen. When the screen is enabled, it wires callbacks into a
 * weapon-and-armor child panel that is loaded on demand, refreshes the armor red dot, advances the
 * teaching steps and enables the armor button according to teaching progress. Start fills in the
 * level, name, fighting power and experience bar. Each navigation handler shows another UI under
 * the function root node, gives it a return callback that makes this screen visible again, and
 * then hides this screen. The weapon paths also destroy the child panel, so the next read of
 * showWeaponAndArmor loads a fresh one.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICharacter : UIBase
{
	[System.Serializable]
	public class TutorialClick
	{
		public GameObject m_TutorialClickRoot;
	}
	public TutorialClick m_TutorialClick;
    /// <summary>
    /// Set in OnEnable to the instance most recently enabled, so other code can reach the live
    /// screen through this static field.
    /// </summary>
    public static UICharacter m_Chararcter = null;
    public GameObject m_BoxCollider;
    public GameObject m_BoxColliderBig;
	public UISprite m_CharacterIcon;
	public GameObject showWeaponParent;
	private UIShowWeaponAndArmor mShowWeaponAndArmor;
    /// <summary>
    /// Every read runs this getter. It loads the panel and parents it under showWeaponParent when
    /// the field is null, which in Unity includes a destroyed object. It runs the tutorial setup
    /// only when the panel already existed and the weapon rank-up tutorial is active. OnEnable
    /// reads the property five times, so that setup repeats on each of those reads.
    /// </summary>
    public UIShowWeaponAndArmor showWeaponAndArmor
    {
        get
        {
			if (mShowWeaponAndArmor == null)
			{
				mShowWeaponAndArmor = ResourcesLoad.LoadUI_RemovePanel<UIShowWeaponAndArmor>();
				ResourcesLoad.AddToParent(showWeaponParent, mShowWeaponAndArmor.gameObject);
            }
			else if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Other_WeaponRankUp))
			{
                WeaponData mWeaponMainData = null;
                WeaponData mWeaponSecondaryData = null;
                PlayerInfo.GetWeaponData(PlayerInfo.EquipedMainWeapon, out mWeaponMainData);
                PlayerInfo.GetWeaponData(PlayerInfo.EquipedSecondaryWeapon, out mWeaponSecondaryData);
                // The main weapon is checked first. If it can star up, swUpgradeBtn gets the
                // tutorial marker. fwUpgradeBtn gets it only when the main weapon cannot star up
                // and the secondary weapon can.
                if (mWeaponMainData != null && PlayerInfo_Weapon.CanStarUp(mWeaponMainData))
                {
                    mShowWeaponAndArmor.swUpgradeBtn.isEnabled = true;
                    mShowWeaponAndArmor.fwUpgradeBtn.isEnabled = false;
                    m_TutorialClick.m_TutorialClickRoot.transform.parent = mShowWeaponAndArmor.swUpgradeBtn.transform;
                }
				else if(mWeaponSecondaryData != null && PlayerInfo_Weapon.CanStarUp(mWeaponSecondaryData))
				{
                     mShowWeaponAndArmor.swUpgradeBtn.isEnabled = false;
                     mShowWeaponAndArmor.fwUpgradeBtn.isEnabled = true;
                     m_TutorialClick.m_TutorialClickRoot.transform.parent = mShowWeaponAndArmor.fwUpgradeBtn.transform;
                     
				}
                // During this tutorial both change buttons and both root colliders are disabled,
                // so the marked upgrade button is the only thing left to press.
                mShowWeaponAndArmor.fwChangeBtn.isEnabled=false;
                mShowWeaponAndArmor.swChangeBtn.isEnabled = false;
                UIHelper.SetVisible(m_TutorialClick.m_TutorialClickRoot, true);
                m_TutorialClick.m_TutorialClickRoot.transform.localPosition = new Vector3(0,0,0);
                mShowWeaponAndArmor.fwRoot.GetComponent<BoxCollider>().enabled=false;
                mShowWeaponAndArmor.swRoot.GetComponent<BoxCollider>().enabled=false;

			}

			mShowWeaponAndArmor.gameObject.SetActive(true);
			
            return mShowWeaponAndArmor;
        }
    }
    public UILabel levelLabel;
	public UILabel nameLabel;
	public UILabel fightingPowerLabel;
	public UISprite expBarSprite;

	public UIButton backBtn;
	public UIButton armorBtn;

	/// <summary>
	/// Other code sets this flag. The next OnEnable clears it and opens the armor screen.
	/// </summary>
	public static bool isShowArmorUpgrade = false;

    protected override void Awake()
    {
        RegisterEvent();
    }


    /// <summary>
    /// The return callback shared by the rebuild and weapon-change screens. It makes this screen
    /// visible again when they close.
    /// </summary>
    private static void returnCallback()
    {
        UIManager.SetUIVisible("UICharacter", true);
    }

    void OnEnable()
    {

        UIFunctionRoot.mTurnUI = TurnUI.uiCharacter;
		// The tutorial marker is hidden on every enable. Only the tutorial branch of the
		// showWeaponAndArmor getter shows it again.
		UIHelper.SetVisible(m_TutorialClick.m_TutorialClickRoot, false);
        UIHelper.SetVisible(m_BoxCollider, false);
        UIHelper.SetVisible(m_BoxColliderBig, false);
        if (showWeaponAndArmor != null)
        {
            // The panel's Fw callback is bound to SwChangeWeapon (come = 2), and its Sw callback
            // to FwChangeWeapon (come = 1).
            showWeaponAndArmor.OnRebuildWeapon = OnRebuildWeapon;
            showWeaponAndArmor.OnChangeWeapon = ChangeWeapon;
            showWeaponAndArmor.OnFwChangeWeapon = SwChangeWeapon;
            showWeaponAndArmor.OnSwChangeWeapon = FwChangeWeapon;
        }

        if (UIArmorRedDotRefresh.m_UIArmorRedDotRefresh != null)
        {
            UIArmorRedDotRefresh.m_UIArmorRedDotRefresh.RefreshArmorRedDot();
        }
        if(isShowArmorUpgrade)
        {
            // The flag is cleared before the armor screen opens. OnClickArmorBtn hides this
            // screen, and the flag must not fire again on the next enable.
            isShowArmorUpgrade = false;
            OnClickArmorBtn(armorBtn.gameObject);
        }
        ResetUiPoint();
        SetVisiblePlayerModel(true);
        UICharacter.m_Chararcter = this;

        // The teaching steps are passed in order, weapon upgrade first and then armor upgrade,
        // together with this screen's GameObject.
        List<StepInfo> mStepInfoList = new List<StepInfo>();
        mStepInfoList.Add(new StepInfo(E_Teach.weaponUpgrade, string.Empty));
        mStepInfoList.Add(new StepInfo(E_Teach.armorUpgrade, string.Empty));
        TeachController.ExecutionNextStep(mStepInfoList, this.gameObject);

        // The armor button is active, with its level-up sprite and a visible red point, only when
        // armor teaching is complete or currently running. Otherwise it is disabled, greyed out
        // and its red point has alpha 0. Both branches need a child named "RedPoint".
        if (TeachController.IsComplete(E_Teach.armorUpgrade) || TeachController.CurTeach == E_Teach.armorUpgrade)
        {
            armorBtn.isEnabled = true;
            UIHelper.SetSprite(armorBtn.GetComponent<UISprite>(), "LevelUp_Btn", null, false);
            UIHelper.SetSpriteAlpha(armorBtn.transform.Find("RedPoint").GetComponent<UISprite>(), 1f);
        }
        else
        {
            armorBtn.isEnabled = false;
            UIHelper.SetSprite(armorBtn.GetComponent<UISprite>(), "Btn_Gray", null, false);
            UIHelper.SetSpriteAlpha(armorBtn.transform.Find("RedPoint").GetComponent<UISprite>(), 0f);
        }

    }


    void Start()
    {
        // Start runs once per object, so these labels are not refreshed when the screen is enabled
        // again.
        string levelStr = string.Format(LanguageParser.TranslateLanguageID("06400004"), PlayerInfo.level.ToString());
		levelLabel.text = levelStr;
		nameLabel.text = PlayerInfo.nickname;
        fightingPowerLabel.text = PlayerInfo.GetPlayerFightingForce(false).ToString();

        // The fill is experience above the current level's threshold divided by the size of the
        // level band. Example: thresholds 100 and 250 with 175 experience give (175 - 100) / 150 =
        // 0.5.
        float exp = PlayerInfo.exp;
        float curLevelExp = PVELevelInfo.GetUpgradeExp(PlayerInfo.level);
        float nextLevelExp = PVELevelInfo.GetUpgradeExp(PlayerInfo.level + 1);
        exp = exp - curLevelExp;
        // Experience below the current threshold is clamped to an empty bar. A fill above 1 is
        // clamped to a full bar.
        if (exp < 0)
            exp = 0;
        expBarSprite.fillAmount = exp / (nextLevelExp - curLevelExp);
        if (expBarSprite.fillAmount > 1)
            expBarSprite.fillAmount = 1;
    }

	/// <summary>
	/// Called from Awake, so the buttons are wired once, before the first OnEnable.
	/// </summary>
	protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(backBtn, OnClickBackBtn);
		UIHelper.AddBtnClickEventListener(armorBtn, OnClickArmorBtn);
    }


	void OnClickBackBtn(GameObject go)
	{
		// Hides the exhibited player model before running HandleReturnLogic and hiding this
		// screen.
		SetVisiblePlayerModel(false);
		HandleReturnLogic();
		UIManager.SetUIVisible("UICharacter", false);
	}


	void OnClickArmorBtn(GameObject go)
	{
		// Opens the armor screen with a return delegate that shows this screen again, then hides
		// this screen.
		GameObject uiEquipment = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode,"UIArmor");
		UIBase uiBase = uiEquipment.GetComponent<UIBase>();
		uiBase.setReturn(
			delegate {
				UIManager.SetUIVisible("UICharacter", true);
			});

		UIManager.SetUIVisible("UICharacter",false);
    }
    

	void SetVisiblePlayerModel(bool visible)
	{
        // Only the root object is checked. Camera2 follows the visible flag, and camera1 is
        // switched off in both cases.
        if (UIFunctionRoot.Instance.ExhibitPlayer_Root)
        {
            UIFunctionRoot.Instance.ExhibitPlayer_Root.SetActive(visible);
            UIFunctionRoot.Instance.ExhibitPlayerCamera2.gameObject.SetActive(visible);
            UIFunctionRoot.Instance.ExhibitPlayerCamera1.gameObject.SetActive(false);
		}
	}


	void ResetUiPoint()
	{

        // Tweens camera2 back to playerCamerPoint over 0.01 seconds, and only when its local
        // position differs from that point.
        if (UIFunctionRoot.Instance != null && UIFunctionRoot.Instance.ExhibitPlayerCamera2 != null && UIFunctionRoot.Instance.ExhibitPlayerCamera2.transform.localPosition != UIFunctionRoot.Instance.playerCamerPoint)
        {
			UIHelper.SetWidgetTweenPosition(UIFunctionRoot.Instance.ExhibitPlayerCamera2.gameObject, 0.01f,
			                                UIFunctionRoot.Instance.ExhibitPlayerCamera2.gameObject.transform.localPosition,
			                                UIFunctionRoot.Instance.playerCamerPoint, null);
		}

	}
		
	void OnRebuildWeapon()
	{
		GameObject uiEquipment = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode,"UIEquipRebuilds");
		UIBase uiBase = uiEquipment.GetComponent<UIBase>();
        uiBase.setReturn(returnCallback);
		
		// Destroys the child panel so that the next showWeaponAndArmor read loads and rewires a
		// new one.
		UnityEngine.Object.Destroy(showWeaponAndArmor.gameObject);
		UIManager.SetUIVisible("UICharacter",false);
	}
	
	void ChangeWeapon()
	{
		UIFunctionRoot.mTurnUI = TurnUI.uiCharacter;
		GameObject uiEquipment = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode,"WeaponChangeCLT");
        UIBase uiBase = uiEquipment.GetComponent<UIBase>();
        uiBase.setReturn(returnCallback);

		UnityEngine.Object.Destroy(showWeaponAndArmor.gameObject);
		UIManager.SetUIVisible("UICharacter",false);
	}
	
	void FwChangeWeapon()
	{
		// GetWeaponListByComeType takes no argument and reads the static come field, so come must
		// be set first. It is 1 here and 2 in SwChangeWeapon.
		UIWeaponChangeCLT.come=1;
        List<WeaponData> list = UIWeaponChangeCLT.GetWeaponListByComeType();
		// A null or empty weapon list does not open the change screen. It shows the no-weapon
		// prompt instead.
		if (list != null && list.Count > 0) 
		{
			UIFunctionRoot.mTurnUI = TurnUI.uiCharacter;
			GameObject uiEquipment = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode,"WeaponChangeCLT");
			UIBase uiBase = uiEquipment.GetComponent<UIBase>();
            uiBase.setReturn(returnCallback);
			
			UnityEngine.Object.Destroy(showWeaponAndArmor.gameObject);
			UIManager.SetUIVisible("UICharacter",false);
		}
		else
		{
			ShowNoWeapon();
		}
		
	}
	
	void ShowNoWeapon()
	{
		// The first callback only hides the tip. The second hides the model and this screen, opens
		// the shop, gives it a return delegate back to this screen and then hides the tip.
		UIHelper.showMessageBox(
			"id#40", 
			"id#42", 
			LanguageParser.TranslateLanguageID("WeaponWarningTitle"),
			LanguageParser.TranslateLanguageID("WeaponWarningDec"),
			null, 
			() => 
			{ 
				UIManager.HideUI("UITip");
				
			}, 
			()=>
			{
                SetVisiblePlayerModel(false);
				UIManager.SetUIVisible("UICharacter", false);
				// The tab is set before ShowUI, so the shop opens on its Weapon page.
				UIShopCounter.TabPage = E_UIShopCounterTabPage.Weapon;
				GameObject uiShopCounter = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIShopCounter");
				uiShopCounter.GetComponent<UIBase>().setReturn(
					delegate
					{
						UIManager.SetUIVisible("UICharacter", true);
					});
				UIManager.HideUI("UITip");
			}, Vector3.zero);
	}
	
	void SwChangeWeapon()
	{
		UIWeaponChangeCLT.come=2;
        List<WeaponData> list = UIWeaponChangeCLT.GetWeaponListByComeType();
		if (list != null && list.Count > 0) 
		{
			UIFunctionRoot.mTurnUI = TurnUI.uiCharacter;
			GameObject uiEquipment = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode,"WeaponChangeCLT");
			UIBase uiBase = uiEquipment.GetComponent<UIBase>();
            uiBase.setReturn(returnCallback);
			
			UnityEngine.Object.Destroy(showWeaponAndArmor.gameObject);
			UIManager.SetUIVisible("UICharacter",false);
		}
		else
		{
			ShowNoWeapon();
		}
		
	}
    
	/// <summary>
	/// The armor button stays disabled unless the armor tutorial is either finished at step 1 or
	/// currently active.
	/// </summary>
	void CheckArmorSystemState()
	{
		if(!PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_2102_Armor, 1) && !PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_Armor))
		{
			armorBtn.isEnabled = false;
		}
		else
		{
			armorBtn.isEnabled = true;
		}		
	}
}
