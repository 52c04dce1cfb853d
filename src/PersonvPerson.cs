/*
 * Drives the PvP lobby panel. On enable it shows the PvP tutorial hint once and moves one of two
 * exhibit cameras to a configured offset; on disable it puts that camera back where it was.
 * SaveExhibitCamera records a camera's position and depth into an ExhibitCameraInfo, which becomes
 * ModelCameraInfo.baseInfo. RefreshPlayer then places the camera at either offset plus base
 * position or a saved position. RefreshPvPInfo fills the rank bar and labels from the player's
 * real-time battle data.
 */
using System;
using UnityEngine;

public class PersonvPerson : UIBase
{
	[Serializable]
	public class TutorialClick
	{
		public GameObject m_TutorialClickRoot;
	}

	[Serializable]
	public class ExhibitCameraInfo
	{
		/// <summary>
		/// Set at runtime by OnEnable. When present, RefreshPlayer places the camera at offset plus
		/// this position instead of using position directly.
		/// </summary>
		[NonSerialized]
		public PersonvPerson.ExhibitCameraInfo baseInfo;

		[NonSerialized]
		public Vector3 position;

		public Vector3 offset;

		public float cameraDepth;

		/// <summary>
		/// Selects the exhibit camera: 1 and 2 pick the two camera fields, and a negative value
		/// makes RefreshPlayer do nothing.
		/// </summary>
		public int index = -1;
	}

	public UILabel lWins;

	public UILabel lRank;

	public UISprite rank_exp;

	public UILabel leaderboardRank;

	public GameObject CardRoot;

	public PersonvPerson.TutorialClick m_TutorialClick;

	public PersonvPerson.ExhibitCameraInfo ModelCameraInfo;

	private static void returnCallback()
	{
		UIManager.SetUIVisible("UIPersonvPerson", true);
	}

	private void OnEnable()
	{
		if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_3103_PVP))
		{
			UIHelper.SetVisible(this.m_TutorialClick.m_TutorialClickRoot, true);
			PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_3103_PVP);
		}
		else
		{
			UIHelper.SetVisible(this.m_TutorialClick.m_TutorialClickRoot, false);
		}
		PlayerInfo_Tutorial.NextAvailableTutorial("PVP");
		// The capture must happen before RefreshPlayer, which reads baseInfo to compute the offset
		// position. OnDisable later passes this capture back, so its saved position and depth
		// restore the camera.
		this.ModelCameraInfo.baseInfo = this.SaveExhibitCamera(this.ModelCameraInfo.index);
		this.RefreshPlayer(true, this.ModelCameraInfo);
	}

	private void OnDisable()
	{
		this.RefreshPlayer(false, this.ModelCameraInfo.baseInfo);
	}

	private PersonvPerson.ExhibitCameraInfo SaveExhibitCamera(int index)
	{
		// Slot 0 is left empty so that indices 1 and 2 line up with the two camera fields.
		Camera[] cameras = new Camera[]
		{
			null,
			UIFunctionRoot.Instance.ExhibitPlayerCamera1,
			UIFunctionRoot.Instance.ExhibitPlayerCamera2
		};
		Camera camera = cameras[index];
		return new PersonvPerson.ExhibitCameraInfo
		{
			index = index,
			position = camera.transform.localPosition,
			cameraDepth = camera.depth
		};
	}

	protected void RefreshPlayer(bool visible, PersonvPerson.ExhibitCameraInfo info)
	{
		if (info.index >= 0 && UIFunctionRoot.Instance && UIFunctionRoot.Instance.ExhibitPlayer_Root)
		{
			Camera[] cameras = new Camera[]
			{
				null,
				UIFunctionRoot.Instance.ExhibitPlayerCamera1,
				UIFunctionRoot.Instance.ExhibitPlayerCamera2
			};
			UIFunctionRoot.Instance.ExhibitPlayer_Root.SetActive(visible);
			// Starts at 1 to skip the empty slot. Only the camera whose index matches stays
			// active; the other is switched off.
			for (int i = 1; i < cameras.Length; i++)
			{
				cameras[i].gameObject.SetActive(info.index == i);
			}
			Camera camera = cameras[info.index];
			camera.depth = info.cameraDepth;
			camera.transform.localPosition = ((info.baseInfo == null) ? info.position : (info.offset + info.baseInfo.position));
		}
	}

	public void OnReturn()
	{
		GameMode.CurGameMode = eGameMode.Peace;
		base.HandleReturnLogic();
		UIManager.SetUIVisible("UIPersonvPerson", false);
	}

	public void OnMatch1v1()
	{
		UIStandBy.caller = "OnMatch1v1";
		GameObject standBy = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIStandBy");
		// The standby screen's return callback re-shows this panel, which is hidden just below.
		standBy.GetComponent<UIBase>().setReturn(new ReturnCallback(PersonvPerson.returnCallback));
		UIHelper.SetVisible(this.m_TutorialClick.m_TutorialClickRoot, false);
		UIManager.SetUIVisible("UIPersonvPerson", false);
	}

	public void RefreshPvPInfo()
	{
		C_RTBattle_Data rTBattleData = PlayerInfo.GetRTBattleData();
		if (rTBattleData.level >= RTConfig.MaxLevel)
		{
			this.rank_exp.fillAmount = 1f;
		}
		else
		{
			// Progress is measured inside the current level. With thresholds 100, 300, 600 and
			// level 1, start is 100 and span is 200, so exp 150 fills 0.25 of the bar.
			int levelStartExp = RTConfig.LevelExp(rTBattleData.level - 1);
			int levelExpSpan = RTConfig.LevelExp(rTBattleData.level) - levelStartExp;
			this.rank_exp.fillAmount = (float)(rTBattleData.exp - levelStartExp) / (float)levelExpSpan;
		}
		// Rank -1 shows "-", and ranks above 999 are capped at "999+".
		string text = (rTBattleData.rank != -1) ? ((rTBattleData.rank <= 999) ? rTBattleData.rank.ToString() : "999+") : "-";
		this.leaderboardRank.text = string.Format(LanguageParser.TranslateLanguageID("id#467"), text);
		// The level is padded to two digits, so level 7 builds the key 09200007.
		this.lRank.text = LanguageParser.TranslateLanguageID(string.Format("092000{0:D2}", rTBattleData.level));
		this.lWins.text = string.Format("{0}%", rTBattleData.winPercentage);
	}
}
