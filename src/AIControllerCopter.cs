/*
 * Controller for a helicopter enemy that starts in the air, flies to its first move target, then
 * alternates between gun fire and missile strikes. ConstructBehaviorPool builds the idle, fire,
 * reload, soar, missile and death behaviors. IDLE and SOAR_1 use weighted triggers that
 * OnBehaviorOver fills with a 90/10 split between OPENFIRE and FIREMISSILE. The other triggers
 * route back to IDLE, or to RELOAD when m_IsAmmoEmpty is set. OnEnable keeps the collider and
 * gravity off. OnCollisionEnter records a hit, freezes the body and reports it to AISystem as a
 * ground hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIControllerCopter : AIControllerSmart
{
    public BallisticMissile missilePrefab;
    public GameObject muzzleEffectPrefab;	// 开火特效
    public GameObject LaserEffectPrefab;	// 激光特效
    public GameObject DeadEffectPrefab;		// 死亡爆炸特效
    public DeadRagdoll deadRagdollPrefab;
    public AudioClip attackAudioClip;		// 攻击声音
    public AudioClip missileAttackAudioClip;		// 光子炮攻击声音
    /// <summary>
    /// Element 0 also serves as DEAD's death sound, so the array must not be empty.
    /// </summary>
    public AudioClip[] dieAudioClips;		// 死亡后的声音
    public bool m_IsLockAllTarget = false;
    public float m_CoolDownTime = 0; // 冷却时间
    public float m_BehaviorDelayTime = 0;

    public AudioClip[] m_ProvokeClips; // AudioClip集合（攻击之前）
    [HideInInspector]
    public float m_ComingAcc; // 接近速度

    public float m_MissileCoolTime;
    public float m_LaserCoolTime;
    public string alertSpriteName; // 警告UISprite的图片名字
    [HideInInspector]
    public bool m_IsOnDamage = false; // 是否受到攻击
    [HideInInspector]
    public bool m_MissileHasCoolDown = true; // 是否处于冷却状态
    [HideInInspector]
    public bool m_LaserHasCoolDown = true;

    public AIBehaviorSmart LIFTOFF;     // 显示升空动作
    public AIBehaviorSmart IDLE;// 闲置状态
    public AIBehaviorSmart IDLE_FIRE;
    public AIBehaviorSmart MOVE;// 移动
    public AIBehaviorSmart DROPDOWN;     // 下降直到消失
    public AIBehaviorSmart OPENFIRE;// 开火
    [HideInInspector]
    public bool m_IsAmmoEmpty = false;  // 当子弹打完时为true
    public AIBehaviorSmart RELOAD;// 补充弹药
    public AIBehaviorSmart PROVOKE;
    public AIBehaviorSmart SOAR_1;
    public AIBehaviorSmart SOAR_2;
    public AIBehaviorSmart SOAR_3;

    public AIBehaviorSmart SQUATPANT; // 地面蹲喘
    public AIBehaviorSmart FLYSQUATPANT; // 空中蹲喘

    public AIBehaviorSmart FIREMISSILE; // 发射导弹攻击
    public AIBehaviorSmart FIRELASER; // 发射激光攻击
    public AIBehaviorSmart DIERAGDOLL; // 死亡后转变成布偶体
    public AIBehaviorSmart DEAD; // 死亡
    public float m_LiftOffSpeed = 7; // 起飞过程中的速度
    public float m_DropDownSpeed = 5; // 降落过程中的速度
    public float m_FlySpeed = 0.2f; // 飞行时到达终点的时间
    public float m_RocketSpeed = 60; // 导弹速度
    public float m_ProvokeTime = 2.7f; // 挑衅状态的时间
    public float m_LaserStayTime = 5; // 激光停留时间
    [HideInInspector]
    public float m_ComingTime = 10f; // 接近以防撞击过于突兀的时间
    [HideInInspector]
    public bool m_Rigidbody = false; // 是否已撞击地面
    [HideInInspector]
    public AudioSource m_AudioSource;

    public override void Awake()
    {
        base.Awake();
    }
    /// <summary>
    /// Each enable clears the ground-hit flag, turns off the collider and gravity, and starts the
    /// attached AudioSource if one exists.
    /// </summary>
    public void OnEnable()
    {
        m_Rigidbody = false;
        gameObject.GetComponent<BoxCollider>().enabled = false;
        gameObject.GetComponent<Rigidbody>().useGravity = false;
        m_AudioSource = gameObject.GetComponent<AudioSource>();
        if (m_AudioSource != null)
        {
            m_AudioSource.Play();
        }
    }
    protected override void ConstructBehaviorPool()
    {
        this.behaviorList = new List<AIBehaviorSmart>();
        AIBehaviorTriggerSmart trigger = null;
        IDLE = new BehaviorIdleSmart(this.animator, this, this.aiCharacterAttribute, this.gameObject);
        IDLE.InitCustomizedParam(2, false, m_CoolDownTime, 0);
        this.behaviorList.Add(IDLE);
        OPENFIRE = new BehaviorOpenFireSmart(this.animator, this, this.aiCharacterAttribute, this.gameObject);
        OPENFIRE.InitCustomizedParam(this.muzzleEffectPrefab, attackAudioClip, 5, false, m_CoolDownTime, 0.5f);
        this.behaviorList.Add(OPENFIRE);
        RELOAD = new BehaviorReloadSmart(this.animator, this, this.aiCharacterAttribute, this.gameObject);
        RELOAD.InitCustomizedParam(2, false, m_CoolDownTime, 0);
        this.behaviorList.Add(RELOAD);

        SOAR_1 = new BehaviorSoarSmart(this.animator, this, this.aiCharacterAttribute, this.gameObject);
        // m_FlyMovingTargets needs an element 0. SOAR_1 flies there first, and OnBehaviorOver
        // checks arrival against the same point.
        SOAR_1.InitCustomizedParam(m_FlyMovingTargets[0], 0.2f, "", false, this.m_CoolDownTime, 0);
        this.behaviorList.Add(SOAR_1);
        
        FIREMISSILE = new BehaviorFireMissileSmart(this.animator, this, this.aiCharacterAttribute, this.gameObject);
        // m_MissileHasCoolDown is a bool, so its value is copied at construction and later changes
        // to the field do not reach FIREMISSILE.
        FIREMISSILE.InitCustomizedParam(this.missilePrefab, this.m_RocketSpeed, this.missileAttackAudioClip, this.alertSpriteName, this.m_MissileHasCoolDown, m_MissileCoolTime, 5, m_IsLockAllTarget);
        this.behaviorList.Add(FIREMISSILE);

        DIERAGDOLL = new BehaviorDieRagdollSmart(this.animator, this, this.aiCharacterAttribute, this.gameObject);
        DIERAGDOLL.InitCustomizedParam(this.deadRagdollPrefab, this.dieAudioClips, 5, false, 0, 0);
        this.behaviorList.Add(DIERAGDOLL);
        DEAD = new BehaviorDieSmart(this.animator, this, this.aiCharacterAttribute, this.gameObject);
        DEAD.InitCustomizedParam(this.DeadEffectPrefab, this.m_DeadEffectPoint, this.dieAudioClips[0], true, 1.5f, 4);
        this.behaviorList.Add(DEAD);

        // IDLE and SOAR_1 get true as the first argument, and these are the triggers
        // OnBehaviorOver gives weighted entries.
        trigger = new AIBehaviorTriggerSmart(true, BehaviorTriggerType.Done);
        this.IDLE.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        this.OPENFIRE.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        this.RELOAD.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(true, BehaviorTriggerType.Done);
        this.SOAR_1.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        this.FIREMISSILE.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        DIERAGDOLL.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        this.DEAD.InsertNextBehaviorTrigger(trigger);
        EPosStatus = AIControllerSmart.PosStatus.IN_AIR;  // 初始位置在空中
    }
    protected override void AssignStartEndBehavior()
    {
        // 和普通的怪物不同，无人机须直接飞到空中
        this.startBehavior = SOAR_1;
        this.endBehavior = DEAD;
    }
    /// <summary>
    /// While any enemy is known, a CallCompanion event about enemies[0] is sent each frame to units
    /// within 10 of this position.
    /// </summary>
    void Update()
    {
        base.Update();
        if (enemies.Count > 0)
        {
            if (AISystem.Instance != null)//非教程时
            {
                AISystem.Instance.OnRangeEvent(new AIEvent(AIEventID.CallCompanion, enemies[0]), this.transform.position, 10, null);
            }
        }
    }


    public override void OnBehaviorOver(AIBehaviorSmart behavior, AIBehaviorTriggerSmart trigger, out AIBehaviorSmart nextBehavior)
    {
        if (behavior == IDLE)
        {
            // Weights 90 and 10 give OPENFIRE about nine in ten picks. AddProbleBehavior is called
            // on every pass through this branch.
            trigger.AddProbleBehavior(90, OPENFIRE);
            trigger.AddProbleBehavior(10, FIREMISSILE);
        }
        else if (behavior == SOAR_1)
        {
            // Arrival means being within 0.5 units of the first move target. If the copter has not
            // arrived, no entries are added on this pass.
            if ((this.transform.position - m_FlyMovingTargets[0].position).magnitude <= 0.5)
            {
                trigger.AddProbleBehavior(90, OPENFIRE);
                trigger.AddProbleBehavior(10, FIREMISSILE);
            }
        }
        else if (behavior == OPENFIRE)
        {
            // m_IsAmmoEmpty is not set in this class. It is only read here to choose RELOAD over
            // IDLE.
            if (m_IsAmmoEmpty)
                trigger.targetBehavior = RELOAD;
            else
            {
                trigger.targetBehavior = IDLE;
            }
        }
        else if (behavior == FIREMISSILE)
        {
            trigger.targetBehavior = IDLE;
        }
        else if (behavior == RELOAD)
        {
            trigger.targetBehavior = IDLE;
        }

        // When probability is on, PickUpElementByProbabilitySmart returns an index into
        // probableBehaviors, and that entry's behavior runs next.
        if (!trigger.useProbability)
            nextBehavior = trigger.targetBehavior;
        else
        {
            int i = AITools.PickUpElementByProbabilitySmart(ref trigger.probableBehaviors);
            nextBehavior = trigger.probableBehaviors[i].targetBehavior;
        }
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        // This stops the AudioSource that OnEnable started, if the component was found.
        if (m_AudioSource != null)
        {
            m_AudioSource.Stop();
        }
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        // m_Rigidbody records the ground hit. The collider and gravity are turned off and the body
        // is made kinematic, so physics no longer moves it.
        m_Rigidbody = true;
        gameObject.GetComponent<BoxCollider>().enabled = false;
        gameObject.GetComponent<Rigidbody>().useGravity = false;
        rigidbody.isKinematic = true;
        AISystem.Instance.OnEvent(new AIEvent(AIEventID.UnitBeHitToTheGround, gameObject));  // 碰撞地面后Crash

    }
}
