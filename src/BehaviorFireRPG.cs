/*
 * Makes a soldier lock onto a player with an optional laser sight and fire one RPG, after the
 * BehaviorMove base reports arrival at a path point. OnArriveDestination takes the point's shoot
 * type and enters Locking. Update keeps the soldier facing the target while locking and steps
 * through Locking, Firing and Fired. All timing compares the base class's behaviorStayTime against
 * sums of lockTime, rocketFlyAdjustedDelay and wrapUpBehaviorTime. rocketFlyAdjustedDelay is reset
 * to rocketFlyDelay on each enable and lengthened by the shoot type on the first locking frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class BehaviorFireRPG : BehaviorMove
{
	#region Enums
	[HideInInspector]
	private enum FireRPGState
	{
		Invalid,
		Locking,
		Firing,
		Fired
	}
	#endregion

	#region Public fields
	public Vector3 launchPositionOffset;

	public float lockTime				= 1.0f;
	/// <summary>
	/// Base wait between lock and launch. OnEnable copies it into rocketFlyAdjustedDelay, which the
	/// shoot type then lengthens.
	/// </summary>
	public float rocketFlyDelay			= 1.0f;
	public float rocketFlyAdjustedDelay	= 1.0f;
	public float rocketSpeed			= 5.0f;
	public float damageRange;
	public string alertSpriteName		= "Rocket_soldier";

	// Audios
	public AudioSource alertRoarSound;
	public AudioSource rocketLaunchSound;

	// Prefabs
	public RPG rpgPrefab;

	/// <summary>
	/// Selects the shorter standing delay, 0.8 s instead of 1.5 s.
	/// </summary>
	public bool m_IsUseUserConfig;
	#endregion

	#region Protected fields
	private bool lockingInitialized;
	private float lockingAccTime;
	private FireRPGState mCurStage;
	/// <summary>
	/// Stays Crouch until a reached path point supplies its own shoot type.
	/// </summary>
	private EnemyPathPoint.ShootType mFireDirectionType = EnemyPathPoint.ShootType.Crouch;
	private Vector3 posTarget = new Vector3();
	/// <summary>
	/// How long the Fired stage lasts before the behavior reports Done.
	/// </summary>
	private float wrapUpBehaviorTime = 3.0f;
	#endregion

	public override void Awake()
	{
		base.Awake();
	}

	public override void OnEnable()
	{
		base.OnEnable();

		rocketFlyAdjustedDelay = rocketFlyDelay;
	}

	/// <summary>
	/// Takes the shoot type of the reached path point and starts locking.
	/// </summary>
	protected override void OnArriveDestination()
	{
		// A point without an EnemyPathPoint component keeps the previous shoot type.
		EnemyPathPoint pathPoint = moveTargets[curTargetID].gameObject.GetComponent<EnemyPathPoint>();

		if (pathPoint != null)
		{
			mFireDirectionType = pathPoint.eShootType;
		}

		animator.ResetTrigger(behaviorBeginTrigger);

		mCurStage = FireRPGState.Locking;
		SetLaserVisible(true);
	}

	private void SetLaserVisible(bool bVisible)
	{
		// Only IntelligentSolider controllers with a laser object have a sight; for any other
		// controller this method does nothing.
		IntelligentSolider soldier = aiController as IntelligentSolider;

		if (soldier != null && soldier.laserObject != null)
		{
			if (bVisible)
			{
				LaserEffect laser = soldier.laserObject.GetComponent<LaserEffect>();

				if (laser != null && aiController.EnemyList != null && targetEnemy != null)
				{
					laser.CurTarget = targetEnemy;
					// The scan spans the lock plus the launch delay.
					laser.fScanTime = lockTime + rocketFlyAdjustedDelay;
				}
			}

			soldier.laserObject.SetActive(bVisible);
		}
	}

	/// <summary>
	/// Selects the first enemy that is a player.
	/// </summary>
	protected override GameObject SelectTargetEnemy()
	{
		int enemyCount = aiController.EnemyList.Count;

		if (enemyCount <= 0)
		{
			return null;
		}

		// Returns the first enemy that has a PlayerController and skips all others. Returns null
		// when the list is empty or holds no player.
		for (int i = 0; i < aiController.EnemyList.Count; i++)
		{
			PlayerController player = aiController.EnemyList[i].GetComponent<PlayerController>();

			if (player != null)
			{
				return aiController.EnemyList[i];
			}
		}

		return null;
	}

	private void UpdateLockingState()
	{
		if (!lockingInitialized)
		{
			animator.SetTrigger("Lock");

			UIHelper.SendMsgToUI("UIMain", "OnPlayerBombed", null);
			UIHelper.SendMsgToUI("UIMain", "SetBombingTipsSprite", alertSpriteName);

			// targetEnemy may be null on the first locking frame, so it is checked before use.
			if (targetEnemy != null)
			{
				posTarget = targetEnemy.transform.position;
			}

			if (alertRoarSound)
			{
				alertRoarSound.Play();
			}

			// The shoot type sets the fire animation and the extra delay. Crouching adds 0.1 s;
			// standing adds 0.8 s with the user config or 1.5 s without. With lockTime 1.0 and
			// rocketFlyDelay 1.0, a standing shot without user config fires after 3.5 s of stay
			// time and ends after 6.5 s.
			if (mFireDirectionType == EnemyPathPoint.ShootType.Crouch)
			{
				animator.SetFloat("FireDir", 0.0f);
				rocketFlyAdjustedDelay += 0.1f;
			}
			else if (mFireDirectionType == EnemyPathPoint.ShootType.Stand)
			{
				animator.SetFloat("FireDir", 1.0f);

				if (m_IsUseUserConfig)
				{
					rocketFlyAdjustedDelay += 0.8f;
				}
				else
				{
					rocketFlyAdjustedDelay += 1.5f;
				}
			}

			lockingInitialized = true;
		}

		// Once behaviorStayTime passes lockTime, BeginFire is triggered if a target exists and the
		// stage moves to Firing.
		if (behaviorStayTime > lockTime)
		{
			if (targetEnemy != null)
			{
				mCurStage = FireRPGState.Fired;
				animator.SetTrigger("BeginFire");
			}

			mCurStage = FireRPGState.Firing;
			animator.ResetTrigger("Lock");
		}
	}

	private void UpdateFiringState()
	{
		// Runs once. The rocket spawns at the fire point aimed straight at the target with no
		// random spread, and the stage becomes Fired even when there is no target.
		if (behaviorStayTime > lockTime + rocketFlyAdjustedDelay)
		{
			SetLaserVisible(false);

			if (rocketLaunchSound)
			{
				rocketLaunchSound.Play();
			}

			if (targetEnemy != null)
			{
				RPG rpg = (RPG)Instantiate(rpgPrefab, aiCharacterAttribute.firePoint.position + launchPositionOffset, Quaternion.identity);

				Vector3 forwardDir = (targetEnemy.transform.position - aiCharacterAttribute.firePoint.position).normalized;
				rpg.transform.rotation = Quaternion.LookRotation(forwardDir);

				if (rpg != null)
				{
					rpg.rocketAttack = aiCharacterAttribute.bomb_attack;
					rpg.rocketSpeed = rocketSpeed;
					rpg.damageRange = damageRange;
				}
			}

			mCurStage = FireRPGState.Fired;
		}
	}

	private void UpdateFiredState()
	{
		// EndAttackDir mirrors the FireDir chosen while locking: 0 for crouch and 1 for stand.
		if (behaviorStayTime > lockTime + rocketFlyAdjustedDelay + wrapUpBehaviorTime)
		{
			animator.SetTrigger("EndAttack");

			if (mFireDirectionType == EnemyPathPoint.ShootType.Crouch)
			{
				animator.SetFloat("EndAttackDir", 0.0f);
			}
			else if (mFireDirectionType == EnemyPathPoint.ShootType.Stand)
			{
				animator.SetFloat("EndAttackDir", 1.0f);
			}

			mCurStage = FireRPGState.Invalid;
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
	}

	public override void OnDisable()
	{
		base.OnDisable();

		// Clearing lockingInitialized makes the next lock replay its trigger, UI warning and delay
		// adjustment.
		mCurStage = FireRPGState.Invalid;
		animator.ResetTrigger("BeginFire");
		animator.ResetTrigger("Lock");

		lockingInitialized = false;
	}

	public override void Update()
	{
		base.Update();

		// The soldier faces the target only while locking.
		if (mCurStage == FireRPGState.Locking && targetEnemy != null)
		{
			Vector3 forwardDir = (targetEnemy.transform.position - transform.position).normalized;
			transform.forward = forwardDir;
		}

		if (mCurStage == FireRPGState.Locking)
		{
			UpdateLockingState();
		}
		else if (mCurStage == FireRPGState.Firing)
		{
			UpdateFiringState();
		}
		else if (mCurStage == FireRPGState.Fired)
		{
			UpdateFiredState();
		}
	}

	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);

		if (e.id == AIEventID.TargetDisappeared)
		{
			// A lost target ends the behavior immediately, whatever the stage.
			GameObject targetDisappared = e.GetData<GameObject>();
			aiController.EnemyList.Remove(targetDisappared);
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
		else if (e.id == AIEventID.UnitStealth)
		{
			// Stealth aborts the attack only when the hidden unit is the current target and
			// locking is still under way.
			GameObject targetDisappared = e.GetData<GameObject>();

			if (targetDisappared != null && aiController.EnemyList != null && aiController.EnemyList.Count > 0)
			{
				aiController.EnemyList.Remove(targetDisappared);

				if (targetEnemy == targetDisappared && mCurStage == FireRPGState.Locking)
				{
					aiController.OnTrigger(BehaviorTriggerType.AttackTargetDisappear);
				}
			}
		}
	}
}
