/*
 * Tracks one mission's progress toward a goal count and its state, and updates both when condition
 * triggers arrive. A static constructor builds two tables keyed by condition-type hash: one maps
 * each mission type to its static handler, the other maps each mission type to the trigger type it
 * listens for. The instance constructor looks up the listened-for type once. OnMissionCondTrigger
 * then ignores triggers of other types and passes the rest to the handler chosen by the mission's
 * own type. Handlers rewrite _numCurrent and missionState; a finishing kill on a main mission can
 * instead set the game-wide GameManager state.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mission
{
	static private Dictionary< int, DELEGATE_RESPONSE_MISSION_COND_TRIGGER> sResponseMissionCondTrigger;
	static private Dictionary< int, int > sResponseMissionCondMap;

	protected MissionState missionState;
	int response_mission_cond_type;
	MissionInfo	mMissionInfo;
	protected int  _numCurrent;

	private delegate void DELEGATE_RESPONSE_MISSION_COND_TRIGGER(Mission m,MissionCondTrigger cond_trigger);

	public Mission(MissionInfo mission_info)
	{
		mMissionInfo = mission_info;
		missionState = MissionState.Progressing;
		// The Dictionary indexer throws KeyNotFoundException if cond_type is not one of the four
		// types registered in the static constructor.
		response_mission_cond_type = sResponseMissionCondMap [mMissionInfo.cond_type];
	}

	static Mission()
	{
		Dictionary<int, DELEGATE_RESPONSE_MISSION_COND_TRIGGER> dict = new Dictionary<int, DELEGATE_RESPONSE_MISSION_COND_TRIGGER> ();
		dict.Add(MissionCondTrigger.eCondition.Hp_Above.GetHashCode(),new DELEGATE_RESPONSE_MISSION_COND_TRIGGER(response_mission_cond_trigger_hp_above));
		dict.Add( MissionCondTrigger.eCondition.Time_Spent.GetHashCode(), new DELEGATE_RESPONSE_MISSION_COND_TRIGGER( response_mission_cond_trigger_time_spent ) );
		dict.Add( MissionCondTrigger.eCondition.Kill_Enemy.GetHashCode(), new DELEGATE_RESPONSE_MISSION_COND_TRIGGER( response_mission_cond_trigger_kill_enemy ) );
		dict.Add( MissionCondTrigger.eCondition.Kill_Enemy_WayHead.GetHashCode(), new DELEGATE_RESPONSE_MISSION_COND_TRIGGER( response_mission_cond_trigger_kill_enemy_way_head ) );
		sResponseMissionCondTrigger = dict;

		Dictionary< int, int > map = new Dictionary< int, int >();

		map.Add(MissionCondTrigger.eCondition.Hp_Above.GetHashCode(), MissionCondTrigger.eCondition.Hp_Above.GetHashCode());
		map.Add( MissionCondTrigger.eCondition.Time_Spent.GetHashCode(), MissionCondTrigger.eCondition.Time_Spent.GetHashCode());
		map.Add( MissionCondTrigger.eCondition.Kill_Enemy.GetHashCode(), MissionCondTrigger.eCondition.Kill_Enemy.GetHashCode());
		// A Kill_Enemy_WayHead mission listens for plain Kill_Enemy triggers, so it sees every
		// kill; its own handler then narrows them by kill way and hit part.
		map.Add( MissionCondTrigger.eCondition.Kill_Enemy_WayHead.GetHashCode(), MissionCondTrigger.eCondition.Kill_Enemy.GetHashCode());

		sResponseMissionCondMap = map;
	}

	public bool isMainMission { get { return mMissionInfo.isMainMission; } }
	public string missionName{ get{ return mMissionInfo.name;} }
	public int numNeedToDo { get{ return mMissionInfo.numNeedToDo;} }

	public int numCurrent { get{ return _numCurrent;} }

	static void response_mission_cond_trigger_kill_enemy(Mission m,MissionCondTrigger cond_trigger)
	{
		MissionCondTrigger.C_KillEnemy param = (MissionCondTrigger.C_KillEnemy)cond_trigger.param;
		// A configured enemyType equal to EntityType_All's hash counts every kill; any other value
		// counts only kills of that exact enemy type.
		if( ( m.mMissionInfo.enemyType == E_EntityType.EntityType_All.GetHashCode() ) || ( param.enemy_type.GetHashCode() == m.mMissionInfo.enemyType ) )
		{
			m._numCurrent ++;
			if( m._numCurrent >= m.numNeedToDo )
			{
				// When a main mission reaches its count by a player skill kill, only the global
				// state moves to NearlyCompleted and this mission stays Progressing. Each later
				// matching kill increments again and re-runs this check. Any other finishing kill
				// completes the mission directly.
				if( m.isMainMission )
				{
					// 保证达成主线任务的击杀是玩家自己，而且必须是经过技能击杀
					if( param.killer_is_player && ( param.kill_way >= 0 ) )
					{
						GameManager.Instance.curMissionState = MissionState.NearlyCompleted;
					}
					else
					{
						m.missionState = MissionState.Completed;
					}
				}
				else
				{
					m.missionState = MissionState.Completed;
				}
			}
		}
	}

	static void response_mission_cond_trigger_kill_enemy_way_head(Mission m,MissionCondTrigger cond_trigger)
	{
		MissionCondTrigger.C_KillEnemy param = (MissionCondTrigger.C_KillEnemy)cond_trigger.param;
		if( param.killer_is_player )
		{
			// A configured killWay of 9 accepts any kill way; any other value must equal the
			// trigger's kill_way exactly.
			if( ( m.mMissionInfo.killWay == 9 ) || ( m.mMissionInfo.killWay == param.kill_way ) )
			{
				if( ( m.mMissionInfo.killPart == HitPart.All.GetHashCode() ) || ( m.mMissionInfo.killPart == param.kill_part.GetHashCode() ) )
				{
					// Counting and completion are delegated to the kill-enemy handler, so way-head
					// missions follow the same main-mission rules.
					response_mission_cond_trigger_kill_enemy(m,cond_trigger);
				}
			}
		}
	}

	static void response_mission_cond_trigger_hp_above(Mission m,MissionCondTrigger cond_trigger)
	{
		// The trigger value replaces the count and is compared with the goal. Every trigger
		// overwrites the state, so a later low value can turn Completed into Failed. For example,
		// a goal of 50 with a value of 30 gives Failed.
		m._numCurrent = (int)cond_trigger.param;
		if( m._numCurrent >= m.numNeedToDo )
		{
			m.missionState = MissionState.Completed;
		}
		else
		{
			m.missionState = MissionState.Failed;
		}
	}

	static void response_mission_cond_trigger_time_spent(Mission m,MissionCondTrigger cond_trigger)
	{
		if( m.missionState != MissionState.Failed )
		{
			// The count shown is the time left, goal minus elapsed. With a goal of 120, an elapsed
			// 90 leaves 30 and completes a Progressing mission. An elapsed 130 clamps to 0 and
			// fails it, and once Failed, every later trigger is ignored.
			m._numCurrent = m.numNeedToDo - (int)cond_trigger.param;
			if( m._numCurrent <= 0 )
			{
				m._numCurrent = 0;
				m.missionState = MissionState.Failed;
			}
			else if( m.missionState == MissionState.Progressing )
			{
				m.missionState = MissionState.Completed;
			}
		}
	}

	public void OnMissionCondTrigger(MissionCondTrigger cond_trigger)
	{
		// The filter uses the listened-for type, but the dispatch key is the mission's own type,
		// which picks the way-head handler for way-head missions.
		if (cond_trigger.cond_type == response_mission_cond_type) {
			sResponseMissionCondTrigger [mMissionInfo.cond_type] (this, cond_trigger);
		}
	}

	public virtual bool isComplete()
	{
		return missionState == MissionState.Completed;
	}

	public virtual bool isFailed()
	{
		return missionState == MissionState.Failed;
	}

	/// <summary>
	/// Forces completion whatever the current count or state.
	/// </summary>
	public virtual void FinishTask()
	{
		missionState = MissionState.Completed;
	}
}
