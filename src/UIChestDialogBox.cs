/*
 * Shows one chest's title, remaining pack count and drop list, then shows one of four panels:
 * standby (not started), progress (countdown running), unlocking (ready or handing out packs) and
 * slot full. Each public Show* entry calls Show, which hides all panels through Reset and rebinds
 * the close controls, then turns on its own panel and wires its buttons to Protocol_ChestSystem
 * requests. Server callbacks move the dialog on: StartOpen leads to ShowProgressing, whose
 * countDown coroutine calls ShowUnlocking at the end time, and EndOpen leads to ShowGetItemPacks,
 * which hands out the returned packs one receive window at a time. The continueClicked and
 * closeClicked wait flags link button handlers to the coroutines that wait on them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIChestDialogBox : MonoBehaviour
{
	public UILabel title;
	public UISprite chestSprite;
	public GameObject closeBG;
	public GameObject closeButton;
	public UILabel packsLeft;
	public UIGrid dropListContainer;
	/// <summary>
	/// These two fields are static, so every Awake overwrites them from that instance's label text.
	/// The title format takes the level and the quality string; the packs format takes a count.
	/// </summary>
	private static string titleFormat;
	private static string packsLeftFormat;
	public GameObject standby_root;
	public UILabel standby_unlockTimeCost;
	public UILabel standby_unlockLabel;
	public UILabel standby_giveUp;
	public UILabel standby_instantOpenDiamondsCost;
	public UIButton standby_unlockButton;
	public UIButton standby_instantOpenButton;
	public UILabel standby_discount;
	public GameObject progress_root;
	/// <summary>
	/// Time of the next label refresh in countDown; setting it to null ends that coroutine's loop.
	/// </summary>
	private DateTime? nextCountDownTime;
	public UILabel progress_instantOpenDiamondsCost;
	public UIButton progress_instantOpenButton;
	public UILabel progress_timeLeft;
	public GameObject unlocking_root;
	public UIButton unlocking_continueButton;
	private UILabel unlocking_continueButtonLabel;
	/// <summary>
	/// Set by the unlocking panel's continue button and awaited by OpenChest and by
	/// ShowGetItemPacks between packs.
	/// </summary>
	private WaitObject continueClicked = new WaitObject();
	public GameObject slotFull_root;
	public UILabel slotFull_instantOpenDiamondsCost;
	public UIButton slotFull_instantOpenButton;
	public UIButton slotFull_giveUpButton;
	/// <summary>
	/// Set by Close, so OpenChest's wait also ends when the dialog closes.
	/// </summary>
	private WaitObject closeClicked = new WaitObject();
	private UIDropListItem dropListItemTemplate;
	public Action unlockSuccess;
	public Action openSuccess;
	public Action giveUp;
	private bool _allowClose = true;
	/// <summary>
	/// The setter also shows or hides the close button. closeBG still calls Close, but Close does
	/// nothing while this is false unless forced.
	/// </summary>
	private bool allowClose
	{
		get
		{
			return _allowClose;
		}
		set
		{
			if (closeButton != null)
			{
				closeButton.gameObject.SetActive(value);
			}
			_allowClose = value;
		}
	}

	/// <summary>
	/// The prefab's label texts hold language ids, which are translated here into the format
	/// strings. The grid's first child is the row template; it stays hidden and is cloned for each
	/// drop.
	/// </summary>
	private void Awake()
	{
		titleFormat = LanguageParser.TranslateLanguageID(title.text);
		packsLeftFormat = LanguageParser.TranslateLanguageID(packsLeft.text);
		// First UILabel under the continue button, inactive ones included; its text is switched
		// between the continue and receive captions.
		unlocking_continueButtonLabel = unlocking_continueButton.GetComponentsInChildren<UILabel>(includeInactive: true)[0];
		dropListItemTemplate = dropListContainer.transform.GetChild(0).GetComponent<UIDropListItem>();
		dropListItemTemplate.gameObject.SetActive(value: false);
	}

	private void OnEnable()
	{
		UIHelper.SetVisible(UIFunctionRoot.Instance.ExhibitPlayer_Show.gameObject, show: false);
	}

	private void OnDisable()
	{
		UIHelper.SetVisible(UIFunctionRoot.Instance.ExhibitPlayer_Show.gameObject, show: true);
	}

	/// <summary>
	/// Returns to a neutral state before each Show: no panel visible and closing allowed.
	/// </summary>
	private void Reset()
	{
		standby_root.SetActive(value: false);
		unlocking_root.SetActive(value: false);
		progress_root.SetActive(value: false);
		slotFull_root.SetActive(value: false);
		allowClose = true;
	}

	private void ShowDropList(IEnumerable<ItemTemplate> itemTemplates)
	{
		// Removes rows from an earlier Show but keeps the template. DestroyImmediate removes them
		// at once, before Reposition lays out the grid below.
		UIDropListItem[] existingItems = dropListContainer.GetComponentsInChildren<UIDropListItem>(includeInactive: true);
		foreach (UIDropListItem existingItem in existingItems)
		{
			if (!(existingItem == dropListItemTemplate))
			{
				UnityEngine.Object.DestroyImmediate(existingItem.gameObject);
			}
		}
		foreach (ItemTemplate itemTemplate in itemTemplates)
		{
			if (itemTemplate == null)
			{
				return;
			}
			UIDropListItem item = UnityEngine.Object.Instantiate(dropListItemTemplate.gameObject).GetComponent<UIDropListItem>();
			item.transform.SetParent(dropListContainer.transform, worldPositionStays: false);
			item.Show(itemTemplate);
		}
		dropListContainer.Reposition();
	}

	/// <summary>
	/// force skips the allowClose check; the give-up and repeat-removal paths use it. Setting
	/// closeClicked lets a waiting OpenChest finish before "UILuckdraw" is shown again and this
	/// dialog is destroyed.
	/// </summary>
	private void Close(bool force = false)
	{
		if (allowClose || force)
		{
			base.gameObject.SetActive(value: false);
			closeClicked.Value = true;
			UIHelper.SetVisible(UIManager.GetUIObject("UILuckdraw"), show: true);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Show(ChestInfo chest)
	{
		Reset();
		base.gameObject.SetActive(value: true);
		string qualityString = ChestConfig.GetQualityString(chest.Quality);
		// A quality "5" chest uses its quality string as the whole format, with the level only;
		// every other quality fills titleFormat with level and quality string.
		title.text = ((chest.Quality == "5") ? string.Format(qualityString, chest.Level) : string.Format(titleFormat, chest.Level, qualityString));
		packsLeft.text = string.Format(packsLeftFormat, chest.PackCount);
		chestSprite.spriteName = ChestConfig.GetChestSpriteName(chest.Quality);
		UIHelper.AddBtnClickEventListener(unlocking_continueButton, delegate
		{
			continueClicked.Value = true;
		});
		UIHelper.AddBtnClickEventListener(closeBG, delegate
		{
			Close();
		});
		UIHelper.AddBtnClickEventListener(closeButton, delegate
		{
			Close();
		});
		ShowDropList(chest.DropList);
	}

	/// <summary>
	/// position is the chest's slot index and is sent with every server request made from this
	/// panel.
	/// </summary>
	public void ShowStandby(ChestData data, int position)
	{
		Show(data.info);
		standby_unlockTimeCost.text = TimeHelper.CustomShortFormat(data.info.OpenTime);
		UIHelper.AddBtnClickEventListener(standby_unlockButton, delegate
		{
			if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_PVP_Chest) && !PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_PVP_Chest, 1))
			{
				PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_PVP_Chest);
				UITeach_Sheld.Hide();
			}
			// A repeat chest cannot be unlocked here; this button discards it and force-closes the
			// dialog.
			if (data.repeat)
			{
				PlayerInfo.chestSystem.ClearGain();
				PlayerInfo.chestSystem.Remove(data.Slot.Category.id, position);
				Close(force: true);
			}
			else if (data.Slot.Category.chests.All((ChestData c) => !c.started || c.Slot.Finished || DateTime.Now >= c.openEndTime))
			{
				UIManager.TriggerEventListener("EVENT_UI_CHEST", this, "Open");
				Protocol_ChestSystem.StartOpen(data.Slot.Category.id, position, delegate
				{
					ShowProgressing(data);
					unlockSuccess?.Invoke();
				});
				// Both buttons are disabled while the request is pending, so a second request
				// cannot be sent before the callback moves to the progress panel.
				standby_unlockButton.isEnabled = false;
				standby_instantOpenButton.isEnabled = false;
			}
			else
			{
				UIHelper.ShowErrorInfo("id#422");
			}
		});
		standby_instantOpenDiamondsCost.text = data.InstantOpenDiamond.ToString();
		UIHelper.AddBtnClickEventListener(standby_instantOpenButton, delegate
		{
			if (PlayerInfo.check_money(1, data.InstantOpenDiamond))
			{
				Protocol_ChestSystem.EndOpen(data.Slot.Category.id, position, instantOpen: true, delegate(List<StMultiItemPack> itemPacks)
				{
					StartCoroutine(ShowGetItemPacks(data.info, itemPacks));
				});
				standby_unlockButton.isEnabled = false;
				standby_instantOpenButton.isEnabled = false;
			}
		});
		standby_root.SetActive(value: true);
		if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101_Chest) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_Chest) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_Chest) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_PVP_Chest))
		{
			InitTutorialUI();
		}
		// Repeat chests show the give-up label instead of the unlock time, and the dialog cannot
		// be closed until the player acts.
		UIHelper.SetVisible(standby_unlockTimeCost, !data.repeat);
		UIHelper.SetVisible(standby_unlockLabel, !data.repeat);
		UIHelper.SetVisible(standby_giveUp, data.repeat);
		if (data.repeat)
		{
			allowClose = false;
		}
	}

	public void ShowProgressing(ChestData data)
	{
		Show(data.info);
		UIHelper.AddBtnClickEventListener(progress_instantOpenButton, delegate
		{
			if (PlayerInfo.check_money(1, data.InstantOpenDiamond))
			{
				Protocol_ChestSystem.EndOpen(data.Slot.Category.id, data.Slot.position, instantOpen: true, delegate(List<StMultiItemPack> itemPacks)
				{
					StartCoroutine(ShowGetItemPacks(data.info, itemPacks));
				});
				progress_instantOpenButton.isEnabled = false;
			}
		});
		progress_root.SetActive(value: true);
		// TimeHelper.FloorAlign of now against the end time gives the first tick; countDown then
		// adds one second per tick.
		nextCountDownTime = TimeHelper.FloorAlign(DateTime.Now, data.openEndTime);
		StartCoroutine(countDown(data, data.openEndTime, openSuccess));
	}

	/// <summary>
	/// Polls every frame until the next tick time. At or past endTime it switches to the unlocking
	/// panel and clears the tick, which ends the loop; otherwise it refreshes the time and
	/// instant-open cost labels and schedules the next tick one second later. Example: 4.2 s left
	/// gives secondsLeft 5 after Math.Ceiling.
	/// </summary>
	private IEnumerator countDown(ChestData data, DateTime endTime, Action open)
	{
		while (nextCountDownTime.HasValue)
		{
			while (nextCountDownTime.HasValue && DateTime.Now < nextCountDownTime.Value)
			{
				yield return null;
			}
			if (DateTime.Now >= endTime)
			{
				ShowUnlocking(data);
				nextCountDownTime = null;
			}
			else
			{
				int secondsLeft = (int)Math.Ceiling((endTime - DateTime.Now).TotalSeconds);
				progress_timeLeft.text = TimeHelper.CeilingFormat(endTime - DateTime.Now);
				progress_instantOpenDiamondsCost.text = Mathf.CeilToInt(secondsLeft / ChestConfig.TimeToDiamondFactor).ToString();
				nextCountDownTime = nextCountDownTime.Value.AddSeconds(1.0);
			}
		}
	}

	public void ShowUnlocking(ChestData data)
	{
		// countDown calls this at the end time, and the dialog may be hidden by then, so it is
		// reactivated first.
		base.gameObject.SetActive(value: true);
		StartCoroutine(OpenChest(data));
	}

	private IEnumerator OpenChest(ChestData data)
	{
		Show(data.info);
		unlocking_root.SetActive(value: true);
		unlocking_continueButtonLabel.text = LanguageParser.TranslateLanguageID("id#251");
		// The server is asked to finish the open only if continueClicked is set once the wait
		// returns; ending the wait through Close sends no request.
		yield return StartCoroutine(WaitObject.WaitAny(waitAll: true, continueClicked, closeClicked));
		if ((bool)continueClicked)
		{
			Protocol_ChestSystem.EndOpen(data.Slot.Category.id, data.Slot.position, instantOpen: false, delegate(List<StMultiItemPack> itemPacks)
			{
				StartCoroutine(ShowGetItemPacks(data.info, itemPacks));
			});
		}
	}

	/// <summary>
	/// openSuccess runs first; UIChestGain hides its popup there. Closing is disabled while packs
	/// are handed out. Each pack after the first waits for a continue click, then opens a receive
	/// window. Example with 3 packs: i=0 shows "2 left" and waits for its window's return; i=1
	/// waits for continue, shows 1; i=2 shows 0, fires GetOver on return and hides this dialog at
	/// once.
	/// </summary>
	private IEnumerator ShowGetItemPacks(ChestInfo chest, IList<StMultiItemPack> itemPacks)
	{
		if (openSuccess != null)
		{
			openSuccess();
		}
		Show(chest);
		allowClose = false;
		unlocking_root.SetActive(value: true);
		unlocking_continueButtonLabel.text = LanguageParser.TranslateLanguageID("id#478");
		if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101_Chest) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_Chest))
		{
			UITeach_Click m_UITeach_Click = ResourcesLoad.LoadUI<UITeach_Click>("UITeach/UITeach_Click");
			m_UITeach_Click.ShowClick(unlocking_continueButtonLabel.gameObject.transform, E_Teach_Click.ClickGift);
		}
		WaitObject getDropReturned = new WaitObject();
		for (int i = 0; i < itemPacks.Count; i++)
		{
			if (i != 0)
			{
				yield return StartCoroutine(continueClicked.Wait());
			}
			packsLeft.text = string.Format(packsLeftFormat, itemPacks.Count - i - 1);
			UIRecelve receiveUI = UIManager.ShowUI("UICommon_GetDrop", showBgPanel: false, addCloseCall: false).GetComponent<UIRecelve>();
			receiveUI.ShowItemList(itemPacks[i].addItemList);
			if (i != itemPacks.Count - 1)
			{
				receiveUI.setReturn(delegate
				{
					getDropReturned.Value = true;
				});
				// The same flag is reused for every pack, so it is cleared before waiting;
				// otherwise the previous pack's return would end this wait at once.
				getDropReturned.Value = false;
				while (!getDropReturned.Value)
				{
					yield return null;
				}
				continue;
			}
			receiveUI.setReturn(delegate
			{
				UIHelper.SetVisible(UIManager.GetUIObject("UILuckdraw"), show: true);
				UIManager.TriggerEventListener("EVENT_UI_CHEST", this, "GetOver");
			});
			base.gameObject.SetActive(value: false);
			break;
		}
	}

	/// <summary>
	/// Used when the gained chest has no free slot. The instant open sends category.ChestLimit as
	/// the position, and its cost is the chest's full OpenTime divided by TimeToDiamondFactor,
	/// rounded up. Giving up reports through giveUp, drops the pending gain and force-closes the
	/// dialog.
	/// </summary>
	public void ShowSlotFull(ChestData chestData)
	{
		ChestInfo chest = chestData.info;
		ChestCategory category = chestData.Slot.Category;
		Show(chest);
		UIHelper.AddBtnClickEventListener(slotFull_instantOpenButton, delegate
		{
			if (PlayerInfo.check_money(1, chestData.InstantOpenDiamond))
			{
				Protocol_ChestSystem.EndOpen(category.id, category.ChestLimit, instantOpen: true, delegate(List<StMultiItemPack> itemPacks)
				{
					PlayerInfo.chestSystem.ClearGain();
					StartCoroutine(ShowGetItemPacks(chest, itemPacks));
				});
				slotFull_instantOpenButton.isEnabled = false;
			}
		});
		UIHelper.AddBtnClickEventListener(slotFull_giveUpButton, delegate
		{
			giveUp?.Invoke();
			PlayerInfo.chestSystem.ClearGain();
			Close(force: true);
		});
		slotFull_instantOpenDiamondsCost.text = ((int)Math.Ceiling(chest.OpenTime.TotalSeconds / ChestConfig.TimeToDiamondFactor)).ToString();
		slotFull_root.SetActive(value: true);
		allowClose = false;
	}

	/// <summary>
	/// During chest tutorials closing is disabled and one standby button is greyed out (collider
	/// off, gray sprite, dark text with white shadow) while a click hint points at the other. The
	/// 1103 and PVP tutorials leave only unlock; 1101 and 1102 leave only instant open.
	/// </summary>
	public void InitTutorialUI()
	{
		if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101_Chest) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_Chest) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_Chest) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_PVP_Chest))
		{
			allowClose = false;
			if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_Chest) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_PVP_Chest))
			{
				standby_instantOpenButton.gameObject.GetComponent<BoxCollider>().enabled = false;
				standby_instantOpenButton.gameObject.GetComponent<UISprite>().spriteName = "Btn_Gray";
				UILabel instantOpenLabel = standby_instantOpenButton.gameObject.GetComponentInChildren<UILabel>();
				instantOpenLabel.effectStyle = UILabel.Effect.Shadow;
				instantOpenLabel.effectDistance = new Vector2(1f, 1f);
				instantOpenLabel.effectColor = Color.white;
				UIHelper.SetLabelColor(instantOpenLabel, new Color(0.18431373f, 0.0627451f, 0f));
				UITeach_Click teachClick = ResourcesLoad.LoadUI<UITeach_Click>("UITeach/UITeach_Click");
				teachClick.ShowClick(standby_unlockButton.gameObject.transform, E_Teach_Click.ClickNomal);
			}
			else
			{
				standby_unlockButton.gameObject.GetComponent<BoxCollider>().enabled = false;
				standby_unlockButton.gameObject.GetComponent<UISprite>().spriteName = "Btn_Gray";
				UILabel unlockButtonLabel = standby_unlockButton.gameObject.GetComponentInChildren<UILabel>();
				unlockButtonLabel.effectStyle = UILabel.Effect.Shadow;
				unlockButtonLabel.effectDistance = new Vector2(1f, 1f);
				unlockButtonLabel.effectColor = Color.white;
				UIHelper.SetLabelColor(unlockButtonLabel, new Color(0.18431373f, 0.0627451f, 0f));
				standby_unlockTimeCost.effectStyle = UILabel.Effect.Shadow;
				standby_unlockTimeCost.effectDistance = new Vector2(1f, 1f);
				standby_unlockTimeCost.effectColor = Color.white;
				UIHelper.SetLabelColor(standby_unlockTimeCost, new Color(0.18431373f, 0.0627451f, 0f));
				UITeach_Click teachClick = ResourcesLoad.LoadUI<UITeach_Click>("UITeach/UITeach_Click");
				teachClick.ShowClick(standby_instantOpenButton.gameObject.transform, E_Teach_Click.ClickDiamond);
			}
		}
	}
}
