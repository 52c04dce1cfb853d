using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;



/// <summary>
/// Only uiInvalid has an explicit value, so the rest count up from it and UiCrazyBattleSelect is
/// 18. Inserting a member shifts every screen after it.
/// </summary>
public enum TurnUI
{
	uiInvalid = 0,	// 无效
	
	uiFunction,		// 功能界面
	uiRebuild,		// 重建界面
	uiSelect,		// 选择界面
	uiComWeapon,	// 武器合成界面
	
	tutorial,		// 新手引导UI

	uiCharacter,	// 角色界面
	uiShop,			// 商店界面
	
	uiStandBy,			// 开战界面
	uiShopCounter,		// 商店柜台界面
	uiEquipRebuilds,	// 存放传家宝武器的界面
	uiPersonvPerson,	// 开启人机对战的传家宝面板

	uiZombieBattleSelect,	// 选择僵尸关卡的界面
	uiRescueEnter,			// 进入解救人质的界面
	uiFailToArmor,
	uiFailToWeapon,
	uiFailToPVP,

	uiDestroyBattleSelect,
	UiCrazyBattleSelect,
	uiFail,
}
