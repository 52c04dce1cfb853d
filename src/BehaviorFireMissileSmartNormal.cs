/*
 * Fires a configured volley of missiles for an AI unit. BehaviorParam_Missile holds the serialized
 * settings, and the behavior casts its constructor parameter to that type. On enable, it resets
 * its counters and starts the first configured animation. Update accumulates elapsed time, fires
 * five turns in a single frame once 0.5 s has passed, and raises Done after 0.8 s. Each turn
 * launches one missile per fire point and picks a target anew for every missile.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class BehaviorParam_Missile : BehaviorParam
{
	/// <summary>
	/// Instantiated as a GameObject, so the prefab must carry a BallisticMissile component.
	/// </summary>
	public GameObject missilePrefab;
	public string alertSpriteName;
	public AudioClip attackAudioClip;
	/// <summary>
	/// firePoint and firePointOffset are read with the same index, so the offset list needs at
	/// least as many entries as the point list.
	/// </summary>
	public List<GameObject> firePoint;
	public List<Vector3> firePointOffset;
	public float missileSpeed = 40.0f;
	public float missileBombRange = 5.0f;
	public float missileDeviationDistance = 2.0f;
}

public class BehaviorFireMissileSmartNormal : AIBehaviorSmart
{
	/// <summary>
	/// Number of turns fired since enable. It also scales each turn's roll angle.
	/// </summary>
	private int m_FireMissileTurn;
	private float passed_time;
	private BehaviorParam_Missile behaviorConfig;

	public BehaviorFireMissileSmartNormal( Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_, BehaviorParam param)
		:base (animator_, aiController_, aiCharacterAttribute_, gameObject_, param)
	{
		UnityEditorDebugLog.PrintLog("---BehaviorFireMissileSmartNormal--- constructor");
		// The parameter must be a BehaviorParam_Missile, because any other type makes this cast
		// throw.
		behaviorConfig = (BehaviorParam_Missile)param;
	}

	public override void OnEnable()
	{
		base.OnEnable();

		m_FireMissileTurn = 0;
		passed_time = 0.0f;
		// Starts the configured animation, so animationKeys needs at least one entry.
		animator.SetTrigger(behaviorConfig.animationKeys[0]);
	}

	/// <summary>
	/// Launches one missile from the given fire point towards the selected target.
	/// </summary>
	private void FireOneMissile(Transform transFirePoint, Vector3 bornOffset, float rotateAngle)
	{
		// A target is chosen afresh for each missile. If none is found, that missile is skipped.
		targetEnemy = SelectTargetEnemy();

		if (targetEnemy != null)
		{
			Vector3 bornPosition = transFirePoint.position + bornOffset;
			GameObject missileObject = (GameObject)UnityEngine.Object.Instantiate(behaviorConfig.missilePrefab, bornPosition, Quaternion.identity);
			BallisticMissile missile = missileObject.GetComponent<BallisticMissile>();

			// Aims from the spawn point toward the target, shifted by up to
			// missileDeviationDistance.
			Vector3 forwardDir = (targetEnemy.transform.position - bornPosition + UnityEngine.Random.insideUnitSphere * behaviorConfig.missileDeviationDistance).normalized;

			missile.gameObject.transform.position = bornPosition;
			missile.gameObject.transform.rotation = Quaternion.LookRotation(forwardDir);

			missile.m_TargetEnemy = targetEnemy.transform;

			if (aiController.EPosStatus == AIControllerSmart.PosStatus.ON_THE_GROUND_IDLE)
			{
				missile.Caller = "Ground";
				missile.RotateSelfAroundXOnGroud(rotateAngle);
			}
			else if (aiController.EPosStatus == AIControllerSmart.PosStatus.IN_AIR)
			{
				missile.Caller = "Air";
				missile.RotateSelfAroundX(rotateAngle);
			}

			if (missile != null)
			{
				missile.rocketAttack = aiCharacterAttribute.bomb_attack;
				missile.rocketSpeed = behaviorConfig.missileSpeed;
				missile.damageRange = behaviorConfig.missileBombRange;
			}
		}
	}

	/// <summary>
	/// Fires one missile from every fire point; the first turn also plays the attack sound.
	/// </summary>
	public void FireMissileTurn()
	{
		// The attack sound plays only on the first turn, so a five-turn burst plays it once.
		if (m_FireMissileTurn == 0 && behaviorConfig.attackAudioClip != null)
		{
			NGUITools.PlaySound(behaviorConfig.attackAudioClip);
		}

		for (int i = 0; i < behaviorConfig.firePoint.Count; i++)
		{
			// Roll grows 10 degrees per turn, so turns 0 to 4 give 0, 10, 20, 30 and 40 degrees.
			FireOneMissile(behaviorConfig.firePoint[i].transform, behaviorConfig.firePointOffset[i], m_FireMissileTurn * 10.0f);
		}

		m_FireMissileTurn++;
	}

	public void MissileEnd()
	{
		aiController.OnTrigger(BehaviorTriggerType.Done);
	}

	public override void OnDisable()
	{
		base.OnDisable();

		animator.ResetTrigger("FireMissile");
		animator.SetInteger("OnMissileLock", -1);
		animator.ResetTrigger("EndFireMissile");
	}

	public override void Update()
	{
		base.Update();

		passed_time += Time.deltaTime;

		// All five turns run in one frame once 0.5 s has passed; with two fire points, that is ten
		// missiles. The turn counter is then 5, so this block does not repeat.
		if (passed_time > 0.5f && m_FireMissileTurn == 0)
		{
			FireMissileTurn();
			FireMissileTurn();
			FireMissileTurn();
			FireMissileTurn();
			FireMissileTurn();
		}

		// After 0.8 s, Done is raised on every frame until the controller disables the behavior.
		if (passed_time > 0.8f)
		{
			MissileEnd();
		}
	}

	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);

		//Remove target enemy here.
		if (e.id == AIEventID.TargetDisappeared)
		{
			// A lost target changes no stage here, and the timers still end the behavior.
			GameObject targetDisappared = e.GetData<GameObject>();

			if (aiController != null)
			{
				aiController.EnemyList.Remove(targetDisappared);
			}
		}
		// Add target enemy here.
		else if (e.id == AIEventID.ReceiveDamage)
		{
			base.OnEvent(e);

			GameObject targetHurting = e.GetData<GameObject>();

			if (targetHurting != null)
			{
				aiController.AddEnemy(targetHurting);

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
	}
}
