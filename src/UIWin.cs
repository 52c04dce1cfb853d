/*
 * Drives the victory screen after a battle. OnEnable starts the tutorial checks and advances the
 * current stage id when the next one is not yet passed. Start then fills in the three mission
 * stars, the cash reward and the drop slots, and shows the experience gained. After a 1.3 second
 * wait it animates the level bar, one tween per level crossed, while StopTheAnimator and
 * ReSetTheAnimator pause and resume the main animator around that tween. The static C_UIWin points
 * at the live screen between Start and OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIWin : UIBase
{
	public static UIWin C_UIWin;

	public UISprite[] m_StarIcon;

	public UILabel[] m_MissionName;

	public GameObject starRow;

	public GameObject awardRow;

	public GameObject itemRow;

	public GameObject btnRow;

	public GameObject m_PlayeAgain;

	public GameObject m_Continue;

	public GameObject m_ContinueLable;

	public GameObject towerModeContinueBtn;

	public UIWin.C_DropMoney m_DropMoney;

	public List<UIWin.C_DropItems> m_DropItesm;

	public UIWin.C_PlayerLevelUps m_PlayerLevelUps;

	public GameObject m_UIWinMain;

	public GameObject m_UIWinAct;

	/// <summary>
	/// Captured by the field initializer when the component is created, so it holds PlayerInfo.exp
	/// at that moment. Start and WaitTime subtract UISelect.PlayerExp from it to get the experience
	/// gained.
	/// </summary>
	private float exp = PlayerInfo.exp;

	public float nowExp;

	private TutorialType showWithTutorialType;

	/// <summary>
	/// Set once the bar crosses a level boundary; teachByAnimatorOver then skips its tutorial
	/// steps.
	/// </summary>
	private bool TeachTag;

	private void OnEnable()
	{
		if (UIFunctionRoot.Instance != null)
		{
			UIFunctionRoot.Instance.SetTopUIVisible(false);
		}
		this.towerModeContinueBtn.SetActive(false);
		TeachController.SetTeachParam("difficulty_area_level_id", PlayerInfo.CurrentDifficultyAreaLevelId, E_Teach.Invalid);
		List<E_Teach> list = new List<E_Teach>();
		list.Add(E_Teach.weaponUpgrade);
		list.Add(E_Teach.passLevel1_5);
		list.Add(E_Teach.armorUpgrade);
		list.Add(E_Teach.openSystemPVP);
		list.Add(E_Teach.openSystemWuShuang);
		list.Add(E_Teach.openSystemHuiMie);
		list.Add(E_Teach.openHardPVE);
		TeachController.StartTeaching(list, base.gameObject, "开始");
		// If the next stage is not yet passed, the current stage id is moved to it, so
		// ContinuePlay enters that stage. Otherwise the id stays and only the label text differs.
		int nextLevelId = Level.next_difficulty_area_level(PlayerInfo.CurrentDifficultyAreaLevelId);
		if (!PlayerInfo.IsLevelPassed(nextLevelId))
		{
			UIHelper.SetLabelText(this.m_ContinueLable, "id#804");
			PlayerInfo.CurrentDifficultyAreaLevelId = nextLevelId;
		}
		else
		{
			UIHelper.SetLabelText(this.m_ContinueLable, "id#207");
		}
	}

	private void OnDisable()
	{
		// Clears the static handle so nothing keeps calling into a hidden screen, and restores
		// music volume to full.
		UIWin.C_UIWin = null;
		SoundManager.SetVolumeMusic(1f);
	}

	private void SetMissionInfo()
	{
		// Only normal battles fill this panel. It needs at least three missions, three star
		// sprites and three name labels, indexed 0 to 2.
		if (GameMode.LastGameMode == eGameMode.NormalBattle)
		{
			List<Mission> allMissions = MissionSystem.Instance.allMissions;
			LevelInfo levelInfo = UISelect.sLevelInfo;
			int exp_reward = levelInfo.exp_reward;
			// The first star is always shown as earned. The second and third depend on isComplete,
			// and an incomplete one hides its star and greys its name.
			UIHelper.SetSprite(this.m_StarIcon[0], "Star_for_Complate", null, false);
			this.m_MissionName[0].text = allMissions[0].missionName.ToString();
			if (allMissions[1].isComplete())
			{
				UIHelper.SetSprite(this.m_StarIcon[1], "Star_for_Complate", null, false);
			}
			else
			{
				UIHelper.SetVisible<UISprite>(this.m_StarIcon[1], false);
				this.m_MissionName[1].color = Color.gray;
			}
			this.m_MissionName[1].text = allMissions[1].missionName;
			if (allMissions[2].isComplete())
			{
				UIHelper.SetSprite(this.m_StarIcon[2], "Star_for_Complate", null, false);
			}
			else
			{
				UIHelper.SetVisible<UISprite>(this.m_StarIcon[2], false);
				this.m_MissionName[2].color = Color.gray;
			}
			this.m_MissionName[2].text = allMissions[2].missionName;
			this.m_DropMoney.gold.text = "*" + levelInfo.cash_reward.ToString();
			// The counter is shared by both loops, so the second loop hides exactly the slots the
			// first did not reach. A slot whose template lookup fails is skipped but still
			// counted.
			int i = 0;
			if (MissionSystem.Instance.dropItems != null)
			{
				i = 0;
				while (i < MissionSystem.Instance.dropItems.Count && i < this.m_DropItesm.Count)
				{
					ItemData itemData = MissionSystem.Instance.dropItems[i];
					ItemTemplate itemTemplate = null;
					Item.GetItemTemplate(itemData.id, out itemTemplate);
					if (itemTemplate != null)
					{
						this.m_DropItesm[i].ItemIcon.gameObject.SetActive(true);
						this.m_DropItesm[i].m_ItemName.text = LanguageParser.TranslateLanguageID(itemTemplate.name);
						ItemIcon component = this.m_DropItesm[i].ItemIcon.gameObject.GetComponent<ItemIcon>();
						component.ShowByItemTemplate(itemTemplate);
						component.SetItemPrice("*" + itemData.number.ToString());
					}
					i++;
				}
			}
			while (i < this.m_DropItesm.Count)
			{
				this.m_DropItesm[i].ItemIcon.gameObject.SetActive(false);
				this.m_DropItesm[i].m_ItemName.gameObject.SetActive(false);
				i++;
			}
		}
	}

	private void InitBossWarModeUI()
	{
		this.btnRow.SetActive(false);
		this.starRow.SetActive(false);
		for (int i = 0; i < this.m_DropItesm.Count; i++)
		{
			this.m_DropItesm[i].ItemBkIcon.gameObject.SetActive(false);
			this.m_DropItesm[i].ItemIcon.gameObject.SetActive(false);
			this.m_DropItesm[i].m_ItemName.gameObject.SetActive(false);
		}
		this.towerModeContinueBtn.SetActive(true);
		this.m_UIWinAct.GetComponent<Animator>().enabled = true;
		this.m_UIWinMain.GetComponent<Animator>().enabled = false;
	}

	private void LocalBtnCenter()
	{
		if (PlayerInfo_Tutorial.NoTutorialTypeActiving() && PlayerInfo.FakedMainWeapon == -1)
		{
			return;
		}
		base.gameObject.GetComponent<Animator>().enabled = false;
		this.m_Continue.transform.localPosition = Vector3.zero;
		UIHelper.SetVisible(this.m_PlayeAgain, false);
		UIHelper.SetVisible(this.m_Continue, true);
	}

	private void Start()
	{
		// Registers this instance in the static handle; OnDisable clears it again.
		UIWin.C_UIWin = this;
		if (!PlayerInfo_Tutorial.NoTutorialTypeActiving())
		{
			this.showWithTutorialType = PlayerInfo_Tutorial.ActivedTutorialType;
			PlayerInfo_Tutorial.UpdateTutorialFinished(this.showWithTutorialType);
		}
		PlayerInfo_Tutorial.NextAvailableTutorial("AreaContent");
		this.SetMissionInfo();
		this.starRow.SetActive(true);
		this.awardRow.SetActive(true);
		this.itemRow.SetActive(true);
		this.btnRow.SetActive(true);
		float playerExp = (float)UISelect.PlayerExp;
		// The gain is the captured experience minus the pre-battle experience, both truncated to
		// int. For example, 230 and 150 give "+80EXP".
		UIHelper.SetLabelText(this.m_PlayerLevelUps.m_Exp, "+" + ((int)this.exp - (int)playerExp).ToString() + "EXP");
		UIHelper.SetLabelText(this.m_PlayerLevelUps.Levels, "Lv." + UISelect.PlayerLevels.ToString());
		// The delay lets the screen appear before the level bar starts filling.
		base.StartCoroutine(this.WaitTime(1.3f));
	}

	public void PlayAgain()
	{
		EscapeKeyHandler.ExitBattleGame();
	}

	public void ContinuePlay()
	{
		GameMode.CurGameMode = eGameMode.NormalBattle;
		// Uses the stage id that OnEnable may already have advanced. The enter request is sent
		// only if that id resolves to level info.
		UISelect.sLevelInfo = Level.GetLevelInfo(PlayerInfo.CurrentDifficultyAreaLevelId);
		if (UISelect.sLevelInfo != null)
		{
			LS.MsgEnterStoryLevel msgEnterStoryLevel = new LS.MsgEnterStoryLevel("UIStandBy");
			msgEnterStoryLevel.difficulty_area_level_id = PlayerInfo.CurrentDifficultyAreaLevelId;
			LS.LocalServer.Inst.Request(msgEnterStoryLevel);
		}
		List<StepInfo> list = new List<StepInfo>();
		list.Add(new StepInfo(E_Teach.passLevel1_5, string.Empty, false));
		list.Add(new StepInfo(E_Teach.openSystemPVP, string.Empty, false));
		list.Add(new StepInfo(E_Teach.openSystemWuShuang, string.Empty, false));
		list.Add(new StepInfo(E_Teach.openSystemHuiMie, string.Empty, false));
		TeachController.ExecutionNextStep(list, base.gameObject, false);
	}

	private void FuckTheExpBar(int Level, float experi)
	{
		// Animates one level's worth of the bar and recurses once per level boundary crossed.
		// Level is the level being filled and experi is the experience still to add. At or above
		// the maximum level it only shows the level and hides the gain label.
		int S_Level = Level;
		if (UISelect.PlayerLevels >= G_CONST.MAX_HERO_PVE_LEVEL)
		{
			S_Level = UISelect.PlayerLevels;
			UIHelper.SetLabelText(this.m_PlayerLevelUps.Levels, "Lv." + S_Level.ToString());
			UIHelper.SetVisible<UILabel>(this.m_PlayerLevelUps.m_Exp, false);
		}
		else
		{
			UIHelper.SetLabelText(this.m_PlayerLevelUps.Levels, "Lv." + S_Level.ToString());
			if (PlayerInfo.level > UISelect.PlayerLevels)
			{
				this.m_PlayerLevelUps.LevelUpIcon.gameObject.SetActive(true);
			}
			float playerExp = UISelect.PlayerExp;
			float preLevelExpMax = PVELevelInfo.GetUpgradeExp(Level);
			float upgradeExp = PVELevelInfo.GetUpgradeExp(S_Level + 1);
			TweenSlider component = this.m_PlayerLevelUps.Levelbar.GetComponent<TweenSlider>();
			// The start fraction is progress within the current level. For example, a threshold of
			// 100 for this level, 200 for the next, and a stored 150 give from = 50/100 = 0.5. At
			// or below the threshold it starts empty.
			if ((int)(playerExp - preLevelExpMax) <= 0)
			{
				component.from = 0f;
			}
			else
			{
				component.from = (playerExp - preLevelExpMax) / (upgradeExp - preLevelExpMax);
			}
			component.duration = 0.7f;
			// Removes the callback from the previous recursion pass, so each finished tween fires
			// only the callback added in this pass.
			component.onFinished.Clear();
			component.enabled = true;
			component.Reset();
			// Tests whether stored plus gained experience reaches the next threshold. With 150 +
			// 80 against 200 it does, so the bar fills completely.
			if (playerExp + experi - preLevelExpMax - (upgradeExp - preLevelExpMax) >= 0f)
			{
				component.to = 1f;
				EventDelegate.Callback callback = delegate()
				{
					UIHelper.SetLabelText(this.m_PlayerLevelUps.Levels, "Lv." + S_Level.ToString());
					// The stored experience is set to the crossed threshold, and the leftover (150
					// - 100 + 80 - 100 = 30 in the example) is carried into the next level's pass.
					// That pass's start fraction is then 0.
					UISelect.PlayerExp = upgradeExp;
					this.FuckTheExpBar(Level + 1, playerExp - preLevelExpMax + experi - (upgradeExp - preLevelExpMax));
					UILevelUp.m_Caller = "PlayerLevelUp";
					UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UILevelUp");
				};
				EventDelegate.Add(component.onFinished, callback);
				// Marks that a level-up happened, which suppresses the tutorial steps in
				// teachByAnimatorOver.
				this.TeachTag = true;
			}
			else
			{
				// Final pass: the bar stops at the player's real experience fraction, and when the
				// tween ends the paused main animator resumes.
				component.to = (PlayerInfo.exp - preLevelExpMax) / (upgradeExp - preLevelExpMax);
				EventDelegate.Callback callback2 = delegate()
				{
					this.ReSetTheAnimator();
				};
				EventDelegate.Add(component.onFinished, callback2);
			}
		}
	}

	private IEnumerator WaitTime(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		// The second argument is the experience gained in this battle, which seeds the first bar
		// pass.
		this.FuckTheExpBar(UISelect.PlayerLevels, (int)this.exp - UISelect.PlayerExp);
		yield break;
	}

	public void StopTheAnimator()
	{
		// Freezes the main animator while the bar animates. At the maximum level nothing is
		// animated, so it keeps running.
		if (UISelect.PlayerLevels < G_CONST.MAX_HERO_PVE_LEVEL)
		{
			this.m_UIWinMain.GetComponent<Animator>().speed = 0f;
		}
	}

	public void ReSetTheAnimator()
	{
		this.m_UIWinMain.GetComponent<Animator>().speed = 1f;
	}

	public void teachByAnimatorOver()
	{
		if (!this.TeachTag)
		{
			List<StepInfo> list = new List<StepInfo>();
			list.Add(new StepInfo(E_Teach.passLevel1_5, string.Empty, false));
			list.Add(new StepInfo(E_Teach.weaponUpgrade, string.Empty, false));
			list.Add(new StepInfo(E_Teach.armorUpgrade, string.Empty, false));
			list.Add(new StepInfo(E_Teach.openSystemPVP, string.Empty, false));
			list.Add(new StepInfo(E_Teach.openSystemWuShuang, string.Empty, false));
			list.Add(new StepInfo(E_Teach.openSystemHuiMie, string.Empty, false));
			list.Add(new StepInfo(E_Teach.openHardPVE, string.Empty, false));
			TeachController.ExecutionNextStep(list, base.gameObject, false);
		}
	}

	[Serializable]
	public class C_DropMoney
	{
		public UISprite ItemIcon;

		public UISprite ItemBkIcon;

		public UILabel gold;

		public UILabel m_ItemName;
	}

	[Serializable]
	public class C_DropItems
	{
		public UISprite ItemIcon;

		public UISprite ItemBkIcon;

		public UILabel ItemCount;

		public UILabel m_ItemName;
	}

	[Serializable]
	public class C_PlayerLevelUps
	{
		public UISprite PlayerBkIcon;

		public UISprite LevelUpIcon;

		public UILabel Levels;

		public UILabel m_Exp;

		public UISlider Levelbar;
	}
}
