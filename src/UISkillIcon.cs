/*
 * Drives one skill slot button: shows the skill icon, remaining uses, lock state and a countdown,
 * and on click either casts the skill or, with no uses left, asks to buy more using the skill's
 * shop template. Assigning skillData loads the description and level info and redraws the icon,
 * and the isLock and isEmpty setters redo visibility and colour. A cooldown starts in ResetCD, is
 * counted down inside the CDValue getter against real time, and ends through ClearCD once it
 * reaches zero. It also listens to PlayerInfo_Skill events to refill uses and cast, and to resume
 * the game after a purchase.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISkillIcon : MonoBehaviour, NEventSystem.ffIEventListener
{
	[System.Serializable]
	public class TutorialClick
	{
		public GameObject	m_TutorialClickRoot = null;	//新手UI指引需求
	};
	public TutorialClick	m_TutorialClick = null;
	
	public UISprite			uiIcon;
	public UISprite			uiCountDown;
	public UISprite			uiLockIcon;
	public UILabel			uiUseTimes;
	public UILabel			uiCD;
	public UISlider			uiRemainValue;
	[HideInInspector]
	public Callback<int>	onClick;
	public GameObject m_AddRoot;
	public UILabel m_Cose;
	
	public int				mSlot = -1;
	private int				mSkillId = -1;
	private int				mUsetime = -1;
	private bool			mIsLock = false; //是否上锁
	private bool			mIsEmpty = false; //为空时，需要显示默认图标，不能响应技能cd之类的
	private string			mSkillComponent = string.Empty;

	private int				cd; //cd秒，每秒钟递减
	private float			cdTime; //时间间隔，用于根据时间递减
	private bool			mDelayForResetDC = false;
	private bool 			mPauseSkillCountDown = false;

	private SkillData		mSkillData;
	private SkillLevelInfo	mSkillInfo;
	private SkillInfo		mSkillDescription;

	private BoxCollider		mBoxCollider;

	private Color			mBaseColor;
	private Color			mNormalColor;
	private Color			mSpecialColor;
	private Color			mWholeChangeColor = Color.white;	//当前现在技能图标的颜色（用于需要时换技能图标颜色时进使用）

	private static Color	mCDColor = new Color(1,1,1,0.5f);
	private static Color	mLockColor = new Color(0,0,0);
	private static Color	mDisableColor = Color.gray;
	private static Color	mDisableUseTimesColor = Color.red;
	
	public SkillData		skillData 
	{
		get { return mSkillData; } 
		// mSkillDescription and mSkillInfo are refreshed only when PlayerInfo_Skill knows the id;
		// otherwise they keep their earlier values.
		set 
		{ 
			mSkillData = value;
			if(mSkillData != null)
			{
				mSkillId = mSkillData.skillID;
				if (PlayerInfo_Skill.GetSkillInfo(mSkillId, out mSkillDescription))
				{
					mSkillDescription.GetSkillInfo(skillData.skillLevel, out mSkillInfo);

					SetSkillUI_RemainNum();
				}
				isEmpty = false;
				SetSkillIcon();
			}
			else
			{
				isEmpty = true;
			}
			// Uses mSkillId, which keeps its previous value (-1 at first) when null is assigned.
			TeachController.SetTeachParam("SkillId"+mSkillId, this.gameObject, E_Teach.Invalid);
		}
	}
	public string skillComponent 
	{
		get { return mSkillComponent; } 
		set 
		{ 
			mSkillComponent = value;
		}
	}
	public int slot 
	{
		set { mSlot = value; }
	}
	public int useTime
	{
		get { return mUsetime; } 
		// The count and the label change only when uiUseTimes is assigned; otherwise useTime keeps
		// its old value, -1 at first.
		set 
		{ 
			if (uiUseTimes != null)
			{
				mUsetime = value;
				uiUseTimes.text = value.ToString(); 
			}
		}
	}
	public float remainValPercent  
	{ 
		set
		{
			if (uiRemainValue != null)
			{
				uiRemainValue.value = value;
			}
		}
	}
	public bool isLock 
	{
		get { return mIsLock; } 
		set 
		{ 
			mIsLock = value;
			ResetIcons();
			ResetBaseColor ();
		}
	}
	public bool isEmpty 
	{
		get { return mIsEmpty; } 
		set 
		{ 
			mIsEmpty = value;
			ResetIcons();
		}
	}
	public bool enableBtnEvent
	{
		set
		{
			if (mBoxCollider == null)
			{
				mBoxCollider = GetComponent<BoxCollider>();
				if (mBoxCollider != null)
				{
					UIHelper.SetEnabled(gameObject.GetComponent<UIButton>(), value);
					if (mBoxCollider != null)
						mBoxCollider.enabled = value;
				}
			}	
		}
	}
	public bool AfterCastSkillNeedCD 
	{
		// True only when level info was loaded and its cd is positive.
		get 
		{
			if (mSkillInfo != null)
			{
				return mSkillInfo.cd > 0;
			}
			return false;
		}
	}
	public bool IsCD
	{
		get
		{
			if (skillData != null)
			{
				return cd > 0;
			}
			return false;
		}
	}
	public float CDValue
	{
		// Reading this has side effects: each call subtracts at most one second once at least a
		// real second has passed since cdTime, so a cd of 5 set at 100.0 reads 4 at 101.2. It
		// ignores time scale but holds while GameManager.isPause. It returns 1 for skills without
		// a cooldown.
		get 
		{
			if (AfterCastSkillNeedCD) 
			{
				if (GameManager.isPause)
				{
					return cd;
				}

				if (Time.realtimeSinceStartup - cdTime >= 1)
				{
					cd--;
					cdTime = Time.realtimeSinceStartup;
				}

				// Clamps the count at zero and restarts the reference time.
				if (cd < 0) 
				{
					cd = 0;
					cdTime = Time.realtimeSinceStartup;
				}
				return cd;
			} 
			else 
			{
				return 1.0f;
			}
		}
	}
	
	void Start()
	{
		PlayerInfo_Skill.AddEventListener(this);
		// The listener registered here is removed in OnDestroy.
		UIEventListener.Get (this.gameObject).onClick = new UIEventListener.VoidDelegate (OnClickedCastSkill);
		// A skill assigned before Start begins with no cooldown.
		if (skillData != null) 
		{
			ClearCD ();
			SetSkillIcon ();
		}
	}
	
	void Update()
	{
		if (AfterCastSkillNeedCD)
		{
			UpdateSkillCountDown ();
		}
	}
	
	void OnDestroy()
	{
		PlayerInfo_Skill.DelEventListener(this);
	}
	
	void OnClickedCastSkill (GameObject go) 
	{
		// Clicks are ignored during cooldown and in story mode; only player-owned slots (mSlot >=
		// 0) cast.
		if(IsCD)
		{
			return;
		}
		if(PlayerController.Instance.isStoryMode)
		{
			return;
		}
		if(useTime > 0)
		{
			if(mSlot >= 0)//玩家自己启用的技能
			{
				PlayerController.Instance.skillManager.CastSkill(mSkillData.skillID, null);
			}
		}
		else
		{
			// No uses left: shows the shop price and requests a purchase when
			// PlayerInfo.check_money passes; money_type 1 and 0 are the two currencies checked.
			ShopItemData_Skill	skilldata = Shop.Instance.GetSkillShopTemplateBySkillId(skillData.skillID);
			UIHelper.SetLabelText(m_Cose, skilldata.price.ToString());
			if(skilldata.money_type==1)//金币
			{
				if(PlayerInfo.check_money(1, skilldata.sellprice))
				{
					LS.MsgBuySkill	msg = new LS.MsgBuySkill();
					msg.shopID=skilldata.id;
					LS.LocalServer.Inst.Request(msg);
				}
			}
			else if(skilldata.money_type==0)//钻石
			{
				if(PlayerInfo.check_money(0, skilldata.sellprice))
				{
					LS.MsgBuySkill	msg = new LS.MsgBuySkill();
					msg.shopID=skilldata.id;
					LS.LocalServer.Inst.Request(msg);
				}
			}
			else if(skilldata.money_type==5)//现金
			{
				// For money_type 5, sellprice is used as the key that looks up the in-app product.
				C_IAPProductDetail product_detail = PlayerInfo_IAP.GetProduct(skilldata.sellprice);
			C_IAP_Config iap_config = product_detail != null ? PlayerInfo_IAP.GetIAP(product_detail.iapId) : null;

			if (product_detail != null) {
			// The recharge request is sent only when the in-app purchase reports success.
			LS.WebServer.Inst.StartIAP(iap_config, product_detail.productName, (bool success) => {
				if(success) {
					LS.LocalServer.Inst.Request(new LS.MsgRechage(product_detail.productId));
				}
			});
			}
			}
		}
	
		// The callback receives the skill id, or the slot number while no skill id has been set.
		if (onClick != null)
		{
			if (mSkillId < 0) 
			{
				onClick(mSlot);
			}
			else
			{
				onClick(mSkillId);
			}
		}
		// Reports the grenade, RPG and UAV tutorial steps after every click that got past the
		// first checks.
		List<StepInfo> stepInfo = new List<StepInfo>();
		stepInfo.Add(new StepInfo(E_Teach.useGrenades,string.Empty,false));
		stepInfo.Add(new StepInfo(E_Teach.useRPG,string.Empty,false));
		stepInfo.Add(new StepInfo(E_Teach.useUAV,string.Empty,false));
		TeachController.ExecutionNextStep(stepInfo,this.gameObject);

	}
	
	public string ListenerName() { return this.GetType().FullName; }

	public void OnEvent(string event_name, object event_sender, object event_args)
	{
		// The event argument is the skill id as an int; a match refreshes the uses and casts at
		// once.
		if (event_name == "EVENT_SKILL_UIMAIN_ADD")
		{
			if((int)event_args == mSkillId)
			{
				useTime = GameManager.Instance.GetSkillLeftUseCount(skillData);
				PlayerController.Instance.skillManager.CastSkill((int)event_args, null);
			}
		}

		if (event_name == "EVENT_BUY_RECHARGE_PRODUCT") {
			// A purchase resumes the paused game, except in store mode.
			if (GameMode.CurGameMode != eGameMode.MODE_STORE) {
				GameManager.ResumeGame();
			}
		}
	}
	private void UpdateSkillCountDown () 
	{
		// Does nothing while PauseCD has paused the countdown or when uiCountDown is unassigned.
		if (IsCD == false) 
		{
			return;
		}

		if (mPauseSkillCountDown == true)
		{
			return;
		}
		if (uiCountDown != null)
		{
			UIHelper.SetSpriteColor(uiIcon, Color.black);
			UIHelper.SetSpriteColor(uiCountDown, Color.black);
			// Reading CDValue here is what ticks the cooldown, so IsCD is checked again afterwards
			// to restore the icon and clear the cooldown.
			UIHelper.SetLabelText(uiCD, "" + (int)CDValue);

			if (IsCD == false) 
			{
				uiIcon.spriteName = mSkillDescription.iconName;
				UIHelper.SetSpriteColor(uiIcon, Color.white);
				ClearCD();
			} 
		}
	}
	/// <summary>
	/// Cooldown colour wins over lock, and lock over normal. The result is multiplied by gray when
	/// no uses are left, then by the tint from SetSkillIconColor. Multiplication is per channel, so
	/// the 0.5 alpha of mCDColor makes the icon half transparent.
	/// </summary>
	private void ResetBaseColor()
	{
		if(IsCD)
		{
			mBaseColor = mCDColor;
		}
		else if(mIsLock)
		{
			mBaseColor = mLockColor;
		}
		else
		{
			mBaseColor = mNormalColor;
		}
		//技能可用次数少于1做灰显(为图标，普通攻击用，普通攻击是没有技能data的，要注意）
		if(mSkillData == null || GameManager.Instance.GetSkillLeftUseCount(skillData) <= 0)
		{
			mBaseColor = mBaseColor * mDisableColor;
		}
		mBaseColor = mBaseColor * mWholeChangeColor;

		UIHelper.SetColor<UISprite>(uiIcon, mBaseColor);
		UIHelper.SetColor<UISprite>(uiCountDown, mBaseColor);
		UIHelper.SetColor<UISprite>(uiLockIcon, mBaseColor);
	}
	private void SetDisableIconState()
	{
		// Sets colours directly, skipping ResetBaseColor: white while uses remain or there is no
		// skill, otherwise gray icons and a red count.
		if(mSkillData == null || GameManager.Instance.GetSkillLeftUseCount(skillData) > 0)
		{
			UIHelper.SetColor<UISprite>(uiIcon, Color.white);
			UIHelper.SetColor<UISprite>(uiCountDown, Color.white);
			UIHelper.SetColor<UISprite>(uiLockIcon, Color.white);	
			UIHelper.SetColor<UILabel>(uiUseTimes, Color.white);	
		}
		else
		{
			UIHelper.SetColor<UISprite>(uiIcon, mDisableColor);
			UIHelper.SetColor<UISprite>(uiCountDown, mDisableColor);
			UIHelper.SetColor<UISprite>(uiLockIcon, mDisableColor);
			UIHelper.SetColor<UILabel>(uiUseTimes, mDisableUseTimesColor);
		}
	}
	private void DelayCDDisableState()
	{
		if(mSkillData == null)
		{
			return;
		}
		UIHelper.SetColor<UISprite>(uiIcon, mDisableColor);
		UIHelper.SetColor<UISprite>(uiCountDown, mDisableColor);
		UIHelper.SetColor<UISprite>(uiLockIcon, mDisableColor);
	}
	private void SetSkillIcon()
	{
		// Without a description the placeholder sprite is shown.
		if (uiIcon != null && mSkillDescription != null)
		{
			uiIcon.spriteName = mSkillDescription.iconName;
			if (uiCountDown != null)
			{
				uiCountDown.spriteName = mSkillDescription.iconName;
			}
		}
		else
		{
			SetEmptyIcon();
		}
		
		if (mSkillData != null)
		{
			useTime = GameManager.Instance.GetSkillLeftUseCount(skillData);
		}
	}
	private void SetEmptyIcon()
	{
		if (uiIcon != null)
		{
			uiIcon.spriteName = "PlayerInficon";
		}
	}
	private void ResetIcons()
	{
		// An empty slot hides the icon and countdown but leaves the lock icon as it was.
		if(isEmpty)
		{
			UIHelper.SetVisible<UISprite>(uiIcon, false);
			UIHelper.SetVisible<UISprite>(uiCountDown, false);
		}
		else
		{
			UIHelper.SetVisible<UISprite>(uiIcon, true);
			UIHelper.SetVisible<UISprite>(uiCountDown, IsCD);
			UIHelper.SetVisible<UISprite>(uiLockIcon, isLock);
		}
	}
	private void SetSkillUI_RemainNum ()
	{
		mDelayForResetDC = true;

		// Resets the base colours to white before recolouring.
		mNormalColor = Color.white;
		mSpecialColor = Color.white;
		
		ResetBaseColor();
	}
	public void UpdateSkillUseTimes(int useTimes)
	{
		useTime = useTimes;
		SetDisableIconState();
		// Zero uses swaps the count label for the add root and shows the shop price; this path
		// reads skillData, so a skill must be set.
		if(useTimes != 0)
		{
			UIHelper.SetVisible(m_AddRoot, false);
			UIHelper.SetVisible<UILabel>(uiUseTimes, true);
		}
		else
		{
			UIHelper.SetVisible(m_AddRoot, true);
			UIHelper.SetVisible<UILabel>(uiUseTimes, false);
			ShopItemData_Skill	skilldata = Shop.Instance.GetSkillShopTemplateBySkillId(skillData.skillID);
			UIHelper.SetLabelText(m_Cose, skilldata.price.ToString());
		}
	}
	public void UpdateSkillValue(float value)
	{
		// Changes slider visibility only when the value crosses zero.
		if(value > 0 && !NGUITools.IsActive(uiRemainValue) )
		{
			UIHelper.SetVisible<UISlider>(uiRemainValue, true);
		}
		else if(value <= 0 && NGUITools.IsActive(uiRemainValue) )
		{
			UIHelper.SetVisible<UISlider>(uiRemainValue, false);
		}
		remainValPercent = value;
	}
	public void SetSkillIconColor(Color color)
	{
		// Stored for later ResetBaseColor calls; the lines after it paint the raw tint, so the
		// icon shows the tint alone until the next recolour.
		mWholeChangeColor = color;

		ResetBaseColor ();
		
		UIHelper.SetColor<UISprite>(uiIcon, color);
		UIHelper.SetColor<UISprite>(uiCountDown, color);
		UIHelper.SetColor<UISprite>(uiLockIcon, color);
	}
	private void UpdateSkillUseTimes(object obj)
	{
		if (obj != null)
		{
			if (obj is int)
			{
				useTime = (int)obj;
			}
			else if (obj is float)
			{
				remainValPercent = (float)obj;
			}
		}
	}
	private void FinishCastSkill()
	{
		ResetBaseColor();
	}
	private void BeginCastSkill()
	{
		ResetBaseColor();
	}
	public void ResetCD()
	{
		mPauseSkillCountDown = false;
		// Armor shortens the cooldown and the result is truncated: a cd of 10 with
		// skillCoolDownDec 0.25 gives (int)7.5 = 7. This needs mSkillInfo to be loaded.
		if(PlayerInfo_Armor.isInit)
			cd = (int)(mSkillInfo.cd * (1.0f - PlayerInfo_Armor.armorAddition.skillCoolDownDec));
			else
		cd = mSkillInfo.cd;
		cdTime = Time.realtimeSinceStartup;

		enableBtnEvent = false;

		ResetIcons ();
		ResetBaseColor ();
	}
	private void PauseCD()
	{
		// Toggles the pause; resuming restarts the reference time so paused seconds are not
		// counted.
		mPauseSkillCountDown = !mPauseSkillCountDown;
		if (!mPauseSkillCountDown)
		{
			cdTime = Time.realtimeSinceStartup;
		}
		
		enableBtnEvent = false;
		
		ResetBaseColor ();
	}
	private void ClearCD()
	{
		// Ends the cooldown and turns the button back on.
		cd = 0;
		mPauseSkillCountDown = false;

		enableBtnEvent = true;

		ResetIcons ();
		ResetBaseColor ();
	}
}
