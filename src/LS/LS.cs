/*
 * Declares shapes only: a message contract that reports its kind and has a response hook, callback
 * delegates for messages and requests, module and save-data setup interfaces, and two enums naming
 * message kinds and log request kinds. Behaviour lives in whatever implements them.
 */
using NEventSystem;

namespace LS
{
	public interface MsgBase
	{
		MessageType MessageType();
		void OnResponse ();
	}
		
	public delegate void RequestCallback(MsgBase msg);
	public delegate void RequestReponse(RequestData request);
	
	/// <summary>
	/// Values are implicit from 0 in declaration order, so MT_Login is 0 and MT_LeaveCrazy is 23;
	/// inserting a member renumbers every later one.
	/// </summary>
	public enum MessageType
	{
		MT_Login,
		MT_SetNickName,
		MT_EnterStoryLevel,
		MT_LeaveStoryLevel,
		MT_TakeStarAward,
		MT_BuySkill,
		MT_ConsumeSkill,
		MT_SlotSkill,
		MT_RTBattleStart,
		MT_RTBattleSettke,
		MT_QueryFightingRank,
		MT_QueryPVPRank,
		MT_RefreshFightingRank,
		MT_MonthSign,
		MT_SevenSign,
		MT_BuyWeapon,
		MT_QuickBuyItem,
		MT_TakeLevelAward,
		MT_BuyCommodity,
		MT_Rechage,
		MT_EnterDestroy,
		MT_LeaveDestroy,
		MT_EnterCrazy,
		MT_LeaveCrazy,
	}

}

namespace ZaldeZo
{
	public enum EReqType
	{
		LogLogin,
		LogItem,
		LogMoney,
		LogIAP,
		LogName,
		LogPVELevel,
		LogPVPLevel,
		LogLevel,
		LogTask,
		LogSkill,
		LogWeapon,
		LogArmor,
		LogPhone,
		client_device_info,
		evt,
		player_money,
		pve_level,
		game_upgrade_armor,
		battle,
		LauncherFunc,
		GameName,
		Statistics_LevelLog,
		Statistics_Log,
		ReqType_Logger,
		ReqType_LevelLogger,
		_doRecordLog,
		pvp_battle
	}
}

namespace LS
{
	
	public interface LSModuleDataBase
	{
		void OnInitDocData();
	}
	public interface LSModuleBase
	{
		void OnInitModule();
		void OnInitDocData();
	}
	public interface ISaveData
	{
		void SetupData();
	}
}
