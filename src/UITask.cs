/*
 * Drives the task screen, which has a daily tab and a main tab, each rebuilt from the static
 * UITaskSystem facade; that facade reads active tasks, the vibrant score and claimed stages from
 * LS.LSTaskModule. Awake binds the buttons and the vibrant stage colliders, and Start selects the
 * daily tab. OnEnable, OnRecvTasksChange and currency events then rebuild whichever tab is
 * selected. Task items call back into OnClickGoTask, which opens another screen with a return
 * callback and hides this one, or into OnClickFinishTask, which sends a request; stage colliders
 * call OnClickVibrantTake. A paid option sums the daily rewards, runs an in-app purchase and, on
 * success, finishes all daily tasks locally.
 */
using UnityEngine;
using NEventSystem;
using System;
using System.Collections.Generic;
using System.Linq;

public class UITask : UIBase, ffIEventListener
{	// 界面变量
	#region Dialog Var

	public GameObject m_TeachClickRoot;
	public GameObject m_ClickBackGround;	   
	public UIButton returnBtn;
	[HideInInspector]
	public GameObject m_ClickRootTemp;
	[HideInInspector]
	public GameObject m_ClickBackGroundTemp;
	/// <summary>
	/// Tab buttons: index 0 is the daily tab and index 1 the main tab. ButtonCL marks only the
	/// clicked one as selected, and OnEnable maps index 1 to main tasks.
	/// </summary>
	public List<UIImageButtonSupportSelect> TaskBtns = new List<UIImageButtonSupportSelect>();
	/// <summary>
	/// Indexed the same way as TaskType (0 daily, 1 main). RefreshTask shows one root, hides the
	/// other, and rebuilds the children of the matching draggable.
	/// </summary>
	public List<GameObject>                TaskPanelRoot = new List<GameObject>();
	public List<UIDraggablePanel>          TaskPanelDraggable = new List<UIDraggablePanel>();
	/// <summary>
	/// Local position of the first item in each list, indexed by (int)TaskType; each later item
	/// steps down by yLenght.
	/// </summary>
	[SerializeField]
	List<Vector3>                   TaskPanelItemOffset = new List<Vector3>(2); // 列表偏移（数组0-每日任务，1-主线任务）
	/// <summary>
	/// Local position each draggable is put back to after a rebuild, so a refreshed list starts
	/// from the same place.
	/// </summary>
	[SerializeField]
	List<Vector3>                   TaskPanelRootPos = new List<Vector3>(2); // 列表根节点位置
	/// <summary>
	/// Red dots for the two tabs. RefreshTask sets element 0 from HasMainTaskCanFinish and element
	/// 1 from HasDailyTaskCanFinishOrTodo.
	/// </summary>
	public List<UISprite> m_RedDot = new List<UISprite>();
	/// <summary>
	/// Vertical spacing between task items; with 170, the third item (idx 2) sits 340 units below
	/// the first.
	/// </summary>
	public float yLenght=170f;
	/// <summary>
	/// Paid button that completes all daily tasks at once. RegisterEvent hides it when there are no
	/// daily tasks; otherwise it shows the price from the IAP config.
	/// </summary>
	[SerializeField]
	UIButton uiFinishDailyRMB;
	[SerializeField]
	UILabel uiLabelFinishDailyRMB;
	#endregion

	// 变量定义
	static Color GRAY = new Color(0x7D / 255f, 0x7D / 255f, 0x7D / 255f);
	/// <summary>
	/// GREEN marks a stage award that is reached but not yet claimed. ORANGE marks reached
	/// thresholds, claimed awards and a score above zero; GRAY marks unreached ones.
	/// </summary>
	static Color GREEN = new Color(0x36 / 255f, 0xFE / 255f, 0x71 / 255f);
	static Color ORANGE = new Color(0xFE / 255f, 0xC8 / 255f, 0x26 / 255f);


	// 类方法定义

	public static UITask Instance = null;
	/// <summary>
	/// Keeps OnEnable from rebuilding before Start has built the daily tab the first time; Start
	/// clears it.
	/// </summary>
	private bool is_first_show = true;

	/// <summary>
	/// Runs before Start, so buttons and stage colliders are bound before the first refresh. The
	/// listener registration made here is undone in OnDestroy.
	/// </summary>
	protected override void Awake()
	{
		Instance = this;
		RegisterEvent();
		PlayerInfo.Instance.AddEventListener(this);
	}

	void OnDestroy()
	{
		PlayerInfo.Instance.DelEventListener(this);
	}

	/// <summary>
	/// Unity calls this on each activation. After the first show it rebuilds the selected tab, so
	/// tasks that changed while the screen was hidden are displayed. Any selected index other than
	/// 1 is treated as daily.
	/// </summary>
	void OnEnable()
	{
		if (!is_first_show)
		{
			for (int btn_index = 0; btn_index < TaskBtns.Count; btn_index++)
			{
				if (TaskBtns[btn_index].isSelected)
				{
					if (btn_index == 1)
						RefreshTask(UITaskSystem.GetMainTaskList(), TaskType.TaskType_Main);
					else
						RefreshTask(UITaskSystem.GetDailyTaskList(), TaskType.TaskType_Daily);

					break;
				}
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		// Selecting the daily tab both marks its button and builds its list.
		dailyBtn(TaskBtns[0].gameObject);
		RefreshTask(UITaskSystem.GetDailyTaskList(), TaskType.TaskType_Daily);
		is_first_show = false;

		m_ClickRootTemp = null;
		m_ClickBackGroundTemp = null;
	}

	// 界面方法
	protected override void RegisterEvent()
	{
		UIHelper.AddBtnClickEventListener(returnBtn, OnClickReturnBtn);

		// The paid button is wired only when daily tasks exist at bind time. Its price label comes
		// from the IAP config, found through the task product's iapId.
		if (UITaskSystem.GetDailyTaskList().Count > 0)
		{
			var product_detail = PlayerInfo_IAP.GetProduct(PlayerInfo_IAP.PRODUCT_ID_TASK);
			var c_iap_config = product_detail != null ? PlayerInfo_IAP.GetIAP(product_detail.iapId) : null;

			UIHelper.SetLabelText(uiLabelFinishDailyRMB, c_iap_config.str_pay_cny);
			UIHelper.AddBtnClickEventListener(uiFinishDailyRMB, OnClickFinishDaily);
		}
		else
		{
			UIHelper.SetVisible(uiFinishDailyRMB.gameObject, false);
		}

		UIEventListener.Get(TaskBtns[0].gameObject).onClick = dailyBtn;
		UIEventListener.Get(TaskBtns[1].gameObject).onClick = mainBtn;

		// Only as many stage widgets are bound as both the scene list and
		// TaskInfo.vibrantStageCount allow. For example, 5 widgets and 4 configured stages bind 4,
		// leaving the fifth with vibrantStage 0.
		int list_num = uiVibrant.listVibrantStage.Count;
		if (list_num > TaskInfo.vibrantStageCount) list_num = TaskInfo.vibrantStageCount;

		int vibrant_stage = 0;
		int award_id = 0;
		int award_num = 0;
		for (int i = 0; i < list_num; i++)
		{
			TaskInfo.GetVibrantStageAwardByIndex(i, out vibrant_stage, out award_id, out award_num);
			// Stores each widget's threshold so that OnClickVibrantTake can identify the stage
			// from the clicked collider alone.
			uiVibrant.listVibrantStage[i].vibrantStage = vibrant_stage;
			UIEventListener.Get(uiVibrant.listVibrantStage[i].collider.gameObject).onClick = OnClickVibrantTake;
		}
	}

	/// <summary>
	/// Handed to other screens as their return action; it makes the TaskSystem screen visible
	/// again.
	/// </summary>
	static void returnCallback()
	{
		UIManager.SetUIVisible("TaskSystem", true);
	}

	void OnClickReturnBtn(GameObject go)
	{
		HandleReturnLogic();
		UIManager.SetUIVisible("TaskSystem", false);
	}

	// 缓存的每日任务奖励数据
	private List<ItemData> allDialyTaskAwards;

	/// <summary>汇总每日任务奖励，购买成功后完成全部每日任务并展示领取奖励界面</summary>
	void OnClickFinishDaily(GameObject go)
	{
		// A new list is built on every click, so rewards are summed from the current daily task
		// list.
		allDialyTaskAwards = new List<ItemData>(8);

		if (allDialyTaskAwards.Count == 0)
		{
			List<TaskData> dat = UITaskSystem.GetDailyTaskList();
			foreach (TaskData td in dat)
			{
				// Merges rewards by item id: a matching entry has its number increased, and
				// otherwise a new ItemData is added. Two tasks giving 10 and 15 of the same item
				// therefore yield one entry of 25.
				for (int rwIndex = 0; rwIndex < td.rewards.Count; rwIndex++)
				{
					ItemData rwd = td.rewards[rwIndex];
					bool isNewItem = false;
					for (int allIndex = 0; allIndex < allDialyTaskAwards.Count; allIndex++)
					{
						ItemData allRwd = allDialyTaskAwards[allIndex];
						if (allRwd.id == rwd.id)
						{
							isNewItem = true;
							allRwd.number += rwd.number;
							break;
						}
					}
					if (!isNewItem)
						allDialyTaskAwards.Add(new ItemData() { id = rwd.id, number = rwd.number });
				}
			}
		}

		// 如果一个道具都没有，则不提示
		if (allDialyTaskAwards.Count == 0)
			return;

		// The product is looked up again here; its productName is passed to the purchase, and its
		// productId goes into the recharge message.
		var product_detail = PlayerInfo_IAP.GetProduct(PlayerInfo_IAP.PRODUCT_ID_TASK);
		var c_iap_config = product_detail != null ? PlayerInfo_IAP.GetIAP(product_detail.iapId) : null;

		// The callback runs when the purchase flow ends. On failure nothing changes and the button
		// stays visible. On success the recharge is reported to the local server, the button is
		// hidden, and the summed rewards are shown and granted.
		LS.WebServer.Inst.StartIAP(c_iap_config, product_detail.productName, (success) =>
		{
			if (success)
			{
				LS.LocalServer.Inst.Request(new LS.MsgRechage(product_detail.productId));

				UIHelper.SetVisible(uiFinishDailyRMB.gameObject, false);
				doFinishDailyTask();
			}
		});
	}

	/// <summary>
	/// Relies on allDialyTaskAwards having been filled by OnClickFinishDaily. The drop window is
	/// shown first, then all daily tasks are finished, then TaskSystem is told to rebuild its
	/// selected tab through OnRecvTasksChange.
	/// </summary>
	void doFinishDailyTask()
	{
		var resultUI = UIManager.ShowUI("UICommon_GetDrop", false, false);
		UIRecelve rc = resultUI.GetComponent<UIRecelve>();
		rc.ShowItemList(allDialyTaskAwards);

		LS.LSTaskModule.Instance.FinishingAllDailyTask();

		UIHelper.SendMsgToUI("TaskSystem", "OnRecvTasksChange");
	}

	/// <summary>
	/// Only ever turns redDot on, at the first visible finished task; with no such task it leaves
	/// the dot as it was.
	/// </summary>
	void UpdateTaskClassButtonRedDot(List<TaskData> listTask, UISprite redDot)
	{
		for (int i = 0; i < listTask.Count; i++)
		{
			if (!listTask[i].showMe)
				continue;

			if (listTask[i].isFinish)
			{
				UIHelper.SetVisible(redDot, true);
				break;
			}
		}
	}

	/// <summary>
	/// Widgets for one vibrant stage: threshold label, award count and icon, the collider clicked
	/// to claim, a lock and a red dot.
	/// </summary>
	[Serializable]
	public class UIVibrantStage
	{
		public UILabel labelVibrantNeed;
		public UILabel labelAwardItemCount;
		public UISprite spriteAwardItemIcon;
		public UISprite spriteAwardItemIconBackground;
		public BoxCollider collider;
		public GameObject objLock;
		public GameObject objReddot;

		/// <summary>
		/// Threshold set in RegisterEvent. It stays 0 for widgets beyond the configured stage
		/// count, which OnClickVibrantTake treats as not claimable.
		/// </summary>
		[HideInInspector]
		public int vibrantStage;
	}

	[Serializable]
	public class UIVibrant
	{
		public UILabel labelVibrant;
		public UISprite spriteProgress;
		public List<UIVibrantStage> listVibrantStage;
	}
	[SerializeField]
	UIVibrant uiVibrant;

	/// <summary>
	/// Called only for the daily tab, from RefreshTask. The score label is orange above zero and
	/// white at zero.
	/// </summary>
	void RefreshVibrant()
	{
		uiVibrant.labelVibrant.text = UITaskSystem.vibrant.ToString();
		if (UITaskSystem.vibrant > 0)
			uiVibrant.labelVibrant.color = ORANGE;
		else
			uiVibrant.labelVibrant.color = Color.white;

		int list_num = uiVibrant.listVibrantStage.Count;
		if (list_num > TaskInfo.vibrantStageCount) list_num = TaskInfo.vibrantStageCount;

		int vibrant_stage = 0;
		int award_id = 0;
		int award_num = 0;
		ItemTemplate item_tmpl = null;

		// The progress bar is measured against the last bound stage's threshold. With vibrant 45
		// and a last threshold of 100, fillAmount is 0.45; it is capped at 1 once that threshold
		// is reached.
		TaskInfo.GetVibrantStageAwardByIndex(list_num - 1, out vibrant_stage, out award_id, out award_num);
		if (UITaskSystem.vibrant >= vibrant_stage)
			uiVibrant.spriteProgress.fillAmount = 1;
		else
			uiVibrant.spriteProgress.fillAmount = (float)UITaskSystem.vibrant / (float)vibrant_stage;

		int i = 0;
		for (; i < list_num; i++)
		{
			TaskInfo.GetVibrantStageAwardByIndex(i, out vibrant_stage, out award_id, out award_num);

			uiVibrant.listVibrantStage[i].labelVibrantNeed.text = vibrant_stage.ToString();
			if (UITaskSystem.vibrant >= vibrant_stage)
				uiVibrant.listVibrantStage[i].labelVibrantNeed.color = ORANGE;
			else
				uiVibrant.listVibrantStage[i].labelVibrantNeed.color = GRAY;

			// A claimed stage shows translated text instead of the award count. An unclaimed one
			// shows "+N", green if reached and gray if not.
			bool taked = UITaskSystem.is_vibrant_taked(vibrant_stage);
			if (taked)
			{
				uiVibrant.listVibrantStage[i].labelAwardItemCount.text = LanguageParser.TranslateLanguageID("06500004");
				uiVibrant.listVibrantStage[i].labelAwardItemCount.color = ORANGE;
			}
			else
			{
				uiVibrant.listVibrantStage[i].labelAwardItemCount.text = "+" + award_num.ToString();

				if (UITaskSystem.vibrant >= vibrant_stage)
					uiVibrant.listVibrantStage[i].labelAwardItemCount.color = GREEN;
				else
					uiVibrant.listVibrantStage[i].labelAwardItemCount.color = GRAY;
			}

			// The icon is changed only when the award item template is found; otherwise the
			// previous sprite stays.
			if (Item.GetItemTemplate(award_id, out item_tmpl))
			{
				uiVibrant.listVibrantStage[i].spriteAwardItemIcon.atlas = item_tmpl.LoadAtlas();
				uiVibrant.listVibrantStage[i].spriteAwardItemIcon.spriteName = item_tmpl.icon;
				uiVibrant.listVibrantStage[i].spriteAwardItemIconBackground.spriteName = item_tmpl.coloricon;
			}

			// A reached stage is unlocked and, until claimed, shows a red dot and accepts clicks.
			// An unreached stage is locked and its collider is disabled.
			if (UITaskSystem.vibrant >= vibrant_stage)
			{
				UIHelper.SetVisible(uiVibrant.listVibrantStage[i].objLock, false);
				UIHelper.SetVisible(uiVibrant.listVibrantStage[i].objReddot, !taked);
				uiVibrant.listVibrantStage[i].collider.enabled = !taked;
			}
			else
			{
				UIHelper.SetVisible(uiVibrant.listVibrantStage[i].objLock, true);
				UIHelper.SetVisible(uiVibrant.listVibrantStage[i].objReddot, false);
				uiVibrant.listVibrantStage[i].collider.enabled = false;
			}
		}

		// Continues from where the first loop stopped, hiding the widgets past the configured
		// stage count.
		for (; i < uiVibrant.listVibrantStage.Count; i++)
		{
			UIHelper.SetVisible(uiVibrant.listVibrantStage[i].labelVibrantNeed.gameObject, false);
			UIHelper.SetVisible(uiVibrant.listVibrantStage[i].labelAwardItemCount.gameObject, false);
			UIHelper.SetVisible(uiVibrant.listVibrantStage[i].spriteAwardItemIcon.gameObject, false);
			UIHelper.SetVisible(uiVibrant.listVibrantStage[i].spriteAwardItemIconBackground.gameObject, false);
			UIHelper.SetVisible(uiVibrant.listVibrantStage[i].objLock, false);
		}
	}

	/// <summary>
	/// The values double as indexes into TaskPanelRoot, TaskPanelDraggable, TaskPanelItemOffset and
	/// TaskPanelRootPos: Daily is 0 and Main is 1.
	/// </summary>
	enum TaskType
	{
		TaskType_Daily,
		TaskType_Main,
	}

	/// <summary>
	/// Rebuilds one tab from scratch. It updates both red dots, shows the tab's root, removes the
	/// old items, refreshes the vibrant stages for the daily tab, then lays out new items.
	/// </summary>
	void RefreshTask(List<TaskData> listTask,TaskType taskType) 
	{
		//刷新红点
		UIHelper.SetVisible(m_RedDot[0], UITaskSystem.HasMainTaskCanFinish());
		UIHelper.SetVisible(m_RedDot[1], UITaskSystem.HasDailyTaskCanFinishOrTodo());

		UIDraggablePanel targetDraggable = null;
		if (taskType == TaskType.TaskType_Daily)
		{
			UIHelper.SetVisible(TaskPanelRoot[0], true);
			UIHelper.SetVisible(TaskPanelRoot[1], false);
			targetDraggable = TaskPanelDraggable[0];
		}
		else
		{
			UIHelper.SetVisible(TaskPanelRoot[1], true);
			UIHelper.SetVisible(TaskPanelRoot[0], false);
			targetDraggable = TaskPanelDraggable[1];
		}

		// 清空对应的父节点下面的任务
		List<GameObject> listToDestroy = new List<GameObject>(9);
		// Children are collected first and destroyed afterwards. Unity's Destroy takes effect at
		// the end of the frame, so the old items remain until then alongside the new ones.
		for (int i = 0; i < targetDraggable.transform.childCount; i++)
		{
			listToDestroy.Add(targetDraggable.transform.GetChild(i).gameObject);
		}
		foreach (GameObject item in listToDestroy)
		{
			UnityEngine.Object.Destroy(item);
		}

		//刷新活跃度
		if (taskType == TaskType.TaskType_Daily)
		{
			RefreshVibrant();
		}
		Vector3 itemPos = TaskPanelItemOffset[(int)taskType];
		int idx = 0;
		// Only visible tasks are listed: finished ones first (true sorts above false in descending
		// order), then by ascending TaskID. For example, finished 12, unfinished 3 and unfinished
		// 7 appear in that order.
		foreach (TaskData task in listTask.Where( t => t.showMe).OrderByDescending(t => t.isFinish).ThenBy(t => t.TaskID))
		{
			TaskSystemItem taskItem = ResourcesLoad.LoadUI_RemovePanel<TaskSystemItem>();
			// A failed load skips the task without advancing idx, so no gap is left in the layout.
			if (taskItem != null)
			{
				ResourcesLoad.AddToParent<TaskSystemItem>(targetDraggable.gameObject, taskItem);
				taskItem.transform.localPosition = new Vector3(itemPos.x, itemPos.y - yLenght * idx, itemPos.z);
				taskItem.OnClickDone = OnClickFinishTask;
				taskItem.OnClickGo = OnClickGoTask;
				taskItem.ShowTask(task);
				++idx;
			}
		}

		// Resets the scroll state and puts the panel back at its stored position for this tab.
		targetDraggable.ResetPosition();
		targetDraggable.transform.localPosition = TaskPanelRootPos[(int)taskType];
	}

	void mainBtn(GameObject go) 
	{
		ButtonCL(go);
		RefreshTask(UITaskSystem.GetMainTaskList(), TaskType.TaskType_Main);
	}

	void dailyBtn(GameObject go)
	{
		ButtonCL(go);
		RefreshTask(UITaskSystem.GetDailyTaskList(), TaskType.TaskType_Daily);
	}

	/// <summary>
	/// Rebuilds the selected tab by invoking that button's own click handler, dailyBtn or mainBtn
	/// as bound in RegisterEvent. With no tab selected, nothing happens.
	/// </summary>
	void OnRecvTasksChange()
	{
		for (int i = 0; i < TaskBtns.Count; i++)
		{
			if (TaskBtns[i].isSelected)
			{
				UIEventListener.Get(TaskBtns[i].gameObject).onClick(TaskBtns[i].gameObject);
				break;
			}
		}
	}

	/// <summary>
	/// 功能按钮(每日任务,主线任务)
	/// </summary>
	/// <param name="go"></param>
	void ButtonCL(GameObject go)
	{
		// Marks only the button whose GameObject is go as selected; if go matches none, all are
		// cleared.
		for (int i = 0; i < TaskBtns.Count; i++)
		{
			if (TaskBtns[i].gameObject != go)
			{
				TaskBtns[i].isSelected = false;
			}
			else {
				TaskBtns[i].isSelected = true;
			}
		}
	}

	/// <summary>
	/// Maps the task's condition key to the screen where the task can be progressed. Each branch
	/// opens that screen, gives it returnCallback and hides TaskSystem. The gold-buying keys and
	/// any unlisted key open nothing, and an unknown task id also leads to no action.
	/// </summary>
	void OnClickGoTask(int TaskId)
	{
		// 跳转任务

		var task = UITaskSystem.GetTask(TaskId);
		if (task != null)
		{
			// This branch passes cond[0] on to choose the level selection; the other level
			// branches use difficulty 1.
			if (task.condition.key == "FIRST_PASS_BARRIER")
			{
				PlayerInfo.ShowUISelect_ByDifficultyAreaLevel(task.condition.cond[0]);

				var argui = UIHelper.ShowUIAndDestroyPre("UISelect");
				argui.GetComponent<UIBase>().setReturn(returnCallback);
				UIManager.SetUIVisible("TaskSystem", false);
			}
			else if (task.condition.key == "PASS_BARRIER" ||
				task.condition.key == "HERO_LEVEL")
			{
				PlayerInfo.ShowUISelect_ByDifficulty(1);

				var argui = UIHelper.ShowUIAndDestroyPre("UISelect");
				argui.GetComponent<UIBase>().setReturn(returnCallback);
				UIManager.SetUIVisible("TaskSystem", false);
			}
			else if (task.condition.key == "DESTROY_SETTLE")
			{
				var argui = UIHelper.ShowUIAndDestroyPre("UIBiochemical_model");
				argui.GetComponent<UIBase>().setReturn(returnCallback);
				UIManager.SetUIVisible("TaskSystem", false);
			}
			else if (task.condition.key == "CRAZY_SETTLE")
			{
				var argui = UIHelper.ShowUIAndDestroyPre("UICrazyModeEnter");
				argui.GetComponent<UIBase>().setReturn(returnCallback);
				UIManager.SetUIVisible("TaskSystem", false);
			}
			else if (task.condition.key == "DAY_PVP_COUNT")
			{
				GameObject argui = UIHelper.ShowUIAndDestroyPre("UIPersonvPerson");

				var personPerson = argui.GetComponent<PersonvPerson>();
				personPerson.RefreshPvPInfo();
				personPerson.setReturn(returnCallback);
				UIManager.SetUIVisible("TaskSystem", false);
			}
			else if (task.condition.key == "ALL_POWER")
			{
				var argui = UIHelper.ShowUIAndDestroyPre("UICharacter");
				argui.GetComponent<UIBase>().setReturn(returnCallback);
				UIManager.SetUIVisible("TaskSystem", false);
			}
			else if (task.condition.key == "ONE_ARMOR_LEVEL")
			{
				// Sets the static flag before showing UICharacter; both UICharacter and TaskSystem
				// are then hidden.
				UICharacter.isShowArmorUpgrade = true;
				var argui = UIHelper.ShowUIAndDestroyPre("UICharacter");
				argui.GetComponent<UIBase>().setReturn(returnCallback);
				UIManager.SetUIVisible("UICharacter", false);
				UIManager.SetUIVisible("TaskSystem", false);
			}
			else if (task.condition.key == "WEAPON_COLLECTION")
			{
				UIShopCounter.TabPage = E_UIShopCounterTabPage.Weapon;
				var argui = UIHelper.ShowUIAndDestroyPre("UIShopCounter");
				argui.GetComponent<UIBase>().setReturn(returnCallback);
				UIManager.SetUIVisible("TaskSystem", false);
			}
			else if (task.condition.key == "WEAPON_LEVEL" ||
				task.condition.key == "WEAPON_STAR")
			{
				var argui = UIHelper.ShowUIAndDestroyPre("UIBackPack");
				argui.GetComponent<UIBase>().setReturn(returnCallback);
				UIManager.SetUIVisible("TaskSystem", false);
			}
			else if (task.condition.key == "PVP_LEVEL" ||
				task.condition.key == "PVP_COUNT" ||
				task.condition.key == "DAY_1V1_PVP_WIN_COUNT")
			{
				GameObject argui = UIHelper.ShowUIAndDestroyPre("UIPersonvPerson");

				var personPerson = argui.GetComponent<PersonvPerson>();
				personPerson.RefreshPvPInfo();
				personPerson.setReturn(returnCallback);
				UIManager.SetUIVisible("TaskSystem", false);
			}
			else if (task.condition.key == "BUY_GOLD_COUNT" ||
				task.condition.key == "DAY_BUY_GOLD_COUNT")
			{
				return;
			}
			else if (task.condition.key == "BUY_DIAMONDS")
			{
				UIShopCounter.TabPage = E_UIShopCounterTabPage.Recharge;
				var argui = UIHelper.ShowUIAndDestroyPre("UIShopCounter");
				argui.GetComponent<UIBase>().setReturn(returnCallback);
				UIManager.SetUIVisible("TaskSystem", false);
			}
			else if (task.condition.key == "SPEND_DIAMOND")
			{
				UIShopCounter.TabPage = E_UIShopCounterTabPage.Discount;
				var argui = UIHelper.ShowUIAndDestroyPre("UIShopCounter");
				argui.GetComponent<UIBase>().setReturn(returnCallback);
				UIManager.SetUIVisible("TaskSystem", false);
			}
		}
	}

	/// <summary>
	/// Only sends the request; this screen is not changed here.
	/// </summary>
	void OnClickFinishTask(int TaskId)
	{
		Protocol_RequesFinishTask.Request(TaskId);
	}

	/// <summary>
	/// Finds the stage whose collider was clicked and requests its award only if it has a
	/// threshold, the score has reached it and it is unclaimed. The first match ends the search.
	/// </summary>
	void OnClickVibrantTake(GameObject go)
	{
		for (int i = 0; i < uiVibrant.listVibrantStage.Count; i++)
		{
			if (uiVibrant.listVibrantStage[i].collider.gameObject == go)
			{
				if (uiVibrant.listVibrantStage[i].vibrantStage != 0 &&
					uiVibrant.listVibrantStage[i].vibrantStage <= UITaskSystem.vibrant &&
					! UITaskSystem.is_vibrant_taked(uiVibrant.listVibrantStage[i].vibrantStage))
				{
					Protocol_VibrantTake.Request(uiVibrant.listVibrantStage[i].vibrantStage);
				}
				break;
			}
		}
	}

	#region ffIEventListener
	/// <summary>
	/// Identifies this listener by its runtime type's full name.
	/// </summary>
	public string ListenerName()
	{
		return GetType().FullName;
	}

	/// <summary>
	/// Gold or diamond changes reuse OnEnable to rebuild the selected tab; other events are
	/// ignored.
	/// </summary>
	public void OnEvent(string event_name, object event_sender, object event_args)
	{
		switch (event_name)
		{
			case "EVENT_ACCOUNT_GOLD_CHANGED":
			case "EVENT_ACCOUNT_DIAMOND_CHANGED":
				OnEnable();
				break;
		}
	}
	#endregion
}

/// <summary>
/// Static facade over LS.LSTaskModule.Instance. Task lists, the vibrant score and claimed stages
/// are read from the module on each access, with category 1 being daily tasks and 2 main tasks.
/// </summary>
public class UITaskSystem
{

	/// <summary>
	/// Written by the vibrant setter; the getter reads the module instead.
	/// </summary>
	static int _vibrant = 0;
	// 主线任务
	static List<TaskData> mMainTask { get { return LS.LSTaskModule.Instance.GetCategoryActiveTasks(2); } }
	// 每日任务
    static List<TaskData> mDailyTask { get { return LS.LSTaskModule.Instance.GetCategoryActiveTasks(1); } }
    // 活跃度
    public static int vibrant 
	{ 
		get {
				var vibrantModule = LS.LSTaskModule.Instance;
				return vibrantModule.vibrant;
			}
		set {
				_vibrant = value;
			}
	}

    // 已领取活跃度
	static List<int> takedVibrantStage { get { return LS.LSTaskModule.Instance.VibrantTaked; } }
    /// <summary>
    /// True when the stage threshold is in the module's claimed list.
    /// </summary>
    public static bool is_vibrant_taked(int vibrant_stage) { return takedVibrantStage.Contains(vibrant_stage); }

	/// <summary>实体名称定义</summary>
	static Dictionary<E_EntityType, string> entityTypeNames;
	/// <summary>
	/// Builds the entity-name map on the first call and caches it in the static field, so names are
	/// translated once, with the language active at that time.
	/// </summary>
	static Dictionary<E_EntityType, string> getEntityTypeNames()
	{
		if (entityTypeNames == null)
		{
			Dictionary<E_EntityType, string> names = new Dictionary<E_EntityType, string>();
			names.Add(E_EntityType.EntityType_Sniper, LanguageParser.TranslateLanguageID("99990089"));
			names.Add(E_EntityType.EntityType_Gunner, LanguageParser.TranslateLanguageID("99990091"));
			names.Add(E_EntityType.EntityType_MachineGunner, LanguageParser.TranslateLanguageID("99990092"));
			names.Add(E_EntityType.EntityType_Healer, LanguageParser.TranslateLanguageID("99990093"));
			names.Add(E_EntityType.EntityType_Missileer, LanguageParser.TranslateLanguageID("99990094"));
			names.Add(E_EntityType.EntityType_Grenadeer, LanguageParser.TranslateLanguageID("99990090"));
			names.Add(E_EntityType.EntityType_Tank, LanguageParser.TranslateLanguageID("99990120"));
			names.Add(E_EntityType.EntityType_Machine, LanguageParser.TranslateLanguageID("99990121"));
			names.Add(E_EntityType.EntityType_Zombie, LanguageParser.TranslateLanguageID("99990102"));
			names.Add(E_EntityType.EntityType_Boss, LanguageParser.TranslateLanguageID("99990122"));
			names.Add(E_EntityType.EntityType_Turret, LanguageParser.TranslateLanguageID("99990118"));
			names.Add(E_EntityType.EntityType_Player, LanguageParser.TranslateLanguageID("99990119"));
			entityTypeNames = names;
		}
		return entityTypeNames;
	}

	/// <summary>
	/// 完成条件
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	public static bool check_task_can_finish(TaskData data)
	{
		// A task counts as finishable when progress reaches the last cond value; with cond [2,
		// 10], progress of 10 or more qualifies.
		return data.TaskProgressCount >= data.condition.cond[data.condition.cond.Count - 1];
	}

	#region Helper funciton

	/// <summary>
	/// 获取包含进度的任务标题
	/// </summary>
	/// <param name="info"></param>
	/// <param name="data"></param>
	/// <param name="withProgress"></param>
	/// <returns></returns>
	public static string GetTaskTitle( Task_Info info, TaskData data, bool withProgress = false )
	{
		// Picks format arguments by condition key. withProgressArgIndex marks which argument gets
		// a progress prefix, and -1 means none.
		string title = LanguageParser.TranslateLanguageID(info.title);
		object[] args = null;
		int withProgressArgIndex = -1;
		if (data.condition.key == "WEAPON_COLLECTION" ||
			data.condition.key == "PVP_COUNT" ||
			data.condition.key == "BUY_DIAMONDS" ||
			data.condition.key == "BUY_GOLD_COUNT" ||
			data.condition.key == "ALL_POWER")
		{
			args = new object[]{data.condition.cond[0]};
			withProgressArgIndex = 0;
		}
		else if (data.condition.key == "WEAPON_LEVEL" ||
			data.condition.key == "WEAPON_STAR" ||
			data.condition.key == "ONE_ARMOR_LEVEL")
		{
			// For these keys cond[1] goes first and cond[0] second; for example, cond [4, 5] gives
			// args {5, 4}.
			args = new object[]{data.condition.cond[1], data.condition.cond[0]};
			withProgressArgIndex = 0;
		}
		else if (data.condition.key == "PVP_LEVEL")
		{
			// Builds a language id from cond[0] padded to two digits, so cond[0] = 3 gives
			// "09200003".
			args = new object[]{LanguageParser.TranslateLanguageID(string.Format("092000{0:D2}", data.condition.cond[0]))};
		}
		else if (data.condition.key == "ENEMY_KILL" ||
			data.condition.key == "ENEMY_KILL_HEAD" )
		{
			// cond[0] is cast to E_EntityType and named through getEntityTypeNames; a type missing
			// from that map throws KeyNotFoundException.
			args = new object[]{data.condition.cond[1], getEntityTypeNames()[(E_EntityType)data.condition.cond[0] ]};
			withProgressArgIndex = 0;
		}

		// Prefixes the target with the current progress, or with the target itself once the task
		// is finished. A target of 5 with progress 2 gives "2/5", and a finished task gives "5/5".
		if (withProgress && withProgressArgIndex != -1)
		{
			var completeCount = (object)(!data.isFinish ? data.TaskProgressCount : args[withProgressArgIndex]);
			args[withProgressArgIndex] = completeCount + "/" + args[withProgressArgIndex];
		}

		// Keys without arguments return the translated title unformatted.
		return args == null ? title : string.Format(title, args);
	}

	/// <summary>
	/// 获取主线任务实例
	/// </summary>
	/// <param name="TaskID"></param>
	/// <returns></returns>
	public static TaskData GetTask(int TaskID) { 
		TaskData taskData;

		// A missing id is logged and null is returned, which OnClickGoTask checks for.
		if (!LS.LSTaskModule.Instance.ActiveTasks.TryGetValue(TaskID, out taskData))
		    Debug.LogError(string.Format("TaskId {0} not found.", TaskID));

		return taskData;
    }

	// 获取UI每日任务
	public static List<TaskData> GetDailyTaskList()
	{
		// Returns the module's list as given, while GetMainTaskList returns a new list through
		// ToList.
		return mDailyTask;
	}

	// 获取UI主线任务
	public static List<TaskData> GetMainTaskList()
	{
		return mMainTask.ToList();
	}

	// 是否存在每日任务可完成
	public static bool HasDailyTaskCanFinishOrTodo()
	{
		// True at the first visible daily task that is finished or whose rewards include the
		// credit score item; otherwise the result depends on whether a vibrant stage can be
		// claimed.
		for (int i = 0; i < mDailyTask.Count; i++)
		{
            if (!mDailyTask[i].showMe)
                continue;

			if (mDailyTask[i].isFinish)
				return true;

			for (int j = 0; j < mDailyTask[i].rewards.Count; j++)
			{
				int itemid = mDailyTask[i].rewards[j].id;
				if (itemid == Item.ItemTemplateID_CreditScore)
				{
					return true;
				}
			}
		}
		return HasVibrantStageCanFinish();
	}

	// 是否存在主线任务可完成
	public static bool HasMainTaskCanFinish()
	{
		foreach (TaskData task in mMainTask)
		{
            if (!task.showMe)
                continue;

			if (task.isFinish)
				return true;
		}
		return false;
	}

	// 是否存在有奖励可领取的活跃度
	public static bool HasVibrantStageCanFinish()
	{
		int vibrant_stage = 0;
		int award_id = 0;
		int award_num = 0;

		// Checks every configured stage, not just those with widgets, and returns true at the
		// first threshold that is reached and unclaimed.
		for (int i = 0; i < TaskInfo.vibrantStageCount; i++)
		{
			TaskInfo.GetVibrantStageAwardByIndex(i, out vibrant_stage, out award_id, out award_num);
			if (vibrant_stage <= vibrant &&
				!takedVibrantStage.Contains(vibrant_stage))
			{
				return true;
			}
		}

		return false;
	}

	#endregion
}

/// <summary>任务指引系统</summary>
public class UITeachSystem : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	#region 任务指引
	public void MessionSystemTeach()
	{
	}
	#endregion

	#region 武器列表
	public void WeaponSystemTeach()
	{
	}
	#endregion
}
