/*
 * Runs a fire-while-charging attack on top of BehaviorMove: each frame the unit turns toward its
 * target and moves through Fire, Reload and EndCharge stages, then sends Done to the controller.
 * Each activation fires a random number of shots, between minFireNumOfPerBout and
 * maxFireNumOfPerBout. The walk or stand firing pose is kept across frames: it switches to stand
 * when the unit arrives and goes back to walk on disable. Hits are found by raycast, and then a
 * bullet prefab or direct damage messages carry the damage.
 */
using UnityEngine;

public class BehaviorCharge : BehaviorMove {

    //! 开枪状态
    private enum AttackStage
    {
        Invalid = 0,
        Fire,           //!< 开枪阶段
        Reload,         //!< 填弹阶段
        EndCharge,      //!< 一轮突击结束
    }

    private enum ChargePose
    {
        Walk = 0,
        Stand,
    }
    
    /// <summary>
    /// Layers that the shot raycast in Attack can hit.
    /// </summary>
    public LayerMask hitLayer;

    //! 开枪子弹打出去时需用的属性
    public float fireTime = 1f;

    //! 填弹需用的属性
    public float reloadTime = 1.2f;

    //! 收招需用的属性
    public float endAttackTime = 2f;

    //! 射击的声音效果
    public AudioClip attackAudioClip;

    //! 枪火特效
    public GameObject muzzleEffect;

    //! 开枪延时
    public float startFireDelay = 1f;
    
    //! 每轮最小射击数
    public int minFireNumOfPerBout = 3;
    
    //! 每轮最大射击数
    public int maxFireNumOfPerBout = 5;

    //! 突袭时邻近目标开枪时的方向
    private EnemyPathPoint.ShootType shootDirectionType;

    //! 当前的开枪状态
    private AttackStage m_CurAttackStage;

    //! 冲锋时开枪状态设定
    private float mReloadAccTime = 0f;

    //! 冲锋结束时开枪状态
    private float mEndChargeAccTime = 0f;

    //! 子弹发射间隔计时
    private float mShotTimeAccum = 0;

    //冲锋所发射子弹的距离
    public float fireRange = 100.0f;

    //! 本轮射击数
    private int mCurBoutFireNum;

    //! 本轮已经射击数
    private int mCurBoutAccFireNum;

    //! 突袭过程中会不断变换姿态，记录当前姿态
    private ChargePose mCurPose;
    
    public BehaviorCharge()
    {

    }

    public override void Awake()
    {
        base.Awake();

    }

    public override void OnEnable()
    {
        base.OnEnable();

        // Fire starts at once on enable, with no start delay.
        m_CurAttackStage = AttackStage.Fire;
                    
        // mCurPose is Walk after OnDisable, so an activation that did not arrive at its
        // destination begins walking and firing.
        if (mCurPose == ChargePose.Walk)
        {
            animator.SetTrigger("WalkFire");
            animator.ResetTrigger("StandFire");
        }
        else if (mCurPose == ChargePose.Stand)
        {
            animator.SetTrigger("StandFire");
            animator.ResetTrigger("WalkFire");
        }

        mShotTimeAccum = 0f;
        mReloadAccTime = 0f;
        mCurBoutAccFireNum = 0;
        CalcCurBoutData();
    }

    // 到达目的地时的回调
    protected override void OnArriveDestination()
    {
        // 关闭突击时的walk状态
        animator.ResetTrigger("WalkFire");

        // 立即转到站立突击状态
        animator.SetTrigger("StandFire");
        // Stored so the stand pose stays in place until OnDisable sets it back to Walk.
        mCurPose = ChargePose.Stand;
        animator.ResetTrigger(behaviorBeginTrigger);
    }

    public override void OnDisable()
    {
        base.OnDisable();

        mReloadAccTime = 0f;
        mEndChargeAccTime = 0f;

        // 关掉各状态下动画状态
        animator.ResetTrigger("ChargeReload");
        animator.ResetTrigger("EndCharge");
        animator.ResetTrigger("StandFire");
        animator.ResetTrigger("WalkFire");
    
        // Resetting the pose here makes the next activation start with the walk-fire trigger.
        mCurPose = ChargePose.Walk;
    }

    #region 具体开枪状态处理

    // 开枪延时
    private void UpdateDelayFireState()
    {
        if (behaviorStayTime > startFireDelay)
        {
            // 延时结束，标记为开始开枪
            m_CurAttackStage = AttackStage.Fire;
        }
    }

    // 开枪阶段
    private void UpdateFireState()
    {
        // The timer runs even while the bout or ammo checks below take the branch, so the first
        // shot after a reload can come at once.
        mShotTimeAccum += Time.deltaTime;

        // 该弹夹耗尽，转到换弹状态
        if (aiCharacterAttribute.curAmmoNum == 0)
        {
            // The clip is refilled as Reload starts; the Reload stage only waits out reloadTime.
            animator.SetTrigger("ChargeReload");
            aiCharacterAttribute.curAmmoNum = aiCharacterAttribute.clipSize;
            m_CurAttackStage = AttackStage.Reload;
        }
        //! 本轮射击数与已射击数相同时，转结束状态
        else if(mCurBoutAccFireNum == mCurBoutFireNum)
        {
            if(mCurBoutAccFireNum>= mCurBoutFireNum)
            {
                // The ammo check comes first, so an empty clip reloads even when the bout is
                // already complete.
                mCurBoutAccFireNum = 0;
                animator.SetTrigger("EndCharge");
                m_CurAttackStage = AttackStage.EndCharge;
            }
        }
        // 射击间隔满足时开枪
        else if (mShotTimeAccum > aiCharacterAttribute.shotInterval)
        {
            // 目标存在的情况下开枪
            if (targetEnemy != null)
            {
                // With no target the timer still resets, so no shot or ammo is used.
                Attack(targetEnemy);
                mCurBoutAccFireNum++;
                aiCharacterAttribute.curAmmoNum --;
            }
            mShotTimeAccum = 0f;
        }
    }

    // 换弹阶段
    private void UpdateReloadState()
    {
        // With reloadTime 1.2 the Fire stage comes back on the first frame after 1.2 s.
        mReloadAccTime += Time.deltaTime;

        // 换弹时间到后，回到开枪阶段
        if (mReloadAccTime > reloadTime)
        {
            animator.ResetTrigger("ChargeReload");
            // 转换阶段
            m_CurAttackStage = AttackStage.Fire;
            // 重新计时
            mReloadAccTime = 0f;
        }
    }

    // 结束突击阶段
    private void UpdateEndChargeState()
    {
        // mEndChargeAccTime is only reset in OnDisable, so the wait counts from the moment
        // EndCharge begins.
        mEndChargeAccTime += Time.deltaTime;
        if (mEndChargeAccTime > endAttackTime)
        {
            animator.ResetTrigger("ChargeBegin");
            animator.ResetTrigger("ChargeReload");
            animator.ResetTrigger("WalkFire");
            animator.ResetTrigger("StandFire");
            m_CurAttackStage = AttackStage.Invalid;
            OnBehaviorDone();
        }
    }

     
    #endregion

    public override void Update()
    {
        base.Update();

        // Stages only advance while a target exists; without one, each frame tries
        // SelectTargetEnemy instead.
        if (aiController != null)
        {
            // 当目标不为空时开始开枪状态，否则重新选取目标
            if (targetEnemy != null)
            {
                //boss 方向调整
                AdjustDirection();

                if (m_CurAttackStage == AttackStage.Fire)
                {
                    UpdateFireState();
                }
                else if (m_CurAttackStage == AttackStage.Reload)
                {
                    UpdateReloadState();
                }
                else if (m_CurAttackStage == AttackStage.EndCharge)
                {
                    UpdateEndChargeState();
                }
            }
            else
            {
                targetEnemy = SelectTargetEnemy();
            }
        }

    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);

        if (e.id == AIEventID.UnitOutOfSightRange)
        {
            GameObject go = e.GetData<GameObject>();
            if (aiController != null)
            {
                aiController.EnemyList.Remove(go);
                // Losing sight of any enemy ends the charge at once, whatever the stage.
                aiController.OnTrigger(BehaviorTriggerType.Done);
            }
        }
        else if(e.id == AIEventID.ReceiveDamage)
        {
            base.OnEvent(e);
            GameObject go = e.GetData<GameObject>();
            if (go != null)
            {
                // BeAttack is sent only when AddEnemy returns true.
                if (aiController != null && aiController.AddEnemy(go))
                {
                    aiController.OnTrigger(BehaviorTriggerType.BeAttack);
                }
            }
            else
            {
                aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
            }
        }
        else if( e.id == AIEventID.UnitStealth )
        {
            GameObject enemy = e.GetData<GameObject>();
            if( enemy != null && aiController.EnemyList != null && aiController.EnemyList.Count> 0 )
            {
                aiController.EnemyList.Remove( enemy );
                if( targetEnemy == enemy )
                {
                    // A target that vanishes during the EndCharge stage does not stop the
                    // wind-down.
                    if( m_CurAttackStage == AttackStage.Fire || m_CurAttackStage == AttackStage.Reload )
                    {
                        aiController.OnTrigger( BehaviorTriggerType.AttackTargetDisappear );
                    }
                }
            }
        }
    }


    #region 冲锋开枪

    // 突袭开枪实际动作开枪
    private void Attack(GameObject target)
    {
        if (aiCharacterAttribute != null && aiCharacterAttribute.firePoint != null)
        {

            RaycastHit hit;

            Vector3 origin = aiCharacterAttribute.firePoint.position;

            // 设置开枪方向
            Vector3 attackAccuracy;
            // Players are aimed at through enemyAimTarget with a jitter of at most 0.4 units;
            // other targets get a wider offset.
            PlayerController pc = target.GetComponent<PlayerController>();

            //! 对方是人的时候攻击得比较准
            if (pc != null)
            {
                attackAccuracy = (pc.enemyAimTarget.position -
                                    aiCharacterAttribute.firePoint.position +
                                    Random.insideUnitSphere * 0.4f).normalized;
            }
            else
            {
                // Aims 1.2 units above the target's position, with a random sideways shift of up
                // to 1 unit along world x.
                attackAccuracy = (target.transform.position -
                                    aiCharacterAttribute.firePoint.position +
                                    new Vector3(Random.insideUnitCircle.x, 1.2f)).normalized;
            }

            AttackInfo attackInfo = null;
            float attackRange = 0;
            GameObject hitObject = null;

            // 存在目标物时开的火
            if (Physics.Raycast(origin, attackAccuracy, out hit, fireRange, hitLayer))
            {
                // The collider is mapped to its enemy object, and the damage info is built from
                // the raycast hit.
                hitObject = GameManager.Instance.GetEnemyByCollider(hit.collider);

                // 在集成的AICharacterAttribute类下挂载AttackInfo
                attackInfo = AttackInfo.BuildAttackInfo_MonsterAttack(aiCharacterAttribute, hit, hitObject, false);
                attackRange = hit.distance;
            }
            else
            {
                // On a miss attackInfo and hitObject stay null and hit keeps default values, so
                // the bullet flies the full fireRange.
                attackRange = fireRange;
            }

            if (aiCharacterAttribute.projectilePrefab != null)
            {
                GameObject bullet = (GameObject)Instantiate(aiCharacterAttribute.projectilePrefab,
                                                aiCharacterAttribute.firePoint.position,
                                                Quaternion.LookRotation(attackAccuracy));

                if (bullet != null)
                {
                    SimpleBullet reference = bullet.GetComponent<SimpleBullet>();

                    if (reference != null)
                    {
                        reference.distance = attackRange;
                        reference.attackInfo = attackInfo;
                        reference.hitObject = hitObject;
                        // Hit data is passed along so the bullet can show its impact at the
                        // raycast hit point.
                        reference.hitPoint = hit.point;
                        reference.hitNormal = hit.normal;
                        reference.bomb_from = -1;

                    }
                }
            }
            // 没有子弹实例，就简单的让对方hp减少
            else
            {
                // Without a projectile, damage is applied only when the raycast hit something, by
                // sending OnDamage and OnHit to the hit collider's object.
                if (attackInfo != null )
                {
                      hit.collider.gameObject.SendMessage("OnDamage", attackInfo, SendMessageOptions.DontRequireReceiver);
                      hit.collider.gameObject.SendMessage("OnHit", attackInfo, SendMessageOptions.DontRequireReceiver);
                }
            }

            // 打开枪特效
            GameObject muzzLight = Instantiate(muzzleEffect) as GameObject;
            // The flash is attached at the fire point with its local transform reset, then turned
            // to face back along the fire point's forward axis.
            if (aiCharacterAttribute.firePoint != null && muzzLight != null)
            {
                muzzLight.transform.parent = aiCharacterAttribute.firePoint;
                muzzLight.transform.localPosition = Vector3.zero;
                muzzLight.transform.localScale = Vector3.one;
                muzzLight.transform.localRotation = Quaternion.identity;

                muzzLight.transform.rotation = Quaternion.LookRotation(-aiCharacterAttribute.firePoint.forward);
            }

            if (attackAudioClip != null)
            {
                SoundManager.PlaySFX(attackAudioClip,transform.position);
            }
        }
    }

    // 突袭开枪动画效果时机调用
    private void OnAnimationEventAttack(int nEventID)
    {
        // Receives animation events only to play the firing sound; damage comes from Attack.
        if (attackAudioClip != null)
        {
                SoundManager.PlaySFX(attackAudioClip, transform.position);
        }
    }

    #endregion

    private void OnBehaviorDone()
    {
        // 退出当前的突击状态
        if (aiController != null)
        {
            aiController.OnTrigger(BehaviorTriggerType.Done);
        }
    }

    // 设置本轮射击相关数据
    private void CalcCurBoutData()
    {
        // Random.Range with ints leaves out the upper bound, so the +1 makes the maximum
        // reachable: 3 to 5 shots by default.
        mCurBoutFireNum = Random.Range(minFireNumOfPerBout, maxFireNumOfPerBout+1);
    }

    //! 调整射击方向
    private void AdjustDirection()
    {
        if (targetEnemy != null)
        {
            // Looks at the target's x and z at the unit's own height, so the body turns only
            // around the vertical axis.
            transform.LookAt(new Vector3(targetEnemy.transform.position.x,
                                                        transform.position.y,
                                                        targetEnemy.transform.position.z));

            Vector3 tempVec3 = targetEnemy.transform.position - transform.position;

            tempVec3 = tempVec3.normalized;

            Vector3 tempVec32 = transform.up.normalized;

            // 90 minus the angle from the up axis is the target's elevation: a level target gives
            // 0, and one 45 degrees below gives -45, which is sent as FireDir 45.
            float fAngle = 90 - Vector3.Angle(tempVec3, tempVec32);

            if (animator != null)
            {
                // The Crouch shoot type always uses a FireDir of 90, whatever the target's height.
                if (shootDirectionType == EnemyPathPoint.ShootType.Crouch)
                {
                    animator.SetFloat("FireDir", 90);
                }
                else
                {
                    animator.SetFloat("FireDir", -fAngle);
                }
            }
        }
    }

}
