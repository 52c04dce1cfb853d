/*
 * Runs the home function page. It lays out and wires its button groups, opens the matching screen
 * when a button is clicked, and hides itself until that screen's return callback brings it back.
 * Each time the page is enabled it refreshes lock states and the purchasable gift buttons, may pop
 * up a notification or the sign-in screen, and advances the teaching controller. A coroutine
 * started at the same time updates the discount-gift countdown labels once per second. In Start it
 * picks the active tutorial, then opens nickname entry, points the shield at one button, or types
 * out a hint whose tap unlocks and highlights a target button.
 */
using LS;
using NEventSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implementing ffIEventListener lets UIManager and PlayerInfo deliver events to OnEvent.
/// Registration happens in Awake and removal in OnDestroy.
/// </summary>
public class UIFunction_new : UIBase, ffIEventListener
{
	[Serializable]
	public class FunRightBtn
	{
		public UIButton m_btn;

		public UISprite m_lock;

		public UILabel m_unlock;
	}

	[Serializable]
	public class FunRightBottomBtn
	{
		public UIButton m_btn;

		public UILabel m_name;

		public UISprite m_lock;

		public UILabel m_unlock;

		public UISprite m_reddot;
	}

	[Serializable]
	public class Tutorial
	{
		public GameObject m_ClickBtn;

		public UISprite m_Commond;

		public GameObject m_Npc;

		public UILabel m_Des;

		public GameObject m_TutorialRoot;
	}

	/// <summary>
	/// Invoked at the start of OnEnable when it is not null.
	/// </summary>
	[HideInInspector]
	public Callback OnFirstPageShow;

	/// <summary>
	/// Invoked at the start of OnDisable when it is not null.
	/// </summary>
	[HideInInspector]
	public Callback OnFirstPageHide;

	public UIButton[] m_left_btn_list;

	/// <summary>
	/// Runs parallel to m_left_btn_list: entry i is the product id for button i. It must be at
	/// least as long as that array, because showLeftBtnList and OnClickLeftBtn index it by button
	/// position.
	/// </summary>
	[SerializeField]
	private int[] m_iap_product_list;

	public UIGrid m_leftBtn_grid;

	/// <summary>
	/// Discount-gift slots, indexed by the position of a gift's commodity id in m_discount_id_list.
	/// </summary>
	[SerializeField]
	private UIButton[] m_left_btn_list2;

	/// <summary>
	/// A commodity id's position in this list is its slot in m_left_btn_list2 and
	/// m_left_btn_label_list2. With the constructor default, 7001 maps to slot 0 and 7002 to slot
	/// 1; any other id has no slot and is skipped.
	/// </summary>
	[SerializeField]
	private List<int> m_discount_id_list;

	/// <summary>
	/// Countdown labels, using the same slot indexing as m_left_btn_list2.
	/// </summary>
	[SerializeField]
	private UILabel[] m_left_btn_label_list2;

	[SerializeField]
	private UIGrid m_leftBtn_grid2;

	public UIButton[] m_leftBottom_btn_list;

	public UIFunction_new.FunRightBtn[] m_right_btn_list;

	public UISprite VipBtnLevel;

	public UIFunction_new.FunRightBottomBtn[] m_rightBottom_btn_list;

	public GameObject anchorCC;

	public UIFunction_new.Tutorial m_Tutorial;

	public UIFunction_new()
	{
		// Default slot mapping. Unity deserialization writes serialized values after construction,
		// so an inspector value can replace it.
		List<int> list = new List<int>();
		list.Add(7001);
		list.Add(7002);
		this.m_discount_id_list = list;
	}

	protected override void Awake()
	{
		// Sets the right-bottom button width and red-dot offset for the screen aspect before
		// base.Awake runs.
		int buttonWidth = 180;
		int redDotX = 75;
		// On screens that are not 16:9 the buttons shrink to 150 and the red dot moves in to x =
		// 60, so five buttons span 750 instead of 900.
		if (!UIRoot.is_16_9)
		{
			buttonWidth = 150;
			redDotX = 60;
		}
		for (int i = 0; i < this.m_rightBottom_btn_list.Length; i++)
		{
			UIFunction_new.FunRightBottomBtn funRightBottomBtn = this.m_rightBottom_btn_list[i];
			UISprite buttonSprite = funRightBottomBtn.m_btn.GetComponent<UISprite>();
			buttonSprite.width = buttonWidth;
			BoxCollider buttonCollider = funRightBottomBtn.m_btn.GetComponent<BoxCollider>();
			// Keeps the collider the same width as the sprite so the tap area follows the resized
			// art. The height stays fixed at 78.
			buttonCollider.size = new Vector2(buttonWidth, 78f);
			// Buttons sit left of the parent's origin, the last one ending half a width short of
			// it. With 16:9 and five buttons: buttonWidth = 180, start = -900 + 90 = -810, so x = -810,
			// -630, -450, -270, -90.
			int firstX = -buttonWidth * this.m_rightBottom_btn_list.Length + buttonWidth / 2;
			funRightBottomBtn.m_btn.transform.localPosition = new Vector2(firstX + i * buttonWidth, 0f);
			funRightBottomBtn.m_reddot.transform.localPosition = new Vector2(redDotX, 25f);
		}
		base.Awake();
		// Registration here is paired with removal in OnDestroy.
		UIManager.AddEventListener(this);
		PlayerInfo.Instance.AddEventListener(this);
	}

	private void Start()
	{
		// Passing true is the only call that attaches left-button click handlers. Every later
		// refresh passes false, so only visibility is updated.
		this.showLeftBtnList(true);
		for (int j = 0; j < this.m_leftBottom_btn_list.Length; j++)
		{
			UIButton button = this.m_leftBottom_btn_list[j];
			UIHelper.AddBtnClickEventListener(button, new UIEventListener.VoidDelegate(this.OnClickLeftBottomBtn));
		}
		for (int k = 0; k < this.m_rightBottom_btn_list.Length; k++)
		{
			UIFunction_new.FunRightBottomBtn funRightBottomBtn = this.m_rightBottom_btn_list[k];
			UIHelper.AddBtnClickEventListener(funRightBottomBtn.m_btn, new UIEventListener.VoidDelegate(this.OnClickRightBottomBtn));
		}
		for (int l = 0; l < this.m_right_btn_list.Length; l++)
		{
			UIFunction_new.FunRightBtn funRightBtn = this.m_right_btn_list[l];
			UIHelper.AddBtnClickEventListener(funRightBtn.m_btn, new UIEventListener.VoidDelegate(this.OnClickRightBtn));
		}
		// Runs after all click handlers are attached, so the button the tutorial points at already
		// responds to taps.
		this.InitTutorialUI();
	}

	/// <summary>
	/// Dispatches on the clicked GameObject's name, so scene object names must match these strings
	/// exactly; a name with no case does nothing. Each case hides this page and gives the new
	/// screen returnCallback, which restores this page.
	/// </summary>
	private void OnClickRightBtn(GameObject go)
	{
		string name = go.name;
		switch (name)
		{
		case "Character":
		{
			UIManager.SetUIVisible("UIFunction_new", false);
			// This screen is opened with UIManager.ShowUI and then reparented under the function
			// root node, instead of going through ShowUIAndDestroyPre like the other cases.
			GameObject characterUI = UIManager.ShowUI("UICharacter", false, true);
			UIHelper.AttachParent(UIFunctionRoot.sFuncUIRootNode, characterUI);
			characterUI.GetComponent<UIBase>().setReturn(new ReturnCallback(UIFunction_new.returnCallback));
			return;
		}
		case "Ranking":
			// The static tab is set before the screen is shown, so it is in place when the screen
			// is created.
			UIRanking.TabPage = E_UIRankingTabPage.PVP;
			UIHelper.ShowUIAndDestroyPre("UIRanking");
			return;
		case "Task":
		{
			GameObject taskUI = UIHelper.ShowUIAndDestroyPre("TaskSystem");
			taskUI.GetComponent<UIBase>().setReturn(new ReturnCallback(UIFunction_new.returnCallback));
			UIManager.SetUIVisible("UIFunction_new", false);
			return;
		}
		case "PVP":
		{
			UIManager.SetUIVisible("UIFunction_new", false);
			GameObject pvpUI = UIHelper.ShowUIAndDestroyPre("UIPersonvPerson");
			PersonvPerson personvPerson = pvpUI.GetComponent<PersonvPerson>();
			// PvP data is refreshed before the return callback is attached. OnPvp repeats the same
			// steps.
			personvPerson.RefreshPvPInfo();
			personvPerson.setReturn(new ReturnCallback(UIFunction_new.returnCallback));
			return;
		}
		case "PVE":
		{
			// Selects the player's current difficulty before UISelect is shown.
			PlayerInfo.ShowUISelect_ByDifficulty(PlayerInfo.CurrentDifficulty);
			GameObject selectUI = UIHelper.ShowUIAndDestroyPre("UISelect");
			selectUI.GetComponent<UIBase>().setReturn(new ReturnCallback(UIFunction_new.returnCallback));
			UIManager.SetUIVisible("UIFunction_new", false);
			return;
		}
		}
	}

	/// <summary>
	/// Dispatches on object name like OnClickRightBtn. Both active-center cases open the same
	/// screen and differ only in the tab set first.
	/// </summary>
	private void OnClickRightBottomBtn(GameObject go)
	{
		string name = go.name;
		switch (name)
		{
		case "Shop":
		{
			UIShopCounter.TabPage = E_UIShopCounterTabPage.Weapon;
			GameObject shopUI = UIHelper.ShowUIAndDestroyPre("UIShopCounter");
			shopUI.GetComponent<UIBase>().setReturn(new ReturnCallback(UIFunction_new.returnCallback));
			UIManager.SetUIVisible("UIFunction_new", false);
			return;
		}
		case "Sign_Btn":
			// The sign-in screen is shown under the function root with no return callback set
			// here.
			UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UISevenDay_signin");
			UIManager.SetUIVisible("UIFunction_new", false);
			return;
		case "Notice_Btn":
		{
			UIActiveCenter.TabPage = E_ActiveCenterTabPage.Notification;
			GameObject activeCenterUI = UIHelper.ShowUIAndDestroyPre("UIActiveCenter");
			activeCenterUI.GetComponent<UIBase>().setReturn(new ReturnCallback(UIFunction_new.returnCallback));
			UIManager.SetUIVisible("UIFunction_new", false);
			return;
		}
		case "Activity_Btn":
		{
			UIActiveCenter.TabPage = E_ActiveCenterTabPage.Active;
			GameObject activeCenterUI = UIHelper.ShowUIAndDestroyPre("UIActiveCenter");
			activeCenterUI.GetComponent<UIBase>().setReturn(new ReturnCallback(UIFunction_new.returnCallback));
			UIManager.SetUIVisible("UIFunction_new", false);
			return;
		}
		case "Package":
		{
			GameObject backPackUI = UIHelper.ShowUIAndDestroyPre("UIBackPack");
			backPackUI.GetComponent<UIBase>().setReturn(new ReturnCallback(UIFunction_new.returnCallback));
			UIManager.SetUIVisible("UIFunction_new", false);
			return;
		}
		}
	}

	private void OnClickLeftBottomBtn(GameObject go)
	{
	}

	/// <summary>
	/// Finds the clicked button's index in m_left_btn_list and passes that index and its product id
	/// to the gift tips screen. Only the first match is used.
	/// </summary>
	private void OnClickLeftBtn(GameObject go)
	{
		for (int i = 0; i < this.m_left_btn_list.Length; i++)
		{
			if (go == this.m_left_btn_list[i].gameObject)
			{
				GameObject giftTipsUI = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIGift_tips");
				UIGiftTips giftTips = giftTipsUI.GetComponent<UIGiftTips>();
				giftTips.ShowGift(i, this.m_iap_product_list[i]);
				break;
			}
		}
	}

	/// <summary>
	/// Walks the current discount gifts, maps each to its slot, and opens the discount screen for
	/// the gift whose slot button was clicked.
	/// </summary>
	private void OnClickLeftBtn2(GameObject go)
	{
		List<int> discountWeaponGift = PlayerInfo.DiscountWeaponGift;
		for (int i = 0; i < discountWeaponGift.Count; i++)
		{
			// IndexOf returns -1 for a gift id that is not in m_discount_id_list, and that gift is
			// skipped.
			int slot = this.m_discount_id_list.IndexOf(discountWeaponGift[i]);
			if (slot != -1)
			{
				if (go == this.m_left_btn_list2[slot].gameObject)
				{
					ShopItemData_DiscountWeapon discountWeaponCommondity_ByCommodityID = Shop.Instance.GetDiscountWeaponCommondity_ByCommodityID(discountWeaponGift[i]);
					GameObject discountWeaponUI = UIManager.ShowUI("UIDiscountWeapon", false, false);
					UIHelper.AttachParent(UIFunctionRoot.sFuncUIRootNode, discountWeaponUI);
					UIDiscountWeapon discountWeapon = discountWeaponUI.GetComponent<UIDiscountWeapon>();
					// When the discount screen returns, the left buttons are refreshed without
					// re-adding handlers, so a gift that is no longer valid gets hidden.
					discountWeapon.setReturn(delegate
					{
						this.showLeftBtnList(false);
					});
					discountWeapon.ShowForBuy(discountWeaponCommondity_ByCommodityID);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Mirrors OnEnable. It fires the hide callback, sends the home-button event with true where
	/// OnEnable sends false, and tries the open-system teaching steps.
	/// </summary>
	private void OnDisable()
	{
		if (this.OnFirstPageHide != null)
		{
			this.OnFirstPageHide();
		}
		UIManager.TriggerEventListener("EVENT_UI_HOMEBTN", null, true);
		List<StepInfo> list = new List<StepInfo>();
		list.Add(new StepInfo(E_Teach.openSystemPVP, string.Empty, false));
		list.Add(new StepInfo(E_Teach.openSystemWuShuang, string.Empty, false));
		list.Add(new StepInfo(E_Teach.openSystemHuiMie, string.Empty, false));
		// The result is not used here, unlike in OnEnable, which falls back to resuming or
		// starting a teaching.
		TeachController.ExecutionNextStep(list, base.gameObject, false);
	}

	private void OnDestroy()
	{
		UIManager.DelEventListener(this);
		PlayerInfo.Instance.DelEventListener(this);
	}

	public string ListenerName()
	{
		// Returns the runtime type's full name, so a subclass would report its own name.
		return base.GetType().FullName;
	}

	/// <summary>
	/// The gift and purchase events both refresh the left buttons without re-adding handlers. A
	/// name change runs the nickname follow-up, and any other event is ignored.
	/// </summary>
	public void OnEvent(string event_name, object event_sender, object event_args)
	{
		switch (event_name)
		{
		case "EVENT_UI_HOME_LEFT_BTN":
			this.showLeftBtnList(false);
			break;
		case "EVENT_ACCOUNT_NAME_CHANGED":
			this.OnRegisterNameSuccess();
			break;
		case "EVENT_BUY_RECHARGE_PRODUCT":
			this.showLeftBtnList(false);
			break;
		}
	}

	private void OnEnable()
	{
		if (this.OnFirstPageShow != null)
		{
			this.OnFirstPageShow();
		}
		UIManager.TriggerEventListener("EVENT_UI_HOMEBTN", null, false);
		this.showRightBtnList();
		this.showRightBottomBtnList();
		LS.NotificationInfo notificationInfo;
		// Once level 1105 is passed and no tutorial is active, a popup also needs either today's
		// month sign or the month-sign screen not being on its first open. For example, with the
		// level passed, no sign today and a first open pending, no popup is shown, and the else
		// branch is not tried either.
		if (PlayerInfo.IsLevelPassed(1105) && PlayerInfo_Tutorial.NoTutorialTypeActiving())
		{
			if ((PlayerInfo.GetMonthSignToday() || !PlayerInfo.isFirstOpenMonthSignUI) && PlayerInfo.isShowPopup == -1 && PlayerInfo.getPopupNotificationInfo(out notificationInfo))
			{
				GameObject notificationUI = UIManager.ShowUI("UINotification", false, false);
				UINotification notification = notificationUI.GetComponent<UINotification>();
				notification.Show(notificationInfo);
			}
		}
		else if (PlayerInfo.isShowPopup == -1 && PlayerInfo_Tutorial.NoTutorialTypeActiving() && PlayerInfo.getPopupNotificationInfo(out notificationInfo))
		{
			GameObject notificationUI = UIManager.ShowUI("UINotification", false, false);
			UINotification notification = notificationUI.GetComponent<UINotification>();
			notification.Show(notificationInfo);
		}
		// Tries these steps in order. If none runs, it resumes the first listed teaching it can;
		// if none resumes, it starts the passLevel1_5 teaching from this page.
		List<StepInfo> list = new List<StepInfo>();
		list.Add(new StepInfo(E_Teach.weaponUpgrade, "弹教学框", false));
		list.Add(new StepInfo(E_Teach.weaponUpgrade, "指引点击开始战役", false));
		list.Add(new StepInfo(E_Teach.armorUpgrade, "弹教学框", false));
		list.Add(new StepInfo(E_Teach.armorUpgrade, "完成", false));
		list.Add(new StepInfo(E_Teach.openSystemPVP, string.Empty, false));
		list.Add(new StepInfo(E_Teach.openSystemWuShuang, string.Empty, false));
		list.Add(new StepInfo(E_Teach.openSystemHuiMie, string.Empty, false));
		list.Add(new StepInfo(E_Teach.openHardPVE, "弹教学框", false));
		if (!TeachController.ExecutionNextStep(list, base.gameObject, false))
		{
			List<E_Teach> list2 = new List<E_Teach>();
			list2.Add(E_Teach.avoidGrenades);
			list2.Add(E_Teach.passLevel1_5);
			list2.Add(E_Teach.useGrenades);
			list2.Add(E_Teach.useRPG);
			list2.Add(E_Teach.useUAV);
			list2.Add(E_Teach.weaponUpgrade);
			list2.Add(E_Teach.useSniperRifle);
			list2.Add(E_Teach.armorUpgrade);
			list2.Add(E_Teach.openHardPVE);
			if (!TeachController.ResumeTeaching(list2, base.gameObject))
			{
				list2 = new List<E_Teach>();
				list2.Add(E_Teach.passLevel1_5);
				TeachController.StartTeaching(list2, base.gameObject, "主页开始是否通关1-5");
			}
		}
		// Refreshes visibility only, since Start already attached the handlers.
		this.showLeftBtnList(false);
		// A new countdown coroutine is started on every enable.
		base.StartCoroutine(this.showGiftLeftTime());
		// The sign-in screen opens automatically only when no teaching is current, the last
		// seven-day login time is before the server's day start, and TakeSignInData is below 127.
		if (TeachController.CurTeach == E_Teach.N && PlayerInfo.SevenloginTime < PlayerInfo.getServer_day_zero_Timestamp() && PlayerInfo.TakeSignInData < 127L)
		{
			UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UISevenDay_signin");
			UIManager.SetUIVisible("UIFunction_new", false);
		}
	}

	/// <summary>
	/// Static, so it can be passed as a callback without an instance. It destroys every other UI
	/// and clears the return chain before showing this page again, so the return leads back to a
	/// single home page.
	/// </summary>
	private static void returnCallback()
	{
		UIManager.destoryAllUI_ExceptMain();
		UIManager.ClearAllUIReturn();
		UIManager.SetUIVisible("UIFunction_new", true);
	}

	/// <summary>
	/// First pass: each fixed gift button is shown only when its product exists and is valid.
	/// Second pass: every discount slot is hidden, then each slot whose gift maps to a valid
	/// product is shown again. For example, gifts [7002] with a valid product show slot 1 and leave
	/// slot 0 hidden.
	/// </summary>
	private void showLeftBtnList(bool add_btn_listen)
	{
		for (int i = 0; i < this.m_left_btn_list.Length; i++)
		{
			C_IAPProductDetail product = PlayerInfo_IAP.GetProduct(this.m_iap_product_list[i]);
			C_IAP_Config c_IAP_Config = (product != null) ? PlayerInfo_IAP.GetIAP(product.iapId) : null;
			if (product != null && product.isValid)
			{
				UIHelper.SetVisible(this.m_left_btn_list[i].gameObject, true);
				if (add_btn_listen)
				{
					UIHelper.AddBtnClickEventListener(this.m_left_btn_list[i], new UIEventListener.VoidDelegate(this.OnClickLeftBtn));
				}
			}
			else
			{
				UIHelper.SetVisible(this.m_left_btn_list[i].gameObject, false);
			}
		}
		// Asks the grid to re-lay its children on its next update, after their visibility has
		// changed.
		this.m_leftBtn_grid.GetComponent<UIGrid>().repositionNow = true;
		// Runs before DiscountWeaponGift is read below, so the list reflects PlayerInfo's latest
		// check.
		PlayerInfo.CheckDiscountWeaponCommodity();
		for (int j = 0; j < this.m_left_btn_list2.Length; j++)
		{
			UIButton button = this.m_left_btn_list2[j];
			UIHelper.SetVisible<UIButton>(button, false);
		}
		List<int> discountWeaponGift = PlayerInfo.DiscountWeaponGift;
		for (int k = 0; k < discountWeaponGift.Count; k++)
		{
			int slot = this.m_discount_id_list.IndexOf(discountWeaponGift[k]);
			if (slot != -1)
			{
				ShopItemData_DiscountWeapon discountWeaponCommondity_ByCommodityID = Shop.Instance.GetDiscountWeaponCommondity_ByCommodityID(discountWeaponGift[k]);
				// The commodity's sellprice is used as the IAP product id to look up.
				C_IAPProductDetail product = PlayerInfo_IAP.GetProduct(discountWeaponCommondity_ByCommodityID.sellprice);
				C_IAP_Config c_IAP_Config = (product != null) ? PlayerInfo_IAP.GetIAP(product.iapId) : null;
				if (product != null && product.isValid)
				{
					UIHelper.SetVisible(this.m_left_btn_list2[slot].gameObject, true);
					if (add_btn_listen)
					{
						UIHelper.AddBtnClickEventListener(this.m_left_btn_list2[slot], new UIEventListener.VoidDelegate(this.OnClickLeftBtn2));
					}
				}
				else
				{
					UIHelper.SetVisible(this.m_left_btn_list2[slot].gameObject, false);
				}
			}
		}
		// Re-lays the discount grid for the same reason as the first grid.
		this.m_leftBtn_grid2.repositionNow = true;
	}

	/// <summary>
	/// Loops until the coroutine is stopped. Each second it writes the whole seconds remaining for
	/// every mapped gift into that gift's slot label.
	/// </summary>
	private IEnumerator showGiftLeftTime()
	{
		while (true)
		{
			DateTime now = DateTime.Now;
			List<int> listGifts = PlayerInfo.DiscountWeaponGift;
			// Read as parallel to DiscountWeaponGift: end time i belongs to gift i.
			List<DateTime> listGiftsEndTime = PlayerInfo.DiscountWeaponGiftEndTime;
			for (int i = 0; i < listGifts.Count; i++)
			{
				int index = this.m_discount_id_list.IndexOf(listGifts[i]);
				if (index == -1)
				{
					continue;
				}
				// The cast truncates toward zero. An end time 90.7 s away gives 90, and one 0.5 s
				// past gives 0, which is still displayed.
				int left_time = (int)(listGiftsEndTime[i] - now).TotalSeconds;
				// Once a gift has passed its end time by at least a second, the label is no longer
				// written and keeps its last text.
				if (left_time >= 0)
				{
					UIHelper.SetLabelText(this.m_left_btn_label_list2[index], UIHelper.TimeToShow(left_time));
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}

	private void showRightBottomBtnList()
	{
	}

	/// <summary>
	/// Matches right buttons by name. Each gated button unlocks when its level check passes;
	/// otherwise its lock text is the translated template filled with an empty string, 3, and 1, 2
	/// or 3.
	/// </summary>
	private void showRightBtnList()
	{
		for (int i = 0; i < this.m_right_btn_list.Length; i++)
		{
			UIFunction_new.FunRightBtn funRightBtn = this.m_right_btn_list[i];
			string name = funRightBtn.m_btn.name;
			switch (name)
			{
			case "PVP":
				if (PlayerInfo.IsLevelPassed(3101))
				{
					this.LockRightBtn(funRightBtn, false, string.Empty);
				}
				else
				{
					this.LockRightBtn(funRightBtn, true, string.Format(LanguageParser.TranslateLanguageID("buy_cond_barrier_level"), string.Empty, 3, 1));
				}
				break;
			case "CrazyBattle":
				if (PlayerInfo.IsLevelPassed(3102))
				{
					this.LockRightBtn(funRightBtn, false, string.Empty);
				}
				else
				{
					this.LockRightBtn(funRightBtn, true, string.Format(LanguageParser.TranslateLanguageID("buy_cond_barrier_level"), string.Empty, 3, 2));
				}
				break;
			case "Destroy":
				if (PlayerInfo.IsLevelPassed(3103))
				{
					this.LockRightBtn(funRightBtn, false, string.Empty);
				}
				else
				{
					this.LockRightBtn(funRightBtn, true, string.Format(LanguageParser.TranslateLanguageID("buy_cond_barrier_level"), string.Empty, 3, 3));
				}
				break;
			}
		}
	}

	/// <summary>
	/// Locked: the name moves up 15 and turns grey, the lock sprite shows, the unlock label gets
	/// LockString, and the button is disabled. Unlocked: the name is centred, coloured yellow for
	/// "Shop" or white otherwise, and the button is enabled.
	/// </summary>
	private void LockRightBottomBtn(UIFunction_new.FunRightBottomBtn btnroot, bool Lock, string LockString = "")
	{
		if (Lock)
		{
			btnroot.m_name.transform.localPosition = new Vector2(0f, 15f);
			UIHelper.SetLabelColor(btnroot.m_name, new Color(0.7411765f, 0.7411765f, 0.7411765f));
			UIHelper.SetVisible<UISprite>(btnroot.m_lock, true);
			UIHelper.SetLabelText(btnroot.m_unlock, LockString);
			btnroot.m_btn.GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			btnroot.m_name.transform.localPosition = new Vector2(0f, 0f);
			if (btnroot.m_btn.name == "Shop")
			{
				UIHelper.SetLabelColor(btnroot.m_name, new Color(1f, 0.8980392f, 0.19215687f));
			}
			else
			{
				UIHelper.SetLabelColor(btnroot.m_name, new Color(1f, 1f, 1f));
			}
			UIHelper.SetVisible<UISprite>(btnroot.m_lock, false);
			btnroot.m_btn.GetComponent<UIButton>().isEnabled = true;
		}
	}

	/// <summary>
	/// Same lock handling as LockRightBottomBtn, without the name label changes.
	/// </summary>
	private void LockRightBtn(UIFunction_new.FunRightBtn btnroot, bool Lock, string LockString = "")
	{
		if (Lock)
		{
			UIHelper.SetVisible<UISprite>(btnroot.m_lock, true);
			UIHelper.SetLabelText(btnroot.m_unlock, LockString);
			btnroot.m_btn.GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			UIHelper.SetVisible<UISprite>(btnroot.m_lock, false);
			btnroot.m_btn.GetComponent<UIButton>().isEnabled = true;
		}
	}

	/// <summary>
	/// Searches the five groups in a fixed order and returns the first button whose name matches,
	/// or null if no group has one.
	/// </summary>
	private UIButton getBtn(string btnName)
	{
		for (int i = 0; i < this.m_left_btn_list.Length; i++)
		{
			UIButton button = this.m_left_btn_list[i];
			if (button.name == btnName)
			{
				return button;
			}
		}
		for (int j = 0; j < this.m_left_btn_list2.Length; j++)
		{
			UIButton button = this.m_left_btn_list2[j];
			if (button.name == btnName)
			{
				return button;
			}
		}
		for (int k = 0; k < this.m_leftBottom_btn_list.Length; k++)
		{
			UIButton button = this.m_leftBottom_btn_list[k];
			if (button.name == btnName)
			{
				return button;
			}
		}
		for (int l = 0; l < this.m_rightBottom_btn_list.Length; l++)
		{
			UIFunction_new.FunRightBottomBtn funRightBottomBtn = this.m_rightBottom_btn_list[l];
			if (funRightBottomBtn.m_btn.name == btnName)
			{
				return funRightBottomBtn.m_btn;
			}
		}
		for (int m = 0; m < this.m_right_btn_list.Length; m++)
		{
			UIFunction_new.FunRightBtn funRightBtn = this.m_right_btn_list[m];
			if (funRightBtn.m_btn.name == btnName)
			{
				return funRightBtn.m_btn;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the wrapper of the first right-bottom button with that name, or null.
	/// </summary>
	private UIFunction_new.FunRightBottomBtn getRightBottomBtnRoot(string btnName)
	{
		for (int i = 0; i < this.m_rightBottom_btn_list.Length; i++)
		{
			UIFunction_new.FunRightBottomBtn funRightBottomBtn = this.m_rightBottom_btn_list[i];
			if (funRightBottomBtn.m_btn.name == btnName)
			{
				return funRightBottomBtn;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the wrapper of the first right button with that name, or null.
	/// </summary>
	private UIFunction_new.FunRightBtn getRightBtnRoot(string btnName)
	{
		for (int i = 0; i < this.m_right_btn_list.Length; i++)
		{
			UIFunction_new.FunRightBtn funRightBtn = this.m_right_btn_list[i];
			if (funRightBtn.m_btn.name == btnName)
			{
				return funRightBtn;
			}
		}
		return null;
	}

	/// <summary>
	/// Starts with the hint box and shield hidden. If no tutorial is active, it asks for the next
	/// one available to this page; if there is still none, it returns and the page stays in its
	/// normal state.
	/// </summary>
	private void InitTutorialUI()
	{
		UIHelper.SetVisible(this.m_Tutorial.m_TutorialRoot, false);
		UITeach_Sheld.Hide();
		if (PlayerInfo_Tutorial.NoTutorialTypeActiving())
		{
			PlayerInfo_Tutorial.NextAvailableTutorial("UIFunction_new");
		}
		if (PlayerInfo_Tutorial.NoTutorialTypeActiving())
		{
			return;
		}
		// From here on a tutorial is active: the shield is shown with no target object, red dots
		// are hidden, and that state is broadcast.
		UITeach_Sheld.showSheld(null, true, null, true, true, null);
		RedDotCtrl.isHide = true;
		UIManager.TriggerEventListener("EVENT_UI_RED_DOT_ALL_STATE", null, false);
		if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Name))
		{
			this.ShowNickNameUI();
		}
		else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101)
			|| PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101_Chest)
			|| PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101_LuckDraw)
			|| PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_LuckDraw)
			|| PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_LuckDraw)
			|| PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101_WeaponPart)
			|| PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102)
			|| PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_Chest)
			|| PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_WeaponPart)
			|| PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103)
			|| PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_Chest)
			|| PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_3104_PVE_Difficult)
			|| PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_3202_PVE_Elite)
			|| PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_4304_PVE_Professional))
		{
			// Each of these level tutorials unlocks the PVE button and points the shield at it.
			// This relies on a right button named "PVE" existing.
			this.LockRightBtn(this.getRightBtnRoot("PVE"), false, string.Empty);
			UITeach_Sheld.showSheld(this.getBtn("PVE").gameObject, true, null, true, true, null);
		}
		else
		{
			// The first matching tutorial type chooses the hint text.
			string text = string.Empty;
			if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_BuySniper))
			{
				text = LanguageParser.TranslateLanguageID("guild023");
			}
			else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_EquipSniper))
			{
				text = LanguageParser.TranslateLanguageID("guild013");
			}
			else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_Armor))
			{
				text = LanguageParser.TranslateLanguageID("guild057");
			}
			else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_4102_SynthesisWeapon))
			{
				text = LanguageParser.TranslateLanguageID("guild016");
			}
			else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_4102_WeaponInherited))
			{
				text = LanguageParser.TranslateLanguageID("guild070");
			}
			else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_3105_Crazy))
			{
				text = LanguageParser.TranslateLanguageID("guild069");
			}
			else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_3103_PVP))
			{
				text = LanguageParser.TranslateLanguageID("guild033");
			}
			else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2205_Destroy))
			{
				text = LanguageParser.TranslateLanguageID("guild031");
			}
			else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1305_Tower))
			{
				text = LanguageParser.TranslateLanguageID("guild056");
			}
			else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Other_WeaponRankUp))
			{
				text = LanguageParser.TranslateLanguageID("guild053");
			}
			// If no type matched, the text stays empty and the hint box stays hidden.
			if (!string.IsNullOrEmpty(text))
			{
				// The label and command sprite are hidden first so that WaitTime can reveal them
				// together with the typing effect.
				UIHelper.SetVisible<UILabel>(this.m_Tutorial.m_Des, false);
				UIHelper.SetVisible<UISprite>(this.m_Tutorial.m_Commond, false);
				UIHelper.SetLabelText(this.m_Tutorial.m_Des, text);
				UIHelper.SetVisible(this.m_Tutorial.m_TutorialRoot, true);
				base.StartCoroutine(this.WaitTime(0.5f));
			}
		}
	}

	public void ShowNickNameUI()
	{
		// Reparents the nickname screen only when both objects exist and the screen is not already
		// under the function root.
		GameObject nickNameUI = UIManager.ShowUI("UINickName", false, true);
		if (nickNameUI != null && UIFunctionRoot.sFuncUIRootNode != null && !nickNameUI.transform.root.gameObject.Equals(UIFunctionRoot.sFuncUIRootNode))
		{
			UIHelper.AttachParent(UIFunctionRoot.sFuncUIRootNode, nickNameUI);
		}
	}

	/// <summary>
	/// Reached through the name-changed event. It closes the nickname screen and types out a
	/// follow-up hint; tapping that hint completes Tutorial_Name in OnClickContinueText.
	/// </summary>
	public void OnRegisterNameSuccess()
	{
		UIHelper.SetVisible<UILabel>(this.m_Tutorial.m_Des, false);
		UIHelper.SetVisible(this.m_Tutorial.m_TutorialRoot, false);
		UIHelper.SetVisible<UISprite>(this.m_Tutorial.m_Commond, false);
		UIManager.DestroyUI("UINickName");
		UIHelper.SetLabelText(this.m_Tutorial.m_Des, LanguageParser.TranslateLanguageID("guild062"));
		UIHelper.SetVisible(this.m_Tutorial.m_TutorialRoot, true);
		base.StartCoroutine(this.WaitTime(0.5f));
	}

	/// <summary>
	/// After the delay, it makes sure the box is visible, activates the label and command sprite,
	/// and attaches a typewriter at 60 characters per second. Its finish callback wires up the
	/// continue tap.
	/// </summary>
	private IEnumerator WaitTime(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		if (!this.m_Tutorial.m_TutorialRoot.activeSelf)
		{
			UIHelper.SetVisible(this.m_Tutorial.m_TutorialRoot, true);
		}
		this.m_Tutorial.m_Des.gameObject.SetActive(true);
		this.m_Tutorial.m_Commond.gameObject.SetActive(true);
		this.m_Tutorial.m_Des.gameObject.AddComponent<TypewriterEffect>();
		TypewriterEffect typewriterEffect = this.m_Tutorial.m_Des.GetComponent<TypewriterEffect>();
		typewriterEffect.OnWriterFinished = new TypewriterEffect.CallBack(this.OnWriterFinished);
		typewriterEffect.charsPerSecond = 60;
		typewriterEffect.enabled = true;
	}

	/// <summary>
	/// The continue handler is attached only once typing has finished. OnClickContinueText detaches
	/// it again by passing null.
	/// </summary>
	private void OnWriterFinished(GameObject obj)
	{
		if (!this.m_Tutorial.m_Commond.gameObject.activeSelf)
		{
			UIHelper.SetVisible<UISprite>(this.m_Tutorial.m_Commond, true);
		}
		UIHelper.AddBtnClickEventListener(this.m_Tutorial.m_ClickBtn, new UIEventListener.VoidDelegate(this.OnClickContinueText));
	}

	/// <summary>
	/// Detaches the tap handler and hides the box. Tutorial_Name is then marked finished; for the
	/// other types, the target button is unlocked and the shield is pointed at it.
	/// </summary>
	private void OnClickContinueText(GameObject go)
	{
		UIHelper.AddBtnClickEventListener(this.m_Tutorial.m_ClickBtn, null);
		UIHelper.SetVisible(this.m_Tutorial.m_TutorialRoot, false);
		if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Name))
		{
			PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_Name);
		}
		else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_BuySniper))
		{
			// Unlocking uses the wrapper lookup and the shield uses getBtn. Both look up the same
			// name, so a button named "Shop" must exist in the right-bottom group.
			this.LockRightBottomBtn(this.getRightBottomBtnRoot("Shop"), false, string.Empty);
			UITeach_Sheld.showSheld(this.getBtn("Shop").gameObject, true, null, true, true, null);
		}
		else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_EquipSniper) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_4102_WeaponInherited) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Other_WeaponRankUp))
		{
			this.LockRightBottomBtn(this.getRightBottomBtnRoot("Team"), false, string.Empty);
			UITeach_Sheld.showSheld(this.getBtn("Team").gameObject, true, null, true, true, null);
		}
		else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_Armor))
		{
			this.LockRightBtn(this.getRightBtnRoot("Armor"), false, string.Empty);
			UITeach_Sheld.showSheld(this.getBtn("Armor").gameObject, true, null, true, true, null);
		}
		else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_4102_SynthesisWeapon))
		{
			this.LockRightBottomBtn(this.getRightBottomBtnRoot("Package"), false, string.Empty);
			UITeach_Sheld.showSheld(this.getBtn("Package").gameObject, true, null, true, true, null);
		}
		else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2205_Destroy) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_3105_Crazy) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1305_Tower))
		{
			this.LockRightBtn(this.getRightBtnRoot("Activity"), false, string.Empty);
			UITeach_Sheld.showSheld(this.getBtn("Activity").gameObject, true, null, true, true, null);
		}
		else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_3103_PVP))
		{
			this.LockRightBtn(this.getRightBtnRoot("PVP"), false, string.Empty);
			UITeach_Sheld.showSheld(this.getBtn("PVP").gameObject, true, null, true, true, null);
		}
	}

	/// <summary>
	/// A public route to the PvP screen that follows the same steps as the "PVP" case in
	/// OnClickRightBtn.
	/// </summary>
	public void OnPvp()
	{
		UIManager.SetUIVisible("UIFunction_new", false);
		GameObject pvpUI = UIHelper.ShowUIAndDestroyPre("UIPersonvPerson");
		PersonvPerson personvPerson = pvpUI.GetComponent<PersonvPerson>();
		personvPerson.RefreshPvPInfo();
		personvPerson.setReturn(new ReturnCallback(UIFunction_new.returnCallback));
	}
}
