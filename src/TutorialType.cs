using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;



/// <summary>
/// Values are explicit and grouped in tens by level: 1-1 uses 11–15, 1-2 uses 21–24 and 1-3 uses
/// 31–35. Inserting a member changes no other value. Use the next number in a block or an unused
/// one, never a duplicate.
/// </summary>
public enum TutorialType
{
	Tutorial_Invalid = 0,	// 无引导
	
	Tutorial_Newbie = 1, // 带小纨走到金属箱子那边后触发面板
	Tutorial_Name = 2, // 填写名字

	Tutorial_1101 = 11, // 1-1跳出下个指引
	Tutorial_1101_AvoidGrenades = 12, // 1-1第三波怪, 下个指引，依次序怪物死亡
	Tutorial_1101_Chest = 13, // 第7波怪1-1，语音：“主人，宝箱在那边，快和我一起去吧！"然后再指引红的文字“开启金属箱子 可以获得大量物资”。
	Tutorial_1101_WeaponPart = 14, // 第8波怪1-1，语音：“主人，通过打怪，宝箱可以凑成武器，快去试试吧”然后再指引红的文字“收集宝箱 组合为武器”
	Tutorial_1101_LuckDraw = 15, // 1-1第10波怪，语音“幸运抽奖需要消耗晶钻，使用晶钻可以转化为金币，需要的话，快去金币商店购买吧！”然后再指引白的文字“顺便可以金币抽传家宝！”
	
	Tutorial_1102 = 21, // 1-2第1波怪引导文字“怪物可能会用榴弹，注意躲避”
	Tutorial_1102_Chest = 22, // 1-2第2波怪语音“主人，你可以去幸运抽奖抽一次金币传家宝或者晶钻传家宝”直接指引幸运抽奖
	Tutorial_1102_WeaponPart = 23, // 1-2第8波怪
	Tutorial_1102_LuckDraw = 24, // 1-2第10波怪，指引文字“喔耶，过关啦！获得一块新地图和两系随从”
	
	Tutorial_1103 = 31, // 1-3文字指引“经验可以增加体力，金币可以购买武器”跳出面板文字“点击让它自动进行，然后休息一下”
	Tutorial_1103_Chest = 32, // 武器的金箱子，指引黑文字“武器升星可以全面提升武器能力”
	Tutorial_1103_BuySniper = 33, // 黑文字“狙击枪可以在商店购买”，跳出商店
	Tutorial_1103_EquipSniper = 34, // 红的文字“买完狙击枪后，要装备，才可能给你带来战力加成”，换枪
	Tutorial_1103_LuckDraw = 35, // 1-3第10波怪，指引文字“喔耶，皇家武器机甲盔甲都是抽出来的，加油眉大是不是很幸运呢”，跳出商店，没抽（去把商店点亮）
	
	Tutorial_1104_ChangeWeapon = 41, // 1-4第二波怪，指引文字“被火烧了只好先用枪了，大家可以左右摇动滑动屏幕切换武器，然后按住射击按钮进行射击和躲避”
	Tutorial_1104_BuyRPG = 42, // 1-4跳出商店，指引红文字“为你提供了RPG火箭筒，快点买了增强武器”
	
	Tutorial_1105_UseRPG = 51, // 1-5开始就指引文字“拖住RPG直接拖到眉大身上“
	Tutorial_1105_BuyMedical = 52, // 1-5指引文字“体力值就是眉大的血条，回血道具可以减少长时间打仗带来的影”，跳出商店，没买（头像不能动）
	
	Tutorial_2101_UseMedical = 61, // 2-1视野里看得见药时，指引文字“你也可以左右滑动屏幕移动眉大捡起来”
	Tutorial_2101_BuyGrenade = 62, // 2-1指引红色文字“为你提供了创新性的榴弹，拖住它直接拖到敌人身上”，跳出商店，是为了指定控件不然可以无法点击取消
		
	Tutorial_2102_UseGrenade = 71, // 2-2指引文字“这些敌人喜欢躲到墙壁后，用榴弹直接打死他们！”不可点击滑屏（点击空格可以）
	Tutorial_2102_Armor = 72, // 2-2指引文字“防弹衣可以减少伤害，让你多活那么几秒钟”（可以滑屏）
	
	/// <summary>
	/// 75 and 76 sit in the 70s block but belong to level 2-3 and the crazy-night unlock. From here
	/// on the number no longer encodes the level.
	/// </summary>
	Tutorial_2103_Shield = 75, // 2-3指引文字“我的技能也不错，快看看我提供的技能都有什么效果呢，我这里有盾牌、飞垛刀、紧急救助和死亡之眼。”
	
	Tutorial_3105_Crazy = 76, // 监狱、疯狂之夜，解锁引导
	
	Tutorial_3103_PVP = 91,		// 竞技场引导
	
	Tutorial_4102_SynthesisWeapon = 101, // 解锁武器合成
	Tutorial_4102_WeaponInherited = 103, // 武器继承
	

	Tutorial_3104_PVE_Difficult = 131, // 困难本
	Tutorial_3202_PVE_Elite = 141, // 精英本
	Tutorial_4304_PVE_Professional = 151, // 专业本
	
	Tutorial_2205_Destroy = 211,	// 毁灭狂热引导
	
	// 系统引用
	Tutorial_1305_Tower = 221,		// 爬塔引导
	
	// 指引优化
	Tutorial_Other_WeekSign = 302,	// 每周签到
	Tutorial_Other_WeaponRankUp = 303,	//武器强化1级 (光速弹)
	
	//20131231加入 世界级锦标赛和个人锦标赛的引导ID定义
	Tutorial_ConsortiaLeague_Round1 = 304,	//世界级锦标赛，第一轮，界面居中，自动消失
	Tutorial_ConsortiaLeague_Round3 = 305,	//世界级锦标赛，第三轮，指向agg面板
	Tutorial_PVP_Chest = 306,	//巅峰竞技进保险柜，左下角弹出来
}
