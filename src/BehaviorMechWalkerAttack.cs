/*
 * Runs a stationary firing routine for a mech walker after its inherited movement reaches a path
 * point. OnArriveDestination draws the bout's shot count, sets the fire animation and enters
 * DelayFire; Update then advances the stages only while a target enemy exists. DelayFire turns
 * toward the target, and Fire adds one more turn and then shoots every shotInterval. An empty clip
 * goes through Reload back to DelayFire, and a finished bout passes through EndAttack to the Done
 * trigger. AI events become controller triggers.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 状态行为：机甲爬虫原地攻击行为
/// </summary>
public class BehaviorMechWalkerAttack : BehaviorMove
{
	enum AttackStage
	{
		Invalid = 0,
		DelayFire,	// 延迟一下
		Fire,		// 射击状态
		Reload,		// 换弹
		EndAttack,	// 结束单次攻击状态
		}
	
	public enum AttackType
	{
		Front = 0,	// 前射
		Around,		//环射
	}
	
	public float fireTime = 1.0f;
	public float reloadTime = 2.0f;
	public float startFireDelay = 1.0f;	// 面朝敌人的收枪时间
	public float fireRange = 100f;
	public int minFireNumOfPerBout = 3;	// 每攻击轮的最小射击次数
	public int maxFireNumOfPerBout = 5;	// 每攻击轮的最大射击次数
	
	private float mDelayFireAccTime = 0f;
	private float mShotAccTime = 0f;	// 计算子弹发射时间的累积
	private float mReloadAccTime = 0f;	// 刷新一次射击状态的时间累积
	private float mEndAttackAccTime = 0f;
	
	private int mCurBoutFireNum = 0;	// 当前轮应该发射的子弹数
	private int mCurBoutAccFireNum = 0;	// 当前轮已经发射的子弹数
	
	private AttackStage mCurAttackStage = AttackStage.Invalid;
	
	private EnemyPathPoint.ShootType shootDirectionType;
	
	private AIMechWalkerAttribute aiMechWalkerAttribute = null;
	public LayerMask hitLayer;
	public AttackType eAttackType = AttackType.Front;
	public AudioClip	attackAudioClip;		// 射击声
	public GameObject muzzleEffect;		// 枪口的效果（火光）
	/// <summary>
	/// Sub-phase of Fire: -1 on enable, 0 while a second turn toward the live target position runs,
	/// and 1 once shooting. It is reset only in OnEnable, so after a reload the Fire stage shoots
	/// at once without repeating the turn.
	/// </summary>
	int lerpToEnemy = -1;
	
	Vector3 targetForwardVec = new Vector3(), curForwardVec = new Vector3();
	
	public override void Awake ()
	{
		base.Awake ();
		
		aiMechWalkerAttribute = aiCharacterAttribute as AIMechWalkerAttribute;
		mShotAccTime = aiMechWalkerAttribute.shotInterval;
	}
	
	public override void OnEnable ()
	{
		base.OnEnable ();
		
		lerpToEnemy = -1;
	}
	
	protected override void OnArriveDestination()
	{
		EnemyPathPoint point = moveTargets[curTargetID].gameObject.GetComponent<EnemyPathPoint>();
		if (point != null)
		{
			shootDirectionType = point.eShootType;
		}
		
		mShotAccTime = 0f;
		mReloadAccTime = 0f;
		mCurBoutAccFireNum = 0;
		CalcCurBoutData();
		animator.ResetTrigger(behaviorBeginTrigger);
		if (eAttackType == AttackType.Front)
		{
			animator.SetTrigger("FireFront");
		}
		else
		{
			animator.SetTrigger("FireAround");
		}
		mCurAttackStage = AttackStage.DelayFire;
		curForwardVec = transform.forward;
		if (targetEnemy != null)
		{
			// targetForwardVec is captured once here and DelayFire turns toward this fixed
			// direction; with no target it keeps its previous value.
			targetForwardVec = targetEnemy.transform.position - transform.position;
		}
	}
	
	public override void OnDisable ()
	{
		base.OnDisable ();
		animator.ResetTrigger("FireFront");
		animator.ResetTrigger("FireAround");
		animator.ResetTrigger("Reload");
		animator.ResetTrigger("EndAttack");
		mCurAttackStage = AttackStage.Invalid;
	}
	
	public override void Update ()
	{
		base.Update();
		
		// A lost target is reselected each frame; while none is found, every stage is frozen,
		// timers included.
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
				if (lerpToEnemy == -1)
				{
					lerpToEnemy = 0;
				}
				else if (lerpToEnemy == 0)
				{
					if(targetEnemy != null)
					{
						targetForwardVec = targetEnemy.transform.position - transform.position;
						// t grows from 0 to 1 over startFireDelay, and because curForwardVec is
						// fed back the turn compounds: with startFireDelay 1 and 0.1 s frames, t
						// is 0, 0.1, 0.2, so the remaining angle goes 100%, 90%, 72%.
						curForwardVec = Vector3.Slerp(curForwardVec, targetForwardVec, mDelayFireAccTime/startFireDelay);
						transform.forward = curForwardVec;
						if (eAttackType == AttackType.Front)
						{
							animator.SetTrigger("FireFront");
						}
						else
						{
							animator.SetTrigger("FireAround");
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
	
	/// <summary>
	/// First turn of the bout: LerpDirection blends toward the direction captured on arrival. Past
	/// startFireDelay the stage moves to Fire and the timer is cleared for the Fire-stage turn.
	/// </summary>
	private void UpdateDelayFireState()
	{
		mDelayFireAccTime += Time.deltaTime;
		LerpDirection();
		if (mDelayFireAccTime > startFireDelay)
		{
			mCurAttackStage = AttackStage.Fire;
			mDelayFireAccTime = 0;
		}
	}
	
	private void UpdateFireState()
	{
		mShotAccTime += Time.deltaTime;
		// The ammo check comes before the bout check, so an empty clip sends the walker to Reload
		// even mid-bout; the clip is refilled at once here, and UpdateReloadState only supplies
		// the wait.
		if (aiMechWalkerAttribute.curAmmoNum == 0)
		{
			mCurAttackStage = AttackStage.Reload;
			SetAnimationTrigger ("Reload");
			animator.ResetTrigger("FireFront");
			animator.ResetTrigger("FireAround");
			aiMechWalkerAttribute.curAmmoNum = aiMechWalkerAttribute.clipSize;
			mCurAttackStage = AttackStage.Reload;
		}
		else
		{
			// 达到一轮攻击结束
			if (mCurBoutAccFireNum == mCurBoutFireNum)
			{
				if(mCurBoutAccFireNum >= mCurBoutFireNum)
				{
					// Only the fired count is cleared; mCurBoutFireNum is drawn again only in
					// OnArriveDestination.
					mCurBoutAccFireNum = 0;
					animator.ResetTrigger("FireFront");
					animator.ResetTrigger("FireAround");
					SetAnimationTrigger ("EndAttack");
					mCurAttackStage = AttackStage.EndAttack;
				}
			}
			// 没达到一轮攻击射击的次数，则继续射击
			else
			{
				// A shot fires on the first frame after the timer exceeds shotInterval. The timer
				// then restarts from 0, even when no target was shot.
				if (mShotAccTime > aiMechWalkerAttribute.shotInterval)
				{
					if (targetEnemy != null)
					{
						Attack(targetEnemy);
						// One Attack may fire from two fire points yet counts as one shot and one
						// round: with a clip of 4 and a bout of 5, the fifth shot comes after a
						// reload.
						mCurBoutAccFireNum++;
						aiMechWalkerAttribute.curAmmoNum--;
					}
					mShotAccTime = 0;
				}
			}
		}
	}
	
	private void UpdateEndAttackState()
	{
		mEndAttackAccTime += Time.deltaTime;
		// EndAttack waits a fixed 1 second of accumulated frame time before Done is fired.
		if (mEndAttackAccTime > 1)
		{
			animator.SetTrigger ("EndAttack");
			mEndAttackAccTime = 0f;
			mCurAttackStage = AttackStage.Invalid;
			
			OnBehaviorDone();
		}
	}
	
	private void UpdateReloadState()
	{
		mReloadAccTime += Time.deltaTime;
		// After reloadTime the walker returns to DelayFire, not Fire, so it turns again for
		// startFireDelay toward the direction captured on arrival before shooting resumes.
		if (mReloadAccTime > reloadTime)
		{
			mReloadAccTime = 0f;
			if (eAttackType == AttackType.Front)
			{
				animator.SetTrigger("FireFront");
			}
			else if (eAttackType == AttackType.Around)
			{
				animator.SetTrigger("FireAround");
			}
			animator.ResetTrigger("Reload");
			mCurAttackStage = AttackStage.DelayFire;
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
				aiController.AddEnemy(enemyObj);
				if (aiController != null)
				{
					aiController.OnTrigger(BehaviorTriggerType.BeAttack);
				}
			}
			else
			{
				// A damage event carrying no attacker fires BeConcealedBodyAttack instead.
				aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
			}
		}
		else if (e.id == AIEventID.ReceiveComboDamage)
		{
			aiController.OnTrigger(BehaviorTriggerType.BeComboAttack);
		}
		else if (e.id == AIEventID.ReceiveSingleStrongDamage)
		{
			aiController.OnTrigger(BehaviorTriggerType.BeAttackBadly);
		}
		else if (e.id == AIEventID.UnitStealth)
		{
			GameObject hideUnitObj = e.GetData<GameObject>();
			if (aiController != null && hideUnitObj != null &&
				aiController.EnemyList != null && aiController.EnemyList.Count > 0)
			{
				aiController.EnemyList.Remove(hideUnitObj);
				// Only a hidden current target seen during Fire or Reload ends the attack; in
				// other stages the unit is just dropped from the enemy list.
				if (targetEnemy == hideUnitObj)
				{
					if (mCurAttackStage == AttackStage.Fire || mCurAttackStage == AttackStage.Reload)
					{
						aiController.OnTrigger(BehaviorTriggerType.AttackTargetDisappear);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Front aims at the player's enemyAimTarget with up to 0.4 units of jitter, or at another
	/// target's position raised by 1.2 with up to 1 unit of sideways jitter; Around shoots straight
	/// ahead. A raycast up to fireRange on hitLayer decides the hit.
	/// </summary>
	private void FireFromFirePoint (GameObject target_, Transform firePoint_)//射击伤害逻辑
	{
		RaycastHit hitInfo;
		Vector3 rayStart, rayDir;
		PlayerController player = target_.GetComponent<PlayerController>();
		AttackInfo attackInfo = null;
		GameObject hitObj = null;

		float len = 0f;
		
		rayStart = firePoint_.position;
		if (eAttackType == AttackType.Front)
		{
			if (player != null)
			{
				rayDir = (player.enemyAimTarget.position - firePoint_.position + Random.insideUnitSphere * 0.4f).normalized;
			}
			else
			{
				rayDir = (target_.transform.position - firePoint_.position+ new Vector3(Random.insideUnitCircle.x, 1.2f)).normalized;
			}
		}
		else if (eAttackType == AttackType.Around)
		{
			rayDir = gameObject.transform.forward;
		}
		else
		{
			rayDir = gameObject.transform.forward;
		}
		
		if (Physics.Raycast(rayStart, rayDir, out hitInfo, fireRange, hitLayer))
		{
			hitObj = GameManager.Instance.GetEnemyByCollider(hitInfo.collider);
			attackInfo = AttackInfo.BuildAttackInfo_MonsterAttack(aiMechWalkerAttribute, hitInfo, hitObj, false);
			len = hitInfo.distance;
		}
		else
		{
			// On a miss the bullet gets the full fireRange to travel and attackInfo stays null;
			// hitPoint and hitNormal then hold default RaycastHit values.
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
				// Without a projectile prefab, damage is applied immediately by message to the
				// object owning the hit collider; the message is dropped if it has no receiver.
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
	/// Each configured fire point fires its own ray, bullet, muzzle effect and sound at the same
	/// target.
	/// </summary>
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
	
	void OnAnimationEventAttack (int nEventID)
	{
		if(attackAudioClip != null)
		{
			SoundManager.PlaySFX (attackAudioClip, transform.position);
		}
	}
	
	IEnumerator DelayEnterFireStateStand()
	{
		yield return new WaitForSeconds(startFireDelay);
		mCurAttackStage = AttackStage.Fire;
	}
	
	IEnumerator DelayEnterFireStateCrouch()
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
		// The integer Random.Range excludes its maximum, hence +1: with 3 and 5 a bout has 3, 4 or
		// 5 shots.
		mCurBoutFireNum = Random.Range(minFireNumOfPerBout, maxFireNumOfPerBout+1);
	}
	
	private void LerpDirection()
	{
		if (aiController != null && targetEnemy != null)
		{
			curForwardVec = Vector3.Slerp(curForwardVec, targetForwardVec, mDelayFireAccTime/startFireDelay);
			transform.forward = curForwardVec;
			if (animator != null)
			{
				if (eAttackType == AttackType.Front)
				{
					animator.SetTrigger("AttackFront");
				}
				else if (eAttackType == AttackType.Around)
				{
					animator.SetTrigger("AttackAround");
				}
			}
		}
	}
	
	/// <summary>
	/// Turns only about the vertical axis: the target point is flattened to the walker's own
	/// height, so the body never pitches.
	/// </summary>
	private void AdjustDirection()
	{
		if (aiController != null && targetEnemy != null)
		{
			transform.LookAt(new Vector3(targetEnemy.transform.position.x, transform.position.y, targetEnemy.transform.position.z));
			if (eAttackType == AttackType.Front)
			{
				animator.SetTrigger("FireFront");
			}
			else
			{
				animator.SetTrigger("FireAround");
			}
		}
	}
}
