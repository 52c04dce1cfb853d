/*
 * Movement behavior for close-combat monsters, driven by a NavMeshAgent. On enable it watches the
 * player or a selected enemy and, unless that unit is stealthing, registers it and fires
 * EncounterEnemies. Otherwise ground units roam to a random NavMesh point near their birth
 * position or head to a random entry of specifyTargets. SetMoveAnimationParam picks the trigger
 * and speed, SetMoveAnimation applies them to the animator, and StartMove enables the agent and
 * sets its destination. OnEvent turns companion calls, ally deaths, damage and ricochets into
 * enemies and controller triggers.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BehaviorCloseCombatMonsterMove : AIBehavior
{
    //怪物可走动的NavMesh点
    protected NavMeshAgent agent;

    //是否为飞行模式
    public bool m_IsFlyMode = false;

    /// <summary>
    /// Zero makes SetMoveAnimationParam draw a random speed between walkSpeed and runSpeed.
    /// </summary>
    public float moveSpeed;

    /// <summary>
    /// Used both as agent.speed and as the MoveSpeed animator float.
    /// </summary>
    private float mCurNavSpeed;

    [HideInInspector]
    public float walkSpeed = 0.7f;
    [HideInInspector]
    public float runSpeed = 1f;

    //怪物固定位置
    protected Vector3 mBornPosition;

    protected Transform mTrans;

    /// <summary>
    /// Animator trigger fired by SetMoveAnimation. It is "Move" unless behaviorBeginTrigger names a
    /// trigger other than Move, Walk or Run.
    /// </summary>
    protected string mStartTrigger;

    public AudioClip[] moveAudioClips;

    public GameObject[] enemies;

    private GameObject specifyTarget;

    //移动的最大半径
    public float navRangeR = 5f;
    /// <summary>
    /// RandomMove takes a point navRangeR from the birth position and accepts the nearest NavMesh
    /// point within sampleRangeR of it.
    /// </summary>
    public float sampleRangeR = 1f;

    //遭遇敌人后的第一个状态
    public string encounterEnemyStateName = string.Empty;

    //遭遇去世的战友/怪物的警觉范围
    public float alliesDeadAlertRange = 10f;

    [HideInInspector]
    public List<Transform> specifyTargets = new List<Transform>();

    //目标位置
    protected Vector3 mTargetPosition;

    //是否需要重新移动
    private bool mNeedMove;

    /// <summary>
    /// Makes UpdateDestination run SetMoveAnimationParam only once per enable.
    /// </summary>
    protected bool mSetMoveAnim;

    /// <summary>
    /// Once true, SetMoveAnimation does nothing until OnEnable or a subclass clears it.
    /// </summary>
    protected bool playingMoveAnimation;

    public override void Awake()
    {
        base.Awake();

        agent = GetComponent<NavMeshAgent>();

        mTrans = transform;

        mBornPosition = mTrans.position;

    }

    public override void OnEnable()
    {
        mNeedMove = false;
        // Reset to 1, then replaced by SetMoveAnimationParam just below.
        mCurNavSpeed = 1f;

        mSetMoveAnim = false;

        playingMoveAnimation = false;

        SetMoveAnimationParam();

        GameObject target = null;
        bool bFlag = false;
        bool bStealth = false;
        if (enemies == null || enemies.Length == 0)
        {
            target = PlayerController.Instance.gameObject;

            bStealth = PlayerController.Instance.isStealthing;
        }
        else
        {
            target = SelectTargetEnemy();
            if (target)
            {
                PlayerController pc = target.GetComponent<PlayerController>();
                if (pc != null)
                {
                    bStealth = pc.isStealthing;
                }
            }
        }

        bool bRaySee = true;

        // bRaySee is fixed at true, so only stealth and a missing controller or target prevent the
        // encounter.
        if (target != null && !bStealth && bRaySee && aiController != null)
        {
            aiController.AddEnemy(target);

            aiController.startPlayStateName = encounterEnemyStateName;

            aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);

            bFlag = true;
        }

        // Ground units with no enemy found either roam or walk to a random specify target.
        if (!bFlag && !m_IsFlyMode)
        {
            //关卡怪物模式
            if (specifyTargets == null || specifyTargets.Count == 0)
            {
                RandomMove();
            }
            else
            {
                SetMoveAnimation();

                // Range(0, Count) with ints picks any index from 0 to Count - 1.
                int idx = UnityEngine.Random.Range(0, specifyTargets.Count);
                if (specifyTargets[idx] != null)
                {
                    UpdateDestination(specifyTargets[idx].position);
                    specifyTarget = specifyTargets[idx].gameObject;
                }
            }
        }

        // Fly mode picks a random specify target whether or not an enemy was found.
        if (m_IsFlyMode)
        {
            SetMoveAnimation();

            int idx = UnityEngine.Random.Range(0, specifyTargets.Count);
            if (specifyTargets[idx] != null)
            {
                UpdateDestination(specifyTargets[idx].position);
                specifyTarget = specifyTargets[idx].gameObject;
            }
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();

        SetAgentVisible(false);
    }

    private void RandomMove()
    {
        if (agent == null)
            return;

        // The agent is switched off first, and StartMove switches it back on only when a valid
        // point is found.
        SetAgentVisible(false);

        // onUnitSphere has a vertical part too, so with radius 5 the candidate lies 5 units away
        // in any direction, above or below included.
        Vector3 target = mBornPosition + UnityEngine.Random.onUnitSphere * navRangeR;

        NavMeshHit navMeshHit;
        if (NavMesh.SamplePosition(target, out navMeshHit, sampleRangeR, agent.walkableMask))
        {
            //设置参数
            SetMoveAnimation();

            StartMove(navMeshHit.position);
        }

        // Set whether or not sampling succeeded. IsNavFinished reads it.
        mNeedMove = true;
    }

    #region 动画相关
    protected void SetMoveAnimation()
    {
        if (playingMoveAnimation)
        {
            return;
        }

        if (animator != null)
        {
            AnimatorStateInfo tempState = animator.GetCurrentAnimatorStateInfo(0);
            // From Default the start state is played directly before the trigger fires.
            // playingMoveAnimation stays false on this path, so the next call checks again.
            if (tempState.IsName("Default"))
            {
                //重设定线状态
                animator.Play(aiController.startPlayStateName);

                animator.SetTrigger(mStartTrigger);

                animator.SetFloat("MoveSpeed", mCurNavSpeed);
            }
            else if (!tempState.IsName("Move"))
            {
                //重设定线状态
                animator.SetTrigger(mStartTrigger);

                animator.SetFloat("MoveSpeed", mCurNavSpeed);

                playingMoveAnimation = true;
            }
        }
    }
    #endregion

    protected void StartMove(Vector3 targetPos)
    {
        // Destinations under 2.5 units away are ignored, leaving the agent and mTargetPosition as
        // they were.
        if (Vector3.Distance(agent.transform.position,targetPos) < 2.5f)
        {
            return;
        }

        SetAgentVisible(true);

        agent.speed = mCurNavSpeed;
        agent.SetDestination(targetPos);

        mTargetPosition = targetPos;
    }

    protected void UpdateDestination(Vector3 tragetPos)
    {
        if (!mSetMoveAnim)
        {
            SetMoveAnimationParam();
            mSetMoveAnim = true;
        }

        SetMoveAnimation();

        StartMove(tragetPos);
    }

    protected void SetMoveAnimationParam()
    {
        // With no begin trigger, a moveSpeed of 0 gives a random speed such as 0.85 from
        // Range(0.7, 1); otherwise moveSpeed is used.
        if (behaviorBeginTrigger.Equals(string.Empty))
        {
            if (Mathf.Approximately(moveSpeed,0f))
            {
                float moveTrigger = UnityEngine.Random.Range(walkSpeed, runSpeed);
                mCurNavSpeed = moveTrigger;
            }
            else
            {
                mCurNavSpeed = moveSpeed;
            }

            mStartTrigger = "Move";
        }
        else
        {
            //idle的结束状态就是该状态
            mStartTrigger = behaviorBeginTrigger;
            // Walk and Run both map to the Move trigger with walkSpeed or runSpeed. Any other
            // trigger keeps the speed already set.
            if (mStartTrigger.Equals("Move"))
            {
                mCurNavSpeed = moveSpeed;
            }
            else if (mStartTrigger.Equals("Walk"))
            {
                mCurNavSpeed = walkSpeed;

                mStartTrigger = "Move";
            }
            else if (mStartTrigger.Equals("Run"))
            {
                mCurNavSpeed = runSpeed;

                mStartTrigger = "Move";
            }
        }
        
        // The controller's startPlayStateName follows the chosen trigger, and SetMoveAnimation
        // plays it from Default.
        if (aiController != null)
        {
            aiController.startPlayStateName = mStartTrigger;
        }
    }

    //对navMeshAgent的显隐进行处理，用于优化性能
    protected void SetAgentVisible(bool bEnable)
    {
        // Writes enabled only when it changes. The agent is off whenever the monster is not
        // actively moving.
        if (agent !=null && agent.enabled != bEnable)
        {
            agent.enabled  = bEnable;
        }
    }

    private void NfyControllerBehaviorDone()
    {
    }


    /// <summary>
    /// True only after RandomMove has run and the agent holds no path.
    /// </summary>
    protected bool IsNavFinished()
    {
        if (mNeedMove && agent != null && !agent.hasPath)
        {
            return true;
        }
        return false;
    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);

        if (e.id == AIEventID.CallCompanion)
        {
            //请求支援
            var go = e.GetData<GameObject>();
            //如果怪物没有发现player，则发现战友的时候，需要把player加入列表
            if (go != null && aiController != null)
            {
                // EncounterEnemies fires only when AddEnemy reports the unit as newly added.
                if (aiController.AddEnemy(go))
                {
                    aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);
                }
            }

        }
        else if (e.id == AIEventID.UnitDead)
        {

            var go = e.GetData<GameObject>();
            if (go != null)
            {
                // With controller and attribute present, the player becomes an enemy and
                // FoundAlliesDied fires; otherwise NotFoundAlliesDied fires.
                if (aiController != null && aiCharacterAttribute != null)
                {
                    GameObject player  = PlayerController.Instance.gameObject;
                    aiController.AddEnemy(player);

                    aiController.OnTrigger(BehaviorTriggerType.FoundAlliesDied);
                }
                else
                {
                    //安全->警觉状态
                    aiController.OnTrigger(BehaviorTriggerType.NotFoundAlliesDied);
                }
            }
        }
        else if (e.id == AIEventID.ReceiveDamage)
        {
            var go = e.GetData<GameObject>();
            if (go != null)
            {
                // A damage source becomes an enemy, and BeAttack fires only if it was newly added.
                if (aiController.AddEnemy(go))
                {
                    aiController.OnTrigger(BehaviorTriggerType.BeAttack);
                }
            }
            else
            {
                // Damage with no source object fires BeConcealedBodyAttack.
                aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
            }

        }
        else if (e.id == AIEventID.RicochetSound)
        {
            GameObject go = e.GetData<GameObject>();

            // A ricochet only records its source as an enemy; no trigger fires.
            if (go != null && aiController != null)
            {
                aiController.AddEnemy(go);
            }
            else
            {
            }
        }
    }

    private void OnAnimationEventMove(int nEventID)
    {
        // Range(0, 100) gives 0 to 99, and only 51 to 99 pass, so 49 of 100 footstep events play a
        // clip.
        bool bPlay = UnityEngine.Random.Range(0, 100) > 50;
        if (!bPlay)
        {
            return;
        }

        if (moveAudioClips == null || moveAudioClips.Length == 0)
        {
            return;
        }

        int idx = UnityEngine.Random.Range(0, moveAudioClips.Length);
        AudioClip c = moveAudioClips[idx];
        if (c != null)
        {
            SoundManager.PlaySFX(c, this.transform.position);
        }
    }

}
