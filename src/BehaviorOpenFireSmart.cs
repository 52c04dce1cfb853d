/*
 * Runs a ranged attack for an AI unit in three stages. First it waits while turning toward the
 * target, then it fires every shotInterval until ammo runs out, and finally it clears the animator
 * and reports Done after one second. Each shot casts a ray from every fire point toward a jittered
 * aim point. The hit is then handed to the PVP layer, carried by a spawned SimpleBullet, or
 * applied directly with OnDamage and OnHit messages. OnEvent feeds damage and stealth events back
 * into the controller's enemy list and triggers. InitCustomizedParam is expected to run before
 * OnEnable, since it sets the hit mask, muzzle prefab and delays.
 */
using System.Collections.Generic;
using UnityEngine;

public class BehaviorOpenFireSmart : AIBehaviorSmart
{
	private enum AttackStage
	{
		DelayFire,
		Fire,
		EndAttack
	}

	private float fDelayFireAccTime;

	public float fireTime = 1f;

	/// <summary>
	/// Seconds spent in DelayFire before firing starts; InitCustomizedParam replaces this default
	/// of 20.
	/// </summary>
	public float fStartFireDelay = 20f;

	private float fShootAccTime;

	private float fEndAttackAccTime;

	public LayerMask hitLayer;

	public float fFireRange = 100f;

	private Vector3 targetForwardVec = default(Vector3);

	private Vector3 curForwardVec = default(Vector3);

	/// <summary>
	/// Counts shots fired during one activation; OnEnable resets it.
	/// </summary>
	private int iShootCntAcc;

	private AttackStage eAttackStage;

	protected AudioClip attackAudioClip;

	protected GameObject muzzleEffectPrefab;

	public BehaviorOpenFireSmart(Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_)
		: base(animator_, aiController_, aiCharacterAttribute_, gameObject_, null)
	{
	}

	public override void InitCustomizedParam(GameObject muzzleEffect_, AudioClip attackAudioClip_, float fireDelayTime_ = 0f, bool hasCoolDown_ = false, float coolDownTime_ = 0f, float behaviorDelayTime_ = 0f)
	{
		muzzleEffectPrefab = muzzleEffect_;
		attackAudioClip = attackAudioClip_;
		bHasCoolDown = hasCoolDown_;
		fCoolDownTime = coolDownTime_;
		fBehaviorDelayTime = behaviorDelayTime_;
		fStartFireDelay = fireDelayTime_;
		if (aiController.aiType == AIType.UAV)
		{
			// UAVs hit the Enemy layer and everything else hits the Player layer. Both masks add
			// cover, so cover stops the ray.
			hitLayer = (int)(1 << LayerMask.NameToLayer("Enemy") | (1 << LayerMask.NameToLayer("cover")));
		}
		else
		{
			hitLayer = (int)(1 << LayerMask.NameToLayer("Player") | (1 << LayerMask.NameToLayer("cover")));
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();
		targetEnemy = SelectTargetEnemy();
		fShootAccTime = 0f;
		iShootCntAcc = 0;
		fEndAttackAccTime = 0f;
		curForwardVec = transform.forward;
		if (targetEnemy != null)
		{
			targetForwardVec = (targetEnemy.transform.position - transform.position).normalized;
		}
		// BeginFire is 1 on the ground and 2 in the air; OnDisable sets it back to -1.
		if (aiController.EPosStatus == AIControllerSmart.PosStatus.ON_GROUND)
		{
			animator.SetInteger("BeginFire", 1);
		}
		else if (aiController.EPosStatus == AIControllerSmart.PosStatus.IN_AIR)
		{
			animator.SetInteger("BeginFire", 2);
		}
		if (aiController.EShootDirection == EnemyPathPoint.ShootType.Crouch)
		{
			// Only Crouch sets FireDir, to 90; other shoot types leave it as it was.
			animator.SetFloat("FireDir", 90f);
		}
		eAttackStage = AttackStage.DelayFire;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		animator.SetInteger("BeginFire", -1);
		if (aiController.EPosStatus == AIControllerSmart.PosStatus.ON_GROUND)
		{
			animator.SetInteger("EndAttack", -1);
		}
		else
		{
			animator.SetInteger("EndAttack", -1);
		}
		eAttackStage = AttackStage.DelayFire;
	}

	public override void Update()
	{
		base.Update();
		if (bPaused)
		{
			return;
		}
		if (!bEnabled || GameManager.isPause)
		{
			return;
		}
		if (targetEnemy == null)
		{
			targetEnemy = SelectTargetEnemy();
		}
		// While the shared UAV controller reports a timeout, each unit in this behavior reports
		// Done instead of attacking.
		if (AIControllerUAV.m_AIControllerUAV != null && AIControllerUAV.m_AIControllerUAV.m_IsTimeOut)
		{
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
		else
		{
			if (!(targetEnemy != null))
			{
				return;
			}
			// Only the current stage's handler runs; the Fire and EndAttack stages also keep
			// turning toward the target.
			if (eAttackStage == AttackStage.DelayFire)
			{
				UpdateDelayFireState();
			}
			else if (eAttackStage == AttackStage.Fire)
			{
				AdjustDirection();
				UpdateFireState();
			}
			else if (eAttackStage == AttackStage.EndAttack)
			{
				AdjustDirection();
				UpdateEndAttackState();
			}
		}
	}

	/// <summary>
	/// Turns toward the target until fStartFireDelay seconds have built up. It then enters Fire and
	/// resets the timer, but only for the Crouch or Stand shoot types; any other type stays in
	/// DelayFire.
	/// </summary>
	private void UpdateDelayFireState()
	{
		fDelayFireAccTime += Time.deltaTime;
		if (fDelayFireAccTime < fStartFireDelay)
		{
			LerpDirection();
		}
		else if (aiController.EShootDirection == EnemyPathPoint.ShootType.Crouch)
		{
			eAttackStage = AttackStage.Fire;
			fDelayFireAccTime = 0f;
		}
		else if (aiController.EShootDirection == EnemyPathPoint.ShootType.Stand)
		{
			eAttackStage = AttackStage.Fire;
			fDelayFireAccTime = 0f;
		}
	}

	private void UpdateFireState()
	{
		fShootAccTime += Time.deltaTime;
		// At zero ammo, whichever of the listed controllers is present is flagged as empty.
		// EndAttack is set to 1 on the ground or 2 elsewhere, and the stage switches.
		if (aiCharacterAttribute.curAmmoNum == 0)
		{
			if (gameObject.GetComponent<AIControllerThor>() != null)
			{
				gameObject.GetComponent<AIControllerThor>().m_IsAmmoEmpty = true;
			}
			else if (gameObject.GetComponent<AIControllerCopter>() != null)
			{
				gameObject.GetComponent<AIControllerCopter>().m_IsAmmoEmpty = true;
			}
			else if (gameObject.GetComponent<AIControllerTurret>() != null)
			{
				gameObject.GetComponent<AIControllerTurret>().m_IsAmmoEmpty = true;
			}
			else if (gameObject.GetComponent<AIControllerMachineGunner>() != null)
			{
				gameObject.GetComponent<AIControllerMachineGunner>().m_IsAmmoEmpty = true;
			}
			if (aiController.EPosStatus == AIControllerSmart.PosStatus.ON_GROUND)
			{
				animator.SetInteger("EndAttack", 1);
			}
			else
			{
				animator.SetInteger("EndAttack", 2);
			}
			eAttackStage = AttackStage.EndAttack;
		}
		else
		{
			// A shot fires only once more than shotInterval seconds have passed, and the leftover
			// time is dropped. With a 0.25 interval and 0.1-second frames, shots land on every
			// third frame.
			if (!(fShootAccTime > aiCharacterAttribute.shotInterval))
			{
				return;
			}
			if (targetEnemy != null)
			{
				Attack(targetEnemy);
				iShootCntAcc++;
				if (aiController.aiType != AIType.UAV)
				{
					// UAV shots do not decrement curAmmoNum.
					aiCharacterAttribute.curAmmoNum--;
				}
			}
			fShootAccTime = 0f;
		}
	}

	private void UpdateEndAttackState()
	{
		// After more than one second in EndAttack, the animator parameter is cleared and the
		// controller is told Done.
		fEndAttackAccTime += Time.deltaTime;
		if (fEndAttackAccTime > 1f)
		{
			if (aiController.EPosStatus == AIControllerSmart.PosStatus.ON_GROUND)
			{
				animator.SetInteger("EndAttack", -1);
			}
			else
			{
				animator.SetInteger("EndAttack", -1);
			}
			fEndAttackAccTime = 0f;
			OnBehaviorDone();
		}
	}

	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);
		// A dead target is removed from the enemy list, and the attack jumps straight to its end
		// stage.
		if (e.id == AIEventID.TargetDead)
		{
			GameObject deadTarget = e.GetData<GameObject>();
			if (!(aiController != null))
			{
				return;
			}
			aiController.EnemyList.Remove(deadTarget);
			eAttackStage = AttackStage.EndAttack;
		}
		else if (e.id == AIEventID.ReceiveDamage)
		{
			base.OnEvent(e);
			// Damage from an Explosion is ignored. A known attacker is added as an enemy and
			// raises BeAttack, and damage without an attacker raises BeConcealedBodyAttack.
			GameObject attacker = e.GetData<GameObject>();
			if (attacker != null)
			{
				if (attacker.GetComponent<Explosion>() != null)
				{
					return;
				}
				aiController.AddEnemy(attacker);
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
			GameObject stealthedUnit = e.GetData<GameObject>();
			// A stealthed unit is always dropped from the list, but the attack is aborted only
			// when that unit is the current target and firing is underway.
			if (aiController != null && stealthedUnit != null && aiController.EnemyList != null && aiController.EnemyList.Count > 0)
			{
				aiController.EnemyList.Remove(stealthedUnit);
				if (targetEnemy == stealthedUnit && eAttackStage == AttackStage.Fire)
				{
					aiController.OnTrigger(BehaviorTriggerType.AttackTargetDisappear);
				}
			}
		}
	}

	private void OpenFireOnce(GameObject target, Transform firePoint)
	{
		RaycastHit hitInfo;
		Vector3 position = firePoint.position;
		PlayerController targetPlayer = target.GetComponent<PlayerController>();
		// Against a player, the ray aims at enemyAimTarget with up to 0.4 units of spread in any
		// direction. Against anything else it aims 1.2 units above the target (0.3 in PVP), with
		// up to one unit of sideways spread on x.
		Vector3 aimDirection = ((!(targetPlayer != null)) ? ((!GameMode.IsPVP) ? (target.transform.position - firePoint.position + new Vector3(Random.insideUnitCircle.x, 1.2f)).normalized : (target.transform.position - firePoint.position + new Vector3(Random.insideUnitCircle.x, 0.3f)).normalized) : (targetPlayer.enemyAimTarget.position - firePoint.position + Random.insideUnitSphere * 0.4f).normalized);
		AttackInfo attackInfo = null;
		float distance = 0f;
		Vector3 hitPoint = Vector3.zero;
		GameObject hitEnemy = null;
		// Hit data is filled only when the ray hits within fFireRange and, in PVP, the opponent is
		// still alive; otherwise the shot runs the full range and hits nothing.
		if (Physics.Raycast(position, aimDirection, out hitInfo, fFireRange, hitLayer))
		{
			if (!GameMode.IsPVP || RTGame.opp_role_info.IsAlive())
			{
				hitEnemy = GameManager.Instance.GetEnemyByCollider(hitInfo.collider);
				attackInfo = AttackInfo.BuildAttackInfo_MonsterAttack(aiCharacterAttribute, hitInfo, hitEnemy, false);
				distance = hitInfo.distance;
				hitPoint = hitInfo.point;
			}
			else
			{
				distance = fFireRange;
			}
		}
		else
		{
			distance = fFireRange;
		}
		// In PVP, damage goes through RTData with the resolved enemy, which may be null. Outside
		// PVP, a projectile prefab takes priority, so the bullet carries attackInfo instead of the
		// messages below.
		if (GameMode.IsPVP)
		{
			RTData.Instance.DoDamageShootAI(RTData.Instance.playerUniqueId, hitEnemy, HitPart.Body, firePoint.position, hitPoint, aiCharacterAttribute.attack);
		}
		else if (aiCharacterAttribute.projectilePrefab != null)
		{
			GameObject bulletObject = Object.Instantiate(aiCharacterAttribute.projectilePrefab, aiCharacterAttribute.firePoints[0].position, Quaternion.LookRotation(aimDirection)) as GameObject;
			if (bulletObject != null)
			{
				SimpleBullet bullet = bulletObject.GetComponent<SimpleBullet>();
				if (bullet != null)
				{
					bullet.distance = distance;
					bullet.attackInfo = attackInfo;
					bullet.hitObject = hitEnemy;
					bullet.hitPoint = hitInfo.point;
					bullet.hitNormal = hitInfo.normal;
					bullet.bomb_from = -1;
				}
			}
		}
		else if (attackInfo != null)
		{
			attackInfo.hitTarget.SendMessage("OnDamage", attackInfo, SendMessageOptions.DontRequireReceiver);
			attackInfo.hitTarget.SendMessage("OnHit", attackInfo, SendMessageOptions.DontRequireReceiver);
		}
		// One muzzle flash spawns per fire point and is parented to it, so it follows the barrel.
		GameObject muzzleEffect = Object.Instantiate(muzzleEffectPrefab) as GameObject;
		if (firePoint != null && muzzleEffect != null)
		{
			muzzleEffect.transform.parent = firePoint;
			muzzleEffect.transform.localPosition = Vector3.zero;
			muzzleEffect.transform.localScale = Vector3.one;
			muzzleEffect.transform.rotation = Quaternion.LookRotation(firePoint.forward);
		}
		if (attackAudioClip != null)
		{
			SoundManager.PlaySFX(attackAudioClip, transform.position);
		}
	}

	private void Attack(GameObject target)
	{
		// Every fire point fires once per call while ammo drops by one: two fire points cast two
		// rays per interval.
		if (aiCharacterAttribute != null && aiCharacterAttribute.firePoints != null)
		{
			for (int i = 0; i < aiCharacterAttribute.firePoints.Length; i++)
			{
				OpenFireOnce(target, aiCharacterAttribute.firePoints[i]);
			}
		}
	}

	private void OnAnimationEventAttack(int nEventID)
	{
		if (attackAudioClip != null)
		{
			SoundManager.PlaySFX(attackAudioClip, transform.position);
		}
	}

	private void OnBehaviorDone()
	{
		if (aiController != null)
		{
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
	}

	/// <summary>
	/// Turning during DelayFire uses the same AdjustDirection call as the Fire and EndAttack
	/// stages.
	/// </summary>
	private void LerpDirection()
	{
		AdjustDirection();
	}
}
