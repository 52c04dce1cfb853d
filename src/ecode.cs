/*
 * Holds the integer result codes as constants of a static class: ERR_OK is 0 and every failure
 * takes one value from 1 to 209, with no gaps and no repeats. Related codes are grouped under
 * headings, but the numbering runs straight through the groups, so no group reserves spare values.
 * Because these are const fields, C# copies the values into any code that uses them at compile
 * time, so changing a number means rebuilding all such code.
 */
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;

// eCode
public static class ecode
{
	/// <summary>
	/// Success is tested by comparing with 0, and no other constant in the class uses 0.
	/// </summary>
	public const int ERR_OK 						=				0;	// 成功
	public const int ERR_UNKNOWN 					=  				1;  // 未知错误
	public const int ERR_INVALID_ARG 				=  				2;  // 参数错误
	public const int ERR_EXCEPTION 					=				3;  // 异常
	public const int ERR_INVALID_OP 				=				4;  // 无效操作
	public const int ERR_AUTHZ_FAILED				=				5;	// 校验失败
	public const int ERR_SERVER_BUSY				=				6;	// 服务繁忙
	
	// 货币不够的错误
	public const int ERR_GOLDS_NOT_ENOUGH 			= 				7;  // 金币不够
	/// <summary>
	/// 7, 8 and 9 are three distinct shortfall values, so a caller that only tests 7 and 8 misses
	/// the case where both currencies fall short.
	/// </summary>
	public const int ERR_DIAMONDS_NOT_ENOUGH 		=				8;  // 钻石不够
	public const int ERR_CURRENCY_NOT_ENOUGH 		=				9;  // 两者都不够
	public const int ERR_MATERIAL_NOT_ENOUGH 		=				10; // 合成材料不足
	
	public const int ERR_USER_EXIST 				=				11; // 用户名已存在
	public const int ERR_DB							=				12; // DB操作失败
	
	/// <summary>
	/// By the rule in its comment, four double-width characters count as 8 and fit, while five
	/// count as 10 and exceed the limit.
	/// </summary>
	public const int ERR_CHAR_LEN					=				13; // 用户名长度最大为8个字符(一个汉字占2个字符)
	
	public const int ERR_VIP_LIMIT					=				14; // 该功能VIP等级不足
	public const int ERR_FUN_LEVEL					=				15;	// 功能等级不足
	
	/// <summary>
	/// 16 and 56 both describe a weapon already owned but are different values, so matching one
	/// never catches the other.
	/// </summary>
	public const int ERR_ADD_WEAPON_EXIST			=				16;	// 已经拥有相同类型的枪械
	public const int ERR_WEAPONE_NOT_EXIST			=				17;	// 要装备的枪械不存在
	public const int ERR_WEAPONE_NOT_FREE			=				18; // 武器位置已经被占用
	
	public const int ERR_SKILL_LOCKED				=				19; // 技能未解锁
	/// <summary>
	/// 20, 24 and 71 all describe a level cap, for skills and soldier skills, and each needs its
	/// own check.
	/// </summary>
	public const int ERR_SKILL_LEVEL_LIMIT			=				20; // 技能级别达到上限
	public const int ERR_SKILLPOINT_NOT_ENOUGH		= 				21;	// 技能点不够
	public const int ERR_SKILL_NOT_EXIST			=				22;  // 该技能还未获得
	public const int ERR_SKILL_NOT_ENOUGH			=				23;  // 没有足够的技能来装备
	public const int ERR_SKILL_MAX_LEVEL			=				24;  // 技能达到最大等级

	public const int ERR_VITALITY_NOT_ENOUGH		=				25;  // 体力不足
	public const int ERR_FULL_VITALITY				=				26;	 // 体力满
	
	public const int ERR_SKILL_SLOT_OPEN			=				27;  // 该技能格子已开启
	public const int ERR_SKILL_SLOT_NOT_OPEN		=				28;  // 该技能不存在, 该技能格子尚未开启
	
	// 每日活动每天只能参与有限的次数
	public const int ERR_DAY_NUM_LIMIT 				= 				29;
	
	public const int ERR_MAIL_NOT_EXIST				=				30;	// 邮件不存在
	public const int ERR_BUTTON_CONTENT				=				31;	// 按键组合有问题
	
	public const int ERR_NO_GIFT_TIMES				=				32;	// 己方在线礼包次数已领取完
	/// <summary>
	/// 32 and 33 split online gift refusals into count used up and timer not elapsed; 86 and 85
	/// split online awards the same way.
	/// </summary>
	public const int ERR_OL_GIFT_CD					=				33;	// 在线礼包时间未到
	
	public const int ERR_ITEM_RECEIVED				=				34;	//物品已经领取
	
	public const int ERR_CDKEY_ERROR				=				35;	//礼品卡卡号错误
	public const int ERR_CDKEY_STATUS				=				36;	//礼品卡使用失败
	public const int ERR_CDKEY_NULL					=				37;	//礼品卡卡号不能为空
	public const int ERR_XML_CONFIG					=				38;	//xml 表未加载，服务器没准备好
	
	public const int ERR_UPGRADE_MAX_LV				=				39; // 建筑升级已达上限
	public const int ERR_UPGRADE_BASES_LV			=				40; // 建筑等级不足 不可升级
	public const int ERR_BASESRES_NOT_ENOUGH		=				41; // 基地升级材料不足
	public const int ERR_BASES_UPGRADE_CD			=				42; // 正在升级冷却中
	public const int ERR_BASES_RES_UP_LIMIT			=				43; // 当前资源已经存满
	public const int ERR_BASE_OPEN_BARRIER_LIMIT	=				44; // 基地关卡/困难关卡 不足
	
	public const int ERR_ENERGY_LIMIT				=				45; 	//攻击的玩家体力已到上限，不能再偷
	public const int ERR_TASK_NOT_FINISH			=				46; 	//任务没完成
	public const int ERR_TASK_ALREADY_FINISHED		=				47; 	//该阶段任务已完成
	public const int ERR_BARRIER_RANK_LIMIT			=				48; 		// 关卡评级不满足条件
	public const int ERR_NO_RESET_TIMES				=				49; 		// 没有重置次数了
	public const int ERR_TAKED_BARRIER_AWARD		=				50; 		// 已经领过关卡奖励
	
	// 消重相关
	public const int ERR_CANNT_SYNTHETIC 			= 				51;		// 不能被合成
	/// <summary>
	/// Item shortfall is kept apart from 10 for synthesis material and from 134 and 135 for
	/// mercenaries.
	/// </summary>
	public const int ERR_NOT_ENOUGH_ITEM 			=				52; 	// 物品数量不足
	public const int ERR_RANK_LIMIT					=				53;		// 武器等级不够
	public const int ERR_ATTR_LIMIT					=				54;		// 武器属性必须一样
	public const int ERR_WEAPON_SYNC_TYPE 			=				55;		// 武器类别必须一样
	public const int ERR_WEAPON_EXIST				=				56;		// 武器已经存在
	public const int ERR_ITEM_CANNT_SELL			=				57;		// 道具不可出售
	public const int ERR_VITALITY_EXPIRE			=				58; 	// 体力时效
	public const int ERR_VITALITY_HAVEGOT			=				59;		// 体力已经领取过了
	public const int ERR_TASK_NOT_EXIST				=				60;		// 任务不存在
	public const int ERR_USER_SEALED				=				61;		// 号停用
	public const int ERR_BARRIER_1_6_LIMIT			=				62;		// 第一章第六关之后才能人机对战
	public const int ERR_HAVE_THIS_SOLDIER			=				63;  	// 已经有此武将
	public const int ERR_ROLE_LEVE_LIMIT			=				64;  	// 角色等级不足
	public const int ERR_WEAPON_NOT_MATCH			=				65;		// 武将绑定武器Id错误
	public const int ERR_SOLDIER_POSTION			=				66;		// 武将位置索引越界
	public const int ERR_POSTION_OCCUPY				= 				67;		// 武将位置被占用
	/// <summary>
	/// Per its comment a soldier skill level of 0 is out of range, while 1 is the lowest valid
	/// level.
	/// </summary>
	public const int ERR_SOLDIER_SKILL_LV			=				68;		// 技能索引越界，技能等级必须大于等于1
	public const int ERR_SOLDIER_IS_ON				=				69;		// 武将位置上已经有人
	public const int ERR_SOLDIER_IS_OFF				=				70;		// 武将已经下阵
	public const int ERR_SOLDIER_SKILL_MAXLEVEL		=				71;		// 技能等级达到上限
	public const int ERR_SOLDIER_MILITARY_MAXLEVEL	=				72;		// 军阶达到上限
	public const int ERR_SOLDIER_STAR_MAXLEVEL		=				73;		// 武将星级达到上限
	public const int ERR_SOLDIER_LEVEL_LIMIT_SKILLUP=				74;		// 武将等级不足，技能无法升级
	
	// PVP相关
	public const int ERR_RT_NOT_IN_MATCH			=				75;		// 实时战斗状态错误
	/// <summary>
	/// Carries no description of its own; it follows 75, so real-time battle state checks need both
	/// 75 and 76.
	/// </summary>
	public const int ERR_RT_NOT_IN_IDLE				=				76;
	public const int ERR_BATTLE_PROP_PICK_FAILED 	=				77;		// 战斗中拾取物品不成功
	public const int ERR_TARGET_BUSY				=				78;		// 目标正忙
	
	// 竞技场
	public const int ERR_LADDER_PLAY_COUNT			=				79;		// 参与竞技的次数不足
	
	// 发布小版本
	public const int ERR_SMALL_VERSION				=				80;		// 当前版本过低

	// 军衔
	public const int ERR_MILITARY_RANK_MAX_LEV		= 				81;		// 军衔已经升到最高级

	
	// 登陆服务器还未验证
	public const int ERR_LOGIN_CHECK_OVER_TIME 		=				82;
	
	/// <summary>
	/// Separate from 29, the daily activity limit, and from 79 and 161, the other count shortfalls.
	/// </summary>
	public const int ERR_DAY_PLAY_COUNT_LACK		=				83;		// 次数不足, 扫荡所需
	
	public const int ERR_RESCUE_ENTER_DIFFICUTY		=				84;		// 进入解救任务的难度错误
	public const int ERR_ONLINEAWARD_TIME			=				85;		// 在线奖励还在cd
	public const int ERR_ONLINEAWARD_COUNT			=				86;		// 在线奖励次数不足
	
	public const int ERR_MONTH_SIGN_ALREADY_SIGN	=				87;		// 本月已经签到
	public const int ERR_MONTH_SIGN_REPAIR			=				88;		// 签到次数不足
	
	public const int ERR_HEAD_PORTRAIT_ID_DOES_NOT_EXIST 				  =     89; //头像id不存在
	public const int ERR_HEAD_PORTRAIT_CONDITION_IS_NOT_SATISFIED =     90; //头像使用条件不符合
	
	public const int ERR_WELFARE_GET_ALREADY			=				91; // 已经领取了
	public const int ERR_WELFARE_NO_HOLD				=				92; // 没有补偿
	public const int ERR_WELFARE_EXPIRE					=				93; // 补偿过期
	public const int ERR_GUEST_CARD_ALREADY				=				94; // 每天点击次数为4时, 还想点
	
	
	// 公会相关
	public const int ERR_CONSORTIA_1			=				95; // 公会职位权限不足
	/// <summary>
	/// The club codes equal 94 plus the suffix, from ERR_CONSORTIA_1 at 95 to _9 at 103, so
	/// ERR_CONSORTIA_6 is 100; the suffix is only an index.
	/// </summary>
	public const int ERR_CONSORTIA_2			=				96; // 该会长当前情况无法移交
	public const int ERR_CONSORTIA_3			=				97; // 该成员不属于该公会
	public const int ERR_CONSORTIA_4			=				98; // 该成员当前有邀请，或该公会已满，无法移交职位
	public const int ERR_CONSORTIA_5			=				99; // 公会成员人数上限，无法创建
	public const int ERR_CONSORTIA_6			=				100; // 公会名称重复
	public const int ERR_CONSORTIA_7			=				101; // 公会名称含敏感字无法创建
	public const int ERR_CONSORTIA_8			=				102; // 公会成员无法进行此操作
	public const int ERR_CONSORTIA_9			=				103; // 不在公会中无法查看公会信息
    public const int ERR_TOWER_PLAY_OVER	    =				104; // 无挑战次数
	public const int ERR_TOWER_RESET		=				105; // 无重置次数
	public const int ERR_ZOMBIE_NOT_OPEN		=				106;	// 僵尸事件未开放
    public const int ERR_RESCUE_NOT_OPEN		=				107;	// 解救事件未开放
    public const int ERR_TOWER_NOT_OPEN		    =				108;	// 爬塔事件未开放
	/// <summary>
	/// Club funds shortfall takes 109, after the event codes 104 to 108 rather than inside the club
	/// range 95 to 103.
	/// </summary>
	public const int ERR_CONSORTIACURRENCY_NOT_ENOUGH		=109;//公会资金不足

	// 锦标赛 贡献赛
	public const int ERR_SCOREWAR_AWARD_1 	= 				110;	// 不是会长，无法领取
	/// <summary>
	/// The scoring war award codes equal 109 plus the suffix, so _2 is 111; they are unrelated to
	/// ERR_SCOREWAR_1 to _7 at 182 to 188.
	/// </summary>
	public const int ERR_SCOREWAR_AWARD_2 	= 				111;	// 不符合领取条件，无法领取
	public const int ERR_SCOREWAR_AWARD_3 	= 				112;	// 俱乐部无法领取此奖励
	
	// boss战
	public const int ERR_BOSSWAR_1 			=				113; 	// boss战未开启，请等待
	/// <summary>
	/// Boss war codes equal 112 plus the suffix and award codes 117 plus the suffix, so
	/// ERR_BOSSWAR_AWARD_3 is 120.
	/// </summary>
	public const int ERR_BOSSWAR_2 			=				114; 	// boss战还在开启状态，请等待
	/// <summary>
	/// Shares its description with 114 but is a separate value, so a check meant to treat them
	/// alike must list both.
	/// </summary>
	public const int ERR_BOSSWAR_3 			=				115; 	// boss战还在开启状态，请等待
	public const int ERR_BOSSWAR_4 			=				116; 	// boss战已开启，请稍后领取奖励
	public const int ERR_BOSSWAR_5 			=				117; 	// boss战已开启，请加入俱乐部
	public const int ERR_BOSSWAR_AWARD_1 	=				118; 	// 未开启boss战，无法领取
	public const int ERR_BOSSWAR_AWARD_2 	=				119; 	// 此奖励已经领取过了
	public const int ERR_BOSSWAR_AWARD_3 	=				120; 	// 还未超过1级
	public const int ERR_BOSSWAR_AWARD_4 	=				121; 	// 此奖励已经不满足领取条件
	public const int ERR_BOSSWAR_AWARD_5 	=				122; 	// 个人和名片
	
	// 商城错误码
	public const int ERR_MALL_1 			=				123; 	// 无效的充值卡类型
	/// <summary>
	/// Mall codes equal 122 plus the suffix, so ERR_MALL_2 is 124 and ERR_MALL_5 is 127.
	/// </summary>
	public const int ERR_MALL_2 			=				124; 	// 充值卡余额为0
	public const int ERR_MALL_3 			=				125; 	// 购买充值卡失败
	public const int ERR_MALL_4 			=				126; 	// 兑换系统忙
	public const int ERR_MALL_5 			=				127; 	// 兑换失败
	
	// IAP充值验证错误码
	public const int ERR_INVALID_PRODUCT	=				128;	// 产品已下架
	/// <summary>
	/// The in-app purchase verification codes fill 128 to 132 with no other code between them.
	/// </summary>
	public const int ERR_USED_IAP_ORDER		=				129;	// 订单已被使用
	public const int ERR_UNACCORDANT_PRODUCT=				130;	// 充值产品对应不上
	public const int ERR_UNKNOWN_STATUS		=				131;	// 充值状态异常，未知
	public const int ERR_INVALID_GAMEORDER	=				132;	// 信息验证失败
	
	// 雇佣兵相关
	public const int ERR_SINGLE_BUY			=				133;	// 购买物品只能购买可用的，其他请使用批量购买接口
	public const int ERR_NOT_ENOUGH_MERCENARY = 			134;	// 没有足够雇佣兵可以抢夺
	public const int ERR_NOT_ENOUGH_EQUIP_MERCENARY = 		135;	// 没有足够雇佣兵可以更换装备
	public const int ERR_PLAYER_POWER_LIMIT = 				136;	// 抢夺的雇佣军已经过多
	
	// 聊天相关
	public const int ERR_CHAT_SHUT_UP		=				137;	// 聊天已经被禁言
	/// <summary>
	/// Chat refusals fill 137 to 140, each a separate cause with its own value.
	/// </summary>
	public const int ERR_CHAT_FREQUENCY		=				138;	// 聊天频率超过设定频率
	public const int ERR_CHAT_LEN			=				139;	// 聊天内容过长
	public const int ERR_CHAT_TAR_NOT_FIND	=				140;	// 找不到当前世界，频道，组队对象
	
	// 组队相关
	public const int ERR_TEAM_1				=				141;	// 自己无法邀请自己
	public const int ERR_TEAM_2				=				142;	// 不能组队超级难度副本
	public const int ERR_TEAM_LEAGUE_LIMIT	=				143;	// 组队只能在锦标赛前两轮中进行！
	public const int ERR_TEAM_CREATE_1		=				144;	// 只有组队才能开始，按阵营创建队伍
	public const int ERR_TEAM_BATTLE_LIMIT	=				145;	// 不能进入不平衡的战斗
	public const int ERR_TEAM_BATTLE_TIME_BEFORE =			146;	// 当前时间无法组队匹配
	/// <summary>
	/// Has the same description as 146 but a different value; both must be matched to cover either.
	/// </summary>
	public const int ERR_TEAM_BATTLE_TIME_AFTER	=			147;	// 当前时间无法组队匹配
	public const int ERR_TEAM_CREATE_2		=				148;	// 当前角色不是队长无法建队		
	/// <summary>
	/// Describes the same self-invite refusal as 141, but the two values differ and need separate
	/// handling.
	/// </summary>
	public const int ERR_TEAM_INVITATION_1	=				149;	// 无法邀请自己
	public const int ERR_TEAM_INVITATION_2	=				150;	// 组队未开启，无法邀请
	public const int ERR_TEAM_INVITATION_3	=				151;	// 队伍人数已经达上限，无法邀请
	public const int ERR_TEAM_JOIN_1		=				152;	// 组队未开启，无法接受邀请
	public const int ERR_TEAM_JOIN_2		=				153;	// 组队已开战，无法接受邀请
	public const int ERR_TEAM_DISMISS_1		=				154;	// 只有队长才能解散队伍
	public const int ERR_TEAM_DISMISS_2		=				155;	// 队伍不存在，无法解散
	public const int ERR_TEAM_DISMISS_3		=				156;	// 组队已开战，无法离队
	public const int ERR_TEAM_LEAVE_1		=				157;	// 队长无法踢人
	public const int ERR_TEAM_DEL_MEM_1		=				158;	// 无法剔除自己
	
	// 挑战事件
	public const int ERR_DESTROY_NOT_OPEN	=				159;	// 毁灭狂热事件未开启
    /// <summary>
    /// The event-not-open codes are 106, 107, 108, 159, 160 and 197, spread over the table, so no
    /// single range covers them.
    /// </summary>
    public const int ERR_RODEO_NOT_OPEN     =               160;    // 狂野斗牛场未开启
	
	// 进入次数不够
	public const int	ERR_LACK_ENTER_COUNT = 				161;
	
	// 因分数不足，无法参加专属嘉年华
	public const int	ERR_LACK_SCORE = 					162;
	
	//好友系统
	public const int    ERR_FRIENDS_REACH_FRIEND_LIMIT = 163;    //好友数量已达上限
	/// <summary>
	/// Friend codes fill 163 to 169 and continue at 172 and 174 to 176, with team codes 170, 171
	/// and 173 between them.
	/// </summary>
	public const int    ERR_FRIENDS_ALREADY_FRIEND = 164;    //目标已是你的好友
	public const int    ERR_FRIENDS_FRIEND_NOT_EXIST = 165;    //目标不是你的好友
	public const int    ERR_FRIENDS_FRIENDREQUEST_ALREADY_SEND = 166;    //已发送过好友添加请求
	public const int    ERR_FRIENDS_VITALITY_ALREADY_SEND = 167;    //已经赠送过体力
	public const int    ERR_FRIENDS_VITALITY_ALREADY_RECEIVED = 168;    //已经领取过体力
	public const int    ERR_FRIENDS_USERNAME_NOT_EXIST = 169;    //目标用户名不存在
	
	public const int	ERR_TEAM_READY_1		=				170;	// 队伍状态错误
	public const int	ERR_TEAM_GATHER_1		=				171;	// 队伍集结状态错误
	//Add Multi Friend Request With X Feature
	public const int    ERR_FRIENDS_CANNOT_ADD_YOURSELF = 172;   //不能添加自己为好友
	public const int    ERR_TEAM_INVITATION_4	=				173;	// 不能邀请已经在队伍里面的人
	public const int    ERR_FRIENDS_TARGET_REACH_FRIEND_LIMIT = 174;    //目标的好友数量已经达到了上限
	public const int    ERR_FRIENDS_FRIENDREQUEST_NOT_FOUND = 175;    //目标的好友请求没有在服务器找到
	public const int    ERR_FRIENDS_USERNAME_CANNOT_BE_EMPTY = 176;   //用户名不能为空
	
	/// <summary>
	/// An entry cooldown, 177, is distinct from the entry count shortfall, 161.
	/// </summary>
	public const int	ERR_LACK_ENTER_IS_CD	=				177;	// 进入CD时间未到
	
	// 武器继承
	public const int	ERR_INHERIT_WEAPON_TYPE		=			178; 	// 类型错误
	/// <summary>
	/// Inheritance checks use 178 to 180, with 181 for a wrong weapon type right after them.
	/// </summary>
	public const int	ERR_INHERIT_WEAPON_LEVEL	=			179; 	// 等级错误
	public const int	ERR_INHERIT_WEAPON_STAR		=			180; 	// 星级错误
	public const int	ERR_WRONG_WEAPON_TYPE		=			181; 	// 武器类型不对
		
	// 竞技玩法报名
	public const int	ERR_SCOREWAR_1				=			182; 	// 没有报名次数
	/// <summary>
	/// ERR_SCOREWAR codes equal 181 plus the suffix, so ERR_SCOREWAR_4 is 185.
	/// </summary>
	public const int	ERR_SCOREWAR_2				=			183; 	// 报名人未开启玩法
	public const int	ERR_SCOREWAR_3				=			184; 	// 被报名人未开启玩法
	public const int	ERR_SCOREWAR_4				=			185; 	// 不能报名公会战
	public const int	ERR_SCOREWAR_5				=			186; 	// 报名玩法未开始
	public const int	ERR_SCOREWAR_6				=			187; 	// 玩法不存在
	public const int	ERR_SCOREWAR_7				=			188; 	// 次数或者cd判断
	
	public const int	ERR_PREDATORY_ALREADY_PUBLISHED = 189;	// 已经发布过悬浮任务
	/// <summary>
	/// Join failures 190 to 192 sit between the bounty codes 189 and 193.
	/// </summary>
	public const int	ERR_JOIN_MATCH_USER_OFFLINE		= 190; 	// 用户离线
	public const int	ERR_JOIN_MATCH_STARTED			= 191;	// 比赛开始
	public const int	ERR_JOIN_MATCH_ABORT			= 192;	// 战斗终止
	public const int	ERR_PREDATORY_REACH_DAY_LIMIT	= 193; 	// 悬赏发布或发现任务次数已经超过了每天限制
	/// <summary>
	/// Boss war results 194 to 196 lie outside the boss war block 113 to 122, so a range test on
	/// that block misses them.
	/// </summary>
	public const int	ERR_BOSSWAR_ISEND				= 194;  //boss战已经结束
	public const int	ERR_BOSSWAR_TEAMREARD_ISFUALT	= 195;  //还未完成boss整体奖励
	public const int	ERR_BOSSWAR_SINGLE_NORANK		= 196;  //没有挑战boss
	public const int	ERR_CRAZY_NOT_OPEN				= 197;  //疯狂之夜活动没有开启
	
	/// <summary>
	/// The eight promotion code results fill 198 to 205 inclusive with nothing else between them,
	/// so 203 falls in that span.
	/// </summary>
	public const int	ERR_PROMO_CODE_DUPLICATE		= 198;	//相同的推广码!
	public const int	ERR_PROMO_CODE_NOT_AVAILABLE	= 199;	//推广码达到使用上限!
	public const int	ERR_PROMO_CODE_USED_BY_OTHERS 	= 200;	//这个推广码已被他人使用!
	public const int	ERR_PROMO_CODE_CONFLICT 		= 201;	//这个推广码与其它已开始的活动冲突!
	public const int	ERR_PROMO_CODE_EXPIRED 			= 202;	//这个推广码已经过期!
	public const int	ERR_PROMO_CODE_NOT_STARTED		= 203;	//推广码活动还未开始!
	public const int	ERR_PROMO_CODE_USED_BATCH		= 204;	//这个推广码已使用过一个同批次的推广码!
	public const int	ERR_PROMO_CODE_SERVER_ERROR		= 205;	//服务端错误!
	public const int	ERR_BUY_TIMEOUT					= 206;	//购买时间过期
	public const int	ERR_BUY_SOLDOUT					= 207;	//限时售完了
	public const int	ERR_HAVE_COUNT_IS_LIMIT			= 208;	//已经达上限
	/// <summary>
	/// The highest value in the class; a new code takes 210 so no two names share a number.
	/// </summary>
	public const int	ERR_NOT_ENOUGH_COUPON			= 209;	//卷不够
}
