/*
 * Aerial boss controller that cycles through a fixed sequence. It idles while a spread of missile
 * heads launches, fires a missile volley, summons the small drones, fires while they are out,
 * withdraws them, and idles until the cycle restarts. ConstructBehaviorPool builds each behavior
 * with one Done trigger. OnBehaviorOver picks the next behavior from shared boolean flags. The
 * ShowUAV and CloseUAV coroutines reveal or hide the drones with staggered delays and raise
 * m_TransformState or m_Destroy, which the idle states poll before moving on. m_MissileHeadBoom is
 * not set anywhere in this class, and the first idle state loops until it is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIControllerAerobat : AIControllerSmart
{
    /// <summary>
    /// Each instance's Awake overwrites this, so with several instances it refers to the last one
    /// awakened.
    /// </summary>
    public static AIControllerAerobat m_AIControllerUAV; // AIControllerAerobat的单例
    public Explosion m_Explosion; // 接近目标时发生爆炸
    public GameObject m_MuzzleEffectPrefab; // 开火特效
    /// <summary>
    /// Index 0 is the open-fire sound, 1 the missile sound and 2 the death sound, as
    /// ConstructBehaviorPool uses them. At least three entries are needed.
    /// </summary>
    public AudioClip[] m_AudioClips = new AudioClip[3]; // AudioClip集合（开火时）
    public GameObject m_DeadEffectPrefab; // 死亡爆炸特效
    public BallisticMissile m_MissilePrefab; // 导弹Prefab
    public BallisticMissile m_MissileHeadPrefab; // 导弹Prefab
    public DeadRagdoll m_DeadRagdollPrefab; // 死亡布偶体
    /// <summary>
    /// This is paired by index with m_MissileHeadTarget, so that array must be at least as long.
    /// </summary>
    public Transform[] m_MissileHeadPoint; // 导弹发射点
    public Transform[] m_MissileHeadTarget; // 导弹目标点
    public Transform[] m_LaserTarget; // 激光目标点
    /// <summary>
    /// This is paired by index with m_AerobatSmallEffect. The coroutines loop over the effect
    /// array's length and use the same i to index this array.
    /// </summary>
    public GameObject[] m_AerobatSmall; // 无人机小战机
    public GameObject[] m_AerobatSmallEffect; // 无人机小战机特效
    public Transform m_Transform;

    [HideInInspector]
    public bool m_IsAmmoEmpty = false; // 当子弹打完时为true
    [HideInInspector]
    public bool m_MissileHeadIsFire = false;
    [HideInInspector]
    public bool m_MissileHeadBoom = false; // 破坏炮
    [HideInInspector]
    public bool m_OpenFireState = false; // 召唤无人机
    [HideInInspector]
    public bool m_Destroy = false; // 销毁无人机
    [HideInInspector]
    public bool m_CloseState = false; // 无人机撤退
    [HideInInspector]
    public bool m_TransformState = false; // 召唤无人机完毕

    public AIBehaviorSmart OPENFIRE; // 召唤无人机
    public AIBehaviorSmart AI_FireMissile; // 发射导弹攻击
    public AIBehaviorSmart AI_Dead; // 死亡
    public AIBehaviorSmart AI_IDEL;
    public AIBehaviorSmart AI_IDEL02;	// 召唤无人机后的闲置状态
    public AIBehaviorSmart AI_IDEL03;   // 无人机撤退后的闲置状态
    public float m_CoolDownTime; // 冷却时间

    [HideInInspector]
    public string m_AlertSpriteName = "Rocket_soldier"; // 警告UISprite的图片名字
    [HideInInspector]
    public bool m_MissileHasCoolDown = true; // 是否处于冷却状态

    public override void Awake()
    {
        base.Awake();
        m_AIControllerUAV = this;   
    }
    protected override void ConstructBehaviorPool()
    {
        EPosStatus = AIControllerSmart.PosStatus.IN_AIR;
        this.behaviorList = new List<AIBehaviorSmart>();
        AIBehaviorTriggerSmart trigger = null;
        AI_IDEL = new BehaviorIdleSmart(this.animator, this, this.aiCharacterAttribute, this.gameObject);
        // The later two idle states take 3 as the first argument, where AI_IDEL takes 1. AI_IDEL02
        // and AI_IDEL03 share identical settings but are separate objects, so OnBehaviorOver can
        // tell which phase has just ended.
        AI_IDEL.InitCustomizedParam(1, false, m_CoolDownTime, 0);
        this.behaviorList.Add(AI_IDEL);

        AI_IDEL02 = new BehaviorIdleSmart(this.animator, this, this.aiCharacterAttribute, this.gameObject);
        AI_IDEL02.InitCustomizedParam(3, false, m_CoolDownTime, 0);
        this.behaviorList.Add(AI_IDEL02);
        AI_IDEL03 = new BehaviorIdleSmart(this.animator, this, this.aiCharacterAttribute, this.gameObject);
        AI_IDEL03.InitCustomizedParam(3, false, m_CoolDownTime, 0);
        this.behaviorList.Add(AI_IDEL03);

        OPENFIRE = new BehaviorOpenFireSmart(this.animator, this, this.aiCharacterAttribute, this.gameObject);
        OPENFIRE.InitCustomizedParam(m_MuzzleEffectPrefab, m_AudioClips[0], 0.1f, false, m_CoolDownTime, 0.5f);
        this.behaviorList.Add(OPENFIRE);
        AI_FireMissile = new BehaviorBossWarUavFireMissileSmart(this.animator, this, this.aiCharacterAttribute, this.gameObject);
        AI_FireMissile.InitCustomizedParam(m_MissilePrefab, 55f, m_AudioClips[1], m_AlertSpriteName, false, 0, 0, false);
        this.behaviorList.Add(AI_FireMissile);
        AI_Dead = new BehaviorDieSmart(this.animator, this, this.aiCharacterAttribute, this.gameObject);
        AI_Dead.InitCustomizedParam(this.m_DeadEffectPrefab, this.m_DeadEffectPoint,m_AudioClips[2], false, 0.7f, 0);
        this.behaviorList.Add(AI_Dead);

        // Each trigger here is built with false as its first argument and never gets weighted
        // entries. The next behavior therefore comes from the targetBehavior that OnBehaviorOver
        // sets.
        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        this.AI_IDEL.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        this.AI_IDEL02.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        this.AI_IDEL03.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        this.OPENFIRE.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        this.AI_FireMissile.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        this.AI_Dead.InsertNextBehaviorTrigger(trigger);

    }
    protected override void AssignStartEndBehavior()
    {
        this.startBehavior = AI_IDEL;
        this.endBehavior = AI_Dead;
    }
    /// <summary>
    /// Each frame, while any enemy is known, a CallCompanion event about enemies[0] is broadcast to
    /// units within 10 of this position. The check skips this when AISystem has no instance.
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


    /// <summary>
    /// The phase order is AI_IDEL, then AI_FireMissile once the boom flag is set, then AI_IDEL02
    /// until the drones are shown, then OPENFIRE, then AI_IDEL03 until the drones are hidden, then
    /// back to AI_IDEL. A branch that assigns nothing leaves the trigger's previous targetBehavior
    /// in place, for example AI_FireMissile ending while m_OpenFireState is still true.
    /// </summary>
    public override void OnBehaviorOver(AIBehaviorSmart behavior, AIBehaviorTriggerSmart trigger, out AIBehaviorSmart nextBehavior)
    {
        if (behavior == AI_IDEL)
        {
            // Missile heads spawn only once per cycle. The flag blocks repeats while AI_IDEL loops
            // and is cleared when the cycle advances to AI_FireMissile.
            if (!m_MissileHeadIsFire)
            {
                for (int i = 0; i < m_MissileHeadPoint.Length; i++)
                {
                    BallisticMissile temp = (BallisticMissile)Instantiate(m_MissileHeadPrefab, m_MissileHeadPoint[i].position, Quaternion.identity);
                    temp.m_IsMissileHead = true;
                    // The aim is the point-to-target vector plus a random offset of up to 2 units,
                    // normalised.
                    Vector3 shotDir = (m_MissileHeadTarget[i].transform.position - m_MissileHeadPoint[i].position + Random.insideUnitSphere * 2).normalized;
                    temp.gameObject.transform.position = m_MissileHeadPoint[i].position;
                    Vector3 direction = m_MissileHeadTarget[i].transform.position - temp.transform.position;
                    float mRocketRotatePitch = Vector3.Angle(direction, temp.transform.forward);
                    if (mRocketRotatePitch > 5f)
                    {
                        temp.transform.Rotate(Vector3.up, mRocketRotatePitch);
                    }

                    temp.gameObject.transform.rotation = Quaternion.LookRotation(shotDir);

                    // Each head homes on its own paired target with attack 1, speed 13 and a
                    // damage range of 0.
                    temp.m_TargetEnemy = m_MissileHeadTarget[i].transform;
                    temp.Caller = "Ground";
                    temp.RotateSelfAroundX(1f);

                    if (temp != null)
                    {
                        temp.rocketAttack = 1;
                        temp.rocketSpeed = 13;
                        temp.damageRange = 0;

                    }
                }

                m_MissileHeadIsFire = true;
            }
            if (m_MissileHeadBoom)
            {
                m_MissileHeadBoom = false;
                m_MissileHeadIsFire = false;
                trigger.targetBehavior = AI_FireMissile;
            }
            else
            {
                trigger.targetBehavior = AI_IDEL;
            }

        }
        else if (behavior == AI_FireMissile)
        {
            if (!m_OpenFireState)
            {
                StartCoroutine(ShowUAV());
                m_OpenFireState = true;
                trigger.targetBehavior = AI_IDEL02;
            }

        }
        else if (behavior == AI_IDEL02)
        {
            if (m_TransformState)   // 无人机全部出现后补满弹药
            {
                // The count is set to a fixed 14 here, not taken from clipSize.
                aiCharacterAttribute.curAmmoNum = 14;
                trigger.targetBehavior = OPENFIRE;
            }
            else
            {
                trigger.targetBehavior = AI_IDEL02;
            }
        }
        else if (behavior == OPENFIRE)
        {
            // Clearing the open and transform flags here lets the next cycle's ShowUAV and
            // AI_IDEL02 start fresh. m_CloseState stops a second CloseUAV until AI_IDEL03 resets
            // it.
            if (!m_CloseState)
            {
                StartCoroutine(CloseUAV());

                m_CloseState = true;
                m_OpenFireState = false;
                m_TransformState = false;

                trigger.targetBehavior = AI_IDEL03;

            }
        }
        else if (behavior == AI_IDEL03)
        {
            // m_Destroy turns true only after CloseEffect runs for index 5, so AI_IDEL03 repeats
            // until the drones have been hidden.
            if (m_Destroy)
            {
                m_CloseState = false;
                m_Destroy = false;
                trigger.targetBehavior = AI_IDEL;
               
            }
            else
            {
                trigger.targetBehavior = AI_IDEL03;
            }
        }

        // When probability is on, the randomly picked entry's targetBehavior is used instead of
        // the one set above.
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
        
    }
    /// <summary>
    /// A collision disables the box collider and gravity, makes the body kinematic and reports a
    /// ground hit to AISystem.
    /// </summary>
    void OnCollisionEnter(Collision collisionInfo)
    {
        gameObject.GetComponent<BoxCollider>().enabled = false;
        gameObject.GetComponent<Rigidbody>().useGravity =false;
        rigidbody.isKinematic = true;
        AISystem.Instance.OnEvent(new AIEvent(AIEventID.UnitBeHitToTheGround, gameObject));

    }
    /// <summary>
    /// The loop shows effect i every 0.2 s and starts a per-drone coroutine, so drone i appears 0.2
    /// s after its effect. With six entries, drone 5 appears about 1.4 s after the call.
    /// </summary>
    private IEnumerator ShowUAV()
    {
        for (int i = 0; i < this.m_AerobatSmallEffect.Length; i++)
        {
            yield return new WaitForSeconds(0.2f);
            UIHelper.SetVisible(m_AerobatSmallEffect[i],true);
            StartCoroutine(ShowAerobatSmall(i));
        }
    }
    private IEnumerator ShowAerobatSmall(int i)
    {
        yield return new WaitForSeconds(0.2f);
        UIHelper.SetVisible(m_AerobatSmall[i], true);
        UIHelper.SetVisible(m_AerobatSmallEffect[i], false);
        // This needs at least six entries, because only the coroutine for index 5 raises
        // m_TransformState.
        if (i == 5)
        {
            m_TransformState = true;            
        }        
    }
    /// <summary>
    /// This mirrors ShowUAV. Every 0.2 s it hides drone i and shows its effect, and the child
    /// coroutine removes that effect 0.2 s later.
    /// </summary>
    private IEnumerator CloseUAV()
    {
        for (int i = 0; i < this.m_AerobatSmallEffect.Length; i++)
        {
            yield return new WaitForSeconds(0.2f);
            UIHelper.SetVisible(m_AerobatSmallEffect[i], true);
            UIHelper.SetVisible(m_AerobatSmall[i], false);
            StartCoroutine(CloseEffect(i));
        }
    }
    private IEnumerator CloseEffect(int i)
    {        
        yield return new WaitForSeconds(0.2f);
        UIHelper.SetVisible(m_AerobatSmallEffect[i], false);
        // As in ShowAerobatSmall, index 5 finishing is what releases AI_IDEL03, here through
        // m_Destroy.
        if (i == 5)
        {
            m_Destroy = true;
        }
     }
}
