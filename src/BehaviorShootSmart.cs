/*
 * Shooting behaviour layered on BehaviorMoveSmart. After moving to a path point,
 * OnArriveDestination reads the point's shoot type (Crouch or Top), draws a shot count for the
 * bout and enters the DelayFire stage. Update then runs a stage machine. DelayFire turns toward
 * the enemy. Fire first slerps toward it for startFireDelay, then shoots at shotInterval until the
 * bout or the clip runs out. Reload waits reloadTime and returns to DelayFire. EndAttack waits one
 * second and reports Done. Animator triggers and the FireDir and EndAttackDir floats follow each
 * stage, and death, damage and stealth events can end the behaviour early through controller
 * triggers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BehaviorShootSmart : BehaviorMoveSmart
{
    #region Property
    /// <summary>
    /// 射击相关属性
    /// </summary>
    public float fireTime = 1.0f;

    public float reloadTime = 2.0f;

    public float startFireDelay = 1.0f;

    public float fireRange = 100;

    public int minFireNumOfPerBout = 3;

    public int maxFireNumOfPerBout = 5;

    public LayerMask hitLayer;
    #endregion
    #region Interior Member

    /// <summary>
    /// mDelayFireAccTime is shared by the DelayFire stage and the aiming slerp at the start of
    /// Fire, and each of those zeroes it when it finishes; the other timers pace shots, reloads and
    /// the end-of-attack wait.
    /// </summary>
    private float mDelayFireAccTime = 0;
    private float mShotAccTime = 0.0f;
    private float mReloadAccTime = 0.0f;
    private float mEndAttackAccTime = 0.0f;

    /// <summary>
    /// mCurBoutFireNum is the shot target drawn by CalcCurBoutData; mCurBoutAccFireNum counts shots
    /// fired toward it and is reset on arrival and when a bout ends.
    /// </summary>
    private int mCurBoutFireNum = 0;
    private int mCurBoutAccFireNum = 0;

    enum AttackStage
    {
        Invalid = 0,
        DelayFire,         // 延迟开火
        Fire,              // 连续射击
        Reload,            // 换弹
        EndAttack,         // 攻击结束
    }

    private AttackStage mCurAttackStage = AttackStage.Invalid;           // 当前攻击阶段

    private EnemyPathPoint.ShootType shootDirectionType;

    protected AudioClip attackAudioClip = null;

    protected GameObject muzzleEffectPrefab = null;

    private Vector3 targetForwardVec = new Vector3();

    private Vector3 curForwardVec = new Vector3();
    #endregion

    /// <summary>
    /// Reset to -1 in OnEnable. The first Fire update sets it to 0, and it becomes 1 once the
    /// aiming slerp runs past startFireDelay. It is not reset when Reload returns to DelayFire, so
    /// later Fire stages skip the slerp and shoot at once.
    /// </summary>
    private int lerpToEnemy = -1;//-1:before atk;0:lerp atk;1:atk

    public BehaviorShootSmart(Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_)
        : base(animator_, aiController_, aiCharacterAttribute_, gameObject_)
    {
    }

    public override void InitCustomizedParam(NavMeshAgent agent_, Transform[] moveTargets_, GameObject muzzleEffect_, AudioClip attackAudioClip_,   bool hasCoolDown_ = false, float coolDownTime_ = 0.0f, float behaviorDelayTime_ = 0.0f)
    {
        agent = agent_;
        moveTargets = moveTargets_;
        muzzleEffectPrefab = muzzleEffect_;
        attackAudioClip = attackAudioClip_;
        bHasCoolDown = hasCoolDown_;
        fCoolDownTime = coolDownTime_;
        fBehaviorDelayTime = behaviorDelayTime_;
        // The mask is rebuilt here from the Player and cover layers, replacing any value set on
        // the public field.
        hitLayer = 1 << LayerMask.NameToLayer("Player") | 1 << LayerMask.NameToLayer("cover");
    }
    public override void OnEnable()
    {
        base.OnEnable();
        lerpToEnemy = -1;
    }

    protected override void OnArriveDestination()
    {
        // Expects curTargetID to index moveTargets. If the point has no EnemyPathPoint, the shoot
        // type left by an earlier arrival, or the enum default, stays in use.
        EnemyPathPoint enemyPathPoint = moveTargets[curTargetID].gameObject.GetComponent<EnemyPathPoint>();
        if (enemyPathPoint != null)
        {
            shootDirectionType = enemyPathPoint.eShootType;
        }
        
        mShotAccTime = 0.0f;
        mReloadAccTime = 0.0f;
        mCurBoutAccFireNum = 0;
        
        CalcCurBoutData();

        // The trigger that started the move is cleared, so BeginFire is the only pending start
        // trigger.
        animator.ResetTrigger(behaviorBeginTrigger);
        animator.SetTrigger("BeginFire");

        if (shootDirectionType == EnemyPathPoint.ShootType.Crouch)
        {
            animator.SetFloat("FireDir", 90);
        }

        mCurAttackStage = AttackStage.DelayFire;

        // The slerp's start and goal are captured here. The goal is not updated during DelayFire,
        // and without a target it keeps its earlier value.
        curForwardVec = transform.forward;

        if (targetEnemy != null)
        {
            targetForwardVec = targetEnemy.transform.position - transform.position;
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();

        animator.ResetTrigger("BeginFire");
        animator.ResetTrigger("Reload");
        animator.ResetTrigger("EndAttack");

        mCurAttackStage = AttackStage.Invalid;
    }

    public override void Update()
    {
        base.Update();

        if (bPaused)
        {
            return;
        }

        // Besides the base paused flag, nothing runs while the behaviour is disabled or the game
        // is paused.
        if (!bEnabled || GameManager.isPause)
        {
            return;
        }

        // With no target held one is selected; if none is found, no stage advances this frame.
        if (targetEnemy == null)
        {
            targetEnemy = SelectTargetEnemy();
        }

        if (targetEnemy != null)
        {
            if (mCurAttackStage == AttackStage.DelayFire)
            {
                UpdateDelayFireState();
            }
            else if (mCurAttackStage == AttackStage.Fire)
            {
                // The first Fire update only moves lerpToEnemy to 0; aiming starts on the next
                // update.
                if(lerpToEnemy == -1)
                {
                    lerpToEnemy = 0;
                }
                else
                {
                    if(lerpToEnemy == 0)
                    {
                        if (targetEnemy != null)
                        {
                            targetForwardVec = targetEnemy.transform.position - transform.position;
                            // The fraction is mDelayFireAccTime / startFireDelay, and the start is
                            // the last applied forward, so each update covers a growing share of
                            // the remaining angle. The goal is refreshed every update here, and
                            // the fraction passes 1 after startFireDelay.
                            curForwardVec = Vector3.Slerp(curForwardVec, targetForwardVec, mDelayFireAccTime / startFireDelay);
                            transform.forward = curForwardVec;


                            Vector3 dir = targetEnemy.transform.position - transform.position;
                            dir = dir.normalized;
                            Vector3 normal = transform.up.normalized;
                            // Elevation of the target above the character's horizontal plane: 90
                            // minus the angle to up. A level target gives 0. A target straight
                            // overhead gives 90, sent as -90. Crouch always sends 90.
                            float fFireAngleForAnim = 90 - Vector3.Angle(dir, normal);

                            if (animator != null)
                            {
                                if (shootDirectionType == EnemyPathPoint.ShootType.Crouch)
                                {
                                    animator.SetFloat("FireDir", 90);
                                }
                                else
                                {
                                    animator.SetFloat("FireDir", -fFireAngleForAnim);
                                }
                            }
                            
                            mDelayFireAccTime += Time.deltaTime;
                            if (mDelayFireAccTime > startFireDelay)
                            {
                                lerpToEnemy = 1;
                                mDelayFireAccTime = 0;
                            }
                        }
                    }
                    else
                    {
                        AdjustDirection();
                        UpdateFireState();
                    }
                }
            }
            else if (mCurAttackStage == AttackStage.Reload)
            {
                AdjustDirection();
                UpdateReloadState();
            }
            else if (mCurAttackStage == AttackStage.EndAttack)
            {
                UpdateEndAttackState();
            }
        }
    }

    private void UpdateDelayFireState()
    {
        mDelayFireAccTime += Time.deltaTime;

        LerpDirection();

        // Only Crouch and Top leave this stage, and Crouch waits 2 s longer. With startFireDelay
        // 1, Crouch moves on after more than 3 s and Top after more than 1 s; any other shoot type
        // stays in DelayFire.
        if (shootDirectionType == EnemyPathPoint.ShootType.Crouch)
        {
            if (mDelayFireAccTime > startFireDelay + 2.0f)
            {
                mCurAttackStage = AttackStage.Fire;
                mDelayFireAccTime = 0.0f;
            }
        }
        else if (shootDirectionType == EnemyPathPoint.ShootType.Top)
        {
            if (mDelayFireAccTime > startFireDelay)
            {
                mCurAttackStage = AttackStage.Fire;
                mDelayFireAccTime = 0.0f;
            }
        }
    }

    private void UpdateFireState()
    {
        mShotAccTime += Time.deltaTime;

        // The ammo check runs before the bout check, and the clip is refilled at once. Reload then
        // only waits out reloadTime. Example: a 3-shot bout with 3 rounds empties on the third
        // shot, goes through Reload and DelayFire, and on returning to Fire finds the bout
        // complete and ends the attack.
        if (aiCharacterAttribute.curAmmoNum == 0)
        {
            mCurAttackStage = AttackStage.Reload;
            SetAnimationTrigger("Reload");
            animator.ResetTrigger("BeginFire");
            // 换弹完成
            aiCharacterAttribute.curAmmoNum = aiCharacterAttribute.clipSize;

            // 下一阶段换弹
            mCurAttackStage = AttackStage.Reload;
        }
        // 完成一轮开火
        else if (mCurBoutAccFireNum == mCurBoutFireNum)
        {
            // Repeats the equality test, so this branch runs exactly when the bout's count is
            // reached; the counter resets and the EndAttack stage begins.
            if (mCurBoutAccFireNum >= mCurBoutFireNum)
            {

                if (shootDirectionType == EnemyPathPoint.ShootType.Crouch)
                {
                    animator.SetFloat("EndAttackDir", 0);
                }
                else
                {
                    animator.SetFloat("EndAttackDir", 0.5f);
                }

                mCurBoutAccFireNum = 0;
                animator.ResetTrigger("BeginFire");
                SetAnimationTrigger("EndAttack");
                mCurAttackStage = AttackStage.EndAttack;
            }
        }
        else
        {
            // Shots are paced by shotInterval, and the timer resets even if the target was lost.
            // Example: a 0.25 s interval with 0.1 s frames fires on every third update.
            if (mShotAccTime > aiCharacterAttribute.shotInterval)
            {
                if (targetEnemy != null)
                {
                    Attack(targetEnemy);
                    mCurBoutAccFireNum++;
                    aiCharacterAttribute.curAmmoNum--;
                }

                mShotAccTime = 0;
            }
        }
    }

    private void UpdateEndAttackState()
    {
        // Zeroed only when the wait completes, so an EndAttack cut short by disabling carries its
        // partial time into the next one.
        mEndAttackAccTime += Time.deltaTime;
        if (mEndAttackAccTime > 1.0f)
        {
            if (shootDirectionType == EnemyPathPoint.ShootType.Crouch)
            {
                animator.SetFloat("EndAttackDir", 0);
            }
            else
            {
                animator.SetFloat("EndAttackDir", 0.5f);
            }
            
            // EndAttack was already triggered on entering this stage; after the one-second wait it
            // is set again, and Done follows.
            animator.SetTrigger("EndAttack");
            animator.ResetTrigger("BeginFire");
            animator.ResetTrigger("Reload");
            mEndAttackAccTime = 0.0f;
            mCurAttackStage = AttackStage.Invalid;
            OnBehaviorDone();
        }
    }

    private void UpdateReloadState()
    {
        // Returns to DelayFire rather than Fire, so the aim-and-wait delay runs again before
        // shooting resumes.
        mReloadAccTime += Time.deltaTime;

        if (mReloadAccTime > reloadTime)
        {
            mReloadAccTime = 0;
            animator.SetTrigger("BeginFire");
            animator.ResetTrigger("Reload");
            mCurAttackStage = AttackStage.DelayFire;
        }
    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);

        // Any enemy's death, not only the current target's, removes that object from the
        // controller's list and reports Done.
        if (e.id == AIEventID.EnemyDied)
        {
            var enemy = e.GetData<GameObject>();

            if (aiController != null)
            {
                aiController.EnemyList.Remove(enemy);
                aiController.OnTrigger(BehaviorTriggerType.Done);
            }
        }


        if (e.id == AIEventID.ReceiveDamage)
        {
            base.OnEvent(e);
            var enemy = e.GetData<GameObject>();
            // 找到攻击者，加入仇恨列表
            if (enemy != null)
            {
				aiController.AddEnemy(enemy);
                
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

        if (e.id == AIEventID.ReceiveComboDamage)
        {
            aiController.OnTrigger(BehaviorTriggerType.BeComboAttack);
        }

        if (e.id == AIEventID.ReceiveSingleStrongDamage)
        {
            aiController.OnTrigger(BehaviorTriggerType.BeAttackBadly);
        }

        // Stealth removes the unit only when the list is non-empty, and ends the attack only if it
        // was the current target during Fire or Reload. During DelayFire or EndAttack the target
        // is kept.
        if (e.id == AIEventID.UnitStealth)
        {
            var enemy = e.GetData<GameObject>();

            if (aiController != null && enemy != null && aiController.EnemyList != null && aiController.EnemyList.Count > 0)
            {
                aiController.EnemyList.Remove(enemy);
                if (targetEnemy == enemy)
                {
                    if (mCurAttackStage == AttackStage.Fire || mCurAttackStage == AttackStage.Reload)
                    {
                        aiController.OnTrigger(BehaviorTriggerType.AttackTargetDisappear);
                    }
                }
            }
        }
    }

    private void Attack(GameObject target)
    {
    }
    /// <summary>
    /// AI攻击音效
    /// </summary>
    /// <param name="nEventID"></param>
    private void OnAnimationEventAttack(int nEventID)
    {
        if (attackAudioClip != null)
        {
            SoundManager.PlaySFX(attackAudioClip, transform.position);
        }
    }


    IEnumerator DelayEnterFireStateStand()
    {
        yield return new WaitForSeconds(startFireDelay);
        mCurAttackStage = AttackStage.Fire;
    }

    IEnumerator DelayEnterFireStateCrouch()
    {
        yield return new WaitForSeconds(startFireDelay + 2.0f);
        mCurAttackStage = AttackStage.Fire;
    }

    /// <summary>
    /// The stage is cleared before Done, so Update stays idle even if the controller keeps this
    /// behaviour active.
    /// </summary>
    private void OnBehaviorDone()
    {
        mCurAttackStage = AttackStage.Invalid;

        if (aiController != null)
        {
            aiController.OnTrigger(BehaviorTriggerType.Done);
        }
    }

    private void CalcCurBoutData()
    {
        // The int overload of Random.Range excludes its upper bound, hence +1. With min 3 and max
        // 5 this is Range(3, 6), giving 3, 4 or 5.
        mCurBoutFireNum = Random.Range(minFireNumOfPerBout, maxFireNumOfPerBout + 1);
    }

    private void LerpDirection()
    {
        if (aiController != null && targetEnemy != null)
        {
            // Same slerp as the start of Fire, but toward the goal captured on arrival.
            curForwardVec = Vector3.Slerp(curForwardVec, targetForwardVec, mDelayFireAccTime / startFireDelay);
            transform.forward = curForwardVec;


            Vector3 dir = targetEnemy.transform.position - transform.position;
            dir = dir.normalized;
            Vector3 normal = transform.up.normalized;
            float fFireAngleForAnim = 90 - Vector3.Angle(dir, normal);

            if (animator != null)
            {
                if (shootDirectionType == EnemyPathPoint.ShootType.Crouch)
                {
                    animator.SetFloat("FireDir", 90);
                }
                else
                {
                    animator.SetFloat("FireDir", -fFireAngleForAnim);
                }
            }
        }
    }
    
    /// <summary>
    /// Turning comes from the base AdjustDirection; FireDir then uses the same elevation formula as
    /// LerpDirection, and only when a controller and target exist.
    /// </summary>
    protected  override void AdjustDirection()
    {
        if (aiController != null && targetEnemy != null)
        {
            base.AdjustDirection();

            Vector3 dir = targetEnemy.transform.position - transform.position;
            dir = dir.normalized;
            Vector3 normal = transform.up.normalized;
            float fFireAngleForAnim = 90 - Vector3.Angle(dir, normal);

            if (animator != null)
            {
                if (shootDirectionType == EnemyPathPoint.ShootType.Crouch)
                {
                    animator.SetFloat("FireDir", 90);
                }
                else
                {
                    animator.SetFloat("FireDir", -fFireAngleForAnim);
                }
            }
        }
    }
}
