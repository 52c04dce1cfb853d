/*
 * Makes a mech walker shoot while its inherited movement carries it along a path. OnEnable takes
 * the side-walk direction stored on the controller, sets the matching walking fire animation,
 * resets counters, draws the bout size and captures its facing. Update, skipped while paused,
 * keeps the walker facing the target and runs the Fire, Reload or EndCharge stage. Fire turns
 * toward the target while already shooting every shotInterval, and a finished bout passes through
 * EndCharge to the Done trigger. Arrival switches to standing fire and stores the point's
 * side-walk direction for the next charge.
 */
using UnityEngine;

/// <summary>
/// 状态行为：机甲爬虫突袭攻击行为
/// </summary>
public class BehaviorMechWalkerCharge : BehaviorMove
{
	enum AttackStage
	{
		Invalid = 0,
		Fire,	// 射击状态
		Reload,	// 换弹
		EndCharge,	// 结束突袭状态
		}
	
	enum ChargePose
	{
		Walk = 0,
		Stand,
	}
	
	public float fireTime = 1.0f;
	public float reloadTime = 1.2f;
	public float endAttackTime = 2.0f;	// 突袭攻击结束时间
	public float startFireDelay = 1.0f;	// 突袭一开始的收枪时间
	public int minFireNumOfPerBout = 3;	// 每攻击轮的最小射击次数
	public int maxFireNumOfPerBout = 5;	// 每攻击轮的最大射击次数
	public float fireRange = 100f;
	
	private float mReloadAccTime = 0f;	// 刷新一次射击状态的时间累积
	private float mEndChargeAccTime = 0f;	// 刷新突袭结束状态的时间累积
	private float mShotTimeAccum = 0f;	// 计算子弹发射时间的累积
	
	private int mCurBoutFireNum = 0;	// 当前轮应该发射的子弹数
	private int mCurBoutAccFireNum = 0;	// 当前轮已经发射的子弹数
	
	private ChargePose mCurPose = ChargePose.Walk;
	
	private AttackStage mCurAttackStage = AttackStage.Invalid;
	
	private EnemyPathPoint.SideWalkDir eCurSideWalkDir = EnemyPathPoint.SideWalkDir.RightToLeft;
	private float mDelayFireAccTime = 0f;
	
	private AIMechWalkerAttribute aiMechWalkerAttribute = null;
	
	private Vector3 vecCurForward = new Vector3();
	private Vector3 vecTargetForward = new Vector3();
	
	public LayerMask hitLayer;
	public AudioClip	attackAudioClip;		// 射击声
	public GameObject muzzleEffect;		// 枪口的效果（火光）
	
	public override void Awake ()
	{
		base.Awake ();
		
		aiMechWalkerAttribute = aiCharacterAttribute as AIMechWalkerAttribute;
	}
	
	public override void OnEnable ()
	{
		// aiController here and targetEnemy below are dereferenced without checks, so both must be
		// set before this behavior is enabled.
		eCurSideWalkDir = aiController.eNextSideWalkDir;
		mCurAttackStage = AttackStage.Fire;
		if (mCurPose == ChargePose.Walk)
		{
			if (eCurSideWalkDir == EnemyPathPoint.SideWalkDir.RightToLeft)
			{
				// RightToLeft plays WalkFireRight and LeftToRight plays WalkFireLeft; any other
				// direction sets no walking trigger.
				animator.SetTrigger("WalkFireRight");
			}
			else if (eCurSideWalkDir == EnemyPathPoint.SideWalkDir.LeftToRight)
			{
				animator.SetTrigger("WalkFireLeft");
			}
			animator.ResetTrigger("StandFire");
		}
		else if (mCurPose == ChargePose.Stand)
		{
			animator.SetTrigger("StandFire");
			animator.ResetTrigger("WalkFireLeft");
		}
		
		mShotTimeAccum = 0f;
		mReloadAccTime = 0f;
		mCurBoutAccFireNum = 0;
		mDelayFireAccTime = 0f;
		CalcCurBoutData();
		
		base.OnEnable();
		
		vecCurForward = transform.forward;
		// Captured once, so the opening turn heads toward where the target stood at enable time.
		vecTargetForward = targetEnemy.transform.position - transform.position;
	}
	
	protected override void OnArriveDestination()
	{
		animator.ResetTrigger("WalkFireLeft");
		animator.ResetTrigger("WalkFireRight");
		animator.SetTrigger("StandFire");
		// The pose is set back to Walk in OnDisable, so Stand lasts only for the rest of this
		// activation.
		mCurPose = ChargePose.Stand;
		
		EnemyPathPoint point = moveTargets[curTargetID].gameObject.GetComponent<EnemyPathPoint>();
		if (point != null)
		{
			// Stored on the controller so the next OnEnable of this behavior picks the matching
			// walk direction.
			aiController.eNextSideWalkDir = point.eSideWalkDir;
		}
		animator.ResetTrigger(behaviorBeginTrigger);
	}
	
	public override void OnDisable ()
	{
		base.OnDisable ();
		
		mReloadAccTime = 0f;
		mEndChargeAccTime = 0f;
		animator.ResetTrigger("ChargeReload");
		animator.ResetTrigger("EndCharge");
		animator.ResetTrigger("StandFire");
		animator.ResetTrigger("WalkFireLeft");
		animator.ResetTrigger("WalkFireRight");
		mCurPose = ChargePose.Walk;
	}
	
	private void UpdateFireState()
	{
		mShotTimeAccum += Time.deltaTime;
		// During the first startFireDelay seconds, the slerp result (t = elapsed/startFireDelay)
		// replaces the facing AdjustDirection set in the same frame; afterwards LookAt alone
		// steers. Shooting is not held back during this turn.
		if (mDelayFireAccTime < startFireDelay)
		{
			vecCurForward = Vector3.Slerp(vecCurForward, vecTargetForward, mDelayFireAccTime/startFireDelay);
			transform.forward = vecCurForward;
			mDelayFireAccTime += Time.deltaTime;
		}
		//弹药耗尽则补满
		if (aiMechWalkerAttribute.curAmmoNum == 0)
		{
			// The clip is refilled in place without entering Reload, and that frame fires no shot,
			// so running dry costs one frame.
			aiMechWalkerAttribute.curAmmoNum = aiMechWalkerAttribute.clipSize;
		}
		else
		{
			// 达到一轮攻击结束
			if (mCurBoutAccFireNum == mCurBoutFireNum)
			{
				if (mCurBoutAccFireNum >= mCurBoutFireNum)
				{
					// Only the fired count is cleared; the bout size is drawn again on the next
					// OnEnable.
					mCurBoutAccFireNum = 0;
					animator.SetTrigger("EndCharge");
					mCurAttackStage = AttackStage.EndCharge;
				}
			}
			// 没达到一轮攻击射击的次数，则继续射击
			else
			{
				// Same spacing as the stationary attack: a shot fires on the first frame after
				// shotInterval is exceeded, and the timer restarts even with no target.
				if (mShotTimeAccum > aiMechWalkerAttribute.shotInterval)
				{
					if (targetEnemy != null)
					{
						Attack(targetEnemy);
						mCurBoutAccFireNum++;
						aiMechWalkerAttribute.curAmmoNum--;
					}
					mShotTimeAccum = 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns to Fire once reloadTime has passed, clearing its timer.
	/// </summary>
	private void UpdateReloadState()
	{
		mReloadAccTime += Time.deltaTime;
		if (mReloadAccTime > reloadTime)
		{
			animator.ResetTrigger("ChargeReload");
			mCurAttackStage = AttackStage.Fire;
			mReloadAccTime = 0f;
		}
	}
	
	private void UpdateEndChargeState()
	{
		mEndChargeAccTime += Time.deltaTime;
		// After endAttackTime of frame time, pending fire triggers are cleared and Done is fired.
		if (mEndChargeAccTime > endAttackTime)
		{
			animator.ResetTrigger("ChargeReload");
			animator.ResetTrigger("WalkFireLeft");
			animator.ResetTrigger("WalkFireRight");
			animator.ResetTrigger("StandFire");
			mCurAttackStage = AttackStage.Invalid;
			
			OnBehaviorDone();
		}
	}
	
	public override void Update ()
	{
        // Returning before base.Update freezes movement as well as every stage timer while paused.
        if (GameManager.isPause)
        {
            return;
        }
		
		base.Update();
		
		if (aiController != null && targetEnemy != null)
		{
			// Facing is set toward the target every frame, in every stage, before the stage logic
			// runs.
			AdjustDirection();
			if (mCurAttackStage == AttackStage.Fire)
			{
				UpdateFireState();
			}
			else if (mCurAttackStage == AttackStage.Reload)
			{
				UpdateReloadState();
			}
			else if (mCurAttackStage == AttackStage.EndCharge)
			{
				UpdateEndChargeState();
			}
		}
	}
	
	public override void OnEvent (AIEvent e)
	{
		base.OnEvent (e);
		
		if (e.id == AIEventID.UnitDisappear)
		{
			GameObject disappearUnitObj = e.GetData<GameObject>();
			if (aiController != null)
			{
				aiController.EnemyList.Remove(disappearUnitObj);
				aiController.OnTrigger(BehaviorTriggerType.Done);
			}
		}
		else if (e.id == AIEventID.ReceiveDamage)
		{
			base.OnEvent(e);

			GameObject enemyObj = e.GetData<GameObject>();
			if (enemyObj != null)
			{
				// BeAttack fires only when AddEnemy returns true for this attacker.
				if (aiController != null && aiController.AddEnemy(enemyObj))
				{
					aiController.OnTrigger(BehaviorTriggerType.BeAttack);
				}
			}
			else
			{
				aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
			}
		}
		else if (e.id == AIEventID.UnitStealth)
		{
			GameObject hideUnitObj = e.GetData<GameObject>();
			if (hideUnitObj != null && aiController.EnemyList != null && aiController.EnemyList.Count > 0)
			{
				aiController.EnemyList.Remove(hideUnitObj);
				// As in the stationary attack, only a hidden current target during Fire or Reload
				// fires AttackTargetDisappear.
				if (targetEnemy == hideUnitObj)
				{
					if (mCurAttackStage == AttackStage.Fire ||
						mCurAttackStage == AttackStage.Reload)
					{
						aiController.OnTrigger(BehaviorTriggerType.AttackTargetDisappear);
					}
				}
			}
		}
	}

	/// <summary>
	/// Always aims at the target: the player's enemyAimTarget with up to 0.4 units of jitter, or
	/// another target's position raised by 1.2 with up to 1 unit of sideways jitter. A miss gives
	/// the bullet the full fireRange and a null attackInfo.
	/// </summary>
	private void FireFromFirePoint (GameObject target_, Transform firePoint_)//射击伤害逻辑
	{
		RaycastHit hitInfo;
		Vector3 rayStart, rayDir;
		PlayerController player = target_.GetComponent<PlayerController>();
		AttackInfo attackInfo = null;
		GameObject hitObj = null;
		float len = 0;
		
		rayStart = firePoint_.position;
		if (player != null)
		{
			rayDir = (player.enemyAimTarget.position - firePoint_.position + Random.insideUnitSphere * 0.4f).normalized;
		}
		else
		{
			rayDir = (target_.transform.position - firePoint_.position+ new Vector3(Random.insideUnitCircle.x, 1.2f)).normalized;
		}
		
		if (Physics.Raycast(rayStart, rayDir, out hitInfo, fireRange, hitLayer))
		{
			hitObj = GameManager.Instance.GetEnemyByCollider(hitInfo.collider);
			attackInfo = AttackInfo.BuildAttackInfo_MonsterAttack(aiMechWalkerAttribute, hitInfo, hitObj, false);
			len = hitInfo.distance;
		}
		else
		{
			len = fireRange;
		}
		
		if (aiMechWalkerAttribute.projectilePrefab != null)
		{
			GameObject bullet = (GameObject)Instantiate(aiMechWalkerAttribute.projectilePrefab, firePoint_.position, Quaternion.LookRotation(rayDir));
			if (bullet != null)
			{
				SimpleBullet bulletSc = bullet.GetComponent<SimpleBullet>();
				if (bulletSc != null)
				{
					bulletSc.distance = len;
					bulletSc.attackInfo = attackInfo;
					bulletSc.hitObject = hitObj;
					bulletSc.hitPoint = hitInfo.point;
					bulletSc.hitNormal = hitInfo.normal;
					bulletSc.bomb_from = -1;
				}
			}
		}
		else
		{
			if (attackInfo != null)
			{
				// Without a projectile prefab, the hit collider's object gets the damage messages
				// at once.
				hitInfo.collider.gameObject.SendMessage("OnDamage", attackInfo, SendMessageOptions.DontRequireReceiver);
				hitInfo.collider.gameObject.SendMessage("OnHit", attackInfo, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		GameObject goMuzzleEffect = Instantiate(muzzleEffect) as GameObject;
		
		if (firePoint_ != null && goMuzzleEffect != null)
		{
			goMuzzleEffect.transform.parent = firePoint_;
			goMuzzleEffect.transform.localPosition = Vector3.zero;
			goMuzzleEffect.transform.localScale = Vector3.one;
			goMuzzleEffect.transform.localRotation = Quaternion.identity;
			goMuzzleEffect.transform.rotation = Quaternion.LookRotation (-firePoint_.forward);
		}

		if(attackAudioClip != null)
		{
			SoundManager.PlaySFX (attackAudioClip, transform.position);
		}
	}
	
	/// <summary>
	/// Sound only; no ray or damage is produced here.
	/// </summary>
	void OnAnimationEventAttack (int nEventID)
	{
		if(attackAudioClip != null)
		{
			SoundManager.PlaySFX (attackAudioClip, transform.position);
		}
	}
	
	private void Attack(GameObject target)
	{
		if(aiMechWalkerAttribute != null && aiMechWalkerAttribute.firePoint1 != null)
		{
			FireFromFirePoint (target, aiMechWalkerAttribute.firePoint1);
		}
		if(aiMechWalkerAttribute != null && aiMechWalkerAttribute.firePoint2 != null)
		{
			FireFromFirePoint (target, aiMechWalkerAttribute.firePoint2);
		}
	}
	
	private void OnBehaviorDone()
	{
		if (aiController != null)
		{
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
	}
	
	private void CalcCurBoutData()
	{
		// Integer Random.Range excludes the maximum, so 3 and 5 give 3 to 5 shots.
		mCurBoutFireNum = Random.Range(minFireNumOfPerBout, maxFireNumOfPerBout+1);
	}
	
	private void AdjustDirection()
	{
		if (targetEnemy != null)
		{
			// Yaw only: the look point keeps the walker's own height.
			transform.LookAt(new Vector3(targetEnemy.transform.position.x, transform.position.y, targetEnemy.transform.position.z));
		}
	}
}
