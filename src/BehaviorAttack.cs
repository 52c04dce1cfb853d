/*
 * Handles ranged attacks on top of BehaviorMove. When the unit reaches a path point,
 * OnArriveDestination reads that point's shoot type, rolls how many shots this bout fires, starts
 * the fire animation and enters DelayFire. Update then drives a stage machine every frame.
 * DelayFire turns toward the target. Fire first slerps onto the enemy for startFireDelay and then
 * shoots at shotInterval. Reload waits reloadTime and returns to DelayFire. EndAttack waits one
 * second and raises Done. Each shot is a raycast whose hit object receives OnDamage and OnHit
 * messages. OnEvent maps damage, ally-death and stealth events onto controller triggers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BehaviorAttack : BehaviorMove
{
    /// <summary>
    /// Only Update's dispatch reads this. It is Invalid until OnArriveDestination sets DelayFire,
    /// so nothing is fired before the destination is reached.
    /// </summary>
    private AttackStage mCurAttackStage;

    public LayerMask hitLayer;
    public AudioClip attackAudioClip;
    public GameObject muzzleEffect;

    public float fireTime = 1.0f;
    public float reloadTime = 2.0f;
    public float startFireDelay = 1.0f;
    public float fireRange = 100.0f;
    public int minFireNumOfPerBout = 3;
    public int maxFireNumOfPerBout = 5;

    /// <summary>
    /// This timer is shared. DelayFire counts it up to startFireDelay, plus 2 s when crouched, and
    /// the aiming phase of Fire reuses it as the slerp fraction; each user resets it to 0 when it
    /// finishes.
    /// </summary>
    private float mDelayFireAccTime;
    private float mShotAccTime;
    private float mReloadAccTime;
    private float mEndAttackAccTime;

    private int mCurBoutFireNum;
    /// <summary>
    /// Counts the shots fired in the current bout; UpdateFireState compares it with mCurBoutFireNum
    /// to end the bout.
    /// </summary>
    private int mCurBoutAccFireNum;

    /// <summary>
    /// targetForwardVec is the aim goal and curForwardVec is the interpolated facing that gets
    /// written back into transform.forward.
    /// </summary>
    private Vector3 targetForwardVec = new Vector3();
    private Vector3 curForwardVec = new Vector3();

    private EnemyPathPoint.ShootType shootDirectionType;

    //开火前转向敌人的标识位
    private int lerpToEnemy = -1;
     
    public override void Awake()
    {
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        lerpToEnemy = -1;
    }
 
    protected override void OnArriveDestination()
    {
        // If the reached point has no EnemyPathPoint, the previous shootDirectionType is kept.
        EnemyPathPoint point = moveTargets[curTargetID].gameObject.GetComponent<EnemyPathPoint>();
        if (point != null)
        {
            shootDirectionType = point.eShootType;
        }

        // The shot and reload timers and the shot counter restart for a new bout before
        // CalcCurBoutData rolls its length.
        mShotAccTime = 0.0f;
        mReloadAccTime = 0.0f;

        mCurBoutAccFireNum = 0;
        CalcCurBoutData();
        // Clears any pending begin trigger so that BeginFire is the trigger the animator acts on.
        animator.ResetTrigger(behaviorBeginTrigger);
        animator.SetTrigger("BeginFire");


        if (shootDirectionType == EnemyPathPoint.ShootType.Crouch)
        {
            // Crouch points pin FireDir at 90. Other shoot types get an elevation angle computed
            // from the target while aiming.
            animator.SetFloat("FireDir", 90f);
        }

        mCurAttackStage = AttackStage.DelayFire;

        curForwardVec = transform.forward;
        if (targetEnemy != null)
        {
            // Left unnormalized, because assigning transform.forward normalizes whatever Slerp
            // returns.
            targetForwardVec = targetEnemy.transform.position - transform.position;
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        animator.ResetTrigger("BeginFire");
        animator.ResetTrigger("Reload");
        animator.ResetTrigger("EndAttack");
        // Invalid stops Update from driving any stage while the behavior is disabled and until the
        // next arrival.
        mCurAttackStage = AttackStage.Invalid;
    }

    public override void Update()
    {
        base.Update();

        // A target is picked lazily. With no target, no stage advances.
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
                // The first Fire frame only moves the flag from -1 to 0, so aiming starts on the
                // next frame.
                if (lerpToEnemy == -1)
                {
                    lerpToEnemy = 0;
                }
                else if (lerpToEnemy == 0)
                {
                    if (targetEnemy != null)
                    {
                        //先对准敌人  然后再开枪
                        targetForwardVec = targetEnemy.transform.position - transform.position;
                        // The fraction mDelayFireAccTime / startFireDelay grows from 0 toward 1,
                        // and each frame moves that fraction of the remaining angle. For example,
                        // with startFireDelay 1 and 0.5 s elapsed, the facing covers half the gap
                        // that frame.
                        curForwardVec = Vector3.Slerp(curForwardVec, targetForwardVec, mDelayFireAccTime / startFireDelay);
                        transform.forward = curForwardVec;

                        Vector3 enemyFoot = targetEnemy.transform.position - transform.position;
                        enemyFoot = enemyFoot.normalized;

                        Vector3 up = transform.up.normalized;
                        // Vector3.Angle to up lies in 0..180, so this is the elevation, positive
                        // when the enemy is above. An enemy 45° below gives an angle of 135, so
                        // fFireAngle is -45 and FireDir is sent as 45.
                        float fFireAngle = 90f - Vector3.Angle(enemyFoot, up);

                        if (animator != null)
                        {
                            if (shootDirectionType == EnemyPathPoint.ShootType.Crouch)
                            {
                                animator.SetFloat("FireDir", 90f);
                            }
                            else
                            {
                                animator.SetFloat("FireDir", -fFireAngle);
                            }
                        }

                        mDelayFireAccTime += Time.deltaTime;

                        // After startFireDelay the aim phase ends, and later Fire frames go
                        // through AdjustDirection and UpdateFireState.
                        if (mDelayFireAccTime > startFireDelay)
                        {
                            lerpToEnemy = 1;
                            mDelayFireAccTime = 0.0f;
                        }
                    }
                }
                else
                {
                    AdjustDirection();
                    UpdateFireState();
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

        // Only Crouch and Stand move on to Fire here, and Crouch waits two seconds longer than
        // Stand.
        if (shootDirectionType == EnemyPathPoint.ShootType.Crouch)
        {
            if (mDelayFireAccTime > startFireDelay + 2f)
            {
                mCurAttackStage = AttackStage.Fire;
                mDelayFireAccTime = 0.0f;
            }
        }
        else if (shootDirectionType == EnemyPathPoint.ShootType.Stand)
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

        // An empty clip takes priority over the bout check. The stage switches to Reload and ammo
        // is refilled to clipSize at once, while reloadTime decides when firing resumes. The bout
        // counter is kept, so the bout carries on after the reload.
        if (aiCharacterAttribute.curAmmoNum == 0)
        {
            //需不需要换弹匣
            mCurAttackStage = AttackStage.Reload;
            SetAnimationTrigger("Reload");
            animator.ResetTrigger("BeginFire");
            aiCharacterAttribute.curAmmoNum = aiCharacterAttribute.clipSize;
            mCurAttackStage = AttackStage.Reload;
        }
        else if (mCurBoutAccFireNum == mCurBoutFireNum)
        {
            //连续射击结束  本次战斗动作结束
            if (mCurBoutAccFireNum >= mCurBoutFireNum )
            {
                // EndAttackDir is 0 when crouched and 0.5 otherwise. UpdateEndAttackState sets it
                // again when it fires its own EndAttack trigger.
                if (shootDirectionType == EnemyPathPoint.ShootType.Crouch)
                {
                    animator.SetFloat("EndAttackDir", 0f);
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
        else if (mShotAccTime > aiCharacterAttribute.shotInterval)
        {
            //连续射击的具体操作
            if (targetEnemy != null)
            {
                Attack(targetEnemy);
                mCurBoutAccFireNum++;
                // Ammo and the bout count both drop per shot, so a clip can run out partway
                // through a bout.
                aiCharacterAttribute.curAmmoNum--;
            }
            mShotAccTime = 0.0f;
        }
    }

    private void UpdateEndAttackState()
    {
        // After a fixed one-second hold in EndAttack, the stage closes and Done is raised through
        // OnBehaviorDone.
        mEndAttackAccTime += Time.deltaTime;

        if (mEndAttackAccTime > 1.0f)
        {
            if (shootDirectionType == EnemyPathPoint.ShootType.Crouch)
            {
                animator.SetFloat("EndAttackDir", 0f);
            }
            else
            {
                animator.SetFloat("EndAttackDir", 0.5f);
            }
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
        mReloadAccTime += Time.deltaTime;

        // After reloadTime the stage goes back through DelayFire, which re-aims before firing
        // resumes.
        if (mReloadAccTime > reloadTime)
        {
            mReloadAccTime = 0.0f;
            animator.SetTrigger("BeginFire");
            animator.ResetTrigger("Reload");
            mCurAttackStage = AttackStage.DelayFire;
        }
    }

    #region Event
 
    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);

        if (e.id == AIEventID.AlliesDied)
        {
            GameObject enemy = e.GetData<GameObject>();
            if (aiController != null)
            {
                // The dead ally's object is removed from the enemy list before FoundAlliesDied is
                // raised.
                aiController.EnemyList.Remove(enemy);
                aiController.OnTrigger(BehaviorTriggerType.FoundAlliesDied);
            }
        }
        else if (e.id == AIEventID.ReceiveDamage)
        {
            base.OnEvent(e);
            //被攻击事件
            GameObject enemy = e.GetData<GameObject>();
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
        else if (e.id == AIEventID.ReceiveComboDamage)
        {
            //被连击事件
            aiController.OnTrigger(BehaviorTriggerType.BeComboAttack);
        }
        else if (e.id == AIEventID.ReceiveSingleStrongDamage)
        {
            //受到重击
            aiController.OnTrigger(BehaviorTriggerType.BeAttackBadly);
        }
        else if(e.id == AIEventID.UnitStealth)
        {
            GameObject enemy = e.GetData<GameObject>();
            // Stealth always drops the unit from the enemy list. The attack is abandoned only if
            // that unit was the current target and the stage is Fire or Reload.
            if(aiController != null && enemy != null && aiController.EnemyList != null && aiController.EnemyList.Count > 0)
            {
                aiController.EnemyList.Remove(enemy);
                if(targetEnemy == enemy)
                {
                    if(mCurAttackStage == AttackStage.Fire || mCurAttackStage == AttackStage.Reload)
                    {
                        //AI攻击的对象进入隐身状态
                        aiController.OnTrigger(BehaviorTriggerType.AttackTargetDisappear);
                    }
                }
            }
        }
    }
    #endregion

    private void Attack(GameObject target)
	{
        if (aiCharacterAttribute != null && aiCharacterAttribute.firePoint != null)
        {
            RaycastHit hit;
            Vector3 firePoint = aiCharacterAttribute.firePoint.position;
            Vector3 forward;

            //Player特殊化  使瞄准点随机在一个Player中心
            PlayerController player = target.GetComponent<PlayerController>();
            if (player != null)
            {
                // Player targets are aimed at enemyAimTarget, with up to 0.4 units of random
                // spread.
                forward = (player.enemyAimTarget.position - aiCharacterAttribute.firePoint.position + Random.insideUnitSphere * 0.4f).normalized;
            }
            else
            {
                // This default body size is used when the target has neither damage-receiver
                // component.
                Vector3 bodyRange = new Vector3(0.5f, 0.6f, 0f);
                AIDamageReceiver targetReceiver = null;
                AIDamageReceiverSmart targetSmartReceiver = null;
    
                targetReceiver = target.GetComponent<AIDamageReceiver>();
                if (targetReceiver != null)
                {
                    bodyRange = targetReceiver.bodyRange;
                }
                else
                {
                    targetSmartReceiver = target.GetComponent<AIDamageReceiverSmart>();
                    if (targetSmartReceiver != null)
                    {
                        bodyRange = targetSmartReceiver.bodyRange;
                    }
                }
                // insideUnitSphere components lie in [-1, 1], so each offset lands in [0, size].
                // For example, a width of 0.5 gives an x offset between 0 and 0.5 from the
                // target's position.
                bodyRange.x = (1f + Random.insideUnitSphere.x) * bodyRange.x / 2f;
                bodyRange.y = (1f + Random.insideUnitSphere.y) * bodyRange.y / 2f;

                forward = (target.transform.position - aiCharacterAttribute.firePoint.position + bodyRange).normalized;
            }
            
            AttackInfo attackInfo = null;
            float range = 0f;

            GameObject targetThisRay = null;

            // Only colliders on hitLayer within fireRange count. range holds the hit distance, or
            // fireRange on a miss.
            if (Physics.Raycast(firePoint, forward, out hit, fireRange, hitLayer))
            {
                // The hit collider is mapped back to its owning object through GameManager before
                // the damage record is built.
                targetThisRay = GameManager.Instance.GetEnemyByCollider(hit.collider);
                attackInfo = AttackInfo.BuildAttackInfo_MonsterAttack(aiCharacterAttribute, hit, targetThisRay, false);
                range = hit.distance;
            }
            else
            {
                range = fireRange;
            }

            if (attackInfo != null)
            {
                // DontRequireReceiver lets the hit object lack an OnDamage or OnHit handler
                // without raising an error.
                attackInfo.hitTarget.SendMessage("OnDamage", attackInfo, SendMessageOptions.DontRequireReceiver);

                attackInfo.hitTarget.SendMessage("OnHit", attackInfo, SendMessageOptions.DontRequireReceiver);
            }

            // A muzzle effect is spawned for every shot, attached to the fire point and turned to
            // face opposite the fire point's forward.
            GameObject muzzle = Instantiate(muzzleEffect) as GameObject;
            if (aiCharacterAttribute.firePoint != null && muzzle != null)
            {
                muzzle.transform.parent = aiCharacterAttribute.firePoint;
                muzzle.transform.localPosition = Vector3.zero;
                muzzle.transform.localScale = Vector3.one;
                muzzle.transform.localRotation = Quaternion.identity;
                muzzle.transform.rotation = Quaternion.LookRotation(-aiCharacterAttribute.firePoint.forward);
            }
 
            if (attackAudioClip != null)
            {
                SoundManager.PlaySFX(attackAudioClip, this.transform.position);
            }
        }

	}

    /// <summary>
    /// Animation event callback that only plays the attack sound.
    /// </summary>
    private void OnAnimationEventAttack(int nEventID)
    {
        if (attackAudioClip != null)
        {
            SoundManager.PlaySFX(attackAudioClip, this.transform.position);
        }
    }

    private IEnumerator DelayEnterFireStateStand()
    {
        yield return new WaitForSeconds(startFireDelay);

        mCurAttackStage = AttackStage.Fire; 
    }

    private IEnumerator DelayEnterFireStateCrouch()
    {
        yield return new WaitForSeconds(startFireDelay + 2f);

        mCurAttackStage = AttackStage.Fire;
    }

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
        // The integer Random.Range excludes its maximum, hence the +1. A min of 3 and a max of 5
        // yields 3, 4 or 5 shots.
        mCurBoutFireNum = Random.Range(minFireNumOfPerBout, maxFireNumOfPerBout + 1);
    }

    private void LerpDirection()
    {
        if (aiController != null && targetEnemy != null)
        {
            curForwardVec = Vector3.Slerp(curForwardVec, targetForwardVec, mDelayFireAccTime / startFireDelay);
            transform.forward = curForwardVec;

            Vector3 enemyFoot = targetEnemy.transform.position - transform.position;
            enemyFoot = enemyFoot.normalized;

            Vector3 up = transform.up.normalized;
            float fFireAngle = 90f - Vector3.Angle(enemyFoot, up);

            if (animator != null)
            {
                if (shootDirectionType == EnemyPathPoint.ShootType.Crouch)
                {
                    animator.SetFloat("FireDir", 90f);
                }
                else
                {
                    animator.SetFloat("FireDir", -fFireAngle);
                }
            }
        }
    }

    /// <summary>
    /// Unlike LerpDirection, this snaps the facing at once. It looks at the enemy at the unit's own
    /// height, so the body only turns about the vertical axis.
    /// </summary>
    private void AdjustDirection()
    {
        if (aiController != null && targetEnemy != null)
        {
            transform.LookAt(new Vector3(targetEnemy.transform.position.x, transform.position.y, targetEnemy.transform.position.z));

            Vector3 enemyFoot = targetEnemy.transform.position - transform.position;
            enemyFoot = enemyFoot.normalized;

            Vector3 up = transform.up.normalized;
            float fFireAngle = 90f - Vector3.Angle(enemyFoot, up);

            if (animator != null)
            {
                if (shootDirectionType == EnemyPathPoint.ShootType.Crouch)
                {
                    animator.SetFloat("FireDir", 90f);
                }
                else
                {
                    animator.SetFloat("FireDir", -fFireAngle);
                }
            }
        }
    }

    private enum AttackStage
    {
        /// <summary>
        /// Invalid is 0, which is also the field's default value, so a fresh instance stays idle
        /// until it arrives somewhere.
        /// </summary>
        Invalid = 0,
        DelayFire,
        Fire,
        Reload,
        EndAttack
    }
}
