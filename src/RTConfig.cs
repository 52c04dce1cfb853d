/*
 * Static store for the real-time battle config that ReadFile loads: hero and AI spawn points,
 * weapon ids, experience rewards, per-level experience thresholds and AI names. ReadFile must run
 * before any other member is used, and each random picker needs a non-empty list.
 */
using System;
using System.Collections;
using UnityEngine;

public static class RTConfig
{
	private static ArrayList heroBirth = null;

	private static ArrayList aiBirth;

	private static ArrayList weapons;

	public static int win_base_exp;

	public static int lose_base_exp;

	public static int kill_exp;

	private static ArrayList rankExpConfig;

	private static ArrayList aiNames;

	public static void ReadFile()
	{
		Hashtable hashtable = (Hashtable)PlayerSync.LoadConfig("Data/rtbattle_config", "rtbattle_config", true);
		RTConfig.heroBirth = (ArrayList)hashtable["heroBirth"];
		RTConfig.aiBirth = (ArrayList)hashtable["aiBirth"];
		RTConfig.weapons = (ArrayList)hashtable["weapons"];
		RTConfig.win_base_exp = (int)hashtable["win_base_exp"];
		RTConfig.lose_base_exp = (int)hashtable["lose_base_exp"];
		RTConfig.kill_exp = (int)hashtable["kill_exp"];
		RTConfig.rankExpConfig = (ArrayList)PlayerSync.LoadConfig("Data/rtbattle_level", "rtbattle_level", true);
		RTConfig.aiNames = (ArrayList)PlayerSync.LoadConfig("Data/ai_name", "ai_name", true);
	}

	public static int RandomBirth(bool hero)
	{
		if (hero)
		{
			// Integer Range excludes its upper bound, so any index from 0 to Count-1 can be
			// picked.
			return (int)RTConfig.heroBirth[UnityEngine.Random.Range(0, RTConfig.heroBirth.Count)];
		}
		return (int)RTConfig.aiBirth[UnityEngine.Random.Range(0, RTConfig.aiBirth.Count)];
	}

	public static int RandomWeapon()
	{
		return (int)RTConfig.weapons[UnityEngine.Random.Range(0, RTConfig.weapons.Count)];
	}

	public static int MaxLevel
	{
		get
		{
			return RTConfig.rankExpConfig.Count;
		}
	}

	public static int LevelExp(int level)
	{
		return (int)RTConfig.rankExpConfig[level];
	}

	public static int CalcuLevel(int exp)
	{
		// Returns the index of the first threshold that exp is below. With thresholds 100, 300,
		// 600, exp 150 gives 1, and exp 600 or more gives MaxLevel, which is 3.
		for (int i = 0; i < RTConfig.rankExpConfig.Count; i++)
		{
			if (exp < (int)RTConfig.rankExpConfig[i])
			{
				return i;
			}
		}
		return RTConfig.MaxLevel;
	}

	public static string RandomName()
	{
		return (string)RTConfig.aiNames[UnityEngine.Random.Range(0, RTConfig.aiNames.Count)];
	}
}
