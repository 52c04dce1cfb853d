/*
 * Controls a spider enemy that walks toward its target and blows itself up. ConstructBehaviorPool
 * builds an idle, two move behaviors and a death behavior. OnBehaviorOver then loops IDLE to MOVE2
 * to MOVE1. When MOVE1 ends within 3.5 units of its target enemy, it starts a delayed DoExplode
 * and switches to DEAD. DoExplode reports the kill, spawns the explosion and sets exploded, so it
 * acts at most once. Awake stores the instance in a static field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 蜘蛛怪
/// exclusive
/// state machine
/// </summary>
public class AIControllerZombieSpider : AIControllerSmart {

    /// <summary>
    /// Overwritten by each spider's Awake, so it refers to the most recently awakened one.
    /// </summary>
    public static AIControllerZombieSpider m_AIControllerZombieSpider;
	public DeadRagdoll deadRagdollPrefab;

	public AudioClip[] dieAudioClips;

    public GameObject DeadEffectPrefab;

	//独有的爆炸
    public Explosion m_Explosion;
    /// <summary>
    /// Seconds between reaching the target and DoExplode; DEAD starts at once in the meantime.
    /// </summary>
    public float explosionDelay;

	//行为枚举
	public AIBehaviorSmart MOVE1;
	public AIBehaviorSmart MOVE2;
	public AIBehaviorSmart DEAD;
    public AIBehaviorSmart IDLE;

	//空闲的冷却时间
    public float m_CoolDownTime;

    /// <summary>
    /// Set by DoExplode so that later calls do nothing.
    /// </summary>
    [HideInInspector]
    public bool exploded;


    public override void Awake()
    {
        m_AIControllerZombieSpider = this;
        base.Awake();
    }

    protected override void  ConstructBehaviorPool()
	{
		behaviorList = new List<AIBehaviorSmart>();
		AIBehaviorTriggerSmart trigger = null;

		MOVE1 = new BehaviorTranspositionSmart(animator, this, aiCharacterAttribute, this.gameObject);
		((BehaviorTranspositionSmart)MOVE1).InitCustomizedParam(agent, moveTargets, 3, 9, true);
		behaviorList.Add (MOVE1);
		
		MOVE2 = new BehaviorTranspositionSmart(animator, this, aiCharacterAttribute, this.gameObject);
		((BehaviorTranspositionSmart)MOVE2).InitCustomizedParam(agent, moveTargets, 3, 9, false);
        behaviorList.Add(MOVE2);

        IDLE = new BehaviorIdleSmart(animator, this, aiCharacterAttribute, this.gameObject);
        ((BehaviorIdleSmart)IDLE).InitCustomizedParam(1, false, m_CoolDownTime, 0f);
        behaviorList.Add(IDLE);

		DEAD = new BehaviorDieSmart(animator, this, aiCharacterAttribute, this.gameObject);
        ((BehaviorDieSmart)DEAD).InitCustomizedParam(DeadEffectPrefab, m_DeadEffectPoint, dieAudioClips[0], false, 1.5f, 4f);
		behaviorList.Add (DEAD);


        // Each behavior gets one Done trigger with no target; OnBehaviorOver supplies the target
        // each time.
        trigger = new AIBehaviorTriggerSmart(true, BehaviorTriggerType.Done);
        MOVE1.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(true, BehaviorTriggerType.Done);
        MOVE2.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(true, BehaviorTriggerType.Done);
        IDLE.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		DEAD.InsertNextBehaviorTrigger(trigger);

	}

	protected override void  AssignStartEndBehavior()
	{
        /// 起始行为
        startBehavior = IDLE;

        /// 结束行为
        endBehavior = DEAD;

	}


	// Update is called once per frame
	void Update () 
	{
        base.Update();

        if(enemies.Count>0 && AISystem.Instance !=null)
        AISystem.Instance.OnRangeEvent(new AIEvent(AIEventID.CallCompanion, enemies[0]), transform.position, 10f);

	}


	public override void OnDestroy ()
	{
		base.OnDestroy ();
	}

    public override void OnBehaviorOver(AIBehaviorSmart behavior, AIBehaviorTriggerSmart trigger, out AIBehaviorSmart nextBehavior)
    {
        if (behavior == IDLE)
        {
            trigger.targetBehavior = MOVE2;
        }
        else if (behavior == MOVE2)
        {
            trigger.targetBehavior = MOVE1;
        }
        else if (behavior == MOVE1)
        {
            // Example: ending 3.2 units from the target explodes, while 4 units does not. In that
            // case the trigger keeps its previous target.
            if (MOVE1.targetEnemy != null)
            {
                //行为结束,判定距离和玩家比较,小于自爆
                if (Vector3.Distance(this.transform.position, MOVE1.targetEnemy.transform.position) <= 3.5f)
                {
                    UnityEditorDebugLog.PrintLog("Transform Position:::::::::::::::::::::::::::::::" + this.transform.position);
                    StartCoroutine(doExplosion());
                    trigger.targetBehavior = DEAD;
                }
            }
            else
            {
                // With no target the spider goes straight to DEAD without exploding.
                UnityEditorDebugLog.PrintLog("ERRO:::::::::::::::::: targetEnemy Posion = null!");
                trigger.targetBehavior = DEAD;
            }
        }

        // The choice is returned directly; the trigger's probability settings are not consulted
        // here.
        nextBehavior = trigger.targetBehavior;
    }


    IEnumerator doExplosion()
    {
        yield return new WaitForSeconds(this.explosionDelay);
        this.DoExplode();
    }

    public void DoExplode()
    {

        // Acts only once and only when an explosion prefab is assigned. The kill is reported as a
        // spider bomb before the explosion is spawned.
        if (!exploded && m_Explosion != null)
        {
            GameManager.Instance.OnMonsterKilled(this.gameObject, lethalPart, entity_type, false, (int)BombType.Bomb_Spider);

            Explosion _Explosion = (Explosion)Instantiate(m_Explosion, transform.position, Quaternion.identity);

            // Explosion damage comes from bomb_attack with range 4. If bomb_attack is 0, the
            // prefab's own values stay in place.
            if (_Explosion != null && aiCharacterAttribute.bomb_attack > 0)
            {
                _Explosion.bomb_source = (int)BombType.Bomb_Spider;
                _Explosion.attack = aiCharacterAttribute.bomb_attack;
                _Explosion.damageRange = 4;
                _Explosion.bomb_from = -1;
            }

            // Crazy battle mode, when present, is told of the kill as well.
            if (CrazyBattle.m_CrazyBattle != null)
                CrazyBattle.m_CrazyBattle.OnKilledCrazyBattleMonster(this.gameObject, string.Empty);

            exploded = true;
        }
    }



}
