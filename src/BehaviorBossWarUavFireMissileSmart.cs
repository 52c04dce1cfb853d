/*
 * Drives a missile attack in three timed stages, locking on, firing volleys from the character's
 * missile points and winding down, with Update sending each frame to the handler for the current
 * stage. OnEnable chooses whether a run starts, using a missile flag on the unit's controller that
 * this class sets again when a run finishes. All stage timing uses behaviorStayTime from the base
 * class or per-frame accumulators. FireOneMissile spawns and aims each missile, with a different
 * firing pattern on the ground and in the air. Damage, stealth and sight events can cut a run
 * short or pass control back to the controller.
 */
using UnityEngine;

public class BehaviorBossWarUavFireMissileSmart : AIBehaviorSmart
{
    /// <summary>
    /// Stages run Locking, then Firing, then Fired, then back to Invalid; Update does nothing while
    /// the stage is Invalid.
    /// </summary>
    [HideInInspector]
    private enum FireMissileState
    {
        Invalid=0,
        Locking,
        Firing,
        Fired,
    }
        
    protected AudioClip                m_AudioClip     = null;

    public BallisticMissile     m_MissilePrefab     = null;
    /// <summary>
    /// Seconds of behaviorStayTime spent locking before the stage moves to Firing.
    /// </summary>
    public float                m_LockTime          = 0.0f;
    /// <summary>
    /// Extra seconds added to m_LockTime before the first missile leaves; with 1.5 and 0.5 the
    /// first shot comes once behaviorStayTime passes 2.0.
    /// </summary>
    public float                m_RocketFlyDelay    = 0.0f;
    public Vector3              m_LaunchPositionOffset      = new Vector3(0.0f, 0.0f, 0.0f);
    public float                m_RocketSpeed               = 70.0f;           //!<火箭速度
    public float                m_DamageRange               = 5.0f;            //!<爆炸范围
    /// <summary>
    /// Ground mode only: seconds between the second and later missiles, counted up in
    /// m_MissileOutAcc.
    /// </summary>
    public float                m_MissileOutInterval        = 0.0f;
    public float                m_MissileOutAcc             = 0.0f;
    /// <summary>
    /// Radius of the random offset added to the aim; at 60 units away a 6-unit offset turns the
    /// missile by up to about 5.7 degrees.
    /// </summary>
    public float                m_MissileDeviationDistance  = 6.0f;
    public string               m_AlertSpriteName           = "Rocket_soldier";
    public AudioSource          m_AlertRoarSound;       //!<告警声音
    public AudioSource          m_RocketLaunchSound;    //!<发射导弹声音

    /// <summary>
    /// Air mode: seconds counted in m_FireMissileDelayAcc before each three-missile volley.
    /// </summary>
    public float m_FireMissileDelayTime = 0.1f;
    public float m_FireMissileDelayAcc = 0.0f;
    /// <summary>
    /// Seconds the Fired stage waits, counted in m_FireMisslieAllAcc, before handing control back.
    /// </summary>
    public float m_FireMissileAllTime = 0.5f;
    public float m_m_MissileCoolTime = 0.0f;
    public float m_FireMisslieAllAcc = 0.0f;
    
    //! 锁定物的朝向
    private Vector3    m_TargetForwardVec      = new Vector3();

    //! 此砲的方向
    private Vector3    m_CurForwardVec         = new Vector3();

    /// <summary>
    /// Makes the lock trigger and alert sound fire only once; it is cleared only in OnDisable.
    /// </summary>
    private bool       m_LockingInitialized    = false;
    private float      m_LockingAccTime        = 0.0f;
    /// <summary>
    /// Ground mode: index of the next missile point. Air mode: counts completed pairs of volleys.
    /// It goes back to 0 when the stage becomes Fired.
    /// </summary>
    private int        m_CurMissileIdx         = 0;

    /// <summary>
    /// Air mode: which missile point (0 or 1) the next volley uses, so the air pattern reads the
    /// first two entries of m_MissilePoints.
    /// </summary>
    [HideInInspector]
    public int         m_FireMissileCount = 0;
    /// <summary>
    /// Counts wrap-arounds of m_FireMissileCount; reaching 1 advances m_CurMissileIdx, so each
    /// index step costs two volleys.
    /// </summary>
    [HideInInspector]
    public int         m_FireMissileCountAcc = 0;
    private FireMissileState m_CurStage = FireMissileState.Invalid;

    public BehaviorBossWarUavFireMissileSmart(Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_)
               : base(animator_, aiController_, aiCharacterAttribute_, gameObject_, null)
    {
    }

    /// <summary>
    /// Copies the setup values into fields and base-class cooldown settings.
    /// </summary>
    public override void InitCustomizedParam(BallisticMissile missilePrefab_, float rocketSpeed_, AudioClip attackAduioClip_, string alertSpriteName_, bool hasCoolDown_ = false, float coolDownTime_ = 0.0f, float behaviorDelayTime_ = 0.0f,bool isLockAllTarge_ = false)
    {
        m_MissilePrefab = missilePrefab_;
        m_AudioClip     = attackAduioClip_;
        bHasCoolDown    = hasCoolDown_;
        fCoolDownTime   = coolDownTime_;
        fBehaviorDelayTime = behaviorDelayTime_;
        m_RocketSpeed = rocketSpeed_;
        m_AlertSpriteName = alertSpriteName_;
    }

    public override void OnEnable()
    {
        base.OnEnable();

        
       // Only a unit with AIControllerAerobat is gated here; for other units the stage is left as
       // it is, which after OnDisable is Invalid until OnArriveDestination sets Locking.
       if (GetComponent<AIControllerAerobat>() != null)
       {
            //如果是进入冷却阶段，则进入发射状态
            if (GetComponent<AIControllerAerobat>().m_MissileHasCoolDown == true)
            {
                //找目标，如果目的地最近的目标，没有则返回到空闲状态
                targetEnemy = SelectTargetEnemy();

                // With no target the stage stays Invalid and the flag stays set, so a later enable
                // can try again.
                if (null != targetEnemy)
                {
                    m_CurStage = FireMissileState.Locking;
                    // Clearing the flag means a second enable before this run finishes will end at
                    // once through the Done trigger below.
                    GetComponent<AIControllerAerobat>().m_MissileHasCoolDown = false;
                }
                else
                {
                    m_CurStage = FireMissileState.Invalid;
                }
            }
            else
            {
                // Flag not set: hand control straight back to the controller without starting any
                // stage.
                aiController.OnTrigger(BehaviorTriggerType.Done);
                return;
            }
        
        }
        

    }

    /// <summary>
    /// Starts the lock without a target check; Update then turns to face targetEnemy only if one
    /// exists.
    /// </summary>
    public void OnArriveDestination()
    {
        animator.ResetTrigger(behaviorBeginTrigger);
        m_CurStage = FireMissileState.Locking;
    }

    private void UpdateLockingState()
    {
        if (!m_LockingInitialized)
        {
            // Runs only on the first Locking frame after an enable, because m_LockingInitialized
            // stays true until OnDisable.
            animator.SetTrigger("OnMissileLock");           //设置锁定传送

            if (m_AlertRoarSound)
            {
                m_AlertRoarSound.Play();
            }

            m_LockingInitialized = true;
        }


        // The UI message and stage change happen even with no target; the Firing stage then moves
        // straight to Fired.
        if (behaviorStayTime > m_LockTime)
        {

            if (targetEnemy != null)
            {
                animator.SetTrigger("FireMissile");
            }
            else
            {

            }


            // 弹出提示语句
              UIHelper.SendMsgToUI("UIMain", "OnPlayerBombed");
              UIHelper.SendMsgToUI("UIMain", "SetBombingTipsSprite", m_AlertSpriteName);

            // Firing is checked against the same behaviorStayTime, so it keeps waiting for the
            // extra m_RocketFlyDelay.
            m_CurStage = FireMissileState.Firing;

            //设置为Invalid,frame可以一直跳动
            animator.SetTrigger("Invalid");

        }
    }


    private void UpdateFiringState()
    {
        // The launch sound's Play is reached on every frame that passes this time check while the
        // stage is Firing.
        if (behaviorStayTime > (m_LockTime + m_RocketFlyDelay) )
        {
            if (m_RocketLaunchSound)
            {
                m_RocketLaunchSound.Play();
            }

            if (targetEnemy != null)
            {
                //陆地目标
                if(aiController.EPosStatus == AIControllerSmart.PosStatus.ON_GROUND)
                {
                    // Ground pattern: point 0 fires at once with no roll, and each later point
                    // waits m_MissileOutInterval.
                    if( m_CurMissileIdx == 0 )
                    {
                        FireOneMissile( aiCharacterAttribute.m_MissilePoints[0], 0.0f);
                        m_CurMissileIdx++;
                    }
                    else if( m_MissileOutAcc < m_MissileOutInterval )
                    {
                        m_MissileOutAcc += Time.deltaTime;
                    }
                    else
                    {
                        // Roll angle grows by -75 per index: point 1 gets -75 and point 2 gets
                        // -150.
                        FireOneMissile(aiCharacterAttribute.m_MissilePoints[m_CurMissileIdx], m_CurMissileIdx * -75.0f);
                        
                        m_MissileOutAcc = 0.0f;
                        m_CurMissileIdx++;

                        // With three points the stage ends after the third missile: 0, -75 and
                        // -150 degrees.
                        if( m_CurMissileIdx == aiCharacterAttribute.m_MissilePoints.Length )
                        {
                            m_CurStage = FireMissileState.Fired;
                            m_CurMissileIdx = 0;
                        }
                    }

                }
                else if (aiController.EPosStatus == AIControllerSmart.PosStatus.IN_AIR)
                {
                    //进入空战模式，飞机发射导弹

                    if (m_CurMissileIdx == 0)
                    {
                        // Air pattern: after each delay a volley of three missiles leaves one
                        // point at three fixed angles, and the points alternate 0, 1.
                        if ( m_FireMissileDelayAcc < m_FireMissileDelayTime)
                        {
                            m_FireMissileDelayAcc += Time.deltaTime;
                        }
                        else
                        {
                            // Point 0 volleys use 15, 25 and 55 degrees; point 1 volleys use 10,
                            // 35 and 65.
                            if (m_FireMissileCount == 0)
                            {
                                FireOneMissile(aiCharacterAttribute.m_MissilePoints[m_FireMissileCount], 15.0f);
                                FireOneMissile(aiCharacterAttribute.m_MissilePoints[m_FireMissileCount], 25.0f);
                                FireOneMissile(aiCharacterAttribute.m_MissilePoints[m_FireMissileCount], 55.0f);
                            }
                            else
                            {
                                FireOneMissile(aiCharacterAttribute.m_MissilePoints[m_FireMissileCount], 10.0f);
                                FireOneMissile(aiCharacterAttribute.m_MissilePoints[m_FireMissileCount], 35.0f);
                                FireOneMissile(aiCharacterAttribute.m_MissilePoints[m_FireMissileCount], 65.0f);
                            }

                            m_FireMissileDelayAcc = 0.0f;
                            m_FireMissileCount++;

                            // After the point 1 volley the point index wraps to 0 and one pair is
                            // counted.
                            if (m_FireMissileCount > 1)
                            {
                                m_FireMissileCount = 0;
                                m_FireMissileCountAcc++;
                            }

                            // One full pair advances m_CurMissileIdx and resets the pair counter.
                            if (m_FireMissileCountAcc == 1)
                            {
                                m_FireMissileCountAcc = 0;
                                m_CurMissileIdx++;
                            }
                        }

                       

                    }
                    else
                    {
                        // Same volley cycle as the branch above; only this branch checks for the
                        // end of the run.
                        if (m_FireMissileDelayAcc < m_FireMissileDelayTime)
                        {
                            m_FireMissileDelayAcc += Time.deltaTime;
                        }
                        else
                        {
                            if (m_FireMissileCount == 0)
                            {
                                FireOneMissile(aiCharacterAttribute.m_MissilePoints[m_FireMissileCount], 15.0f);
                                FireOneMissile(aiCharacterAttribute.m_MissilePoints[m_FireMissileCount], 25.0f);
                                FireOneMissile(aiCharacterAttribute.m_MissilePoints[m_FireMissileCount], 55.0f);
                            }
                            else
                            {
                                FireOneMissile(aiCharacterAttribute.m_MissilePoints[m_FireMissileCount], 10.0f);
                                FireOneMissile(aiCharacterAttribute.m_MissilePoints[m_FireMissileCount], 35.0f);
                                FireOneMissile(aiCharacterAttribute.m_MissilePoints[m_FireMissileCount], 65.0f);
                            }

                            m_FireMissileDelayAcc = 0.0f;
                            m_FireMissileCount++;

                            if (m_FireMissileCount > 1)
                            {
                                m_FireMissileCount = 0;
                                m_FireMissileCountAcc++;
                            }

                            if (m_FireMissileCountAcc == 1)
                            {
                                m_FireMissileCountAcc = 0;
                                m_CurMissileIdx++;
                            }
                        }


                        // With two missile points: the first pair makes the index 1, the second
                        // makes it 2 and the stage ends, which is 4 volleys or 12 missiles.
                        if (m_CurMissileIdx == aiCharacterAttribute.m_MissilePoints.Length)
                        {

                            m_CurStage = FireMissileState.Fired;
                            m_CurMissileIdx = 0;
                        }
                    }

                }


            }
            else
            {
                // 发射完成，转为发射完成状态
                m_CurStage = FireMissileState.Fired;
            }
        }

    }

    /// <summary>
    /// Sets the end trigger on every frame of this stage, and finishes once m_FireMissileAllTime
    /// has built up.
    /// </summary>
    private void UpdateFiredState()
    {
        //播放作蹲下动作
        animator.SetTrigger("EndFireMissile");

        //等待后，返回到Idle状态
        if (m_FireMisslieAllAcc < m_FireMissileAllTime)
        {
            m_FireMisslieAllAcc += Time.deltaTime;
            return;
        }
        else
        {
            // Resetting the accumulator here lets the next run wait the full time again.
            m_FireMisslieAllAcc = 0.0f;
            aiController.OnTrigger(BehaviorTriggerType.Done);
            m_CurStage = FireMissileState.Invalid;
          
           
            // 进入冷却
            if (GetComponent<AIControllerThor>() != null)
            {
                // Only the first controller type found gets the flag; setting it true lets
                // OnEnable start a new run next time.
                GetComponent<AIControllerThor>().m_MissileHasCoolDown = true;
            }
            else if (GetComponent<AIControllerCopter>() != null)
            {
                GetComponent<AIControllerCopter>().m_MissileHasCoolDown = true;
            }
            else if (GetComponent<AIControllerAerobat>() != null)
            {
                GetComponent<AIControllerAerobat>().m_MissileHasCoolDown = true;
            }
        }
    }


    /// <summary>
    /// 发射选定的导弹
    /// </summary>
    private void FireOneMissile(Transform transFirePoint,float rotateAngle)
    {

        if (targetEnemy != null)
        {
            // Spawned at the fire point plus m_LaunchPositionOffset with no rotation; the facing
            // is set below.
            BallisticMissile bombMissile = (BallisticMissile)Instantiate(m_MissilePrefab,
                                                                         transFirePoint.position + m_LaunchPositionOffset,
                                                                         Quaternion.identity);

            //获取一个靠近Target的OffSet
            Vector3 vecDesPos = (targetEnemy.transform.position - transFirePoint.position +
                                 (UnityEngine.Random.insideUnitSphere * m_MissileDeviationDistance)).normalized;
            //先调整射击方向

            bombMissile.gameObject.transform.position = transFirePoint.position + m_LaunchPositionOffset;

            Vector3 vecNow = targetEnemy.transform.position - bombMissile.transform.position;
            float fAngle = Vector3.Angle(vecNow, bombMissile.transform.forward);
            if(fAngle > 5.0f)
                bombMissile.transform.Rotate(Vector3.up, fAngle);

            // The final facing comes from this LookRotation along the jittered aim, which replaces
            // any rotation applied just above.
            bombMissile.gameObject.transform.rotation = Quaternion.LookRotation(vecDesPos);

            bombMissile.m_TargetEnemy = targetEnemy.transform;

            // Ground and air missiles use different roll methods; in any other position state the
            // missile keeps the prefab's attack, speed and range values.
            if(aiController.EPosStatus == AIControllerSmart.PosStatus.ON_GROUND)
            {
                bombMissile.Caller = "Ground";
                bombMissile.RotateSelfAroundXOnGroud(rotateAngle);
                if (bombMissile != null)
                {
                    bombMissile.rocketAttack = aiCharacterAttribute.bomb_attack;
                    bombMissile.rocketSpeed = m_RocketSpeed;
                    bombMissile.damageRange = m_DamageRange;
                }
            }
            else if (aiController.EPosStatus == AIControllerSmart.PosStatus.IN_AIR)
            {
                bombMissile.Caller = "Air";
                bombMissile.RotateSelfAroundX(rotateAngle);
                if (bombMissile != null)
                {
                    bombMissile.rocketAttack = aiCharacterAttribute.bomb_attack;
                    bombMissile.rocketSpeed = m_RocketSpeed;
                    bombMissile.damageRange = m_DamageRange;
                }
            }
        }

    }

    public override void OnDisable()
    {
        base.OnDisable();

        // The stage is cleared so a later enable starts from OnEnable's checks, not from where the
        // last run stopped.
        m_CurStage = FireMissileState.Invalid;

        animator.ResetTrigger("FireMissile");
        animator.ResetTrigger("OnMissileLock");     //设置锁定传送
        animator.ResetTrigger("EndFireMissile");    //结束发射

        // Resetting this makes the next Locking stage fire the lock trigger and alert sound again.
        m_LockingInitialized = false;       
    }

	void Start () 
    {
	}
	
	// Update is called once per frame
	public override void Update () 
    {
        base.Update();

        // While paused the stage timers and accumulators do not advance.
        if (bPaused)
        {
            return;
        }

        //当改物体于锁定阶段，朝向为敌人方向
        if (null != targetEnemy && m_CurStage == FireMissileState.Locking)
        {
            // Uses the full 3D direction, so the unit also tilts up or down toward the target
            // while locking.
            Vector3 vecDest = (targetEnemy.transform.position - transform.position).normalized;

            transform.forward = vecDest;
        }

        if (m_CurStage == FireMissileState.Locking)
        {
            UpdateLockingState();
        }
        else if (m_CurStage == FireMissileState.Firing)
        {
            UpdateFiringState();
        }
        else if (m_CurStage == FireMissileState.Fired)
        {
            UpdateFiredState();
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
                // Jumps to Fired, so after the wind-down wait the run ends and the missile flag is
                // set.
                m_CurStage = FireMissileState.Fired;
            }
        }
        else if(e.id == AIEventID.ReceiveDamage)
        {
            base.OnEvent(e);
            GameObject go = e.GetData<GameObject>();
            if (go != null)
            {
                // The attacker is added before BeAttack is sent, so the next behaviour can pick it
                // as a target.
                aiController.AddEnemy(go);

                if (aiController != null)
                {
                    aiController.OnTrigger(BehaviorTriggerType.BeAttack);
                }
            }
            else
            {
                aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
            }
        }
        else if( e.id == AIEventID.ReceiveComboDamage )
        {
            // Clears the timers and missile index so an interrupted volley starts from the
            // beginning; m_FireMissileCount and m_FireMissileCountAcc are kept.
            m_FireMisslieAllAcc = 0.0f;
            m_FireMissileDelayAcc = 0.0f;
            m_CurMissileIdx = 0;
            m_MissileOutAcc = 0.0f;

            aiController.OnTrigger(BehaviorTriggerType.BeComboAttack);
        }
        else if (e.id == AIEventID.ReceiveSingleStrongDamage)
        {
            aiController.OnTrigger(BehaviorTriggerType.BeAttackBadly);
        }
        else if( e.id == AIEventID.UnitStealth )
        {
            GameObject enemy = e.GetData<GameObject>();
            if( enemy != null && aiController.EnemyList != null && aiController.EnemyList.Count > 0)
            {
                aiController.EnemyList.Remove( enemy );
                // Only a target lost during Locking raises AttackTargetDisappear; during Firing,
                // FireOneMissile skips the launch once targetEnemy is null.
                if( targetEnemy == enemy &&  m_CurStage == FireMissileState.Locking )
                {
                    aiController.OnTrigger( BehaviorTriggerType.AttackTargetDisappear );
                }
            }
        }
    }

}
