/*
 * Holds game-wide constants in one class with no methods: server result codes, a LogReason enum of
 * resource-change causes, item template and currency IDs, level difficulty and entity type codes,
 * task grammar keys, weapon attribute score weight tables and UI event name strings. Most values
 * are const and are compiled into the code that reads them. The arrays, colors, level caps and
 * dictionaries are static fields, so any code can reassign or modify them at run time. The nested
 * weight table also depends on the order in which static fields are initialized.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every member is static or const, so the class is used without creating an instance, and no
/// instance state exists even though the implicit public constructor allows one.
/// </summary>
public class G_CONST
{
    #region 常量定义
    /// <summary>
    /// Success is 0, while the special result codes below take the consecutive values 9527, 9528
    /// and 9529.
    /// </summary>
    public const int MessageResult_Success = 0;             //结果成功
    public const int MessageResult_ReConnect = 9527;        //断线重连
    public const int MessageResult_RtBattleReturnHome = 9528;   //玩家主动离开
    public const int MessageResult_KickedByOtherLogin = 9529;   //被其他登录挤掉线
	
	//属性:变动原因
    public enum LogReason : int
    {
        /// <summary>
        /// The members form blocks, each opening with an explicit value and continuing in implicit
        /// +1 steps that end one below the next block's explicit value: goldQuickBuy is 2,
        /// skillConsume 7, sevenSign 10, taskVibrant 17, storyLevelStarAward 24,
        /// weaponQuickAdvanceUp 29 and battleAlive 32. Adding a member inside a block without
        /// renumbering shifts the rest of that block, and its last member then shares a value with
        /// the next explicit one.
        /// </summary>
        invalid = 0,

        rechageBuy = 1,
        goldQuickBuy,
        materialQuickBuy,
        weaponBuy,
        boxBuy,
        skillBuy,
        skillConsume,

        monthSign = 8,
        monthRepaireSign,
        sevenSign,

        heroLevelAward = 11,
        synthetic,
        taskFinish,
        taskDailyRMBFinish,
        taskMain,
        taskDaily,
        taskVibrant,

        crazyLevelEnter = 18,
        destroyLevelEnter,
        storyLevelEnter,
        crazyLevelLeave,
        destroyLevelLeave,
        storyLevelLeave,
        storyLevelStarAward,

        pvpAward = 25,
        armorUpgrade,

        weaponAdvanceUp = 27,
        weaponStarUp,
        weaponQuickAdvanceUp,

        chestOpen = 30,
        teach,
        battleAlive
    };

    /// <summary>
    /// Currency item template IDs are 1, 2, 3 and 45; they are a separate numbering from the
    /// MoneyType codes further down, where gold is 0 and vibrant is 3.
    /// </summary>
    public const int ITEM_TEMPLATE_ID_MONEY = 1;            //货币-金币
    public const int ITEM_TEMPLATE_ID_DIALMOND = 2;         //货币-钻石
    public const int ITEM_TEMPLATE_ID_LYHJ = 3;             //货币-荣耀合金
    public const int ITEM_TEMPLATE_ID_VIBRANT = 45;          //货币-活力值
    
    /// <summary>
    /// The two weapon instance markers are different negative values, so a comparison with
    /// INVALID_WEAPON_INSTANCE_ID does not match FAKED_WEAPON_INSTANCE_ID.
    /// </summary>
    public const int INVALID_WEAPON_INSTANCE_ID = -1;       //无效的武器
    public const int FAKED_WEAPON_INSTANCE_ID = -2;         //虚拟的武器

    /// <summary>
    /// Unlike the const values, these three caps are static ints, so code can change them at run
    /// time and every reader sees the new value, whereas a const is copied into each caller at
    /// compile time.
    /// </summary>
    public static int MAX_HERO_PVE_LEVEL = 60;              //最大英雄关卡等级
    public static int MAX_HERO_ARMOR_LEVEL = 60;            //最大英雄装甲等级
    public static int MAX_MONSTER_LEVEL = 100;              //最大怪物等级

    /// <summary>
    /// The five weapon family template IDs run 900 to 904, and WEAPOM_ATTR_SCORE_RATE lists the
    /// same families in the same order under keys 0 to 4.
    /// </summary>
    public const int ITEM_TEMPLATE_ID_SNIPER_STANDARD = 900; //狙击模板
    public const int ITEM_TEMPLATE_ID_AUTO_STANDARD = 901;  //自动模板
    public const int ITEM_TEMPLATE_ID_SCATTER_STANDARD = 902;//散射武器模板
    public const int ITEM_TEMPLATE_ID_HEAVY_STANDARD = 903; //重型武器模板
    public const int ITEM_TEMPLATE_ID_LASER_STANDARD = 904; //科技武器模板

    /// <summary>
    /// Difficulties run from 1 to 4 with no 0, so LEVEL_DIFFICULTY_COUNT equals the top value; a
    /// zero-based array of that size would be indexed by difficulty minus one, e.g. PROFESSIONAL 4
    /// at index 3.
    /// </summary>
    public const int LEVEL_DIFFICULTY_SIMPLE = 1;           //关卡难度:简易
    public const int LEVEL_DIFFICULTY_DIFFICULT = 2;        //关卡难度:困难
    public const int LEVEL_DIFFICULTY_ELITE = 3;            //关卡难度:精英
    public const int LEVEL_DIFFICULTY_PROFESSIONAL = 4;     //关卡难度:专家
    public const int LEVEL_DIFFICULTY_COUNT = 4;            //关卡难度数量

    /// <summary>
    /// The hero type is 50, and the four scene object types take the consecutive values 90 to 93.
    /// </summary>
    public const int HERO_ENTITY_ATTR_TYPE = 50;            //英雄级别:50
    public const int BLINDAGE_ENTITY_ATTR_TYPE = 90;        //障碍物级别:90
    public const int BOMB_ENTITY_ATTR_TYPE = 91;            //燃点级别:91
    public const int BOMB_ROCKET_ENTITY_ATTR_TYPE = 92;     //火箭级别:92
    public const int BOMB_RPG_ENTITY_ATTR_TYPE = 93;        //落雷级别:93

    /// <summary>
    /// Both arrays have eight entries, and only odd indices hold nonzero values: index 1 gives star
    /// 1 and award index 0, index 3 gives 2 and 1, and index 7 gives 3 and 3. They are static, so
    /// assigning into them changes the values for every reader.
    /// </summary>
    public static int[] CONST_RANK_STAR = new int[] { 0, 1, 0, 2, 0, 2, 0, 3 };    //排行榜奖励显示
    public static int[] CONST_RANK_AWARD_INDEX = new int[] { 0, 0, 0, 1, 0, 2, 0, 3 };    //排行榜奖励排序

    public const int STORE_TYPE_WEAPON = 1;                 //商店类型-武器
    public const int STORE_TYPE_SKILL = 2;                  //商店类型-技能

    /// <summary>
    /// Currency type codes run from 0 to 5 with no gaps, and gold is 0 here but 1 as an item
    /// template ID.
    /// </summary>
    public const int MoneyType_Golds = 0;                  //类型:乐券
    public const int MoneyType_Diamonds = 1;               //类型:钻石
    public const int MoneyType_HeJin = 2;                  //类型:合金
    public const int MoneyType_Vibrant = 3;                //类型:活力值
    public const int MoneyType_Tianfu = 4;                 //类型:饰品点
    public const int MoneyType_IAP = 5;                    //类型:内购

    /// <summary>
    /// WeekSign and TutorialRpg below both equal 1105, so they compare equal, and using both as
    /// case labels in one switch would not compile.
    /// </summary>
    public const int WeekSign = 1105;                      //周签到任务组

    public const int SniperFirstCome = 1104;                //首次接触:狙击枪
    public const int MachineGunnerFirstCome = 2103;             //首次接触:机枪
    public const int MedicalFirstCome = 4101;           //首次接触:医疗箱
    public const int RPGFirstCome = 4102;           //首次接触:评鉴!
    public const int ZombieMaleCome = 3101;           //首次接触:男僵尸
    public const int ZombieSpiderCome = 3104;           //首次接触:蜈蚣
    public const int TurretCome = 5101;           //首次接触:烽火台
    public const int TutorialRpg = 1105;				//新手关卡RPG评鉴
    /// <summary>
    /// Channels are written as byte values over 255 with the float cast on the numerator, so the
    /// division is done in floating point: main mission is (0, about 0.843, 0, 1). Without the
    /// cast, 215 / 255 would be integer division and give 0.
    /// </summary>
    public static Color COLOR_MAIN_MISSION = new Color((float)0 / 255, (float)215 / 255, (float)0 / 255, (float)255 / 255);         //色值-主任务
    /// <summary>
    /// Branch mission works out to (1, about 0.980, 0.88, 1); its blue channel is given directly as
    /// a float rather than as a byte over 255.
    /// </summary>
    public static Color COLOR_BRANCH_MISSION = new Color((float)255 / 255, (float)250 / 255, 0.88f, (float)255 / 255);   //色值-支线任务

    /// <summary>
    /// The three values are distinct powers of two, 1, 2 and 4, so OR-ing them never clashes: main
    /// plus branch 2 gives 5.
    /// </summary>
    public const int CONST_BARRIER_RANK_MAIN = 1;           //故事排名-主线
    public const int CONST_BARRIER_RANK_BRANCH_1 = 2;       //故事排名-支线1
    public const int CONST_BARRIER_RANK_BRANCH_2 = 4;       //故事排名-支线2

    /// <summary>
    /// Each grammar key's string equals its constant name without the GRAMMAR_ prefix, except
    /// GRAMMAR_DESTORY_SETTLE, whose value is DESTROY_SETTLE; string comparisons see only the
    /// value.
    /// </summary>
    public const string GRAMMAR_FIRST_PASS_BARRIER = "FIRST_PASS_BARRIER";      //通过指定关卡(首次通关)
    public const string GRAMMAR_HERO_LEVEL = "HERO_LEVEL";                      //英雄等级
    public const string GRAMMAR_ALL_POWER = "ALL_POWER";                        //综合战力
    public const string GRAMMAR_ONE_ARMOR_LEVEL = "ONE_ARMOR_LEVEL";            //某一护甲等级
    public const string GRAMMAR_WEAPON_COLLECTION = "WEAPON_COLLECTION";        //武器收集
    public const string GRAMMAR_WEAPON_LEVEL = "WEAPON_LEVEL";                  //武器某一品阶
    public const string GRAMMAR_WEAPON_STAR = "WEAPON_STAR";                    //武器星级
    public const string GRAMMAR_PVP_LEVEL = "PVP_LEVEL";                        //PVP等级段
    public const string GRAMMAR_PVP_COUNT = "PVP_COUNT";                        //PVP累计次数
    public const string GRAMMAR_BUY_DIAMONDS = "BUY_DIAMONDS";                  //购买钻石
    public const string GRAMMAR_BUY_GOLD_COUNT = "BUY_GOLD_COUNT";              //累计购买金币次数
    public const string GRAMMAR_PASS_BARRIER = "PASS_BARRIER";                  //通过(指定类别)关卡
    public const string GRAMMAR_ZOMBIE_SETTLE = "ZOMBIE_SETTLE";                //通关疯狂结算
    public const string GRAMMAR_DESTORY_SETTLE = "DESTROY_SETTLE";              //通关摧毁结算
    public const string GRAMMAR_CRAZY_SETTLE = "CRAZY_SETTLE";                  //通关全部难度的结算
    public const string GRAMMAR_DAY_BUY_GOLD_COUNT = "DAY_BUY_GOLD_COUNT";      //每日购买金币次数
    public const string GRAMMAR_SPEND_DIAMOND = "SPEND_DIAMOND";                //(枚举)累计花费钻石数
    public const string GRAMMAR_DAY_PVP_COUNT = "DAY_PVP_COUNT";                //每日PVP场次
    public const string GRAMMAR_DAY_1V1_PVP_WIN_COUNT = "DAY_1V1_PVP_WIN_COUNT";//每日1V1PVP胜利场次
    public const string GRAMMAR_ENEMY_KILL = "ENEMY_KILL";                      //杀怪数
    public const string GRAMMAR_ENEMY_KILL_HEAD = "ENEMY_KILL_HEAD";                      //杀怪数

    /// <summary>
    /// Check types are numbered 1 to 4, while the bomb source codes that follow are negative, from
    /// -1 to -6, so the two sets share no value.
    /// </summary>
    public const int FB_MISSION_GRAMMAR_TYPE_HP_ABOVE = 1;                      //任务(校验类型):生命校验
    public const int FB_MISSION_GRAMMAR_TYPE_TIME_SPENT = 2;                    //任务(校验类型):花费时间校验
    public const int FB_MISSION_GRAMMAR_TYPE_KILL_ENEMY = 3;                    //任务(校验类型):杀死怪物数进度
    public const int FB_MISSION_GRAMMAR_TYPE_KILL_ENEMY_HEAD_WAY = 4;           //任务(校验类型):杀死怪物数进度:指定武器爆头方式
    public const int BOMB_SOURCE_OIL_BUCKET = -1;                               //爆炸桶
    public const int BOMB_SOURCE_GRENADE = -2;                                  //手雷
    public const int BOMB_SOURCE_ROCKET = -3;                                   //火箭
    public const int BOMB_SOURCE_SPIDER = -4;                                   //PVE场景爆炸
    public const int BOME_SOURCE_UAVDESTROY = -5;                               //摧毁战爆炸
    public const int BOMB_SOURCE_BUMP = -6;                                     //弹跳蘑菇
    /// <summary>
    /// The kill way value 9 lies outside the 1 to 4 range of the check types above.
    /// </summary>
    public const int FB_MISSION_KILL_WAY_ALL = 9;                              //任务(校验类型):武器爆头方式:普通加爆头
    public const int TRAIN_LEVEL_ID = 1701;                                     //训练场:训练场ID

    public const int DESTROY_BATTLE_LEVEL_ID = 1801;                            //摧毁战:摧毁战ID
    public const int CRAZY_BATTLE_LEVEL_ID = 1510;                              //疯狂战斗:疯狂战斗(PVE)ID

    /// <summary>
    /// Four sprite names, so valid indices are 0 to 3; the array is static, and its entries can be
    /// replaced at run time.
    /// </summary>
    public static string[] WEAPON_STAR_SPRITE_NAMES = new string[] {
                                                                     //星级武器框(金符)
                                                                     "Copper_Star_empty"
                                                                    , "Copper_Sun"
                                                                    , "Silver_Sun"
                                                                    , "Glod_Sun"
                                                                };
    /// <summary>
    /// Left is 1 and right is -1 for both squat and move facing, so negating a facing value flips
    /// it, and values from the two pairs compare equal for the same side.
    /// </summary>
    public const int SQUAT_FACE_LEFT = 1;                                       //蹲姿方向左
    public const int SQUAT_FACE_RIGHT = -1;                                     //蹲姿方向右
    public const int MOVE_FACE_LEFT = 1;                                        //移动方向左
    public const int MOVE_FACE_RIGHT = -1;                                      //移动方向右
    public const int WEAPON_STAR_SPRITE_COUNT = 5;                              //武器星星数量

    /// <summary>
    /// Kill types run 0 to 3 with no gaps, starting from zero.
    /// </summary>
    public const int SCOREWAR_KILLTYPE_PLAYER_FIREARMS = 0;                     //摧毁战:玩家击杀类型:火器
    public const int SCOREWAR_KILLTYPE_PLAYER_SKILL = 1;                        //摧毁战:玩家击杀类型:技能
    public const int SCOREWAR_KILLTYPE_MERCENARY_KILL = 2;                      //摧毁战:玩家击杀类型:佣兵击杀
    public const int SCOREWAR_KILLTYPE_SCENE_EXPLOSIVE = 3;                     //摧毁战:玩家击杀类型:场景爆炸


    //武器属性信息
    public static Dictionary<int, float> ATTR_SCORE_RATE = new Dictionary<int, float>  {
                                                                                        {0, 1f}, 
                                                                                        {1, 1f}, 
                                                                                        {2, 3f}, 
                                                                                        {3, 0.2f},
                                                                                        {4, 0.3f},
                                                                                        {5, 0.1f},
                                                                                        {6, 0f},
                                                                                        {7, 0f},
                                                                                        {8, 0f},
                                                                                        {9, 0.5f},
                                                                                        {10, 0.5f}
                                                                                        };
    /// <summary>
    /// Each family table maps attribute keys 0 to 10 to a weight, as the general ATTR_SCORE_RATE
    /// does. In every family table keys 1, 2, 6, 7 and 8 are 0, while the general table has 1 and 3
    /// at keys 1 and 2. Sniper weights key 0 at 0.7 and key 5 at 5.
    /// </summary>
    public static Dictionary<int, float> SNIPER_ATTR_SCORE_RATE = new Dictionary<int, float>  {
                                                                                            {0, 0.7f}, 
                                                                                            {1, 0f},
                                                                                            {2, 0f},
                                                                                            {3, 3f},
                                                                                            {4, 0.9f},
                                                                                            {5, 5f},
                                                                                            {6, 0f},
                                                                                            {7, 0f},
                                                                                            {8, 0f},
                                                                                            {9, 1.2f},
                                                                                            {10, 1f}
                                                                                            };
    /// <summary>
    /// Auto differs from sniper at keys 0, 4, 5 and 9, with 2, 0.5, 2 and 1 against 0.7, 0.9, 5 and
    /// 1.2; keys 3 and 10 match.
    /// </summary>
    public static Dictionary<int, float> AUTO_ATTR_SCORE_RATE = new Dictionary<int, float>  {
                                                                                            {0, 2f}, 
                                                                                            {1, 0f},
                                                                                            {2, 0f},
                                                                                            {3, 3f},
                                                                                            {4, 0.5f},
                                                                                            {5, 2f},
                                                                                            {6, 0f},
                                                                                            {7, 0f},
                                                                                            {8, 0f},
                                                                                            {9, 1f},
                                                                                            {10, 1f}
                                                                                            };
    /// <summary>
    /// Scatter has the highest key 9 and key 10 weights of the family tables, both 1.5.
    /// </summary>
    public static Dictionary<int, float> SCATTER_ATTR_SCORE_RATE = new Dictionary<int, float>  {
                                                                                            {0, 1.65f}, 
                                                                                            {1, 0f},
                                                                                            {2, 0f},
                                                                                            {3, 3f},
                                                                                            {4, 0.8f},
                                                                                            {5, 5f},
                                                                                            {6, 0f},
                                                                                            {7, 0f},
                                                                                            {8, 0f},
                                                                                            {9, 1.5f},
                                                                                            {10, 1.5f}
                                                                                            };
    /// <summary>
    /// Heavy is the only family table with key 3 below 3, at 2.5.
    /// </summary>
    public static Dictionary<int, float> HEAVY_ATTR_SCORE_RATE = new Dictionary<int, float>  {
                                                                                            {0, 1.85f}, 
                                                                                            {1, 0f},
                                                                                            {2, 0f},
                                                                                            {3, 2.5f},
                                                                                            {4, 0.5f},
                                                                                            {5, 0.5f},
                                                                                            {6, 0f},
                                                                                            {7, 0f},
                                                                                            {8, 0f},
                                                                                            {9, 1f},
                                                                                            {10, 1f}
                                                                                            };
    /// <summary>
    /// Laser keeps key 3 at 3 but sets keys 5, 9 and 10 to 0.2, the lowest values of any family
    /// table for those keys.
    /// </summary>
    public static Dictionary<int, float> LASER_ATTR_SCORE_RATE = new Dictionary<int, float>  {
                                                                                            {0, 2.5f}, 
                                                                                            {1, 0f},
                                                                                            {2, 0f},
                                                                                            {3, 3f},
                                                                                            {4, 1f},
                                                                                            {5, 0.2f},
                                                                                            {6, 0f},
                                                                                            {7, 0f},
                                                                                            {8, 0f},
                                                                                            {9, 0.2f},
                                                                                            {10, 0.2f}
                                                                                            };
	/// <summary>
	/// Static initializers run in textual order, so this table must stay below the five family
	/// tables; placed above them, it would capture null values. It holds references to those same
	/// dictionaries, so a change made through either path is seen through both. Key 3, for example,
	/// is the heavy table.
	/// </summary>
	public static Dictionary<int, Dictionary<int, float>> WEAPOM_ATTR_SCORE_RATE = new Dictionary<int, Dictionary<int, float>>  {
                                                                                            {0, SNIPER_ATTR_SCORE_RATE}, 
                                                                                            {1, AUTO_ATTR_SCORE_RATE},
                                                                                            {2, SCATTER_ATTR_SCORE_RATE},
                                                                                            {3, HEAVY_ATTR_SCORE_RATE},
                                                                                            {4, LASER_ATTR_SCORE_RATE}
                                                                                            };
	
    //通常情况下属性显示的顺序
	public static int[] ATTR_SHOW_ORDER_NORMAL = new int[]{
                                                            0
                                                            , 4
                                                            , 3
																, 6
                                                            , 5
                                                            , 7
                                                            , 9
                                                            , 10
    };

    #endregion

    #region 消息事件
    /// <summary>
    /// Every event string is identical to its constant name, so the names must stay unique for
    /// events to be told apart by string; as consts, they are copied into the calling code at
    /// compile time.
    /// </summary>
    public const string EVENT_WEBSERVER_IAP = "EVENT_WEBSERVER_IAP";                //消息:服务器IAP更新
    public const string EVENT_ACCOUNT_GOLD_CHANGED = "EVENT_ACCOUNT_GOLD_CHANGED";  //消息:玩家账户金币数改变
    public const string EVENT_ACCOUNT_DIAMOND_CHANGED = "EVENT_ACCOUNT_DIAMOND_CHANGED";//消息:玩家账户钻石数改变
    public const string EVENT_ACCOUNT_HEJIN_CHANGED = "EVENT_ACCOUNT_HEJIN_CHANGED";//消息:玩家账户荣耀合金改变
    public const string EVENT_ACCOUNT_TEMPLATE_ITEM_CHANGED = "EVENT_ACCOUNT_TEMPLATE_ITEM_CHANGED";//消息:模板数据改变
    public const string EVENT_ACCOUNT_NAME_CHANGED = "EVENT_ACCOUNT_NAME_CHANGED";  //消息:玩家账户名字改变

    public const string EVENT_SKILL_COUNT_CHANGED = "EVENT_SKILL_COUNT_CHANGED";    //消息:主界面技能数据改变
    public const string EVENT_SKILL_UIMAIN_ADD = "EVENT_SKILL_UIMAIN_ADD";          //消息:主界面技能添加技能

    public const string EVENT_ADD_WEAPON = "EVENT_ADD_WEAPON";                      //消息:添加武器成功
    public const string EVENT_EQUIPPED_WEAPON_CHANGED = "EVENT_EQUIPPED_WEAPON_CHANGED";//消息:装备武器改变

    public const string EVENT_BUY_RECHARGE_PRODUCT = "EVENT_BUY_RECHARGE_PRODUCT";  //消息:充值商品购买

    public const string EVENT_UI_HIDEN = "EVENT_UI_HIDEN";                          //消息:UI隐藏
    public const string EVENT_UI_DESTROY = "EVENT_UI_DESTROY";                      //消息:UI销毁
    public const string EVENT_UI_NOTICE_COME = "EVENT_UI_NOTICE_COME";              //消息:公告
    public const string EVENT_UI_CHEST = "EVENT_UI_CHEST";                          //消息:宝箱(战宝)
    public const string EVENT_UI_ACTIVE_REFRESH = "EVENT_UI_ACTIVE_REFRESH";        //消息:活动刷新
    public const string EVENT_UI_PVP_KILLINFO = "EVENT_UI_PVP_KILLINFO";            //消息:PVP击杀信息
    public const string EVENT_UI_PVP_RUNAWAY = "EVENT_UI_PVP_RUNAWAY";              //消息:PVP跑路下一把,摧毁退出信息
    public const string EVENT_UI_PVP_NEXTON = "EVENT_UI_PVP_NEXTON";                //消息:PVP下一把:自动切换
    public const string EVENT_UI_ACTIVE_RED_DOT = "EVENT_UI_ACTIVE_RED_DOT";        //消息:活动红点
    public const string EVENT_UI_MATERIA_SYNC = "EVENT_UI_MATERIA_SYNC";            //消息:武器合成
    public const string EVENT_UI_WEAPON_REBUILD_STAR_UP = "EVENT_UI_WEAPON_REBUILD_STAR_UP";//消息:武器升星
    public const string EVENT_UI_UIACTIVITYBATTLE_REFRESH_INFO = "EVENT_UI_UIACTIVITYBATTLE_REFRESH_INFO";//消息:战宝红点
    public const string EVENT_UI_HOMEBTN = "EVENT_UI_HOMEBTN";                      //消息:点击主界面菜单按钮
    public const string EVENT_UI_HOME_LEFT_BTN = "EVENT_UI_HOME_LEFT_BTN";          //消息:战宝通知
    public const string EVENT_UI_RED_DOT_NOTICE = "EVENT_UI_RED_DOT_NOTICE";        //消息:红点公告
    public const string EVENT_UI_RED_DOT_ACTIVE = "EVENT_UI_RED_DOT_ACTIVE";        //消息:红点活动
    public const string EVENT_UI_RED_DOT_ONLINEAWARD = "EVENT_UI_RED_DOT_ONLINEAWARD";  //消息:红点在线奖励
    public const string EVENT_UI_MENU_STATE = "EVENT_UI_MENU_STATE";                //消息:主界面按钮状态
    public const string EVENT_UI_RED_DOT_ALL_STATE = "EVENT_UI_RED_DOT_ALL_STATE"; //消息:UIStrorageMaster武器红点 
    public const string EVENT_UI_RANKING_REFRESH = "EVENT_UI_RANKING_REFRESH";    //UIMercenaryBattleRanking界面打开刷新排行榜
    public const string EVENT_UI_LUCKDRAW_REFRESH = "EVENT_UI_LUCKDRAW_REFRESH";    //UILuckyDrawGroup界面打开刷新数据
    #endregion
}
