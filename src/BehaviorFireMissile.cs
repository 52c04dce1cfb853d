/*
 * Runs an enemy missile barrage once the base move behavior reaches its destination. Arrival sets
 * the Locking stage, and Update faces the target and dispatches to the stage handlers. Each stage
 * advances when behaviorStayTime passes a cumulative threshold: lockTime to start firing, lockTime
 * plus rocketFlyDelay to launch, and a further wrapUpBehaviorTime to finish and report Done.
 * OnDisable resets the stage, counters and animation triggers for the next run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BehaviorFireMissile : BehaviorMove {


    [HideInInspector]
	private enum FireMissileState
	{
		Invalid,
		Locking,
		Firing,
		Fired
	}
	
	public float lockTime = 1.0f;
	public float rocketFlyDelay = 1.0f;
	public float rocketSpeed = 5.0f;

	public Vector3 launchPositionOffset;
	
	public float missileOutInterval = 0.5f;
	public float missileDeviationDistance = 2.0f;
	public float damageRange;
	public string alertSpriteName = "Rocket_soldier";
	/// <summary>
	/// Time accumulated since the last missile; the next one launches once this reaches
	/// missileOutInterval.
	/// </summary>
	public float missileOutAcc;
	
	/// <summary>
	/// With the default lock time and fly delay of 1 each, the behavior finishes once the stay time
	/// passes 5 seconds.
	/// </summary>
	private float wrapUpBehaviorTime = 3.0f;
	
	public AudioSource alertRoarSound;
	public AudioSource rocketLaunchSound;
	
	public BallisticMissile missilePrefab;
	
	/// <summary>
	/// Ensures the lock animation and roar start only once per run.
	/// </summary>
	private bool lockingInitialized = false;
	private float lockingAccTime;
	private int curMissileIdx;
	public List<Transform> transFirePointList;

	private AIMechWalkerAttribute aiMechWalkerAttribute;
	
	private FireMissileState mCurStage;
	
	public BehaviorFireMissile():base()
	{
	}
	
	public override void Awake()
	{
		base.Awake();

		aiMechWalkerAttribute = this.aiCharacterAttribute as AIMechWalkerAttribute;
	}
	public override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnArriveDestination()
	{
		animator.ResetTrigger(behaviorBeginTrigger);
		mCurStage = FireMissileState.Locking;
	}

	/// <summary>
	/// Picks the first listed enemy that has a PlayerController, or returns null when there is
	/// none.
	/// </summary>
	protected override GameObject SelectTargetEnemy()
	{
		int i = aiController.EnemyList.Count;
		
		if( i <= 0 )
			return null;
		for( int k = 0; k < aiController.EnemyList.Count; k++)
		{
			PlayerController player = null;
			player=aiController.EnemyList[k].GetComponent<PlayerController>();
			if(player!=null)
			{
				return aiController.EnemyList[k];
			}
		}
		return null;
	}

	private void UpdateLockingState()
	{
		if(!lockingInitialized)
		{
			animator.SetTrigger("MissileLock");
			if( alertRoarSound )
				alertRoarSound.Play();

			lockingInitialized = true;
		}
		if(behaviorStayTime > lockTime)
		{
			if(targetEnemy != null)
			{
				animator.SetTrigger("FireMissile");
			}
			// The UI bombing warning is sent even when there is no target.
			UIHelper.SendMsgToUI("UIMain","OnPlayerBombed",null);
			UIHelper.SendMsgToUI("UIMain","SetBombingTipsSprite",alertSpriteName);

			mCurStage = FireMissileState.Firing;
			animator.ResetTrigger("Lock");
		}
	}
	private void UpdateFiringState()
	{
		if(behaviorStayTime > lockTime + rocketFlyDelay)
		{
			if( rocketLaunchSound)
				rocketLaunchSound.Play();
			if(targetEnemy != null)
			{
				// The first missile launches at once from point 0 with no rotation; later ones
				// wait for missileOutAcc.
				if(curMissileIdx == 0)
				{

					FireOneMissile(transFirePointList[0], 0);
					curMissileIdx++;
					if(curMissileIdx == transFirePointList.Count)
					{
						mCurStage = FireMissileState.Fired;
						curMissileIdx = 0;
					}
				}
				else if(missileOutAcc < missileOutInterval)
				{
					missileOutAcc += Time.deltaTime;
				}
				else
				{
					// Each later missile is rotated by -45 degrees per index, so index 2 gets -90.
					FireOneMissile(transFirePointList[curMissileIdx], curMissileIdx * (-45));
					missileOutAcc = 0;
					curMissileIdx++;
					if(curMissileIdx == transFirePointList.Count)
					{
						mCurStage = FireMissileState.Fired;
						curMissileIdx = 0;
					}
				}
			}
			else 
			{
				// Without a target no missiles are launched, and the behavior goes straight to
				// wrap-up.
				mCurStage = FireMissileState.Fired;
			}
		}
	}
	private void FireOneMissile(	Transform transFirePoint, float  rotateAngle)
	{
		if(targetEnemy != null)
		{
			GameObject launchedMissileObj = GameObject.Instantiate(missilePrefab.gameObject, aiMechWalkerAttribute.firePoint1.position + launchPositionOffset, Quaternion.identity) as GameObject;
			// Aims at the target with a random offset inside a sphere of radius
			// missileDeviationDistance, so the missiles spread around it.
			Vector3 launchDir = (targetEnemy.transform.position - transFirePoint.position + UnityEngine.Random.insideUnitSphere * missileDeviationDistance).normalized;
			
			launchedMissileObj.transform.position = transFirePoint.position + launchPositionOffset;
			launchedMissileObj.transform.rotation = Quaternion.LookRotation(launchDir);
			
			BallisticMissile missile = launchedMissileObj.GetComponent<BallisticMissile>();
			missile.m_TargetEnemy = targetEnemy.transform;
			missile.Caller="Ground";
			missile.RotateSelfAroundXOnGroud(rotateAngle);
			if(missile != null)
			{
				missile.rocketAttack = aiCharacterAttribute.bomb_attack;
				missile.rocketSpeed = rocketSpeed;
				missile.damageRange = damageRange;
			}
		}
	}
	private void UpdateFiredState()
	{
		if(behaviorStayTime > lockTime + rocketFlyDelay + wrapUpBehaviorTime)
		{
			animator.SetTrigger("EndFireMissile");
			mCurStage = FireMissileState.Invalid;
			aiController.OnTrigger( BehaviorTriggerType.Done );
		}
	}


	public override void OnDisable()
	{
		base.OnDisable();
		mCurStage = FireMissileState.Invalid;
		curMissileIdx = 0;
		missileOutAcc = 0;
		
		animator.ResetTrigger("FireMissile");
		animator.ResetTrigger("MissileLock");
		animator.ResetTrigger("EndFireMissile");
		// Cleared so the next run replays the lock animation and roar.
		lockingInitialized = false;
	}

	public override void Update()
	{
		base.Update();
		if(mCurStage == FireMissileState.Locking )
		{			
			
			if(targetEnemy != null)
			{
				Vector3 facingDir=(targetEnemy.transform.position-this.transform.position).normalized;
				transform.forward=facingDir;
			}

		}

		if(mCurStage == FireMissileState.Locking )
		{
			UpdateLockingState();
		}
		else if(mCurStage == FireMissileState.Firing )
		{

			UpdateFiringState();
		}
		else if(mCurStage == FireMissileState.Fired )
		{
			UpdateFiredState();
		}
	}

	public override void OnEvent (AIEvent e) 
	{
		base.OnEvent (e);
		if( e.id == AIEventID.Dead )
		{
			
			GameObject target = e.GetData<GameObject>();
			// Any death event ends the behavior at once.
			aiController.EnemyList.Remove(target);
			aiController.OnTrigger( BehaviorTriggerType.Done );
		}
		else if( e.id == AIEventID.UnitStealth )
		{
			GameObject concealer = e.GetData<GameObject>();
			if(concealer != null && aiController.EnemyList != null && aiController.EnemyList.Count > 0) {
				aiController.EnemyList.Remove(concealer);
				
				// Losing the target to stealth matters only while locking; once firing starts, the
				// barrage continues.
				if(targetEnemy == concealer && mCurStage == FireMissileState.Locking ) {
					aiController.OnTrigger( BehaviorTriggerType.AttackTargetDisappear );
				}
			}
		}
		
	}
}
