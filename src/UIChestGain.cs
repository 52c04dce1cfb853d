/*
 * Shows a newly gained chest in a popup, and its close button decides where the chest goes. A
 * repeat chest opens the dialog in standby; a position at or past the category's ChestLimit opens
 * it in slot-full mode; otherwise a copy of the chest sprite flies onto the matching slot, which
 * then plays a particle effect, clears the pending gain, refreshes the slot and destroys the
 * popup. category and slots are not serialized, so the caller must set them before Show. The
 * dialog's openSuccess and giveUp callbacks hide this popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIChestGain : MonoBehaviour
{
	public GameObject focusRoot;
	public UIButton close;
	public UISprite infoSprite;
	public UISprite chestSprite;
	public ParticleSystem chestGainParticle;
	public UISprite qualitySprite;
	public UISprite qualityBackground;
	[System.NonSerialized]
	public ChestCategory category;
	[System.NonSerialized]
	public UIChestSlots slots;
	public GameObject Shield;
	/// <summary>
	/// Show looks up category.id here, so the category needs an entry; only id 0 is listed.
	/// </summary>
	private static Dictionary<int, string> categorySpriteNames = new Dictionary<int, string> { 
	{
		0,
		"Get_Box_PVP"
	} };

	public void Show(ChestSlot slot)
	{
		ChestData chestData = slot.ChestData;
		ChestInfo info = chestData.info;
		int position = slot.position;
		UIHelper.AddBtnClickEventListener(close, delegate
		{
			if (!close.enabled)
			{
				return;
			}
			if (chestData.repeat)
			{
				UIChestDialogBox dialogBox = ResourcesLoad.LoadUI_RemovePanel<UIChestDialogBox>("ChestSystem/");
				dialogBox.transform.SetParent(base.transform.parent, worldPositionStays: false);
				dialogBox.openSuccess = delegate
				{
					base.gameObject.SetActive(value: false);
				};
				dialogBox.giveUp = delegate
				{
					base.gameObject.SetActive(value: false);
				};
				dialogBox.ShowStandby(chestData, chestData.Slot.position);
				focusRoot.SetActive(value: false);
			}
			else if (position >= category.ChestLimit)
			{
				UIChestDialogBox slotFullDialogBox = ResourcesLoad.LoadUI_RemovePanel<UIChestDialogBox>("ChestSystem/");
				slotFullDialogBox.transform.SetParent(base.transform.parent, worldPositionStays: false);
				slotFullDialogBox.openSuccess = delegate
				{
					base.gameObject.SetActive(value: false);
				};
				slotFullDialogBox.giveUp = delegate
				{
					base.gameObject.SetActive(value: false);
				};
				slotFullDialogBox.ShowSlotFull(chestData);
			}
			else
			{
				UIHelper.SetVisible(Shield, show: true);
				// Slots are found by child index, inactive ones included, so the container's child
				// order must match slot positions.
				UIChest uiChest = slots.container.GetComponentsInChildren<UIChest>(includeInactive: true)[position];
				UIWidget sourceWidget = chestSprite;
				UIWidget targetWidget = uiChest.chestSprite;
				float duration = 0.5f;
				GameObject flyingChest = Object.Instantiate(sourceWidget.gameObject);
				flyingChest.transform.SetParent(base.transform, worldPositionStays: false);
				UIHelper.SetWidgetTweenPosition(flyingChest, duration, flyingChest.transform.parent.InverseTransformPoint(sourceWidget.transform.parent.position), flyingChest.transform.parent.InverseTransformPoint(targetWidget.transform.position));
				// The end scale is the target's scale times the width ratio, so the copy lands at
				// the slot's drawn size. Example: source width 200, target width 100, target scale
				// 1 gives 0.5.
				UIHelper.SetWidgetTweenScale(flyingChest, duration, sourceWidget.transform.localScale, targetWidget.transform.localScale / sourceWidget.width * targetWidget.width, delegate
				{
					chestGainParticle.transform.position = uiChest.transform.position;
					InitTutorialUI(uiChest);
					chestGainParticle.Play();
					// The 0.1 s delay lets the remaining lines of this callback and the particle
					// start run before the popup is destroyed.
					Object.Destroy(base.gameObject, 0.1f);
					PlayerInfo.chestSystem.ClearGain();
					uiChest.UpdateUI();
					Object.Destroy(flyingChest);
					UIHelper.SetVisible(Shield, show: false);
				});
				focusRoot.SetActive(value: false);
			}
		});
		chestSprite.spriteName = ChestConfig.GetChestSpriteName(info.Quality);
		infoSprite.spriteName = categorySpriteNames[category.id];
		// Quality "1" chests show no quality badge or badge background.
		if (info.Quality == "1")
		{
			qualitySprite.gameObject.SetActive(value: false);
			qualityBackground.gameObject.SetActive(value: false);
		}
		else
		{
			qualitySprite.gameObject.SetActive(value: true);
			qualityBackground.gameObject.SetActive(value: true);
			qualitySprite.spriteName = ChestConfig.GetQualityTextSpriteName(info.Quality);
			qualityBackground.spriteName = ChestConfig.GetQualityTextBgSpriteName(info.Quality);
		}
		focusRoot.SetActive(value: true);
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
	/// Tutorials 1101 to 1103 give the slot chest its own UIPanel at depth 50, above a dark
	/// 1280×720 overlay at depth 49 placed at (640, 360) under slots. The overlay's collider blocks
	/// clicks everywhere except the chest, which the hint then points at. The PVP tutorial uses the
	/// shield helper instead.
	/// </summary>
	private void InitTutorialUI(UIChest uiChest)
	{
		if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101_Chest) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_Chest) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_Chest))
		{
			uiChest.gameObject.AddComponent<UIPanel>().depth = 50;
			GameObject overlay = new GameObject();
			overlay.name = "m_Go";
			overlay.transform.parent = slots.gameObject.transform;
			overlay.transform.localPosition = new Vector3(640f, 360f, 0f);
			UITexture overlayTexture = overlay.gameObject.AddComponent<UITexture>();
			BoxCollider overlayCollider = overlay.gameObject.AddComponent<BoxCollider>();
			overlayTexture.color = new Color(0f, 0f, 0f, 190f / 255f);
			overlayTexture.height = 720;
			overlayTexture.width = 1280;
			overlayTexture.depth = 49;
			overlayCollider.size = new Vector3(1280f, 720f, 0f);
			UITeach_Click teachClick = ResourcesLoad.LoadUI<UITeach_Click>("UITeach/UITeach_Click");
			teachClick.ShowClick(uiChest.transform, E_Teach_Click.Chest);
		}
		else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_PVP_Chest))
		{
			UITeach_Sheld.showSheld(uiChest.gameObject);
		}
	}
}
