/*
 * Runs a timed grenade barrage as a state machine stepped by Update. Locking sets S_Grenade, plays
 * the alert sound and waits lockTime, then notifies the UI and moves to Firing. Firing throws five
 * seeking grenades from the first missile point, one interval apart. Fired sets E_Grenade, waits
 * m_ThrowGrenadeAllTime and reports Done; Invalid keeps reporting Done. OnEnable restarts at
 * Locking only when it finds a target, and OnDisable forces Invalid, so a later enable without a
 * target ends at once.
 */
using UnityEngine;
public class BehaviorThrowGrenadeSmart : AIBehaviorSmart
{
    [HideInInspector]
	private enum GrenadeState
    {
        Invalid,
        Locking,
        Firing,
        Fired
    }

    //魔法球技能的攻击时间.
    public float throwActionTime = 1.0f;
    private float endThrowTimeAcc;
    private float behaviorLifeTime = 3.5f;

    //结束魔法球攻击的延时
    private float endThrowTime = 0.3f;
    //是否设置了投掷魔法球动作的动画参数
    private bool bThrowTriggerSet;

    //锁敌时间
    public float lockTime = 0.15f;
    public float lockTimeAcc = 0.0f;
    // 发射位置偏移
    public Vector3 launchPositionOffset;
    // 自动跟踪炸弹预制体
    public AutoSeekingMissile grenadePrefab;
    // 自动跟踪炸弹爆炸范围
    public float grenadeRange = 2.0f;
    // 警戒音效
    public AudioSource alertRoarSound = null;
    // 发射火箭炸弹音效
    public AudioSource rocketGrenadeSound = null;

    public string alertSpriteName = "Grenade_warning";

    public BehaviorThrowGrenadeSmart(Animator animator_,
                                   AIControllerSmart aiController_,
                                   AICharacterAttributeSmart aiCharacterAttribute_,
                                   GameObject gameObject_)
        : base(animator_, aiController_, aiCharacterAttribute_, gameObject_, null)
    {
    }

    /// <summary>
    /// Stores the prefab, cooldown settings, delay and alert sprite name used by later throws and
    /// UI messages.
    /// </summary>
    public override void InitCustomizedParam(AutoSeekingMissile grenadePrefab_, string alertSpriteName_, bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0, bool isLockAllTarge_=false)
    {
        grenadePrefab = grenadePrefab_;
        bHasCoolDown = hasCoolDown_;
        fCoolDownTime = coolDownTime_;
        fBehaviorDelayTime = behaviorDelayTime_;
        alertSpriteName = alertSpriteName_;
    }


    //每发射一发魔法球之前的间隔时间.
    public float missileOutInterval = 0.3f;
    public float missileOutAcc = 0.0f;

    [HideInInspector]
    public int m_GrenadeCount;
    [HideInInspector]
    public int m_GrenadeCountAcc;

    //扔完所有炸弹之后的延迟时间
    public float m_ThrowGrenadeAllTime = 0.5f;

    //扔完所有炸弹之后的累计时间
    public float m_ThrowGrenadeAllAcc = 0.0f;

    // 锁定状态初始化标志
    private bool lockingInitialized = false;
    // 锁定状态经历时长
    private float lockingAccTime = 0.0f;

    /// <summary>
    /// Starts at Locking for the first use; after any disable it stays Invalid until OnEnable finds
    /// a target.
    /// </summary>
    GrenadeState mCurStage = GrenadeState.Locking;

    public override void OnEnable()
    {
        base.OnEnable();
        targetEnemy = SelectTargetEnemy();

        if (targetEnemy != null)
        {
            OnArriveDestination();
        }
	}

    public void OnArriveDestination()
    {
        animator.ResetTrigger("S_Grenade");
        mCurStage = GrenadeState.Locking;
    }

    /// <summary>
    /// S_Grenade and the alert sound happen once per enable, guarded by lockingInitialized, which
    /// OnDisable clears.
    /// </summary>
    void UpdateLockingState()
    {
        if (!lockingInitialized)
        {
            animator.SetTrigger("S_Grenade");
            if (alertRoarSound)
            {
                alertRoarSound.Play();
            }
            lockingInitialized = true;
        }
       
        // With lockTime 0.15, about 0.15 s of frames pass before this branch; if the target is
        // gone by then, the state stays Locking and keeps checking without resetting the timer.
        if (lockTimeAcc > lockTime)
        {
            if (targetEnemy != null)
            {
                UIHelper.SendMsgToUI("UIMain", "OnPlayerBombed", null);       
                UIHelper.SendMsgToUI("UIMain", "SetBombingTipsSprite", alertSpriteName);       
                mCurStage = GrenadeState.Firing;
                
                animator.ResetTrigger("S_Grenade");

                animator.SetTrigger("Grenading");
                lockTimeAcc = 0.0f;
            }
        }
        else
        {
            lockTimeAcc += Time.deltaTime;
        }
    }

    /// <summary>
    /// Counts grenades 0 to 4 within one barrage, so exactly five are thrown before Fired.
    /// </summary>
    int curMissileIdx = 0;

    void UpdateFiringState()
    {
        if (rocketGrenadeSound)
        {
            rocketGrenadeSound.Play();
        }
        if (targetEnemy != null)
        {
            // One grenade per interval: the timer must exceed endThrowTime (0.3 s) and then
            // resets, so five grenades take about 1.5 s.
            if (endThrowTimeAcc > endThrowTime)
            {
                if (curMissileIdx < 5)
                {
                    ThrowOneGrenade(aiCharacterAttribute.m_MissilePoints[0]);
                    if (curMissileIdx == 4)
                    {
                        mCurStage = GrenadeState.Fired;
                        curMissileIdx = 0;
                    }
                    else
                    {
                        curMissileIdx++;
                    }
                }
                endThrowTimeAcc = 0;
            }
            else
            {
                endThrowTimeAcc += Time.deltaTime;
            }
        }
        else
        {
            // Losing the target mid-barrage skips the remaining grenades.
            mCurStage = GrenadeState.Fired;
        }
    }

    void UpdateFiredState()
    {
        animator.SetTrigger("E_Grenade");
        // E_Grenade is set on every frame of this stage; after m_ThrowGrenadeAllTime accumulates,
        // Done is sent once and the stage becomes Invalid.
        if(m_ThrowGrenadeAllAcc < m_ThrowGrenadeAllTime)
        {
            m_ThrowGrenadeAllAcc += Time.deltaTime;
        }
        else
        {
            m_ThrowGrenadeAllAcc = 0;
            aiController.OnTrigger(BehaviorTriggerType.Done);
            mCurStage = GrenadeState.Invalid;
        }
    }

    //每发射一发魔法球.
    void ThrowOneGrenade(Transform transFirePoint)
    {
        if (targetEnemy != null)
        {
            AutoSeekingMissile grenade = Instantiate(grenadePrefab, transFirePoint.position + launchPositionOffset, Quaternion.identity) as AutoSeekingMissile;
			grenade.bSelfHandleTossMark = true;
            grenade.bomb_from = -1;
            if (grenade != null)
            {
                // The aim point defaults to 0.1 above the target. A ray cast down the target's up
                // axis, from 10 units above and up to 20 units long, onto Default or Scene
                // replaces it with the ground hit lifted 0.03.
                Vector3 groundPos = targetEnemy.transform.position + 0.1f * targetEnemy.transform.up;
                {
                    RaycastHit hitPoint;
                    // Shift binds tighter than |, so the mask holds both layer bits.
                    if (Physics.Raycast(targetEnemy.transform.position + 10f * targetEnemy.transform.up, -targetEnemy.transform.up, out hitPoint, 20f, 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Scene")))
                    {
                        groundPos = hitPoint.point + 0.03f * targetEnemy.transform.up;
                    }
                }

                grenade.launchPosition = transFirePoint.position;
                grenade.seekingPosition = groundPos;
                grenade.attack = aiCharacterAttribute.bomb_attack;
                grenade.range = grenadeRange;
            }
        }
    }

    void Start ()
    {
	
	}
	
	public override void Update ()
    {
        base.Update();

        if (bPaused)
        {
            return;
        }

        // AdjustDirection is called only while Locking.
        if (mCurStage == GrenadeState.Locking)
        {
            AdjustDirection();
            UpdateLockingState();
        }
        else if (mCurStage == GrenadeState.Firing)
        {
            UpdateFiringState();
        }
        else if (mCurStage == GrenadeState.Fired)
        {
            UpdateFiredState();
        }
        else if (mCurStage == GrenadeState.Invalid)
        {
            aiController.OnTrigger(BehaviorTriggerType.Done);
        }
	}

    public override void OnDisable()
    {
        base.OnDisable();
        mCurStage = GrenadeState.Invalid;
        animator.ResetTrigger("S_Grenade");

        animator.ResetTrigger("Grenading");

        animator.ResetTrigger("E_Grenade");
        
        // 锁定状态初始化标志
        lockingInitialized = false;
    }
}
