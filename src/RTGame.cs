/*
 * MonoBehaviour that runs the real-time battle clock. While battle_on, it ticks both roles with
 * unscaled time, ends and settles the battle after 360 seconds, and periodically gives the first
 * dummy an extra grenade. StartBattle and EndBattle switch the clock on and off, and Settle
 * reports the hero's kills, deaths and result to the local server.
 */
using System;
using UnityEngine;

public class RTGame : MonoBehaviour
{
	public static RTBattleRole hero_role_info;

	public static RTBattleRole opp_role_info;

	public bool battle_on;

	private float battle_start_time;

	/// <summary>
	/// Countdown to the next grenade grant: the first comes 5 to 10 seconds after start, then every
	/// 10 to 30 seconds.
	/// </summary>
	private float fGiveOppSkill = -1f;

	private void OnDestroy()
	{
		RTGame.hero_role_info = null;
		RTGame.opp_role_info = null;
	}

	private void Update()
	{
		if (this.battle_on)
		{
			RTGame.hero_role_info.Update(Time.unscaledDeltaTime);
			RTGame.opp_role_info.Update(Time.unscaledDeltaTime);
			if (Time.realtimeSinceStartup - this.battle_start_time > 360f)
			{
				this.EndBattle(false, true);
			}
			if (this.fGiveOppSkill > 0f)
			{
				this.fGiveOppSkill -= Time.unscaledDeltaTime;
				if (this.fGiveOppSkill <= 0f)
				{
					this.fGiveOppSkill = UnityEngine.Random.Range(10f, 30f);
					RTData.Instance.dozenPlayers[0].AddGrenadeCount();
				}
			}
		}
	}

	public void StartBattle()
	{
		this.battle_on = true;
		this.battle_start_time = Time.realtimeSinceStartup;
		this.fGiveOppSkill = UnityEngine.Random.Range(5f, 10f);
	}

	public void EndBattle(bool run_away, bool settle)
	{
		// battle_on makes this run only once; later calls neither settle nor change anything.
		if (this.battle_on)
		{
			this.battle_on = false;
			if (settle)
			{
				this.Settle(run_away);
			}
		}
	}

	public void Settle(bool run_away)
	{
		LS.MsgRTBattleSettle msgRTBattleSettle = new LS.MsgRTBattleSettle();
		msgRTBattleSettle.kill_count = RTGame.hero_role_info.kill_count;
		msgRTBattleSettle.dead_count = RTGame.hero_role_info.dead_count;
		if (run_away)
		{
			msgRTBattleSettle.result = 0;
		}
		else
		{
			// 1 when the hero has more kills than deaths, -1 otherwise, and 0 for running away.
			msgRTBattleSettle.result = ((!RTGame.hero_role_info.IsWinner()) ? -1 : 1);
		}
		LS.LocalServer.Inst.Request(msgRTBattleSettle);
	}
}
