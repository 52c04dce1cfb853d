/*
 * Runs an enemy laser attack as a per-frame state machine. Once a target is chosen on enable, the
 * upper body turns from straight ahead toward a middle aim point during a prepare delay. It then
 * sweeps a beam back and forth between a left and a right aim point for a configured number of
 * passes, turns back to where it started and reports Done. LateUpdate counts down the shared timer
 * fBehaviorTime and dispatches to the current stage's handler, which lerps toward aimTo and, when
 * the timer runs out, sets the next stage, timer and aim points. The beam and muzzle effect are
 * created lazily while firing and destroyed when sweeping ends or the behavior is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class BehaviorFireLaserSmartNormal : AIBehaviorSmart {

	private BehaviorParam_Laser behaviorConfig;
	/// <summary>
	/// Bit mask of the Player, cover and Scene layers. A damage raycast stops at the first of these
	/// it meets, so cover or scenery in front of the player blocks the hit.
	/// </summary>
	public LayerMask hitLayer;
	private enum AttackStage
	{
		Invalid,
		DelayFire,
		Fire,
		EndAttack,
	}
	/// <summary>
	/// Selects the handler in LateUpdate. Invalid matches no branch, so the behavior idles until it
	/// is re-enabled.
	/// </summary>
	private AttackStage eAttackStage = AttackStage.DelayFire;
	/// <summary>
	/// Countdown shared by all stages. Each stage sets it to its own duration, and the handlers
	/// compare it against zero.
	/// </summary>
	private float fBehaviorTime = -1.0f;

	private Vector3 aimFrom = Vector3.zero;
	private Vector3 aimTo = Vector3.zero;
	private LaserBeamsSystem m_LBSystem;
	private float fFireDamageTime = -1.0f;
	/// <summary>
	/// Sweeps left before firing ends; it is decremented at the end of each sweep.
	/// </summary>
	private int fFireLoopCount = -1;
	private GameObject m_LaserObj;
	private GameObject m_FireEffect;

	private Vector3 aimPointLeft = Vector3.zero;
	private Vector3 aimPointRight = Vector3.zero;
	private Vector3 aimPointMiddle = Vector3.zero;

	private bool isPrepareStart;

	/// <summary>
	/// -1 means the current sweep heads to aimPointLeft and 1 means aimPointRight; the sign is
	/// flipped after each sweep.
	/// </summary>
	private int aimDir;
	/// <summary>
	/// Point laserRange ahead of the body when preparing starts; the wind-down stage turns back to
	/// it.
	/// </summary>
	private Vector3 aimOrigin = Vector3.zero;

	public BehaviorFireLaserSmartNormal(Animator animator_,AIControllerSmart aiController_,AICharacterAttributeSmart aiCharacterAttribute_,GameObject gameObject_,BehaviorParam param) : base(animator_,aiController_,aiCharacterAttribute_,gameObject_,param)
	{
		UnityEditorDebugLog.PrintLog("---BehaviorFireLaserSmartNormal--- constructor");
		behaviorConfig = (BehaviorParam_Laser)param;
		hitLayer = 1 << LayerMask.NameToLayer ("Player") 
				 | 1 << LayerMask.NameToLayer ("cover")
				 | 1 << LayerMask.NameToLayer ("Scene");
	}

	public override void OnEnable() {
		base.OnEnable ();

		targetEnemy = SelectTargetEnemy ();

		if(targetEnemy != null) {
			StartDelayFire();
		} else {
			eAttackStage = AttackStage.Invalid;
			OnBehaviorDone();
		}
	}
	
	public override void OnDisable() {
		base.OnDisable ();
		
		destroyLaser ();
	}

	public override bool LateUpdate() {
		if (!base.LateUpdate()) {
			return false;
		}

		// The timer keeps running in every stage, including Invalid, but only the stage handlers
		// act on it.
		fBehaviorTime -= Time.deltaTime;

		if (eAttackStage == AttackStage.DelayFire) {
			UpdateDelayFireState();
		} else if (eAttackStage == AttackStage.Fire) {
			UpdateFireState();
		} else if(eAttackStage == AttackStage.EndAttack)
		{
			UpdateEndAttackState();
		}

		return true;
	}

	void StartDelayFire()
	{
		animator.SetTrigger (behaviorConfig.animationKeys [0]);

		if (behaviorConfig.laserType == BehaviorParam_Laser.ELaserType.StrafePlayerPathPoint)
		{
			// Strafe mode spans the whole row of path points around the player's last move target.
			// Following the leftPathPoint and rightPathPoint links to their ends gives the two
			// sweep endpoints.
			PathPoint pathPoint = PathPoint.GetPathPointByUniqueID(PlayerController.Instance.pathFinder.last_move_target_path_point);
			PathPoint tempLeft = pathPoint;
			PathPoint tempRight = pathPoint;
			
			while(tempLeft.leftPathPoint != null)
			{
				tempLeft = tempLeft.leftPathPoint;
			}
			
			while(tempRight.rightPathPoint != null)
			{
				tempRight = tempRight.rightPathPoint;
			}
			
			aimPointLeft = tempLeft.transform.position;
			aimPointRight = tempRight.transform.position;
			
			// Both ends are set to the player's aim height so the sweep stays level.
			aimPointLeft.y = PlayerController.Instance.enemyAimTarget.position.y;
			aimPointRight.y = PlayerController.Instance.enemyAimTarget.position.y;
			
			aimPointMiddle = (aimPointLeft + aimPointRight) / 2.0f;
			// Each end is pushed 2 units further out from the middle. For ends at x=0 and x=10 the
			// middle is 5, so the sweep runs from -2 to 12.
			aimPointLeft = aimPointLeft + 2.0f * (aimPointLeft - aimPointMiddle).normalized;
			aimPointRight = aimPointRight + 2.0f * (aimPointRight - aimPointMiddle).normalized;
		}
		else if (behaviorConfig.laserType == BehaviorParam_Laser.ELaserType.LockEnemy)
		{
			if (targetEnemy == PlayerController.Instance.gameObject)
			{
				aimPointMiddle = PlayerController.Instance.enemyAimTarget.position;
			}
			else {
				// A non-player target is aimed 1.2 units above its position, with a random x
				// offset between -1 and 1. Left and right both equal the middle, so the sweep
				// stays on one point.
				aimPointMiddle = targetEnemy.transform.position + new Vector3(UnityEngine.Random.insideUnitCircle.x, 1.2f);
			}
			aimPointLeft = aimPointMiddle;
			aimPointRight = aimPointMiddle;
		}
		
		isPrepareStart = false;
		
		eAttackStage = AttackStage.DelayFire;
		fBehaviorTime = behaviorConfig.laserPrepareTime;
		
		aimTo = aimPointMiddle;
	}
	void UpdateDelayFireState()
	{
		if(!isPrepareStart) {
			isPrepareStart = true;
			aimOrigin = transform.position + transform.forward * behaviorConfig.laserRange;
			aimFrom = aimOrigin;
		}

		if(fBehaviorTime > 0) {
			// The lerp fraction is the share of prepare time already elapsed. With a prepare time
			// of 2 and 0.5 remaining, the body aims 75% of the way from aimOrigin to the middle.
			UpdateUpbodyRotation(Vector3.Lerp(aimFrom,aimTo,(behaviorConfig.laserPrepareTime - fBehaviorTime) / behaviorConfig.laserPrepareTime));
		} else {
			UpdateUpbodyRotation(aimTo);
			eAttackStage = AttackStage.Fire;
			// The first sweep gets half a loop time, but its lerp fraction uses the full loop
			// time. It therefore starts at 0.5, the middle point where aiming ended, and covers
			// the remaining half of the span.
			fBehaviorTime = behaviorConfig.laserOneFireLoopTime / 2.0f;
			// Set to zero so the first Fire frame drives it negative and deals damage at once.
			fFireDamageTime = 0;
			fFireLoopCount = behaviorConfig.laserFireLoopCount;

			// Range(1,100) on ints returns 1 to 99, so the first sweep goes left with a chance of
			// 49 in 99.
			aimDir = UnityEngine.Random.Range(1, 100) < 50 ? -1 : 1;
			aimTo = aimDir == -1 ? aimPointLeft : aimPointRight;
			aimFrom = aimDir == -1 ? aimPointRight : aimPointLeft;

			if (behaviorConfig.attackAudioClip != null) {
				NGUITools.PlaySound(behaviorConfig.attackAudioClip);
			}
		}
	}
	void UpdateFireState()
	{
		Vector3 aimTargetPos = aimTo;

		if(fBehaviorTime > 0) {
			aimTargetPos = Vector3.Lerp(aimFrom,aimTo,(behaviorConfig.laserOneFireLoopTime - fBehaviorTime) / behaviorConfig.laserOneFireLoopTime);
			UpdateUpbodyRotation(aimTargetPos);
		} else {
			UpdateUpbodyRotation(aimTo);

			// The finished end becomes the start of the next sweep or of the wind-down.
			aimFrom = aimTo;

			fFireLoopCount--;
			if(fFireLoopCount > 0) {
				// Adding instead of assigning carries this frame's overshoot into the next sweep.
				// With a loop count of 3, the beam makes one half sweep and two full sweeps before
				// ending.
				fBehaviorTime += behaviorConfig.laserOneFireLoopTime;
				aimDir *= -1;
				aimTo = aimDir == -1 ? aimPointLeft : aimPointRight;
			} else {
				eAttackStage = AttackStage.EndAttack;
				fBehaviorTime = behaviorConfig.laserEndTime;
				aimTo = aimOrigin;
				destroyLaser();
			}
		}

		// Beam and damage run only while still firing, so the frame that ends the last sweep draws
		// nothing after destroyLaser.
		if(eAttackStage == AttackStage.Fire) {
			fFireDamageTime -= Time.deltaTime;
			OpenLaserFire(aimTargetPos);
		}
	}
	void UpdateEndAttackState()
	{
		if(fBehaviorTime > 0) {
			// Turns from the last sweep end back to aimOrigin over laserEndTime.
			UpdateUpbodyRotation(Vector3.Lerp(aimFrom,aimTo,(behaviorConfig.laserEndTime - fBehaviorTime) / behaviorConfig.laserEndTime));
		} else {
			UpdateUpbodyRotation(aimTo);

			eAttackStage = AttackStage.Invalid;
			
			OnBehaviorDone();
		}
	}

	/// <summary>
	/// Called on every Fire frame with the current lerped aim point. It keeps one beam and one
	/// muzzle effect parented under the laser point and draws the beam toward the aim.
	/// </summary>
	void OpenLaserFire(Vector3 aimTargetPos)
	{
		Transform BeamStart = behaviorConfig.laserPoint.transform;

		if(m_FireEffect == null && behaviorConfig.laserEffectPrefab != null) {
			m_FireEffect = GameObject.Instantiate(behaviorConfig.laserEffectPrefab) as GameObject;
			m_FireEffect.transform.parent = BeamStart;
			m_FireEffect.transform.localPosition = Vector3.zero;
			m_FireEffect.transform.localScale = Vector3.one;
			m_FireEffect.transform.localRotation = Quaternion.identity;
			m_FireEffect.transform.rotation = Quaternion.LookRotation(-BeamStart.forward);
		}

		if(m_LBSystem == null && behaviorConfig.laserPrefab != null) {
			m_LaserObj = GameObject.Instantiate(behaviorConfig.laserPrefab) as GameObject;
			m_LaserObj.transform.parent = BeamStart;
			m_LaserObj.transform.localPosition = Vector3.zero;
			m_LaserObj.transform.localScale = Vector3.one;
			m_LBSystem = m_LaserObj.GetComponent<LaserBeamsSystem>();
			m_LBSystem.StarPoint = BeamStart;
			m_LBSystem.fireRange = behaviorConfig.laserRange;

			UIHelper.SetVisible(m_LBSystem.gameObject, true);
		}

		m_LBSystem.ShotLaserBeams(aimTargetPos);

		// Damage is throttled to one raycast per laserDamageInterval, measured by fFireDamageTime,
		// which UpdateFireState counts down.
		if(fFireDamageTime < 0) {
			fFireDamageTime = behaviorConfig.laserDamageInterval;

			RaycastHit hitInfo;
			if(Physics.Raycast(BeamStart.position, (aimTargetPos - BeamStart.position).normalized, out hitInfo, behaviorConfig.laserRange, hitLayer)) {
				GameObject hitEnemy =  GameManager.Instance.GetEnemyByCollider(hitInfo.collider);
				// Only a collider that GameManager maps to an enemy takes damage. OnDamage and
				// OnHit are sent as messages and are ignored if the target has no receiver.
				if(hitEnemy != null) {
					AttackInfo hitInfoTmp = AttackInfo.BuildAttackInfo_MonsterAttack(aiCharacterAttribute, hitInfo, hitEnemy, false);
					hitInfoTmp.hitTarget.SendMessage("OnDamage", hitInfoTmp, SendMessageOptions.DontRequireReceiver);
					hitInfoTmp.hitTarget.SendMessage("OnHit", hitInfoTmp, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

	}

	public override void OnEvent (AIEvent e) 
	{
		base.OnEvent (e);

		if( e.id == AIEventID.Dead )
		{

			GameObject target = e.GetData<GameObject>();
			if( aiController != null )
			{
				aiController.EnemyList.Remove(target);
				// A dead enemy is dropped from the list, and the attack jumps to the wind-down
				// stage using the timer and aim values the current stage left.
				eAttackStage = AttackStage.EndAttack;
			}
		}
		else if( e.id == AIEventID.ReceiveDamage )
		{
			base.OnEvent (e);
			GameObject target = e.GetData<GameObject>();
			if (target != null) {
				// Damage from an object with this exact name neither adds an enemy nor triggers a
				// reaction.
				if(target.name == "Explosion_R20(Clone)") {
					return;
				}
				aiController.AddEnemy(target);
				if( aiController != null )
				{
					aiController.OnTrigger(BehaviorTriggerType.BeAttack);
				}
			} else {
				// A null attacker is reported as an attack from a concealed body.
				aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
			}

		}
		else if( e.id == AIEventID.ReceiveComboDamage )
		{
			aiController.OnTrigger(BehaviorTriggerType.BeComboAttack);
		}
		else if( e.id == AIEventID.ReceiveSingleStrongDamage )
		{
			aiController.OnTrigger(BehaviorTriggerType.BeAttackBadly);
		}
		else if( e.id == AIEventID.UnitStealth )
		{
			GameObject concealer = e.GetData<GameObject>();
			if(aiController != null && concealer != null && aiController.EnemyList != null && aiController.EnemyList.Count > 0) {
				aiController.EnemyList.Remove(concealer);

				// The behavior reports its target lost only when the target vanishes while the
				// beam is firing.
				if(targetEnemy == concealer && eAttackStage == AttackStage.Fire) {
					aiController.OnTrigger( BehaviorTriggerType.AttackTargetDisappear );
				}
			}
		}

	}

	/// <summary>
	/// Animation event hook that plays the attack clip at the body's position.
	/// </summary>
	void OnAnimationEventAttack(int nEventID)
	{
		if(behaviorConfig.attackAudioClip != null) {
			SoundManager.PlaySFX (behaviorConfig.attackAudioClip, transform.position);
		}
	}

	/// <summary>
	/// Plays the end animation and hands control back to the controller; it does nothing without a
	/// controller.
	/// </summary>
	void OnBehaviorDone()
	{
		if(aiController != null) {
			animator.SetTrigger(behaviorConfig.animationKeys[1]);
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
	}

	/// <summary>
	/// Turns only the upper body toward a point by adding a yaw offset to its current rotation. The
	/// direction's y is replaced with the body forward's y, so height is ignored when forward is
	/// level.
	/// </summary>
	void UpdateUpbodyRotation(Vector3 aimTo)
	{
		Vector3 aimToDir = aimTo - behaviorConfig.upbodyRoot.transform.position;
		aimToDir.y = transform.forward.y;
		Vector3 addEuler = Quaternion.FromToRotation(transform.forward, aimToDir).eulerAngles;
		// eulerAngles returns 0 to 360, so large angles are wrapped negative. For example, 350
		// becomes -10, which turns 10 degrees the short way.
		if(addEuler.y > 180) {
			addEuler.y -= 360;
		} else if(addEuler.y < -180) {
			addEuler.y += 360;
		}
		behaviorConfig.upbodyRoot.transform.rotation = Quaternion.Euler(behaviorConfig.upbodyRoot.transform.rotation.eulerAngles + addEuler);
	}

	/// <summary>
	/// Nulling the references makes OpenLaserFire create fresh objects the next time the behavior
	/// fires.
	/// </summary>
	void destroyLaser(){
		if(m_LaserObj != null) {
			GameObject.DestroyObject(m_LaserObj);
			m_LBSystem = null;
			m_LaserObj = null;
		}
		if(m_FireEffect != null) {
			GameObject.DestroyObject(m_FireEffect);
			m_FireEffect = null;
		}
	}
}
