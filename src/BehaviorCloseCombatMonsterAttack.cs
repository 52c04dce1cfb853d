/*
 * Close-combat attack behavior built on the move behavior. On enable it clears the Attack animator
 * value and, when the target is out of reach, walks toward it or along an optional waypoint path.
 * Each Update checks reach through CanAttack. In reach, HandleAttack waits out a cooldown, turns
 * toward the target, sets a random Attack value and joins the shared attack-monster set in
 * AIController_CloseCombatMonster. Out of reach, any running attack is cancelled and the chase
 * continues. Animation events deliver the hit by SendMessage and report Done, and the game speed
 * is set back to 1 when that shared set empties.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BehaviorCloseCombatMonsterAttack : BehaviorCloseCombatMonsterMove
{
    //攻击距离
    public float fMinDisToAttack;
    public float fMaxDisToAttack;
    /// <summary>
    /// Reach drawn once in Awake between fMinDisToAttack and fMaxDisToAttack. CanAttack and the hit
    /// frame in OnAnimationAttack both compare straight-line distance against it; a range of 1.5 to
    /// 3 might give 2.2.
    /// </summary>
    private float mDisToAttack;

    //攻击间隔
    public float fAttackIntervalDuration;
    /// <summary>
    /// Gains Time.deltaTime in HandleAttack until it reaches fAttackIntervalDuration. It is set
    /// back to zero after each pass that gets past both the timer and the mAttacking check.
    /// </summary>
    public float fAttackIntervalAcc;

    /// <summary>
    /// Upper bound for the random Attack value. Range(1, attackAnimNum + 1) with ints excludes the
    /// top, so 3 yields 1, 2 or 3.
    /// </summary>
    public int attackAnimNum;

    /// <summary>
    /// Optional waypoints. When the array is non-empty, Update follows them in order instead of
    /// chasing the target directly.
    /// </summary>
    public Transform[] moveToTargetPath;

    /// <summary>
    /// Stays at -1 until OnEnable starts the path at 0. MoveToTargetPath advances it.
    /// </summary>
    protected int nCurPathPointIdx;

    //是否在退出游戏
    private bool mIsQuiting;

    /// <summary>
    /// Enemy that is chased and hit. It comes from SelectTargetEnemy and is cleared when that unit
    /// goes into stealth.
    /// </summary>
    [HideInInspector]
    public GameObject curAttackTarget;

    private GameObject mCurCollidedAttackTarget;

    /// <summary>
    /// When true, CanAttack skips the range test. The CurCollidedAttackTarget setter sets it, and
    /// HandleTargetDestroy clears it.
    /// </summary>
    [HideInInspector]
    public bool ignoreDistance;

    /// <summary>
    /// When false, HandleAttack always uses Attack value 1.
    /// </summary>
    protected bool needRandomAttack = true;

    /// <summary>
    /// 开始位置到终点位置的前进方向（大概朝向）
    /// </summary>
    private Vector3 vecCoverForward = Vector3.one;

    /// <summary>
    /// Set when HandleAttack writes the Attack value. Update clears it once the target is out of
    /// reach, and until then it blocks a second attack start.
    /// </summary>
    private bool mAttacking;

    public Transform centerTrans;

    /// <summary>
    /// Toggled only through SetColliderEnable.
    /// </summary>
    public Collider attackCollider;

    private float m_Magnitude;

    private Vector3 vecRoute;

    public override void Awake()
    {
        base.Awake();

        // Walks from the player pathfinder's last target point to the far left and far right ends
        // of its linked chain.
        PathPoint p = PathPoint.GetPathPointByUniqueID(PlayerController.Instance.pathFinder.last_move_target_path_point);

        PathPoint pTemp = p;
        while (pTemp.leftPathPoint != null)
        {
            pTemp = pTemp.leftPathPoint;
        }

        PathPoint pTemp1 = p;
        while (pTemp1.rightPathPoint != null)
        {
            pTemp1 = pTemp1.rightPathPoint;
        }

        // The two end directions are averaged but not normalized. Ends both facing (0,0,1) give
        // (0,0,1), while opposite ends cancel to zero. The fly branch of Update aims 2 units along
        // this vector past the target.
        vecCoverForward = (pTemp.transform.forward + pTemp1.transform.forward) / 2f;

        //获取生成随机距离
        mDisToAttack = UnityEngine.Random.Range(fMinDisToAttack, fMaxDisToAttack);

        //清空引用
        mIsQuiting = false;

        curAttackTarget = null;
    }

    /// <summary>
    /// Does not call base.OnEnable, so the move behavior's enemy detection and roaming do not run
    /// for this behavior.
    /// </summary>
    public override void OnEnable()
    {
        // Skipped while the application quits. Otherwise it clears the Attack value and unlatches
        // playingMoveAnimation so SetMoveAnimation can fire the move trigger again.
        if (!mIsQuiting && animator != null)
        {
            animator.SetInteger("Attack", 0);

            playingMoveAnimation = false;
        }

        //设置默认参数
        nCurPathPointIdx = -1;
        mAttacking = false;

        //如果不能攻击则走动
        if (!CanAttack())
        {
            // Out of reach: choose the move trigger and speed, then start the move animation
            // before picking a destination.
            SetMoveAnimationParam();
            SetMoveAnimation();

            if (HasEnemy())
            {
                Vector3 targetPos = Vector3.zero;
                if (curAttackTarget == null)
                {
                    curAttackTarget = SelectTargetEnemy();
                }

                // Without waypoints the target's current position is the destination. If no target
                // could be selected, targetPos stays Vector3.zero.
                if (moveToTargetPath == null || moveToTargetPath.Length == 0)
                {
                    if (curAttackTarget != null)
                    {
                        targetPos = curAttackTarget.transform.position;

                        vecRoute = curAttackTarget.transform.position - this.transform.position;
                    }
                    else
                    {
                    }
                }
                else
                {
                    // With waypoints, the first point is the destination, and MoveToTargetPath
                    // takes over from there.
                    nCurPathPointIdx = 0;
                    targetPos = moveToTargetPath[0].position;
                }
                // Fly mode never drives the NavMeshAgent here; Update moves the transform directly
                // instead.
                if (!m_IsFlyMode)
                {
                    StartMove(targetPos);
                }                
            }
        }

        // targetEnemy is refreshed on every enable, even when already in reach, and LerpDirection
        // turns toward it.
        targetEnemy = SelectTargetEnemy();
    }

    public override void OnDisable()
    {
        base.OnDisable();

        // Clearing the Attack value and leaving the shared attack set means the game speed returns
        // to 1 if this was the last attacker.
        ResetAttackTrigger();
        OnCancelAttack();
    }

    public override void Update()
    { 
        // Runs first so that a vanished collided target drops ignoreDistance before CanAttack
        // decides.
        HandleTargetDestroy();

        if (CanAttack())
        {
            //攻击，如果正能攻击重新检测
            HandleAttack();
        }
        else
        {
            // The target left reach mid-attack, so clear the animator value, leave the shared set
            // and allow a new attack later.
            if (mAttacking)
            {
                //重设定线状态
                ResetAttackTrigger();
                OnCancelAttack();

                mAttacking = false;
            }

            SetMoveAnimation();

            // Waypoints take priority over chasing the enemy directly.
            if (moveToTargetPath != null && moveToTargetPath.Length > 0)
            {
                MoveToTargetPath();
            }
            else if (HasEnemy())
            {
                if (curAttackTarget != null)
                {
                    // Ground units re-path toward the target each frame. StartMove ignores
                    // destinations under 2.5 units away.
                    if (!m_IsFlyMode)
                    {
                        //刷新destination
                        UpdateDestination(curAttackTarget.transform.position);
                    }
                    else
                    {
                        LerpDirection();

                        m_Magnitude = (this.transform.position - curAttackTarget.transform.position).magnitude;

                        if ((this.transform.position - curAttackTarget.transform.position).magnitude > m_Magnitude)
                        {
                            if (agent != null)
                            {
                                agent.enabled = false;
                            }
                        }
                        else
                        {
                            // The fly step heads for a point 2 units past the target along
                            // vecCoverForward at 15 units per second, which is about 0.25 units
                            // per frame at 60 fps.
                            Vector3 vecFlyRoute = curAttackTarget.transform.position + vecCoverForward * 2f - this.transform.position;
                            Vector3 vecFlyStep = vecFlyRoute.normalized * 15f * Time.deltaTime;

                            this.transform.position += vecFlyStep;

                            m_Magnitude = (this.transform.position - curAttackTarget.transform.position).magnitude;

                            if ((this.transform.position - curAttackTarget.transform.position).magnitude > m_Magnitude)
                            {
                                if (agent != null)
                                {
                                    agent.enabled = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No target yet, so try to select one; the move toward it starts on a later
                    // frame.
                    curAttackTarget = SelectTargetEnemy();
                }
            }
        }

    }

    #region 跑动到某路径时候移动
    protected void MoveToTargetPath()
    {
        if (moveToTargetPath != null && moveToTargetPath.Length > 0)
        {
            // Being within 0.5 units of the last destination issued by StartMove counts as arrival
            // at the current waypoint.
            if ((mTrans.position - mTargetPosition).magnitude < 0.5f)
            {
                //进入下一个路径点
                if (nCurPathPointIdx < moveToTargetPath.Length - 1)
                {
                    nCurPathPointIdx++;
                    StartMove(moveToTargetPath[nCurPathPointIdx].position);
                }
                else
                {
                    // At the final waypoint HandleAttack runs without the CanAttack range test.
                    HandleAttack();
                }
            }
        }
    }

    protected void HandleAttack()
    {
        // Cooldown: until fAttackIntervalDuration has passed, each call only adds deltaTime and
        // switches the agent off so the monster stands still.
        if (fAttackIntervalAcc < fAttackIntervalDuration)
        {
            //增加攻击间隔计时
            fAttackIntervalAcc += Time.deltaTime;
            SetAgentVisible(false);
            return;
        }

        // An attack already flagged is left alone and the timer is not reset, so a new attack can
        // start as soon as mAttacking clears.
        if (mAttacking)
        {
            return;
        }

        //设置agent不可见
        SetAgentVisible(false);

        if (HasEnemy() && curAttackTarget != null)
        {
            //重置怪物朝向
            Vector3 lookDir = (curAttackTarget.transform.position - mTrans.position).normalized;
            // Zeroing y keeps the monster level when the target is higher or lower.
            lookDir.y = 0f;
            mTrans.forward = lookDir;
        }

        if (animator != null)
        {
            int attackNum = 1;
            if (needRandomAttack)
            {
                attackNum = UnityEngine.Random.Range(1, attackAnimNum+1);
            }

            AnimatorStateInfo tempState = animator.GetCurrentAnimatorStateInfo(0);
            // Nothing is triggered while the animator is in its Default state, but the cooldown
            // below is still reset.
            if (!tempState.IsName("Default"))
            {

                bool bAllowAttack = true;

                if (bAllowAttack)
                {
                    mAttacking = true;

                    // The count is read before this monster is added, so the speed is set to 1
                    // when it is the first to enter the shared attack set.
                    if (AIController_CloseCombatMonster.AttackMonsterNum() == 0)
                    {
                        GameManager.SetGameSpeed(1f);
                    }

                    // The check keeps duplicates out of the shared attack set.
                    if (!AIController_CloseCombatMonster.ContainsAttackMonster(gameObject))
                    {
                        AIController_CloseCombatMonster.AddAttackMonster(gameObject);
                    }

                    animator.SetInteger("Attack", attackNum);

                    if (playingMoveAnimation)
                    {
                        playingMoveAnimation = false;
                    }
                }
            }
        }

        //重置变量
        fAttackIntervalAcc = 0f;
    }

    /// <summary>
    /// Registers this monster as focused only while no focused monster is registered.
    /// </summary>
    private void FocusMonster()
    {
        if (AIController_CloseCombatMonster.FocusedMonsterNum() != 0)
        {
            return;
        }

        AIController_CloseCombatMonster.AddFoucusMonster(gameObject);
    }
    #endregion

    //目标是否能攻击
    protected bool CanAttack()
    {
        // Returns true only with a non-empty enemy list, a current target and, unless
        // ignoreDistance is set, the target within mDisToAttack. A target 2.5 units away with a
        // reach of 2.2 gives false.
        if (!HasEnemy())
            return false;

        if (curAttackTarget == null)
            return false;

        if (!ignoreDistance && Vector3.Distance(curAttackTarget.transform.position, mTrans.position) > mDisToAttack)
        {
            return false;
        }

        return true;
    }

    protected bool HasEnemy()
    {
        return aiController != null && aiController.EnemyList.Count > 0;
    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);

        // A unit going into stealth is dropped from the enemy list only if it is this behavior's
        // targetEnemy or curAttackTarget.
        if (e.id == AIEventID.UnitStealth)
        {
            GameObject go = e.GetData<GameObject>();
            if (aiController != null && go != null && aiController.EnemyList != null && aiController.EnemyList.Count > 0 && (targetEnemy == go || curAttackTarget == go))
            {
                aiController.EnemyList.Remove(go);

                if (curAttackTarget == go)
                {
                    curAttackTarget = null;
                }
            }
        } 
        else if (e.id == AIEventID.UnitDead)
        {
            GameObject go = e.GetData<GameObject>();
            //添加受击对象
            AIController_CloseCombatMonster aCC = aiController as AIController_CloseCombatMonster;
            // Dead-unit handling is passed to the controller except in CrazyBattle mode.
            // base.OnEvent has already handled the same event.
            if (aCC != null && GameMode.CurGameMode != eGameMode.CrazyBattle)
            {
                aCC.HandleEnemyDead(go);
            }
        }


        // Checked separately from the branches above. base.OnEvent may already have fired BeAttack
        // for a new attacker, and this fires it for every damage event.
        if (e.id == AIEventID.ReceiveDamage)
        {
            aiController.OnTrigger(BehaviorTriggerType.BeAttack);
        }
    }

    /// <summary>
    /// Unity message. The flag stops animator writes in OnEnable and ResetAttackTrigger during
    /// shutdown.
    /// </summary>
    private void OnApplicationQuit()
    {
        mIsQuiting = true;
    }

    public GameObject CurCollidedAttackTarget
    {
        get { return mCurCollidedAttackTarget; }

        set
        {
            // Any non-null target turns off the range test, and null turns it back on.
            ignoreDistance = value != null ? true : false;
            mCurCollidedAttackTarget = value;
        }
    }

    /// <summary>
    /// Catches a collided target that was destroyed without the setter being called. Unity's ==
    /// null is true for destroyed objects, so ignoreDistance is cleared and OnEnable reruns to
    /// restart the approach.
    /// </summary>
    protected void HandleTargetDestroy()
    {
        //销毁
        if (CurCollidedAttackTarget == null && ignoreDistance)
        {
            ignoreDistance = false;

            if (HasEnemy())
            {
                OnEnable();
            }
        }
    }

    private void OnCancelAttack()
    {
        if (AIController_CloseCombatMonster.ContainsAttackMonster(gameObject))
        {
            AIController_CloseCombatMonster.RemoveAttackMonster(gameObject);

            // The last attacker leaving the shared set restores normal game speed.
            if (AIController_CloseCombatMonster.AttackMonsterNum() == 0)
            {
                GameManager.SetGameSpeed(1f);
            }
        }
    }

    private void ResetAttackTrigger()
    {
        if (!mIsQuiting && animator != null)
        {
            animator.SetInteger("Attack", 0);
        }
    }

    /// <summary>
    /// Changes the collider only when its state differs, and does nothing without an
    /// attackCollider.
    /// </summary>
    private void SetColliderEnable(bool bEnable)
    {
        if (attackCollider == null)
        {
            return;
        }

        if (attackCollider.enabled != bEnable)
        {
            attackCollider.enabled = bEnable;
        }
    }

    private void OnAnimationAttack(int nEventID)
    {

        // Animation event 0 is the hit frame. The hit lands only if the target is still within
        // mDisToAttack at that moment, even when ignoreDistance allowed the attack to start.
        if (nEventID == 0)
        {
            if (curAttackTarget == null || Vector3.Distance(curAttackTarget.transform.position, mTrans.position) > mDisToAttack)
            {
                return;
            }

            GameObject target = curAttackTarget;

            //命中目标
            AttackInfo info = AttackInfo.BuildAttackInfo_MonsterAttack(aiCharacterAttribute, new RaycastHit(), null, true);

            if (target != null)
            {
                // DontRequireReceiver lets targets without OnDamage or OnHit handlers ignore the
                // messages.
                target.SendMessage("OnDamage", info, SendMessageOptions.DontRequireReceiver);
                target.SendMessage("OnHit", info, SendMessageOptions.DontRequireReceiver);
            }

            aiCharacterAttribute.gameObject.SendMessage("OnAttack", target, SendMessageOptions.DontRequireReceiver);
        }
        else if (nEventID == 1)
        {
            //攻击结束
            animator.SetTrigger("AttackEnd");

            // Event 1 ends the swing: AttackEnd is requested on the animator and Done is reported
            // to the controller.
            aiController.OnTrigger(BehaviorTriggerType.Done);
        }
    }

    /// <summary>
    /// Appends by copying into an array one element longer. moveToTargetPath must already be
    /// non-null.
    /// </summary>
    public void AddPoint(Transform tr)
    {
        Transform[] newMoveToTargetPath = new Transform[moveToTargetPath.Length + 1];
        for (int i = 0; i < moveToTargetPath.Length; i++)
        {
            newMoveToTargetPath[i] = moveToTargetPath[i];
        }

        newMoveToTargetPath[moveToTargetPath.Length] = tr;

        moveToTargetPath = newMoveToTargetPath;
    }

    /// <summary>
    /// 飞行中转变朝向
    /// </summary>
    private void LerpDirection()
    {
        // Points the facing straight at targetEnemy in a single step, pitch included.
        if (aiController != null && targetEnemy != null)
        {
           Vector3 targetDir = targetEnemy.transform.position - this.transform.position;
           this.transform.forward = targetDir.normalized;
        }
    }

}
