/*
 * A per-scene MonoBehaviour owns the current level's missions. Awake picks the level info by game
 * mode: the training level while the newbie tutorial is active, the selected level in normal
 * battle, or a fixed level for destroy and crazy battles. It then builds one Mission per
 * MissionInfo and a TimeShowConfig from the level's time limit. OnMissionCondTrigger fans each
 * trigger out to all missions and refreshes the mission UI. Derived properties report the overall
 * state and a star bitmask built from the first three missions.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeShowConfig
{
	public float total_time = 300.0f;
	public float left_time;
	public bool is_fb_mission_care_time;
	public bool is_control_game_over;
}

public class MissionSystem : MonoBehaviour
{
	//------------------------------------------------
	// static
	static private MissionSystem instance = null;
	
	/// <summary>
	/// Each of the first three missions sets one bit (1, 2, 4). With the first and third complete,
	/// the result is 5. It returns 0 whenever the game-wide state is Failed.
	/// </summary>
	public int missionStarsLevel
	{
		get
		{
			if (GameManager.Instance.curMissionState.Equals( MissionState.Failed) )
			{
				return 0;
			}

			int level = 0;
			if (allMissions.Count > 0 && allMissions[0].isComplete())
			{
				level |= 1;
			}

			if (allMissions.Count > 1 && allMissions[1].isComplete())
			{
				level |= 2;
			}

			if (allMissions.Count > 2 && allMissions[2].isComplete())
			{
				level |= 4;
			}

			return level;
		}
	}

	private List<ItemData> mDropItems;
	
	//------------------------------------------------
	// public interface

	/// <summary>
	/// 用来存储和获取关卡战斗结束后要掉落的物品。
	/// </summary>
	public List<ItemData> dropItems
	{
		get { return mDropItems; }
		set { mDropItems = value; }
	}

	public MissionState missionState
	{
		get
		{
			// With no config, or when game-over is not controlled (the tutorial path), this always
			// reports Progressing. Completion is tested before failure, so a finished main set
			// wins.
			if (time_limit_config == null || !time_limit_config.is_control_game_over)
				return MissionState.Progressing;

			if (isMainMissionComplate)
				return MissionState.Completed;

			if (isAnyMainMissionFailed)
				return MissionState.Failed;

			return MissionState.Progressing;
		}
	}
	public bool isMainMissionComplate
	{
		get
		{
			// With no main missions, the loop finds nothing and the result is true.
			for (int i=0; i<allMissions.Count; ++i)
			{
				if (allMissions[i].isMainMission && allMissions[i].isComplete() == false)
					return false;
			}

			return true;
		}
	}
	public bool isAnyMainMissionFailed
	{
		get
		{
			for (int i=0; i<allMissions.Count; ++i)
			{
				if (allMissions[i].isMainMission && allMissions[i].isFailed() == true)
					return true;
			}

			return false;
		}
	}

	[HideInInspector]
	public List<Mission> allMissions = new List<Mission>(3);

	[HideInInspector]
	public TimeShowConfig time_limit_config;	//活动关
	//------------------------------------------------
	// MonoBehaviour function
	void Awake()
	{
		instance = this;

		LevelInfo li = null;
		// Only the newbie tutorial branch turns off game-over control.
		bool is_control_game_over = true;
		if (GameMode.CurGameMode == eGameMode.NormalBattle)
		{
			if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Newbie))
			{
				li = Level.GetLevelInfo(G_CONST.TRAIN_LEVEL_ID);
				is_control_game_over = false;
			}
			else
			{
				li = UISelect.sLevelInfo;
			}
		}
		else if (GameMode.CurGameMode == eGameMode.DestroyBattle )
		{
			li = Level.GetLevelInfo(G_CONST.DESTROY_BATTLE_LEVEL_ID);
		}
		else if (GameMode.CurGameMode == eGameMode.CrazyBattle)
		{
			li = Level.GetLevelInfo(G_CONST.CRAZY_BATTLE_LEVEL_ID);
		}

		if (li != null)
		{
			bool is_fb_mission_care_time = false;
			List<MissionInfo> missionInfo = li.allMissionInfo;
			if (missionInfo != null)
			{
				for (int i = 0; i < missionInfo.Count; ++i)
				{
					allMissions.Add(new Mission(missionInfo[i]));
					// The flag is set if any mission is of the time-spent type.
					if( missionInfo[i].cond_type == MissionCondTrigger.eCondition.Time_Spent.GetHashCode() )
					{
						is_fb_mission_care_time = true;
					}
				}
			}

			// This runs only when a level was found; otherwise time_limit_config stays null and
			// missionState reports Progressing.
			time_limit_config = new TimeShowConfig();
			time_limit_config.total_time = (float)li.time_limit;
			time_limit_config.is_control_game_over = is_control_game_over;
			time_limit_config.is_fb_mission_care_time = is_fb_mission_care_time;
		}
	}
	void OnDestroy()
	{
		instance = null;
	}
	
	static public MissionSystem Instance
	{
		get
		{
			return instance;
		}
	}
	public void OnMissionCondTrigger(MissionCondTrigger cond_trigger)
	{
		// Every mission receives the trigger and filters it by its own listened-for type.
		for (int i = 0; i < allMissions.Count; i++)
        {
			allMissions[i].OnMissionCondTrigger( cond_trigger );
		}
		if (UIMain_Mission.m_UIMain_Mission != null)
		{
			UIMain_Mission.m_UIMain_Mission.UpdateMission(Instance.allMissions);
		}
	}
}
