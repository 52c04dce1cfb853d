/*
 * Scripts the monsters of one story level in NormalBattle mode from inspector lists keyed by level
 * id. Awake resolves the current level's normal-difficulty id and keeps only that level's path
 * points. Start instantiates that level's monsters, wires their path points into behavior
 * components, and picks its stages, triggers and animations. OnMonsterDie, OnArrived,
 * OnLevelAnimationFinish and OnCallingMonsters queue stages in next_active_monster_stage, and
 * Update reveals and starts their monsters after each stage's delay. Level triggers call
 * OnTriggerLevelEvent, which can show a discount-weapon offer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour
{
    #region 属性设置
    //该属性存放了每一关的设计配置，包括指定寻路使用的path_point，偶尔有特殊的小怪出现的时候加载对应的path_point；
    [System.Serializable]
    private class PathPointConfig
    {
        public int level_id;
        public GameObject path_point_root;
    }
    /// <summary>
    /// One entry per level id; Awake keeps the root that matches the current normal-difficulty
    /// level and destroys the others.
    /// </summary>
    [SerializeField]
	private List<PathPointConfig> level_path_point_configs;
    
    //小怪的每一段行为路径的枚举，指定具体使用pathpoint中的某一个来作为当前行为的路径；
    private enum MonsterPathType
    {
        MPT_Invalid,
        MPT_Born,                           //出生点不同关卡同一小怪可能会导致出生点不一样
        MPT_BehaviorAttack,                 //线性攻击点
        MPT_BehaviorTransposition,          //交替攻击点
        MPT_BehaviorHide,                     //hide 动画包含四个小点，修改自我知道的继承于SecurityGuardAttack父类
        MPT_BehaviorSnipeSecurityGuardAttack,//修改自继承于BehaviorAttack的SecurityGuardAttack父类，两个也可以合并；（狙击最先考虑）
        MPT_AIControllerThor,               //Thor只有一个点；
        MPT_BehaviorFireRPG,                //rpgcloset pipe两个点
        MPT_BehaviorCharge,                 //冲撞点
        MPT_BehaviorCloseCombatMonsterAttack,//近战怪,继承了behaviorAttack
        MPT_AIControllerMachineGunner,      //机枪射手_两个点
        MPT_AIControllerSpiderMachine,      //蛛形坦克_两个点
        MPT_AIControllerVampire,            //三个点
    }
    //小怪的行为路径的枚举（注意路径和行为共用点会导致行为之前动画中断，行为之间耦合性太高），该枚举定义了怪物的每一段行为路径；
    [System.Serializable]
    private class MonsterPathConfig
    {
        public MonsterPathType mpt;           //寻路的方式（决定行为）；
        public GameObject path;              //每一个特定的path，里面的transform是path point，个数由怪物个数决定，一般是两个，点数由行为决定
    }

    //小怪的配置对象，关卡加载的时候就直接从这里进行实例化小怪，包含了小怪的所有行为点；
    [System.Serializable]
    private class MonsterConfig
    {
        /// <summary>
        /// Key that stages and triggers use to refer to this monster; matching is by exact string
        /// equality.
        /// </summary>
        public string unique_id;
        public GameObject prefab;
        /// <summary>
        /// Each entry attaches a path object to the instantiated monster according to its type; the
        /// MPT_Born entry decides where the monster is parented.
        /// </summary>
        public List<MonsterPathConfig> monster_paths;
    }
    //小怪在哪里实例化，关卡中能实例化出多个小怪对象
    [SerializeField]
    private List<LevelMonsterConfig> level_monster_configs;
    //不同的时间点激活不同的小怪	打怪（立即，延迟）->打死后的行为
    //行为阶段枚举，指定当前阶段触发的动作
    private enum MonsterStageTrigger
    {
        MST_Invalid,
        MST_Born,
        MST_KillMonsters,
        MST_HeroArrivePathPoint,
        MST_LevelAnimationFinish,
        MST_CallingMonsters
    }
    //阶段信息
    //Summoning 刷新怪物，适合BehaviorHide类型，一个怪物会有两个behaviorHide
    [System.Serializable]
    private class MonsterStage
    {
        //当前阶段出发和激活小怪的关系：
        public MonsterStageTrigger trigger;		//当前阶段触发
        /// <summary>
        /// Counted down by Update once the stage is queued; the field itself is decremented, so it
        /// holds the remaining time.
        /// </summary>
        public float delay_active;				//激活小怪的延迟时间
        public List<string> active_monsters;	//需要激活的小怪
        //一个阶段有若干个怪需要杀掉，只有所有怪都杀掉的时候才会进入到下一个阶段
        [HideInInspector]
        public int kill_count;
        /// <summary>
        /// kill_count is a runtime counter that OnMonsterDie raises for each death listed here.
        /// </summary>
        public List<string> kill_monsters;
        /// <summary>
        /// Slack on the kill requirement: a kill stage completes once kill_count plus this value
        /// reaches the size of kill_monsters.
        /// </summary>
        public int alive_count_less_than;
        /// <summary>
        /// Used only by MST_HeroArrivePathPoint stages; level_animation_key and callingMonstersKey
        /// serve the MST_LevelAnimationFinish and MST_CallingMonsters triggers in the same way.
        /// </summary>
        public int path_point_unique_id;
        public string level_animation_key;
        public int callingMonstersKey;
    }
    //每一关的小怪配置和阶段配置
    [System.Serializable]
    private class LevelMonsterConfig
    {
        public int level_id;
        public List<MonsterConfig> monster_configs;
        public List<MonsterStage> monster_stages;
    }
    //触发器类型
    private enum LevelTriggerFrom
    {
        LTF_Invalid,
        LTF_KillMonster,
        LTF_HeroArrivePathPoint,
        LTF_MonsterHpRate,
        LTF_PlayerHpRate
    }
    //对应的触发器的方法
    private enum LevelTriggerWhat
    {
        LTW_DiscountWeapon
    }
    //关卡中的触发器
    [System.Serializable]
    private class LevelTrigger
    {
        /// <summary>
        /// triggerFrom selects which fields are matched: kill_monster, path_point_unique_id, or
        /// monster_unique_id with hp_rate. For LTF_PlayerHpRate, monster_unique_id is the id given
        /// to the AIHpRate added to the player.
        /// </summary>
        public LevelTriggerFrom triggerFrom;
        public LevelTriggerWhat triggerWhat;
        public string kill_monster;
        public int path_point_unique_id;
        public string monster_unique_id;
        /// <summary>
        /// Compared for exact equality with the rate reported to OnHpRate.
        /// </summary>
        public int hp_rate;
    }
    //不同关卡数据放到不同的list中
    [System.Serializable]
    private class LevelTriggerConfig
    {
        public int level_id;
        public List<LevelTrigger> level_triggers;
    }
    [SerializeField]
    private List<LevelTriggerConfig> level_triggers_config;

    //动画阶段枚举
    private enum LevelAnimationTrigger
    {
        LAT_Invalid,
        LAT_HeroArrivePathPoint,
    }
    //动画阶段信息
    [System.Serializable]
    private class LevelAnimationConfig
    {
        public LevelAnimationTrigger trigger;
        public LevelAnimation level_animation;
        public int path_point_unique_id;
    }
    [System.Serializable]
    private class LevelAnimationConfigs
    {
        public int level_id;
        public List<LevelAnimationConfig> level_animations;
    }
    [SerializeField]
    private List<LevelAnimationConfigs> level_animations_config;
    /// <summary>
    /// Animation entries of the current level, chosen in Start; null when the level has none or the
    /// mode is not NormalBattle.
    /// </summary>
    List<LevelAnimationConfig> level_animations;
    #endregion


    //瞬态属性
    //实例化小怪的容器
    List<Monster> monsters;
    /// <summary>
    /// Links a configured unique_id to its instantiated object; records are removed in OnMonsterDie
    /// so a dead monster is not matched again.
    /// </summary>
    class Monster
    {
        public string unique_id;
        public GameObject gameobject;
    }
    //当前关卡的小怪阶段容器
    List<MonsterStage> monster_stages;
    /// <summary>
    /// Stages whose trigger has fired and whose delay is running; Update removes each one when its
    /// delay reaches zero.
    /// </summary>
    List<MonsterStage> next_active_monster_stage = new List<MonsterStage>(1); 

    List<LevelTrigger> level_triggers;
    /// <summary>
    /// Level id with the difficulty replaced by normal, so every difficulty of a level shares one
    /// set of configs.
    /// </summary>
    int storyLevel_NormalId;

    public static LevelManager Inst = null;
    /// <summary>
    /// Runs before Start, which relies on storyLevel_NormalId computed here. The unpacked area id
    /// is not used; the id is repacked from normal difficulty, subarea and battle.
    /// </summary>
    void Awake()
    {
        Inst = this;
        // Outside NormalBattle nothing is set up here, and Start skips all setup as well.
        if( GameMode.CurGameMode == eGameMode.NormalBattle)
        {
            int areaId, subareaId, battleId;
            Level.unpack_difficulty_area_level(PlayerInfo.CurrentDifficultyAreaLevelId, out areaId, out subareaId, out battleId);
            storyLevel_NormalId = Level.pack_difficulty_area_level((int)eDifficultyLevel.DifficultyLevelType_Normal, subareaId, battleId);
            //由于故事剧情需要知道路线顺序，Path设计成一个关卡一组PathPoints（不得已而为之）
            foreach (var configs in level_path_point_configs)
            {
                if( configs.level_id == storyLevel_NormalId)
                {
                    UIHelper.SetVisible(configs.path_point_root, true);
                }
                else
                {
                    // Destroying the other levels' roots removes their path points from the scene,
                    // leaving a single route.
                    Destroy(configs.path_point_root);
                }
            }
        }
    }
    void OnDestroy()
    {
        Inst = null;
    }

    /// <summary>
    /// Works only on the current level's entries; the others are set to null rather than removed,
    /// so list counts stay the same. InitLevelStage must run after InitByMonsterConfigs because it
    /// looks up the monsters created there.
    /// </summary>
    void Start()
    {
        if (GameMode.CurGameMode == eGameMode.NormalBattle)
        {
            for( int index=0; index<level_monster_configs.Count; ++index)
            {
                var configs = level_monster_configs[index];
                if (configs.level_id == storyLevel_NormalId)
                {
                    monster_stages = configs.monster_stages;
                    InitByMonsterConfigs(configs.monster_configs);
                    InitLevelStage();
                }
                else
                {
                    level_monster_configs[index] = null;
                }
            }
            // Only the first MST_Born stage is queued at start; marking it invalid keeps it from
            // being queued again.
            if (null != monster_stages && monster_stages.Count > 0)
            {
                foreach (var stage in monster_stages)
                {
                    if (stage.trigger == MonsterStageTrigger.MST_Born)
                    {
                        stage.trigger = MonsterStageTrigger.MST_Invalid;
                        next_active_monster_stage.Add(stage);
                        break;
                    }
                }
            }

            for (int index = 0; index < level_triggers_config.Count; ++index)
            {
                var configs = level_triggers_config[index];
                if (configs.level_id == storyLevel_NormalId)
                {
                    level_triggers = configs.level_triggers;
                    // Runs after the monsters exist, because monster hp triggers attach components
                    // to them.
                    InitLevelTriggers();
                }
                else
                {
                    level_triggers_config[index] = null;
                }
            }
            for (int index = 0; index < level_animations_config.Count; ++index)
            {
                var configs = level_animations_config[index];
                if (configs.level_id == storyLevel_NormalId)
                {
                    level_animations = configs.level_animations;
                }
                else
                {
                    level_animations_config[index] = null;
                }
            }
        }
    }

    /// <summary>
    /// Iterates backwards so RemoveAt on a finished stage does not shift entries not yet visited.
    /// Example: with delay_active of 0.5 and a frame time of 0.02 seconds, the stage fires on the
    /// 25th frame.
    /// </summary>
    void Update()
    {
        if (next_active_monster_stage.Count > 0)
        {
            for (int stage_index = next_active_monster_stage.Count - 1; stage_index >= 0; stage_index--)
            {
                MonsterStage stage = next_active_monster_stage[stage_index];
                stage.delay_active -= Time.deltaTime;
                if (stage.delay_active <= 0)
                { //出现小怪
                    foreach (var active_monster in stage.active_monsters)
                    {
                        foreach (var monster in monsters)
                        {
                            if (monster.unique_id == active_monster)
                            {
                                // The monster was parented under its MPT_Born path object, so
                                // showing that parent shows the monster there.
                                UIHelper.SetVisible(monster.gameobject.transform.parent.gameObject, true);
                                //开启智能怪
                                var intelligentController = monster.gameobject.GetComponent<IntelligentSolider>();
                                // One controller is started per monster, checked in this order.
                                // Each break leaves the loop over monsters, so only the first
                                // monster with this id is activated.
                                if (intelligentController != null)
                                {
                                    intelligentController.StartAI();
                                    break;
                                }
                                //修改vampire行为原有结构继承是thor；
                                AIControllerThor TypeThor = monster.gameobject.GetComponent<AIControllerThor>();
                                if (TypeThor != null)
                                {
                                    TypeThor.enabled = true;
                                    break;
                                }
                                AIControllerMachineGunner TypeMG = monster.gameobject.GetComponent<AIControllerMachineGunner>();
                                if (TypeMG != null)
                                {
                                    TypeMG.enabled = true;
                                    break;
                                }
                                AIControllerAerobat TypeAA = monster.gameobject.GetComponent<AIControllerAerobat>();
                                if (TypeAA != null)
                                {
                                    TypeAA.enabled = true;
                                    break;
                                }
                                AIControllerSpiderMachine TypeSM = monster.gameobject.GetComponent<AIControllerSpiderMachine>();
                                if (TypeSM != null)
                                {
                                    TypeSM.enabled = true;
                                    break;
                                }
                                AIControllerVampire TypeVampire = monster.gameobject.GetComponent<AIControllerVampire>();
                                if (TypeVampire != null)
                                {
                                    TypeVampire.enabled = true;
                                    break;
                                }
                                // Reached when the monster has none of these components: it
                                // becomes visible, but no controller is enabled.
                                break;
                            }
                        }
                    }
                    next_active_monster_stage.RemoveAt(stage_index);
                }
            }
        }
    }

    /// <summary>
    /// Creates one instance per config, in config order, and wires each path entry into the
    /// component for that behavior type.
    /// </summary>
    void InitByMonsterConfigs(List<MonsterConfig> monster_configs)
    {
        //首先根据关卡配置类来指定怪物对象
        monsters = new List<Monster>(monster_configs.Count);
        foreach (MonsterConfig configs in monster_configs)
        {
            var monsterObj = (GameObject)GameObject.Instantiate(configs.prefab);
            monsterObj.transform.localPosition = Vector3.zero;
            foreach (var monster_path in configs.monster_paths)
            {
                if (monster_path.mpt == MonsterPathType.MPT_Born)
                {
                    // SetParent keeps local values, so the zero local position set above places
                    // the monster at the born path object's origin.
                    monsterObj.transform.SetParent( monster_path.path.transform, false );
                }
				else if (monster_path.mpt == MonsterPathType.MPT_BehaviorAttack)
                {
                    BehaviorAttack item = monsterObj.GetComponent<BehaviorAttack>();
                    item.AddPoint( monster_path.path.transform );
                }
                else if (monster_path.mpt == MonsterPathType.MPT_BehaviorTransposition)
                {
                    BehaviorTransposition item = monsterObj.GetComponent<BehaviorTransposition>();
                    item.AddPoint( monster_path.path.transform );
                }
                else if (monster_path.mpt == MonsterPathType.MPT_BehaviorHide)
                {
                    // BehaviorHide is the one behavior whose component may be missing; in that
                    // case the path is ignored.
                    BehaviorHide item = monsterObj.GetComponent<BehaviorHide>();
                    if (item != null)
                    {
                        item.AddPoint( monster_path.path.transform );
                    }
                }
				else if (monster_path.mpt == MonsterPathType.MPT_BehaviorSnipeSecurityGuardAttack)
                {
                    BehaviorSnipeSecurityGuardAttack item = monsterObj.GetComponent<BehaviorSnipeSecurityGuardAttack>();
                    item.AddPoint( monster_path.path.transform );
                }
                else if (monster_path.mpt == MonsterPathType.MPT_BehaviorFireRPG)
                {
                    BehaviorFireRPG item = monsterObj.GetComponent<BehaviorFireRPG>();
                    item.AddPoint( monster_path.path.transform );
                }
                else if (monster_path.mpt == MonsterPathType.MPT_BehaviorCharge)
                {
                    BehaviorCharge item = monsterObj.GetComponent<BehaviorCharge>();
                    item.AddPoint( monster_path.path.transform );
                }
                else if (monster_path.mpt == MonsterPathType.MPT_BehaviorCloseCombatMonsterAttack)
                {
                    BehaviorCloseCombatMonsterAttack item = monsterObj.GetComponent<BehaviorCloseCombatMonsterAttack>();
                    item.AddPoint( monster_path.path.transform );
                }
                else if (monster_path.mpt == MonsterPathType.MPT_AIControllerThor)
                {
                    AIControllerThor item = monsterObj.GetComponent<AIControllerThor>();
                    item.AddPoint( monster_path.path.transform );
                }
                else if (monster_path.mpt == MonsterPathType.MPT_AIControllerMachineGunner)
                {
                    AIControllerMachineGunner item = monsterObj.GetComponent<AIControllerMachineGunner>();
                    item.AddPoint( monster_path.path.transform );
                }
                else if (monster_path.mpt == MonsterPathType.MPT_AIControllerVampire)
                {
                    AIControllerVampire item = monsterObj.GetComponent<AIControllerVampire>();
                    item.AddPoint( monster_path.path.transform );
                }
            }
            // Recorded even when the config has no MPT_Born entry, in which case the instance
            // stays at the scene root.
            var monster = new Monster();
            monster.unique_id = configs.unique_id;
            monster.gameobject = monsterObj;
            monsters.Add(monster);
        }
    }

    /// <summary>
    /// Prepares hp-rate triggers by attaching an AIHpRate that carries the id and rate later
    /// reported back through OnHpRate; kill and arrival triggers need no setup. For a monster
    /// trigger, only the first monster with that id gets the component.
    /// </summary>
    void InitLevelTriggers()
    {
        foreach (var trigger in level_triggers)
        {
            if (trigger.triggerFrom == LevelTriggerFrom.LTF_MonsterHpRate)
            {
                foreach (var monster in monsters)
                {
                    if (monster.unique_id == trigger.monster_unique_id)
                    {
                        AIHpRate aihr = monster.gameobject.AddComponent<AIHpRate>();
                        aihr.monster_unique_id = trigger.monster_unique_id;
                        aihr.hp_rate = trigger.hp_rate;
                        break;
                    }
                }
            }
            else if (trigger.triggerFrom == LevelTriggerFrom.LTF_PlayerHpRate)
            {
                // The player gets a new AIHpRate for every player hp trigger in the list.
                AIHpRate aihr = PlayerController.Instance.gameObject.AddComponent<AIHpRate>();
                aihr.monster_unique_id = trigger.monster_unique_id;
                aihr.hp_rate = trigger.hp_rate;
            }
        }
    }

    /// <summary>
    /// For stages started by MST_CallingMonsters, sets the AIBase entity type of each listed
    /// monster to unknown before the stage is called; monsters without AIBase are skipped.
    /// </summary>
    void InitLevelStage()
    {
        for (int stage_index = 0; null!=monster_stages && stage_index < monster_stages.Count; stage_index++)
        {
            if (monster_stages[stage_index].trigger == MonsterStageTrigger.MST_CallingMonsters)
            {
                foreach (var monster_id in monster_stages[stage_index].active_monsters)
                {
                    foreach (var monster in monsters)
                    {
                        if (monster.unique_id == monster_id)
                        {
                            AIBase ai = monster.gameobject.GetComponent<AIBase>();
                            if (ai != null)
                                ai.entity_type = E_EntityType.EntityType_Unknown;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the record for the dead object, reports the kill to PathPoint, advances the first
    /// stage still waiting on kills, forgets the monster, and then fires the kill triggers that
    /// name its id.
    /// </summary>
    public void OnMonsterDie(GameObject deadMonster)
    {
        string unique_id = string.Empty;
        for (int index = 0; null != monsters && index < monsters.Count; ++index)
        {
            var monster = monsters[index];
            if (monster.gameobject == deadMonster)
            {
                unique_id = monster.unique_id;
                PathPoint.OnEvent(PathPointEventType.KillEnemy, monster.unique_id);

                // The break at the end stops at the first stage still typed MST_KillMonsters, so
                // kills count only toward the earliest pending kill stage; once it completes and
                // is invalidated, the next one starts counting.
                for (var stage_index = 0; stage_index < monster_stages.Count; stage_index++)
                {
                    if (monster_stages[stage_index].trigger == MonsterStageTrigger.MST_KillMonsters)
                    {
                        for (var kill_index = 0; kill_index < monster_stages[stage_index].kill_monsters.Count; kill_index++)
                        {
                            if (monster_stages[stage_index].kill_monsters[kill_index] == monster.unique_id)
                            {
                                // Counted once per death, even if the id appears several times in
                                // kill_monsters.
                                monster_stages[stage_index].kill_count++;
                                break;
                            }
                        }

                        // Example: with five monsters listed and alive_count_less_than set to 2,
                        // after the third kill 5 <= 3 + 2 holds and the stage is queued while two
                        // remain alive.
                        if (monster_stages[stage_index].trigger == MonsterStageTrigger.MST_KillMonsters
                            && monster_stages[stage_index].kill_monsters.Count <= monster_stages[stage_index].kill_count + monster_stages[stage_index].alive_count_less_than)
                        {
                            monster_stages[stage_index].trigger = MonsterStageTrigger.MST_Invalid;
                            next_active_monster_stage.Add(monster_stages[stage_index]);
                        }
                        break;
                    }
                }
                // Removing the record before leaving the loop means a repeated call for the same
                // object finds nothing and counts nothing.
                monsters.RemoveAt(index);
                break;
            }
        }

        if ( null != level_triggers)
        {
            foreach (var trigger in level_triggers)
            {
                // Every matching kill trigger fires; these triggers are not switched to invalid
                // here.
                if (trigger.triggerFrom == LevelTriggerFrom.LTF_KillMonster && trigger.kill_monster == unique_id)
                {
                    OnTriggerLevelEvent(trigger);
                }
            }
        }
    }

	/// <summary>
	/// Queues only the first stage waiting on this path point, while all matching arrival triggers
	/// and level animations fire, each of them once because its trigger is invalidated.
	/// </summary>
	public void OnArrived(int path_point_unique_id)
	{
		for (int stage_index = 0; null!=monster_stages && stage_index < monster_stages.Count; stage_index++)
		{
			if (monster_stages[stage_index].trigger == MonsterStageTrigger.MST_HeroArrivePathPoint
			    && monster_stages[stage_index].path_point_unique_id == path_point_unique_id)
			{
				monster_stages[stage_index].trigger = MonsterStageTrigger.MST_Invalid;
				next_active_monster_stage.Add(monster_stages[stage_index]);
				break;
			}
		}
		
		if ( null != level_triggers)
		{
			foreach (var trigger in level_triggers)
			{
				if (trigger.triggerFrom == LevelTriggerFrom.LTF_HeroArrivePathPoint && trigger.path_point_unique_id == path_point_unique_id)
				{
					trigger.triggerFrom = LevelTriggerFrom.LTF_Invalid;
					OnTriggerLevelEvent(trigger);
				}
			}
		}
        if (null != level_animations)
        {
            foreach (var level_animation in level_animations)
            {
                if (level_animation.trigger == LevelAnimationTrigger.LAT_HeroArrivePathPoint &&
                    level_animation.path_point_unique_id == path_point_unique_id)
                {
                    level_animation.trigger = LevelAnimationTrigger.LAT_Invalid;
                    level_animation.level_animation.enabled = true;     
                }
            }
        }
    }
	/// <summary>
	/// Queues the first stage waiting for this animation key; later stages with the same key keep
	/// waiting for another call.
	/// </summary>
	public void OnLevelAnimationFinish(string level_animation_key)
	{
		for (int stage_index = 0; null!=monster_stages && stage_index < monster_stages.Count; stage_index++)
		{
			if (monster_stages[stage_index].trigger == MonsterStageTrigger.MST_LevelAnimationFinish
			    && monster_stages[stage_index].level_animation_key == level_animation_key)
			{
				monster_stages[stage_index].trigger = MonsterStageTrigger.MST_Invalid;
				next_active_monster_stage.Add(monster_stages[stage_index]);
				break;
			}
		}
	}

    /// <summary>
    /// Handles reports for both monster and player triggers, matched by id and exact rate: hp_rate
    /// 50 fires only on a report of 50, not 49. Each matched trigger fires once.
    /// </summary>
    public void OnHpRate(string unique_id, int hp_rate)
    {
        if( null != level_triggers)
        {
            foreach (var trigger in level_triggers)
            {
                if ((trigger.triggerFrom == LevelTriggerFrom.LTF_MonsterHpRate || trigger.triggerFrom == LevelTriggerFrom.LTF_PlayerHpRate)
                    && trigger.monster_unique_id == unique_id && trigger.hp_rate == hp_rate)
                {
                    trigger.triggerFrom = LevelTriggerFrom.LTF_Invalid;
                    OnTriggerLevelEvent(trigger);
                }
            }
        }
    }

    /// <summary>
    /// Queues the first MST_CallingMonsters stage with this key; its monsters were given an unknown
    /// entity type in InitLevelStage.
    /// </summary>
    public void OnCallingMonsters(int callingMonstersKey)
    {
        for (int stage_index = 0; null != monster_stages && stage_index < monster_stages.Count; stage_index++)
        {
            if (monster_stages[stage_index].trigger == MonsterStageTrigger.MST_CallingMonsters
                && monster_stages[stage_index].callingMonstersKey == callingMonstersKey)
            {
                monster_stages[stage_index].trigger = MonsterStageTrigger.MST_Invalid;
                next_active_monster_stage.Add(monster_stages[stage_index]);
                break;
            }
        }
    }

    /// <summary>
    /// LTW_DiscountWeapon is the only action. It clears the static commodity, looks up the discount
    /// for this level's normal id, and shows the offer only when one exists.
    /// </summary>
    void OnTriggerLevelEvent(LevelTrigger level_trigger)
    {
        if( level_trigger.triggerWhat == LevelTriggerWhat.LTW_DiscountWeapon)
        {
            UIDiscountWeapon.commodity = null;
            var commodity = Shop.Instance.GetDiscountWeaponCommondity_ByBarrierLevel(storyLevel_NormalId);
            var levelInfo = Level.GetLevelInfo(storyLevel_NormalId);
            if ( commodity != null)
            {
                const string srcName = "UIDiscountWeapon";
                string strPath = "UI/" + srcName;
                // Loads the prefab, instantiates it and unloads the source at once; the instance
                // is then parented under the main UI panel, keeping its local layout.
                GameObject gm = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[(int)AssetFold.AF_UITOP], strPath, srcName);
                GameObject saleTipBtn = GameObject.Instantiate(gm) as GameObject;
                SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(strPath, srcName, null, UnloadStyleMode.ForceFalse);
                saleTipBtn.transform.SetParent(UIMain.m_UIMain.m_UIPanel.transform, false);
                var uiDiscountWeapon = saleTipBtn.GetComponent<UIDiscountWeapon>();
                uiDiscountWeapon.ShowForUse(commodity);
            }
        }
    }
}
