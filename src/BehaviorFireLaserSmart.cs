/*
 * Fires a laser at a selected enemy through three stages driven by Update: a short aim delay, a
 * firing window, and a wind-down that hands control back to the controller. OnEnable picks the
 * target, resets per-run state and, for objects carrying AIControllerThor, takes the shared laser
 * cooldown flag or ends at once when it is not set. While firing, each frame turns the body toward
 * the target, raycasts along a direction fixed for the run, damages what it hits and keeps one
 * laser and one muzzle effect object parented to the fire point. OnBehaviorDone gives the cooldown
 * flag back and destroys those objects so the next run builds fresh ones.
 */
using UnityEngine;

public class BehaviorFireLaserSmart : AIBehaviorSmart 
{
	enum AttackStage
	{
		DelayFire,
		Fire,
		EndAttack
	}

	float fDelayFireAccTime;
	float fShootAccTime;
	float fEndAttackAccTime;

	int iShootCntAcc;

	/// <summary>
	/// Only advanced by Update: DelayFire, then Fire, then EndAttack, with the Interupt event able
	/// to jump straight to EndAttack.
	/// </summary>
	AttackStage eAttackStage;
	Vector3 targetForwardVec = new Vector3();
	Vector3 curForwardVec = new Vector3();
	/// <summary>
	/// Seconds of aiming before firing starts; with 0.3 the Fire stage begins on the first frame
	/// whose accumulated time passes 0.3.
	/// </summary>
	public float fStartFireDelay= 0.3f;

	public LayerMask hitLayer;
	public float fFireRange = 100f;

	/*******************资源参数*******************/
	/* 声音 */
	protected AudioClip attackAudioClip;

	/*******************虚函数*******************/
	/* 构造函数,子类务必定义自己的构造函数 */
	public BehaviorFireLaserSmart(
		Animator animator_, 
		AIControllerSmart aiController_, 
		AICharacterAttributeSmart aiCharacterAttribute_, 
		GameObject gameObject_
	) : base( animator_, aiController_, aiCharacterAttribute_, gameObject_, null)
	{
	}

	/* 初始化激光发射的参数 */
	public float m_LaserStayTime;
	protected GameObject m_LaserPrefab;
	protected GameObject m_FireEffectPrefab;
	public override void InitCustomizedParam(
		GameObject laserPrefab_,
		GameObject fireEffectPrefab_,
		float laserStayTime_,
		AudioClip attackAudioClip_,
		bool hasCoolDown_=false, 
		float coolDownTime_=0f, 
		float behaviorDelayTime_=0f
	)
	{
		m_LaserPrefab = laserPrefab_;
		m_FireEffectPrefab = fireEffectPrefab_;
		m_LaserStayTime = laserStayTime_;
		attackAudioClip = attackAudioClip_;

		bHasCoolDown	= hasCoolDown_;
		fCoolDownTime	= coolDownTime_;

		fBehaviorDelayTime = behaviorDelayTime_;
		// Builds the raycast mask from the Player and cover layers, so the beam stops on either.
		hitLayer = 1 << LayerMask.NameToLayer("Player") | 1 << LayerMask.NameToLayer("cover");
	}

	/* 行为存活 */
	Vector3 dir = new Vector3();
	/// <summary>
	/// Both vectors are reset to zero in OnEnable and zero means not yet chosen, so each run picks
	/// its aim direction and beam end point once and keeps them.
	/// </summary>
	Vector3 PlayerPosition = new Vector3();
	public override void OnEnable()
	{
		base.OnEnable();
		dir = Vector3.zero;
		PlayerPosition = Vector3.zero;
		targetEnemy = SelectTargetEnemy();
		fShootAccTime = 0;
		fEndAttackAccTime = 0;
		curForwardVec = transform.forward;
		if (targetEnemy != null)
			targetForwardVec = (targetEnemy.transform.position - transform.position).normalized;
		if (aiController.EPosStatus == AIControllerSmart.PosStatus.ON_GROUND)
		{
			if (gameObject.GetComponent<AIControllerThor>() != null)
			{
				// True here means the laser may fire; the flag is cleared on use and set back only
				// by OnBehaviorDone.
				if ( gameObject.GetComponent<AIControllerThor>().m_LaserHasCoolDown )
				{
					animator.SetTrigger("LaserStar");
					gameObject.GetComponent<AIControllerThor>().m_LaserHasCoolDown = false;
				}
				else
				{
					// When the flag is unset the behavior reports Done right away and skips the
					// stage reset below.
					aiController.OnTrigger(BehaviorTriggerType.Done);
					return;
				}
			}
			else		
				animator.SetTrigger("LaserStar");
		}
		else if (aiController.EPosStatus == AIControllerSmart.PosStatus.IN_AIR)
		{
			if ( gameObject.GetComponent<AIControllerThor>().m_LaserHasCoolDown )
			{
				animator.SetTrigger("LaserStar");
				gameObject.GetComponent<AIControllerThor>().m_LaserHasCoolDown = false;
			}
			else
			{
				aiController.OnTrigger(BehaviorTriggerType.Done);
				return;
			}
		}
		eAttackStage = AttackStage.DelayFire;
	}

	/* 行为结束 */
	public override void OnDisable()
	{
		base.OnDisable();
	}

	/* 工作状态 */
	public override void Update()
	{
		base.Update();

		if (bPaused)
			return;

		if (!bEnabled || GameManager.isPause)
			return;

		if (targetEnemy == null)
		{
			targetEnemy = SelectTargetEnemy();
		}

		if (targetEnemy != null)
		{
			if (eAttackStage == AttackStage.DelayFire)
			{
				LerpDirection();
				UpdateDelayFireState();
			}
			else if (eAttackStage == AttackStage.Fire)
			{
				LerpDirection();
				UpdateFireState();
			}
			else if (eAttackStage == AttackStage.EndAttack)
			{
				LerpDirection();
				UpdateEndAttackState();
			}
		}
	}

	void UpdateDelayFireState()
	{

		fDelayFireAccTime += Time.deltaTime;
		LerpDirection();
		if (fDelayFireAccTime > fStartFireDelay)
		{
			eAttackStage = AttackStage.Fire;
			fDelayFireAccTime = 0;
		}
	}

	void UpdateFireState()
	{
		// fEndAttackAccTime counts firing time, not wind-down time; each frame until it passes
		// m_LaserStayTime re-fires the laser, so damage is applied once per frame while the ray
		// hits.
		if (fEndAttackAccTime > m_LaserStayTime)
		{
			if (aiController.EPosStatus == AIControllerSmart.PosStatus.ON_GROUND)
			{
				animator.SetTrigger("LaserEnd");
			}
			else
			{
				animator.SetTrigger("LaserEnd");
			}
			eAttackStage = AttackStage.EndAttack;
		}
		else if(targetEnemy != null)
		{
			animator.SetTrigger("LaserATK");
			Attack( targetEnemy);
			fEndAttackAccTime += Time.deltaTime;
		}
	}

	void UpdateEndAttackState()
	{
		if (aiController.EPosStatus == AIControllerSmart.PosStatus.ON_GROUND)
			animator.ResetTrigger("LaserATK");
		else 
			animator.ResetTrigger("LaserATK");
		fEndAttackAccTime = 0;
		OnBehaviorDone();
	
	}

	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);

		if (e.id == AIEventID.Interupt)
		{
			GameObject enemy = e.GetData<GameObject>();
			if (aiController != null)
			{
				aiController.EnemyList.Remove(enemy);
				// Jumping to EndAttack makes the next Update finish the behavior, provided a
				// target still exists.
				eAttackStage = AttackStage.EndAttack;
			}
		}
		else if (e.id == AIEventID.ReceiveDamage)
		{
			base.OnEvent(e);
			GameObject enemy = e.GetData<GameObject>();
			if (enemy != null)
			{
				// Damage from an object with this clone name is ignored entirely, with no enemy
				// added and no trigger.
				if (enemy.name == "Explosion_R20(Clone)")
				{
					return;
				}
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
			aiController.OnTrigger(BehaviorTriggerType.BeComboAttack);
		}
		else if (e.id == AIEventID.ReceiveSingleStrongDamage)
		{
			aiController.OnTrigger(BehaviorTriggerType.BeAttackBadly);
		}
        else if (e.id == AIEventID.UnitStealth)
        {
            GameObject enemy = e.GetData<GameObject>();
            if (aiController != null && enemy != null && aiController.EnemyList != null && aiController.EnemyList.Count > 0)
            {
                aiController.EnemyList.Remove(enemy);
				
				// Only a stealthed target lost during the Fire stage ends the attack; in other
				// stages the behavior carries on.
				if (targetEnemy == enemy && eAttackStage == AttackStage.Fire)
				{
					aiController.OnTrigger(BehaviorTriggerType.AttackTargetDisappear);
				}
            }
        }
	}
	LaserBeamsSystem m_LBSystem;
	GameObject m_LaserObjClone;
	GameObject m_FireEffect;
	Transform m_LaserPoint;
	private RaycastHit m_Hit;
	private AttackInfo m_AttackInfo;
	void OpenLaserFire(GameObject target, Transform firePoint)
	{
		m_LaserPoint = firePoint;
		RaycastHit hit;
		Vector3 sourcePos = firePoint.position;
		PlayerController tempPlayerController = target.GetComponent<PlayerController>();
		if (tempPlayerController != null)
		{
			if (dir == Vector3.zero)
			{
				// Aims at the player's aim point with up to 0.4 units of random offset, normalized
				// to a direction.
				dir = ( tempPlayerController.enemyAimTarget.position - firePoint.position + UnityEngine.Random.insideUnitSphere*0.4f).normalized;
			}
		}
		else
		{
			if (dir == Vector3.zero)
			{
				// For other targets the offset is a random x in [-1, 1], a fixed 1.2 upward and
				// zero z, since the two-argument Vector3 leaves z at zero.
				dir = ( target.transform.position - firePoint.position + new Vector3( UnityEngine.Random.insideUnitCircle.x, 1.2f) ).normalized;
			}
		}

		float finalFireRange = 0f;
		GameObject hitEnemyObj = null;

		// Only a hit on the Player or cover layers within fFireRange produces an AttackInfo; a
		// miss sets it to null so no damage message goes out this frame.
		if (Physics.Raycast(sourcePos, dir, out hit, fFireRange, hitLayer))
		{
			m_Hit = hit;
			hitEnemyObj = GameManager.Instance.GetEnemyByCollider(hit.collider);
			m_AttackInfo = AttackInfo.BuildAttackInfo_MonsterAttack(aiCharacterAttribute, hit, hitEnemyObj, false);
			finalFireRange = hit.distance;
		}
		else
		{
			m_AttackInfo = null;
			finalFireRange = fFireRange;
		}

		// Created once per run and parented to the fire point so it follows it. It is destroyed
		// in OnBehaviorDone.
		if (m_FireEffectPrefab != null && m_FireEffect == null)
		{
			 m_FireEffect = (GameObject)GameObject.Instantiate(m_FireEffectPrefab);
			m_FireEffect.transform.parent = m_LaserPoint;
			m_FireEffect.transform.localPosition = Vector3.zero;
			m_FireEffect.transform.localScale = Vector3.one;
			m_FireEffect.transform.localRotation = Quaternion.identity;
			m_FireEffect.transform.rotation = Quaternion.LookRotation(-m_LaserPoint.forward);
		}


		if (m_LaserPrefab != null)
		{
			// A null m_LBSystem is the signal to build the beam object, and OnBehaviorDone
			// restores that state by clearing it.
			if (m_LBSystem == null)
			{
				 GameObject go = (GameObject)GameObject.Instantiate(m_LaserPrefab);
				 m_LaserObjClone = go;
				m_LaserObjClone.transform.parent = m_LaserPoint;
				m_LaserObjClone.transform.localPosition = Vector3.zero;
				m_LaserObjClone.transform.localScale = Vector3.one;
				 m_LBSystem = m_LaserObjClone.GetComponent<LaserBeamsSystem>();
			}

			if (m_LBSystem != null)
			{
				m_LBSystem.StarPoint = m_LaserPoint;
				m_LBSystem.fireRange = fFireRange;
				UIHelper.SetVisible(m_LBSystem.gameObject, true);
			}
			if (PlayerPosition == Vector3.zero)
			{
				// The beam visual targets the player's aim point as read on the first firing
				// frame, independent of the target passed in.
				PlayerPosition = PlayerController.Instance.enemyAimTarget.position;
			}
			m_LBSystem.ShotLaserBeams(PlayerPosition);
		}

		if (m_AttackInfo != null)
		{
			// OnDamage and OnHit are sent to the hit object without requiring a receiver, so a
			// target with no handler is silently skipped.
			m_AttackInfo.hitTarget.SendMessage( "OnDamage", m_AttackInfo, SendMessageOptions.DontRequireReceiver);
			m_AttackInfo.hitTarget.SendMessage( "OnHit",	m_AttackInfo, SendMessageOptions.DontRequireReceiver);
		}
		
		if (attackAudioClip != null)
		{
			NGUITools.PlaySound(attackAudioClip);
		}

	}
	void Attack(GameObject target)
	{
		if (aiCharacterAttribute != null && aiCharacterAttribute.m_LaserPoint != null)
		{
			OpenLaserFire(target, aiCharacterAttribute.m_LaserPoint);
		}
	}
	
	/* 攻击动画事件的响应 */
	void OnAnimationEventAttack(int nEventID)
	{
		if (attackAudioClip != null)
		{
			SoundManager.PlaySFX(attackAudioClip, transform.position);
		}
	}

	void OnBehaviorDone()
	{
		if (aiController != null)
		{
			aiController.OnTrigger(BehaviorTriggerType.Done);
			if (gameObject.GetComponent<AIControllerThor>() != null)
			{
				gameObject.GetComponent<AIControllerThor>().m_LaserHasCoolDown = true;
			}
			// Destroying and nulling these makes the next OpenLaserFire instantiate new laser and
			// effect objects.
			Object.DestroyObject(m_LaserObjClone);
			Object.DestroyObject(m_FireEffect);
			m_LBSystem = null;
			m_LaserObjClone = null;
			m_FireEffect = null;
		}
	}

	void LerpDirection()
	{
		if (aiController != null && targetEnemy != null)
		{		
			UnityEngine.Vector3 lerpDir = targetEnemy.transform.position - transform.position;
			// Unless the controller asks to look straight at the enemy, height is dropped so the
			// body turns only around the vertical axis; the facing is set outright, not blended.
			if (aiController.lookEnemyDirect == false)
			{
				lerpDir.y = 0;
			}
			transform.forward = lerpDir.normalized;
		}
	}
}
