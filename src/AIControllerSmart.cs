/*
 * Base for AI units whose behaviors are AIBehaviorSmart objects that the controller itself
 * advances each frame, with subclasses supplying the behavior pool, the start and end behaviors
 * and the choice of next behavior. Start registers with AISystem and enables the start behavior;
 * Update then runs that behavior, broadcasts UnitMove to every registered AI, retries a switch
 * blocked by cooldown and ticks cooldown timers. OnTrigger switches behaviors the same way as
 * AIController, while a freeze pauses the current behavior rather than disabling it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public abstract class AIControllerSmart : AIBase
{
    public enum PosStatus
    {
        ON_GROUND = 0,
        IN_AIR,
        Escape,
        ON_THE_GROUND_IDLE,
    }


    /// <summary>
    /// Read and written only through EShootDirection.
    /// </summary>
    private EnemyPathPoint.ShootType eShootDirection;

    //动物搜索：记录他是否在地面上
    private PosStatus ePosStatus;

    public string specialTag;

    /// <summary>
    /// Hidden in the Inspector; Start reads it right after AssignStartEndBehavior runs.
    /// </summary>
    [HideInInspector]
    public AIBehaviorSmart startBehavior;
    [HideInInspector]
    public AIBehaviorSmart endBehavior;
    protected AIBehaviorSmart currentBehavior;

    /// <summary>
    /// SetTheMoveTarget replaces this array with a single target.
    /// </summary>
    public Transform[] moveTargets;

    public List<Transform> m_LiftOffTargets;
    public List<Transform> m_DropDownTargets;
    public List<Transform> m_CollidedTargets;
    public Transform[] m_FlyMovingTargets;

    /// <summary>
    /// Cached in Awake; FreezeStart and FreezeEnd look up their own local agent and animator
    /// instead.
    /// </summary>
    protected Animator animator;
    protected AICharacterAttributeSmart aiCharacterAttribute;
    [HideInInspector]
    public bool lookEnemyDirect = true;
    protected NavMeshAgent agent;
    protected List<AIBehaviorSmart> behaviorList;

    public Transform m_DeadEffectPoint;

    protected List<AIBehaviorSmart> currentBehaviorsInCD = new List<AIBehaviorSmart>();

    /// <summary>
    /// 一定不要在awake中提取或设置其他对象的属性
    /// 初始化构建交给start
    /// </summary>
    public virtual void Awake()
    {
        enemies = new List<GameObject>();

        animator = GetComponent<Animator>();
        aiCharacterAttribute = GetComponent<AICharacterAttributeSmart>();
        agent = GetComponent<NavMeshAgent>();

        if (laserObject != null)
        {
            laserObject.SetActive(false);
        }
    }

    public override void Start()
    {
        base.Start();

        if (AISystem.Instance != null)
            AISystem.Instance.RegisterAIControllerSmart(this);

        // The pool is built before start and end behaviors are assigned, and both run before
        // startBehavior is read; if it is still null, currentBehavior keeps any value a subclass
        // gave it, else stays null.
        ConstructBehaviorPool();
        AssignStartEndBehavior();

        if (startBehavior != null)
            currentBehavior = startBehavior;

        if (currentBehavior != null)
            currentBehavior.Enabled = true;


        if (UICrazyBattleSkillBar.C_UICrazyBattleSkillBar != null)
        {
            if (UICrazyBattleSkillBar.C_UICrazyBattleSkillBar.m_IsSniperWeaponSkill == true)
            {
                // Unlike AIController, a late spawn under the sniper skill freezes only itself.
                FreezeStart(true);
            }
        }
    }

    public EnemyPathPoint.ShootType EShootDirection
    {
        get { return eShootDirection; }
        set { eShootDirection = value; }
    }

    public PosStatus EPosStatus
    {
        get { return ePosStatus; }
        set { ePosStatus = value; }
    }
	
    public virtual void OnDestroy()
    {
        if (behaviorList != null)
            behaviorList.Clear();

        if (AISystem.Instance != null)
            AISystem.Instance.RemoveAIControllerSmart(this);
    }

    

    protected abstract void ConstructBehaviorPool();
    protected abstract void AssignStartEndBehavior();
    /// <summary>
    /// Subclasses pick the behavior that follows a finished one, given the trigger that ended it,
    /// through the out parameter.
    /// </summary>
    public abstract void OnBehaviorOver(AIBehaviorSmart behavior, AIBehaviorTriggerSmart trigger, out AIBehaviorSmart nextBehavior);

    public void FreezeStart(bool freze_animation)
    {
        if (currentBehavior != null)
            currentBehavior.Paused = true;

        NavMeshAgent agent = GetComponent<NavMeshAgent>();
        if (agent != null)
        {
            navSpeedBeforeFreeze = agent.speed;
            if (agent.enabled)
                agent.Stop();
            agent.speed = 0.0f;
        }

        if (freze_animation)
        {
            Animator animator = GetComponent<Animator>();
            if (animator != null)
            {
                animatorSpeedBeforeFreeze = animator.speed;
                animator.speed = 0.0f;
            }
        }

    }

    public void FreezeEnd(bool recoverAnimatorSpeed, bool recoverNavSpeed)
    {
        if (currentBehavior != null)
            currentBehavior.Paused = false;

        if (recoverNavSpeed)
        {
            NavMeshAgent agent = GetComponent<NavMeshAgent>();
            if (agent != null)
            {
                agent.speed = navSpeedBeforeFreeze;
                if (agent.enabled)
                    agent.Resume();
            }
        }

        if (recoverAnimatorSpeed)
        {
            Animator animator = GetComponent<Animator>();
            if (animator != null)
            {
                animator.speed = animatorSpeedBeforeFreeze;
            }
        }
    }

    public void OnTrigger(BehaviorTriggerType triggerType)
    {

        if (currentBehavior != null)
        {
            AIBehaviorSmart destBehavior = null;
            // Same transition and cooldown rules as AIController.OnTrigger, but no UnitMove event
            // is sent here because Update sends one every frame.
            if (currentBehavior.GetTriggerBehavior(triggerType, out destBehavior))
            {
                if (currentBehavior.bHasCoolDown == true && currentBehaviorsInCD.IndexOf(currentBehavior) == -1)
                {
                    currentBehaviorsInCD.Add(currentBehavior);
                    currentBehavior.isInCoolDownState = true;
                }

                if (destBehavior.isInCoolDownState == true)
				{
                    tryAgainDueToCD = true;
                    lastTriggerType = triggerType;
				}
                else
                {
                    currentBehavior.Enabled = false;
                    currentBehavior = destBehavior;
                    destBehavior.Enabled = true;
                }

            }
        }
    }

    IEnumerator TrySwitchAgain(BehaviorTriggerType triggerType)
    {
        yield return new WaitForSeconds(1.0f);

        OnTrigger(triggerType);
    }

    public virtual void Update()
    {
        // Registration is repeated every frame; the Contains check keeps one list entry, but the
        // UAV controller's AddEnemy is called each frame too.
        if(AISystem.Instance!=null)
            AISystem.Instance.RegisterAIControllerSmart(this);
        // Behaviors are advanced here rather than by Unity, so a trigger raised inside them
        // switches behaviors before the retry and cooldown steps below; a current behavior must
        // exist.
        currentBehavior.Update();
        // send message
        if (AISystem.Instance != null)
            AISystem.Instance.OnEvent(new AIEvent(AIEventID.UnitMove, this.gameObject));

        // Cleared before retrying so a target still cooling sets the flag again for the next
        // frame.
        if (tryAgainDueToCD == true)
        {
            tryAgainDueToCD = false;

            OnTrigger(lastTriggerType);
        }

        // Backward iteration keeps RemoveAt from skipping entries; the limit here is
        // fCoolDownTime, so 3 s at 60 fps releases an entry after about 180 frames.
        for (int i = currentBehaviorsInCD.Count - 1; i >= 0; --i)
        {
            if (currentBehaviorsInCD[i].bHasCoolDown && currentBehaviorsInCD[i].isInCoolDownState == true)
            {
                currentBehaviorsInCD[i].passedCDTime += Time.deltaTime;
                if (currentBehaviorsInCD[i].passedCDTime >= currentBehaviorsInCD[i].fCoolDownTime)
                {
                    currentBehaviorsInCD[i].isInCoolDownState = false;
                    currentBehaviorsInCD[i].passedCDTime = 0.0f;

                    currentBehaviorsInCD.RemoveAt(i);
                }
            }
        }
    }

    public virtual void OnEvent(AIEvent e)
    {
        if (currentBehavior != null && currentBehavior.Enabled)
        {
            currentBehavior.OnEvent(e);
        }
    }

    public virtual void OnKilled(GameObject killer, bool killer_is_player, int kill_way)
    {
        GameManager.Instance.OnMonsterKilled(gameObject, lethalPart, entity_type, killer_is_player, kill_way);

        //召唤者被杀，打断召唤物回血
        AIHealingReceiver healingReceiver = GetComponent<AIHealingReceiver>();
        if (healingReceiver != null)
        {
            healingReceiver.OnIntercepted();
        }
        
		// Unlike AIController, no DestroyBattle handler is notified; the CrazyBattle call is
		// tagged "Smart".
		if (GameMode.CurGameMode == eGameMode.CrazyBattle)
		{
			CrazyBattle.m_CrazyBattle.OnKilledCrazyBattleMonster(gameObject, "Smart");
		}
    }
    
    public void SwitchToEndBehavior()
    {
        // When both exist and already match, nothing happens.
        if (currentBehavior != null && endBehavior != null)
        {
            if (currentBehavior != endBehavior)
            {
                currentBehavior.Enabled = false;
                endBehavior.Enabled = true;
                currentBehavior = endBehavior;
            }
        }
        else if (currentBehavior != null && endBehavior == null && AISystem.Instance != null)
        {
            // A unit whose aiType is UAV with no end behavior raises no UnitDie event.
            if (aiType != AIType.UAV)
            {
                AISystem.Instance.OnEvent(new AIEvent(AIEventID.UnitDie, this.gameObject));
            }
        }

    }

    public void ForceToBehavior(AIBehaviorSmart behavior)
    {
        currentBehavior.Enabled = false;
        currentBehavior = behavior;
        currentBehavior.Enabled = true;
    }

    public virtual void OnDie()
    {
        // OnBombingDone is sent to the UI for every unit, with no component check as in
        // AIController.
        UIHelper.SendMsgToUI("UIMain", "OnBombingDone", null);
        SwitchToEndBehavior();
    }

    public void SetTheMoveTarget(Transform m_Transform)
    {
        // Earlier targets are dropped; after this call the array holds just this transform.
        moveTargets = new Transform[1] { m_Transform };
    }
}
