/*
 * Controller for a small aerial drone that either hovers idle or, when m_DestroySelf is set, flies
 * at a target and blows itself up. ConstructBehaviorPool creates idle, soar and die behaviors.
 * OnBehaviorOver loops idle until m_DestroySelf is true, then switches to soaring. Once within 3.5
 * units of the soar target, it starts a delayed explosion and moves to dying. DoExplode reports
 * the kill and spawns an Explosion carrying bomb_attack from the attribute component. It then
 * destroys the object, and m_Exploded keeps the effect from running twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIControllerAerobatSmall : AIControllerSmart
{
    /// <summary>
    /// This is assigned before base.Awake and overwritten by every new instance.
    /// </summary>
    public static AIControllerAerobatSmall m_AIControllerAerobatSmall; // AIControllerAerobatSmall的单例
    public Explosion m_Explosion; // 接近目标时发生爆炸
    public GameObject m_MuzzleEffectPrefab; // 开火特效
    public AudioClip[] m_AudioClips = new AudioClip[3]; // AudioClip集合（开火时）
    public GameObject m_DeadEffectPrefab; // 死亡爆炸特效

    public float m_ExplosionDelay;  // 延迟爆炸            
    public bool m_DestroySelf;

    public AIBehaviorSmart AI_Dead; // 死亡
    public AIBehaviorSmart AI_DestroySelf; // 自爆
    public AIBehaviorSmart AI_IDEL;
    [HideInInspector]
    public bool m_Exploded = false; // 判断爆炸释放出的特效以及声音是否已经执行

    public override void Awake()
    {
        m_AIControllerAerobatSmall = this;
        base.Awake();
    }

    public void OnEnable()
    {
    }
    protected override void ConstructBehaviorPool()
    {
        EPosStatus = AIControllerSmart.PosStatus.IN_AIR;
        this.behaviorList = new List<AIBehaviorSmart>();
        AIBehaviorTriggerSmart trigger = null;
        AI_IDEL = new BehaviorIdleSmart(this.animator, this, this.aiCharacterAttribute, this.gameObject);
        AI_IDEL.InitCustomizedParam(1.5f, false, 0, 0);
        this.behaviorList.Add(AI_IDEL);

        AI_DestroySelf = new BehaviorSoarSmart(this.animator, this, this.aiCharacterAttribute, this.gameObject);
        // This is built with a null transform. OnBehaviorOver judges arrival by
        // AI_DestroySelf.targetEnemy instead.
        AI_DestroySelf.InitCustomizedParam((Transform)null, 2.2f, "UAV", false, 0, 0);
        this.behaviorList.Add(AI_DestroySelf);

        AI_Dead = new BehaviorDieSmart(this.animator, this, this.aiCharacterAttribute, this.gameObject);
        AI_Dead.InitCustomizedParam(this.m_DeadEffectPrefab, this.m_DeadEffectPoint, m_AudioClips[2], false, 0.7f, 0);
        this.behaviorList.Add(AI_Dead);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        this.AI_IDEL.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        this.AI_DestroySelf.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        this.AI_Dead.InsertNextBehaviorTrigger(trigger);

    }
    protected override void AssignStartEndBehavior()
    {
        this.startBehavior = AI_IDEL;
        this.endBehavior = AI_Dead;
    }
    void Update()
    {
        base.Update();
    }


    public override void OnBehaviorOver(AIBehaviorSmart behavior, AIBehaviorTriggerSmart trigger, out AIBehaviorSmart nextBehavior)
    {
        // m_DestroySelf is read each time a behavior ends, so setting it later takes effect at the
        // next idle end.
        if (!m_DestroySelf)
        {
            if (behavior == AI_IDEL)
            {
                trigger.targetBehavior = AI_IDEL;
            }
        }
        else
        {
            if (behavior == AI_IDEL)
            {
                trigger.targetBehavior = this.AI_DestroySelf;
            }
            // If the soar ends more than 3.5 units from a present target, targetBehavior keeps
            // whatever value the trigger already held.
            if (behavior == this.AI_DestroySelf)
            {
                if (AI_DestroySelf.targetEnemy != null)
                {
                    if (Vector3.Distance(this.transform.position, AI_DestroySelf.targetEnemy.transform.position) <= 3.5f)
                    {
                        StartCoroutine(doExplosion());                        
                        trigger.targetBehavior = this.AI_Dead;
                    }
                }
                else
                {
                    // With no target, the drone goes straight to AI_Dead without starting the
                    // explosion coroutine.
                    UnityEditorDebugLog.PrintLog("ERRO:::::::::::::::::: targetEnemy Posion = null!");
                    trigger.targetBehavior = this.AI_Dead;
                }
            }
        }
        
      
        nextBehavior = trigger.targetBehavior;
       
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
    }
    private IEnumerator doExplosion()
    {
        // The wait lasts m_ExplosionDelay seconds, and AI_Dead is already running during it.
        yield return new WaitForSeconds(this.m_ExplosionDelay);
        DoExplode();
    }
    public void DoExplode()
    {
        if (!m_Exploded && m_Explosion != null)
        {
            // The kill is reported only when an Explosion prefab is assigned and no explosion has
            // happened yet.
            GameManager.Instance.OnMonsterKilled(this.gameObject, this.lethalPart, this.entity_type, false, -5);

            Explosion effect = (Explosion)Instantiate(m_Explosion, this.transform.position, Quaternion.identity);
            if (effect != null)
            {
                // Damage fields are set only when bomb_attack is positive, and otherwise the
                // prefab keeps its own values. In PVP the bomb is attributed to the hero's
                // uniqueid, and otherwise to 1.
                if (aiCharacterAttribute.bomb_attack > 0)
                {
                    effect.bomb_source = -5;
                    effect.attack = aiCharacterAttribute.bomb_attack;
                    effect.damageRange = 4f;
                    effect.bomb_from = GameMode.IsPVP ? RTGame.hero_role_info.uniqueid : 1;//老板
                }
            }
            m_Exploded = true;
        }
        // This runs even when no prefab is assigned or the drone has already exploded, so calling
        // DoExplode always removes the object.
        Destroy(this.gameObject);
    }
}
