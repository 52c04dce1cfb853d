/*
 * Behaviours that are plain objects driven by an AIControllerSmart rather than Unity components.
 * The constructor binds each one to its Animator, controller, attribute component and game object.
 * Thin wrappers then supply the Instantiate, Destroy and GetComponent calls a MonoBehaviour would
 * have. Switching Enabled runs OnEnable, which picks a target enemy, or OnDisable. Update holds
 * the behaviour off until its start delay has passed, and LateUpdate reports whether per-frame
 * work may go ahead. When a trigger fires, GetTriggerBehavior finds the matching registered
 * trigger and lets the controller's OnBehaviorOver choose the next behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The overload of InitCustomizedParam that takes this type has an empty body here.
/// </summary>
public class BehaviorParam
{
    public List<string> animationKeys;
}

/// <summary>
/// 脚本基类
/// </summary>
public abstract class AIBehaviorSmart
{
    public enum BehaviorState
    {
        ON_UPDATE,
        ON_LATEUPDATE
    } 

    /// <summary>
    /// These references are set once in the constructor and stand in for the component properties a
    /// MonoBehaviour would have.
    /// </summary>
    protected AIControllerSmart aiController;
    protected Animator animator;
    protected AICharacterAttributeSmart aiCharacterAttribute;
    protected Transform transform;
    /// <summary>
    /// Reselected by SelectTargetEnemy every time OnEnable runs.
    /// </summary>
    public GameObject targetEnemy;
    protected GameObject gameObject;


    //表现行为的时长
    protected float behaviorStayTime;

    //进入行为前触发trigger名字		
    public string behaviorBeginTrigger;
    public int m_Integer;

    //行为行为结束后进入的行为触发器
    protected List<AIBehaviorTriggerSmart> nextBehaviorTriggerList;

    //可否使用冷却计时
    public bool bHasCoolDown;
    //冷却时间
    public float fCoolDownTime;
    public float passedCDTime;
	//是否在冷却状态
    public bool isInCoolDownState;

    /// <summary>
    /// 表现行为前的延迟；
    /// </summary>
    protected float fBehaviorDelayTime;

	/// <summary>
	/// 是否激活该行为
	/// </summary>
    protected bool bEnabled;

    /// <summary>
    /// 是否暂停该行为
    /// </summary>
    protected bool bPaused;

    // Behaviours are not components; these give the subclasses the Object/Component calls they use.
    protected static Object Instantiate(Object original)
    {
        return Object.Instantiate(original);
    }

    protected static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        return Object.Instantiate(original, position, rotation);
    }

    /// <summary>
    /// With the default t of 0 the object is destroyed at the end of the current frame rather than
    /// immediately.
    /// </summary>
    protected static void Destroy(Object obj, float t = 0.0f)
    {
        Object.Destroy(obj, t);
    }

    /// <summary>
    /// Looks up components on the game object given to the constructor, not on any object of this
    /// behaviour's own.
    /// </summary>
    protected T GetComponent<T>() where T : Component
    {
        return gameObject.GetComponent<T>();
    }

    /// <summary>
    /// The param argument is not used by this constructor. gameObject_ has to be non-null, since
    /// its Transform is fetched at once. The trigger list starts empty and is filled through
    /// InsertNextBehaviorTrigger.
    /// </summary>
    public AIBehaviorSmart(Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_, BehaviorParam param = null)
    {




        this.animator = animator_;
        this.aiController = aiController_;
        this.aiCharacterAttribute = aiCharacterAttribute_;
        this.gameObject = gameObject_;
        this.transform = gameObject.GetComponent<Transform>();

        this.nextBehaviorTriggerList = new List<AIBehaviorTriggerSmart>();

    }

    /// <summary>
    /// Every InitCustomizedParam overload has an empty body here, so calling one that the concrete
    /// behaviour does not override has no effect.
    /// </summary>
    public virtual void InitCustomizedParam(BehaviorParam param)
    {

    }
    public virtual void InitCustomizedParam(UnityEngine.NavMeshAgent agent_,
                                  Transform[] moveTargets_,
                                  int walkSpeed_,
                                  int runSpeed_,
                                  bool isCloseCombat_ = false,
                                  bool hasCoolDown_ = false,
                                  float coolDownTime_ = 0,
                                  float behaviorDelayTime_ = 0)
    {

    }

    /// <summary>
    /// The Customized param.
    /// </summary>
    public virtual void InitCustomizedParam(UnityEngine.NavMeshAgent agent_,
                                    Transform[] moveTargets_,
                                    GameObject muzzleEffect,
                                    AudioClip attackAudioClip_,
                                    bool hasCoolDown_ = false,
                                    float coolDownTime_ = 0,
                                    float behaviorDelayTime_ = 0)
    {

    }


    public virtual void InitCustomizedParam(DeadRagdoll deadRagdollPrefab_, AudioClip[] dieAudioClips_, float timeToDestroy_, bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0)
    {

    }

    public virtual void InitCustomizedParam(Transform transTarget_, float speed_ , string type_ = "" , bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0)
    {

    }

    public virtual void InitCustomizedParam(float actionTime_, bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0)
    {

    }

    public virtual void InitCustomizedParam(float provokeTime_, AudioClip[] audioClips_, bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0)
    {

    }

    public virtual void InitCustomizedParam(GameObject muzzleEffect_, AudioClip attackAudioClip_, float fireDelayTime_ = 0, bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0)
    {

    }

    public virtual void InitCustomizedParam(BallisticMissile missilePrefab_, float rocketSpeed_, AudioClip attackAduioClip_, string alertSpriteName_, bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0, bool isAllTarget_ = false)
    {

    }

    public virtual void InitCustomizedParam(GameObject laserPrefab_, GameObject laserEffectPrefab_, float laserStayTime_, AudioClip attackAudioClip_, bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0)
    {

    }

    public virtual void InitCustomizedParam(GameObject DeadEffect_, Transform DeadEffectPoint_, AudioClip DeadAudioClip_, bool isNeedDrop_, float ftimeToDestroy_, float behaviorDelayTime_ = 0)
    {

    }

    public virtual void InitCustomizedParam(AutoSeekingMissile grenadePrefab_, string alertSpriteName_, bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0, bool isLockAllTarge_ = false)
    {

    }

    public virtual void InitCustomizedParam(GameObject gameObject_, Transform callingPoint_, GameObject callingEffect_, bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0)
    {

    }

    public virtual void InitCustomizedParam(GameObject model_, Transform transform_, Transform effectPoint_, GameObject disappeareEffect_, GameObject tracerEffect_, float disappeareTime_, bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0)
    {

    }

    public virtual void InitCustomizedParam(BallisticMissile BoomPrefab_, GameObject holdEffect_, GameObject boomEffect_, Transform boomEffectPosition_, bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0)
    {

    }

    /// <summary>
    /// Duplicates are not checked, and only the first trigger of a given type is ever used.
    /// </summary>
    public void InsertNextBehaviorTrigger(AIBehaviorTriggerSmart trigger)
    {
        this.nextBehaviorTriggerList.Add(trigger);
    }

    /// <summary>
    /// Setting true always calls OnEnable, even when the behaviour is already enabled. That picks a
    /// new target and restarts the stay timer.
    /// </summary>
    public bool Enabled
    {
        get { return bEnabled; }
        set
        {

            bEnabled = value;
            if (bEnabled == true)
                OnEnable();
            else
                OnDisable();


        }
    }

    public bool Paused
    {
        get { return bPaused; }
        set { bPaused = value; }
    }

    /// <summary>
    /// Drops all registered next-behaviour triggers, after which GetTriggerBehavior always returns
    /// false.
    /// </summary>
    public virtual void OnDestory()
    {
        nextBehaviorTriggerList.Clear();
    }

    public void BubbleSort(ProbabilityNode[] nodes)
    {
        for (int i = 0; i < nodes.Length - 1; i++)
        {
            for (int j = 0; j < nodes.Length - i - 1; j++)
            {
                if (nodes[j].probability > nodes[j + 1].probability)
                {
                    ProbabilityNode swap = nodes[j];
                    nodes[j] = nodes[j + 1];
                    nodes[j + 1] = swap;
                }
            }
        }

    }

    /// <summary>
    /// Returns true as soon as a trigger of the type exists, even if OnBehaviorOver sets
    /// nextBehavior to null, so callers should check nextBehavior as well.
    /// </summary>
    public bool GetTriggerBehavior(BehaviorTriggerType triggerType, out AIBehaviorSmart nextBehavior)
    {

        foreach (var trigger in nextBehaviorTriggerList)
        {
            if (trigger.triggerType.Equals(triggerType))
            {
                aiController.OnBehaviorOver(this, trigger, out nextBehavior);
                return true;
            }
        }

        nextBehavior = null;
        return false;
    }

    /// <summary>
    /// In PVP a UAV only targets the first entry of dozenPlayers through its aim target, and gets
    /// null when the opponent is dead. Otherwise destroyed entries are pruned from the controller's
    /// list before a uniform random pick. An empty list gives HUMAN units the player object, if one
    /// exists, and gives others null.
    /// </summary>
    protected virtual GameObject SelectTargetEnemy()
    {

        if (GameMode.IsPVP && aiController.aiType == AIType.UAV)
        {
            if (RTGame.opp_role_info.IsAlive())
            {
                return RTData.Instance.dozenPlayers[0].enemyAimTarget.gameObject;
            }

            return null;
        }
        else
        {
            int rndIndex = 0;
            // Walking backwards keeps RemoveAt from shifting unvisited entries. For [A, null,
            // null] the loop removes index 2 and then index 1, leaving [A]. Unity's overloaded ==
            // treats destroyed objects as null, so those are removed too.
            for (int i = aiController.EnemyList.Count - 1; i >= 0; i--)
            {
                if (aiController.EnemyList[i] == null)
                {
                    aiController.EnemyList.RemoveAt(i);
                }
            }
            int enemyCount = aiController.EnemyList.Count;
            if (enemyCount <= 0)
            {
                if (aiController.aiType == AIType.HUMAN)
                {
                    return PlayerController.Instance != null ? PlayerController.Instance.gameObject : null;
                }
                else
                {
                    return null;
                }
            }

            rndIndex = UnityEngine.Random.Range(0, enemyCount);
            return aiController.EnemyList[rndIndex];
        }

    }

    public virtual void OnEnable()
    {
        // The target is chosen before the timer reset, so a behaviour that is re-enabled may
        // switch to a different random enemy.
        targetEnemy = SelectTargetEnemy();
        behaviorStayTime = 0.0f;
    }

    public virtual void OnDisable()
    {
        behaviorStayTime = 0.0f;
    }

    public virtual void Update()
    {
        if (bPaused)
            return;

        // Example with fBehaviorDelayTime 0.5 and 0.2 s frames: behaviorStayTime goes 0, 0.2, 0.4,
        // 0.6, and the behaviour turns on in the fourth Update. Even a zero delay keeps it off for
        // the first frame, because 0 <= 0. After the switch the timer stops advancing here.
        if (behaviorStayTime <= fBehaviorDelayTime)
        {
            // This bypasses the Enabled setter, so the hooks do not run. After Enabled is set
            // false, OnDisable zeroes the timer and Update can later turn the behaviour back on
            // once the delay has elapsed again.
            this.bEnabled = false;
            behaviorStayTime += Time.deltaTime;
        }
        else
        {
            this.bEnabled = true;
        }

        if (!bEnabled || GameManager.isPause) return;
    }

    /// <summary>
    /// Returns true only when the behaviour is neither paused nor disabled and the game is not
    /// paused, so an override can call it and stop when it gets false.
    /// </summary>
    public virtual bool LateUpdate()
    {
        if (bPaused)
            return false;

        if (!bEnabled || GameManager.isPause)
            return false;

        return true;
    }

    /// <summary>
    /// The unit move Event
    /// </summary>
    /// <param name="e"></param>
    /// 

    public virtual void OnEvent(AIEvent e)
    {
        if (e.id == AIEventID.UnitMove)
        {
            GameObject eventData = e.GetData<GameObject>();
            if (eventData != null)
            {
                //eventData is itself(AIBase) or enemy(AIController)
                AIControllerSmart eventExecutor = eventData.GetComponent<AIControllerSmart>();

                AIController aiControllerUAV = eventData.GetComponent<AIController>();

                //if is itself(AIBase)
                if (eventExecutor == null)
                {

                    if (aiControllerUAV != null)
                    {

                        if (aiController.aiType != aiControllerUAV.aiType && aiController.aiType != AIType.UAV)
                        {
                            if (aiController.AddEnemy(eventData))
                            {
                                aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);
                            }
                        }
                    }
                    else if (aiController.aiType == AIType.HUMAN)
                    {
                        if (aiController.AddEnemy(eventData))
                        {
                            aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);
                        }
                    }

                }
                //如果是敌人
                else if (aiController.aiType != eventExecutor.aiType && aiController.aiType != AIType.UAV)
                {

                    if (aiController.AddEnemy(eventData))
                    {
                        aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);
                    }
                }



            }
        }

    }

    /// <summary>
    /// 检查仇恨列表还是否有敌人
    /// </summary>
    protected bool FindEnemy()
    {
        // Like AIBehavior.FindEnemy, only the head of the enemy list is tested, and a missing
        // attribute component gives false.
        if (aiController != null && aiController.EnemyList.Count > 0 && aiCharacterAttribute != null)
        {
            GameObject target = aiController.EnemyList[0];
            if (target == null)
            {
                return false;
            }

            return true;
        }

        return false;
    }

    protected void SetAnimationTrigger(string strTrigger)
    {

        if (this.animator != null)
        {
            if (!this.animator.GetCurrentAnimatorStateInfo(0).IsName(strTrigger))
            {
                this.animator.SetTrigger(strTrigger);
            }

        }

    }

    //调整朝向
    protected virtual void AdjustDirection()
    {
        if (this.aiController != null && this.targetEnemy != null)
        {
            Vector3 myDirection = this.targetEnemy.transform.position - this.transform.position;
            if (!aiController.lookEnemyDirect)
            {
                myDirection.y = 0;
            }
            this.transform.forward = myDirection.normalized;
        }
    }
}
