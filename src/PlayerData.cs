/*
 * Holds one player's profile and progress as plain public fields: currencies, progress per
 * difficulty, card states, owned items keyed by id, and login and sign-in counters. The
 * constructor creates only the star array and the item dictionary. userLevelDatas, userId and the
 * reward dictionaries inside each difficulty entry stay null until something assigns them.
 * armoryWeapons stores no weapons of its own and reads LSWeaponModule.Inst.Weapons on every
 * access.
 */
using System.Collections.Generic;
using LS;

public class C_LevelDatas_Difficulty
{
	public int difficulty_id;

	public int selected_difficulty_area_level_id; //玩家当前所选的区域

	public int last_passed_difficulty_area_level_id;	// 已通关的关卡
	public int total_level_count;	// 总的关卡数
	public int passed_level_count;	// 用户通过的关卡数
	public List<List<int>> area_datas;

	public Dictionary<int, int> award;
}


public class PlayerData
{
	// 个人信息
	public byte vipLv;
	public int golds;
	public int diamonds;
	public int newCurrency;
	public int coupon;//抵金券

	public int[] levelsStar;

	public List<C_LevelDatas_Difficulty> userLevelDatas;

	public int current_difficulty_area_level_id;

	public int current_difficulty = 1;

	// 排位赛信息
	public C_RTBattle_Data rtbattleData = new C_RTBattle_Data();

	//fakedMainWeapon,选中的武器，背包里是没有信息的

	public int fakedMainWeapon = -1;

	// 等级
	public int level = 0;

	// 经验
	public int exp = 0;


	public int guestcardstatus = 0;//体验卡状态[0:不存在，1：已激活]
	public int guestprizehold = 0;//体验卡今日领取状态，[0:今日未领取，1：今日已领取]
	public int monthcardstatus = 0;//终身卡状态, 0:不存在，1:已购买
	public int monthprizehold = 0;//终身卡今日奖励状态[0:未领取，1：已领取]
	
	public Dictionary<int, ItemData> itemList;

	public string nickname = string.Empty;

	public int lastOnLineTime = 0;
	public int onLineCount = 0;
	public int loginCount = 0;
	public int takeSignInNum = 0;
	public bool todayGetSignIn = false;

	public string userId;

	public int serverTime;

	public PlayerData()
	{
		// Fixed at 36 slots, so any index of 36 or more throws IndexOutOfRangeException.
		levelsStar = new int[36];
		itemList = new Dictionary<int, ItemData>();
	}

	public Dictionary<int, WeaponData> armoryWeapons
	{
		get
		{
			return LSWeaponModule.Inst.Weapons;
		}
	}
}
