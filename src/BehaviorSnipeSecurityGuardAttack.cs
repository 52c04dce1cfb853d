/*
 * Sniper attack. The move base class walks the guard to a path point, and after arrival it faces
 * the target every frame and steps through stages. After a delay the laser sight shows for the
 * scan time, then an optional flare plays briefly and the fire trigger is set. One raycast shot
 * follows, and Done is reported once the character's shot interval passes. Damage and stealth
 * events arriving meanwhile can hand control to other behaviours through the controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class BehaviorSnipeSecurityGuardAttack : BehaviorMove {
	/// <summary>
	/// Maximum ray length for the shot; a miss records this value as the distance.
	/// </summary>
	public float fireRange = 100f;
    /// <summary>
    /// Seconds the laser stays visible before the shot; the value is also handed to the laser
    /// effect.
    /// </summary>
    public float fScanTime = 6f;
    /// <summary>
    /// Seconds after arrival before the laser appears.
    /// </summary>
    public float laserDelayShowTime = 1.0f;
    /// <summary>
    /// Only colliders on these layers can stop the shot ray.
    /// </summary>
    public LayerMask hitLayer;
    private float mScanAccTime;
    private float mLaserDelayedTime;
    public AudioClip shotAudioClip = null;
    /// <summary>
    /// When set, the vertical aim angle is written to the animator's FireDir.
    /// </summary>
    public bool bNeedAdjustGunDir = true;
    /// <summary>
    /// Invalid waits out the laser delay, Start is the laser scan, and Finish covers the flare
    /// followed by the shot.
    /// </summary>
    private enum ScanStage
    {
        Invalid,

        Start,
        Finish,
    }

    private ScanStage curScanStage = ScanStage.Invalid;
    public GameObject attackStartEffectPrefab;
    private bool mIsPlayEffectFinished = false;
    /// <summary>
    /// Seconds the flare lives before it is destroyed and the fire trigger is set.
    /// </summary>
    public float fEffectPlayTime = 0.5f;
    public string fireAnimationName = "Fire";

    private float mEffectAccPlayTime;
    private GameObject mAttackStartEffectClone;

	public BehaviorSnipeSecurityGuardAttack(){
	}

    private float mShotAccTime;
	/// <summary>
	/// True until this activation's single shot has been fired.
	/// </summary>
	private bool bNeedAttack ;

	/// <summary>
	/// Ensures BeginFire is set only once while the shot interval runs.
	/// </summary>
	private bool mIsAlreadyWatched;

	/// <summary>
	/// Every timer and flag is reset, so each activation repeats the full delay, scan, flare and
	/// shot sequence.
	/// </summary>
	public override void OnEnable(){
        base.OnEnable();

        mScanAccTime = 0.0f;

        mEffectAccPlayTime = 0.0f;
        mIsPlayEffectFinished = false;
        curScanStage = ScanStage.Invalid;

        mLaserDelayedTime = 0.0f;
		bNeedAttack = true;
		mShotAccTime = 0f;
		mIsAlreadyWatched = false;
	}

    /// <summary>
    /// Removes the flare, hides the laser and clears pending fire triggers so the next behaviour
    /// starts without them.
    /// </summary>
    public override void OnDisable() {
        base.OnDisable();
        DestroyFlare();

        SetLaserVisible(false);

        animator.ResetTrigger("BeginFire");

        animator.ResetTrigger("Fire");
        animator.ResetTrigger("Fire1");
    }

    private void DestroyFlare() {
        if (null != mAttackStartEffectClone) {
            GameObject.Destroy(mAttackStartEffectClone);
            mAttackStartEffectClone = null;
        }
    }
	
	/// <summary>
	/// On reaching the path point, the behaviour's begin trigger is swapped for BeginFire.
	/// </summary>
	protected override void OnArriveDestination(){
		EnemyPathPoint point = moveTargets[curTargetID].gameObject.GetComponent<EnemyPathPoint>();
		
		animator.ResetTrigger(behaviorBeginTrigger); 
    	animator.SetTrigger("BeginFire");
	}

    /// <summary>
    /// Removes a flare still alive when the object itself is destroyed.
    /// </summary>
    private void OnDestroy() {
        DestroyFlare();
    }

    public override void Update() {
        // If no target could be picked earlier, selection is retried every frame.
        if( targetEnemy == null ){
            targetEnemy = SelectTargetEnemy();
        }

        base.Update();

        // Nothing past walking runs until the base class marks arrival.
        if (bArrived == false) {
            return;
        }

        AdjustDirection();

        if (curScanStage == ScanStage.Start)
        {
            HandleLaserScan();
        }
        else if (curScanStage == ScanStage.Finish)
        {
            // The flare phase: after fEffectPlayTime seconds the flare is removed and the fire
            // trigger set once; later frames go to HandleAttack.
            if (mIsPlayEffectFinished == false)
            {
                mEffectAccPlayTime += Time.deltaTime;
                if (mEffectAccPlayTime > fEffectPlayTime)
                {
                    DestroyFlare();
                    mEffectAccPlayTime = 0.0f;

                    if (null != animator)
                    {
                        animator.SetTrigger(fireAnimationName);
                    }

                    mIsPlayEffectFinished = true;
                }
            }
            else
            {
                HandleAttack();
            }
        }
        else 
        {
            // For example, with laserDelayShowTime 1 at 60 fps, the scan starts about 61 frames
            // after arrival.
            mLaserDelayedTime += Time.deltaTime;
            if (mLaserDelayedTime > laserDelayShowTime)
            {
                mLaserDelayedTime = 0.0f;
                curScanStage = ScanStage.Start;
            }
        }
	}

	private void AdjustDirection()
    {
        if (null != targetEnemy) {
            if (targetEnemy == null) {
                return;
            }
            
            Vector3 enemyPos = targetEnemy.transform.position;
            Vector3 enemyDir = (enemyPos - transform.position);
            // The vertical part of the normalized direction is kept before flattening, so the body
            // turns only about the vertical axis while the gun pitch still uses height.
            float yDir = enemyDir.normalized.y;
            enemyDir.y = 0;

            transform.forward = enemyDir.normalized;
            if (bNeedAdjustGunDir) {
                // Both vectors share the same positive z in the y-z plane, so their angle depends
                // only on yDir. With z 1 and yDir 1 the angle is 45, negated to -45 because the
                // cross product's x is -1; a target below gives a positive angle.
                Vector3 newCurForward = new Vector3(0, 0, Mathf.Abs(transform.forward.z));
                Vector3 newEnemyDir = new Vector3(0, yDir, Mathf.Abs(transform.forward.z));
                float subAngle = Vector3.Angle(newCurForward, newEnemyDir);
                Vector3 tempCross = Vector3.Cross(newCurForward, newEnemyDir);

                if (tempCross.x < 0) {
                    subAngle = -subAngle;
                }
                if (null != animator) {
                    animator.SetFloat("FireDir", subAngle);
                }
            }
        }
    }

    private void HandleAttack()
    {
		if (aiController == null)
        {
			return;
        }
        
        if (null != targetEnemy ) {
			// The shot is fired on the first frame of this phase, and later frames count toward
			// the shot interval.
			if(bNeedAttack){
				Attack(targetEnemy);
				bNeedAttack = false;
				PlaySound();
			}else{
				mShotAccTime += Time.deltaTime;
				// Without a character attribute the interval never completes, so Done is only
				// reported when one is present.
				if( null != aiCharacterAttribute && mShotAccTime > aiCharacterAttribute.shotInterval ){
					mShotAccTime = 0f;
                    aiController.OnTrigger(BehaviorTriggerType.Done);
                }else{
                    if (false == mIsAlreadyWatched)
                    {
                        if (null != animator)
                        {
                            animator.SetTrigger("BeginFire");
                        }

                        mIsAlreadyWatched = true;
                    }
				}
			}
        }
	}

	private void HandleLaserScan()
    {
        SetLaserVisible(true);

        mScanAccTime += Time.deltaTime;

        // Passing the scan time hides the laser, spawns the flare at the fire point when both
        // prefab and attribute exist, and moves on to Finish.
        if (mScanAccTime > fScanTime) {
            mScanAccTime = 0.0f;

            SetLaserVisible(false);

            if (attackStartEffectPrefab != null && aiCharacterAttribute != null) {
                mAttackStartEffectClone = GameObject.Instantiate(attackStartEffectPrefab,
                    aiCharacterAttribute.firePoint.position,
                    Quaternion.identity) as GameObject;
            }

            curScanStage = ScanStage.Finish;
        }
	}
	
	public override void OnEvent(AIEvent e ){
		base.OnEvent(e);

		
		// A visible attacker triggers BeAttack only when AddEnemy returns true, while a null
		// source triggers BeConcealedBodyAttack.
		if( e.id == AIEventID.ReceiveDamage ) {
            GameObject source = e.GetData<GameObject>();

            if (source != null) {
                if (aiController.AddEnemy(source)) {
                    aiController.OnTrigger(BehaviorTriggerType.BeAttack);
                }
            }
            else {
                aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
            }
        }else if (e.id == AIEventID.UnitStealth) {
            GameObject stealthEnemy = e.GetData<GameObject>();
            if (aiController != null && stealthEnemy != null && aiController.EnemyList != null && aiController.EnemyList.Count>0) {
                aiController.EnemyList.Remove(stealthEnemy);
                // Losing the current target cancels only during the laser scan; in other stages
                // the enemy is just removed from the list.
                if (targetEnemy == stealthEnemy && curScanStage == ScanStage.Start) {
                    aiController.OnTrigger(BehaviorTriggerType.AttackTargetDisappear);
                }
            }
		}
	}
		
	private void Attack(GameObject target ){
		if( null != aiCharacterAttribute && null != aiCharacterAttribute.firePoint ){
			Vector3 fireStart = aiCharacterAttribute.firePoint.position;

            Vector3 fireVec = Vector3.zero;
            // 如果攻击目标是player，那么射击主角身体
            PlayerController player = target.GetComponent<PlayerController>();
            // Players are aimed at their aim target with up to 0.4 units of random spread; other
            // targets are aimed 1.2 units above their origin with a random x offset of under 1
            // unit.
            if (player != null) {
                fireVec = (player.enemyAimTarget.position-aiCharacterAttribute.firePoint.position+Random.insideUnitSphere*0.4f).normalized;
            }
            else {
                fireVec = (target.transform.position - aiCharacterAttribute.firePoint.position + new Vector3(Random.insideUnitCircle.x, 1.2f)).normalized;
            }


			
			RaycastHit hitInfo = new RaycastHit();
			AttackInfo attackInfo = null;
			float dist = 0f;
			GameObject attackTarget = null;
			if(Physics.Raycast(fireStart, fireVec, out hitInfo, fireRange,(int)hitLayer)){
				attackTarget = GameManager.Instance.GetEnemyByCollider(hitInfo.collider);
				attackInfo = AttackInfo.BuildAttackInfo_MonsterAttack(aiCharacterAttribute,hitInfo,attackTarget,false);
                dist = hitInfo.distance;
			}else{
                dist = fireRange;
			}

			if( attackInfo != null ){
				// OnDamage goes before OnHit to the hit target carried by the AttackInfo, and
				// objects lacking either method are skipped.
				attackInfo.hitTarget.SendMessage("OnDamage",attackInfo,SendMessageOptions.DontRequireReceiver);
				attackInfo.hitTarget.SendMessage("OnHit",attackInfo,SendMessageOptions.DontRequireReceiver);
			}
        }
	}

    private void SetLaserVisible(bool bVisible) {
        // The laser object belongs to the controller only when it is an IntelligentSolider;
        // otherwise these calls do nothing.
        IntelligentSolider attributeSolider = aiController as IntelligentSolider;
        if (null != attributeSolider && null != attributeSolider.laserObject) {
            if (bVisible == true) {
                LaserEffect effect = attributeSolider.laserObject.GetComponent<LaserEffect>();
                // Before being shown, the laser gets the current target and the scan time.
                if (effect != null && aiController.EnemyList != null && targetEnemy != null) {
                    effect.CurTarget = targetEnemy;
                    effect.fScanTime = fScanTime;
                }
            }

            attributeSolider.laserObject.SetActive(bVisible);
        }
    }

    /// <summary>
    /// called by animation event
    /// </summary>
    private void OnAnimationEventAttack(int nEventID) {
    }

    /// <summary>
    /// called by animation event
    /// </summary>
    private void PlaySound() {
        if (null != shotAudioClip) {
            SoundManager.PlaySFX(shotAudioClip, transform.position);
        }
    }
}
