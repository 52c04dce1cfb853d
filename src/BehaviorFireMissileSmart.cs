/*
 * Runs a missile attack for an AI unit. It locks onto a target, launches a salvo of
 * BallisticMissile instances from the character's missile points, then waits briefly before
 * reporting Done. Update drives the mCurStage machine from Locking to Firing to Fired and back to
 * Invalid. OnEnable decides whether a salvo may start. If the object has a Thor, Copter or
 * SpiderMachine controller, that controller's m_MissileHasCoolDown flag is the gate, and it is
 * cleared when locking starts and set again when the wrap-up ends. Without one of those
 * controllers, only the presence of a target matters. Locking and firing share the lockingAccTime
 * clock, and OnEvent turns damage and target-loss events into controller triggers or cuts the
 * salvo short.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BehaviorFireMissileSmart : AIBehaviorSmart
{
	#region Enums
	[HideInInspector]
	private enum FireMissileState
	{
		Invalid,
		Locking,	
		Firing,
		Fired		
	}
    
	#endregion
    #region Public fields
	// Prefabs
    protected AudioClip attackAudioClip;
    /// <summary>
    /// InitCustomizedParam sets this to the same prefab as missilePrefab, but FireOneMissile
    /// instantiates missilePrefab, not this field.
    /// </summary>
    public BallisticMissile fmissilePrefab;
	public Vector3 launchPositionOffset;

	/// <summary>
	/// Seconds of locking before firing. lockingAccTime is compared against it in both the locking
	/// stage and the firing stage.
	/// </summary>
	public float lockTime 			= 1.0f;
	/// <summary>
	/// Extra wait after the lock before the first missile. Firing starts once lockingAccTime passes
	/// lockTime + rocketFlyDelay, e.g. 1.0 + 0.2 = 1.2 s after locking began. OnEnable forces this
	/// to 0.2 when the object has none of the three known controllers.
	/// </summary>
	public float rocketFlyDelay;
	public float rocketSpeed		= 5.0f;

	public float damageRange		= 5.0f;
	/// <summary>
	/// Ground-mode gap between missiles after the first. missileOutAcc accumulates frame time up to
	/// it and is zeroed after each shot.
	/// </summary>
	public float missileOutInterval = 0.2f;
	public float missileOutAcc;
	/// <summary>
	/// Radius of the random sphere added to the aim vector before normalizing. With 2.0, each
	/// missile heads for a point up to 2 units from the target.
	/// </summary>
	public float missileDeviationDistance = 2.0f;
	public string alertSpriteName	= "Rocket_soldier";

	// Audios
	public AudioSource alertRoarSound;
	public AudioSource rocketLaunchSound;

	public BallisticMissile missilePrefab;

	/// <summary>
	/// In-air gap between shots. m_FireMissileDelayAcc accumulates up to it, so at 0.2 a shot
	/// leaves about every 0.2 s, and the first shot also waits that long.
	/// </summary>
	public float m_FireMissileDelayTime = 0.2f;
	public float m_FireMissileDelayAcc = 0.0f;

	public float m_m_MissileCoolTime;

	/// <summary>
	/// Length of the Fired stage. UpdateFiredState counts m_FireMisslieAllAcc up to it before
	/// reporting Done and restoring the missile-ready flag.
	/// </summary>
	public float m_FireMissileAllTime = 0.5f;
	public float m_FireMisslieAllAcc = 0.0f;

    #endregion

    #region Protected fields
    private float wrapUpBehaviorTime = 3.0f;
    /// <summary>
    /// Makes the lock animation and alert sound run once per enable. Only OnDisable clears it.
    /// </summary>
    private bool lockingInitialized;
    /// <summary>
    /// Time since locking began. It keeps growing through the firing stage, so both stages run on
    /// one clock.
    /// </summary>
    private float lockingAccTime;
    /// <summary>
    /// On the ground, this is the index of the next missile point to fire from. In the air, it is
    /// the number of completed two-shot pairs.
    /// </summary>
    private int curMissileIdx = 0;
    private Vector3 targetForwardVec = new Vector3();
    private Vector3 curForwardVec = new Vector3();
    #endregion

    #region Public fields
	private FireMissileState mCurStage = FireMissileState.Invalid;
	public List<Transform> transFirePointList;

	/// <summary>
	/// In-air only. Alternates between 0 and 1, choosing missile point 0 or 1 and a roll angle of 0
	/// or -75 degrees.
	/// </summary>
	[HideInInspector]
	public int m_FireMissileCount;
	/// <summary>
	/// Counts wrapped pairs of in-air shots. It is reset as soon as it reaches 1, and each reset
	/// also advances curMissileIdx.
	/// </summary>
	[HideInInspector]
	public int m_FireMissileCountAcc;
    #endregion
    
    public BehaviorFireMissileSmart( Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_)
        :base (animator_, aiController_, aiCharacterAttribute_, gameObject_, null)
    {
        
    }

	/// <summary>
	/// 	Invoked by AIController.
	/// </summary>
	public override void InitCustomizedParam( BallisticMissile missilePrefab_, float rocketSpeed_, AudioClip attackAduioClip_, string alertSpriteName_, bool hasCoolDown_ = false, float coolDownTime_ = 0.0f, float behaviorDelayTime_ = 0.0f, bool isLockAllTarge_ = false)
	{
		// Cooldown and delay values go to base-class fields, while speed and alert sprite replace
		// the inspector defaults.
		fmissilePrefab = missilePrefab_;
        this.attackAudioClip = attackAduioClip_;
        this.bHasCoolDown = hasCoolDown_;
        this.fCoolDownTime = coolDownTime_;
        this.fBehaviorDelayTime = behaviorDelayTime_;

		missilePrefab = missilePrefab_;
		rocketSpeed = rocketSpeed_;
		
		alertSpriteName = alertSpriteName_;
	}

	/// <summary>
	/// Selects the target and starts locking when the missile is ready; otherwise the behavior is done.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();

		// All three controller types follow the same pattern, where a set m_MissileHasCoolDown
		// flag allows a salvo. Finding a target consumes the flag and enters Locking. With the
		// flag clear, the behavior reports Done at once and returns.
		if (gameObject.GetComponent<AIControllerThor>() != null)
		{
			if (gameObject.GetComponent<AIControllerThor>().m_MissileHasCoolDown == true)
			{
				targetEnemy = SelectTargetEnemy();

				if (targetEnemy != null)
				{
					mCurStage = FireMissileState.Locking;
					gameObject.GetComponent<AIControllerThor>().m_MissileHasCoolDown = false;
					lockingAccTime = 0.0f;
				}
				else
				{
					// With no target, the stage stays Invalid, Update runs no stage, and the ready
					// flag is left set.
					mCurStage = FireMissileState.Invalid;
				}
			}
			else if(gameObject.GetComponent<AIControllerThor>().m_MissileHasCoolDown == false)
			{
				aiController.OnTrigger(BehaviorTriggerType.Done);
				return;
			}
		}
		else if (gameObject.GetComponent<AIControllerCopter>() != null)
		{
			if (gameObject.GetComponent<AIControllerCopter>().m_MissileHasCoolDown == true)
			{
				targetEnemy = SelectTargetEnemy();
				
				if (targetEnemy != null)
				{
					mCurStage = FireMissileState.Locking;
                    gameObject.GetComponent<AIControllerCopter>().m_MissileHasCoolDown = false;
                    lockingAccTime = 0.0f;
				}
				else
				{
					mCurStage = FireMissileState.Invalid;
				}
			}
			else if(gameObject.GetComponent<AIControllerCopter>().m_MissileHasCoolDown == false)
			{
				aiController.OnTrigger(BehaviorTriggerType.Done);
				return;
			}
		}
		else if (gameObject.GetComponent<AIControllerSpiderMachine>() != null)
		{
			if (gameObject.GetComponent<AIControllerSpiderMachine>().m_MissileHasCoolDown == true)
			{
				targetEnemy = SelectTargetEnemy();
				
				if (targetEnemy != null)
				{
					mCurStage = FireMissileState.Locking;
                    gameObject.GetComponent<AIControllerSpiderMachine>().m_MissileHasCoolDown = false;
                    lockingAccTime = 0.0f;
				}
				else
				{
					mCurStage = FireMissileState.Invalid;
				}
			}
			else if(gameObject.GetComponent<AIControllerSpiderMachine>().m_MissileHasCoolDown == false)
			{
				aiController.OnTrigger(BehaviorTriggerType.Done);
				return;
			}
		}
		else
		{
			// Without a known controller there is no ready flag, so only the target decides, and
			// the launch delay is fixed at 0.2 s.
			targetEnemy = SelectTargetEnemy();
			
			if (targetEnemy != null)
			{
				mCurStage = FireMissileState.Locking;
				rocketFlyDelay = 0.2f;
				lockingAccTime = 0.0f;
			}
			else
			{
				mCurStage = FireMissileState.Invalid;
			}
		}
	
	}
    
	/// <summary>
	/// Starts locking once the destination is reached.
	/// </summary>
	public void OnArriveDestination()
	{
		// Enters Locking without resetting lockingAccTime, so the locking clock continues from its
		// current value.
		animator.ResetTrigger(behaviorBeginTrigger);
		
		mCurStage = FireMissileState.Locking;
	}


	/// <summary>
	/// Wait for lock.
	/// 
	/// mCurState = FireMissileState.Firing after lockingAccTime > lockTime.
	/// </summary>
	private void UpdateLockingState()
	{
		if ( !lockingInitialized )
        {
			// OnMissileLock picks the lock animation: 1 when idle on the ground, 2 in any other
			// position state.
			if(aiController.EPosStatus == AIControllerSmart.PosStatus.ON_THE_GROUND_IDLE)
			{
				animator.SetInteger("OnMissileLock",1);
			}
			else
			{
				animator.SetInteger("OnMissileLock",2);
			}

            if (alertRoarSound)
            {
                alertRoarSound.Play();
            }

	
			lockingInitialized = true;
		}
		
		// With lockTime 1.0, this branch runs on the first frame after lockingAccTime exceeds 1.0.
		// The UI bombing warning is sent even when the target is gone.
		if ( lockingAccTime > lockTime)
		{
			// Fire
			if (targetEnemy != null)
			{
                animator.SetTrigger("FireMissile");
			}
			
			UIHelper.SendMsgToUI("UIMain", "OnPlayerBombed", null);
			UIHelper.SendMsgToUI("UIMain", "SetBombingTipsSprite", alertSpriteName);
			
			mCurStage = FireMissileState.Firing;	
		}
		else
		{
			lockingAccTime += Time.deltaTime;
		}
		
	}
	
	/// <summary>
	/// Fires the missiles from the missile points one after another.
	/// </summary>
	private void UpdateFiringState()
	{
		// Reuses the locking clock, so firing waits rocketFlyDelay more seconds after the lock
		// before any missile leaves.
		if (lockingAccTime > lockTime + rocketFlyDelay)
		{
            if (rocketLaunchSound)
			{
				rocketLaunchSound.Play();
			}

			// When the position state is neither ground idle nor in air, neither branch fires and
			// the stage stays Firing.
			if (targetEnemy != null)
			{
				// Ground mode fires the first missile at once from point 0 with no roll. After
				// that, one missile leaves per missileOutInterval from each further point, each
				// rolled 7.5 degrees more than the last. With three points and 0.2 s, the rolls
				// are 0, then 7.5 about 0.2 s later, then 15, after which the stage becomes Fired.
				// Point 1 is indexed before the count is checked, so at least two points are
				// expected.
				if(aiController.EPosStatus == AIControllerSmart.PosStatus.ON_THE_GROUND_IDLE)
				{
						if(curMissileIdx == 0)
						{
							FireOneMissile(aiCharacterAttribute.m_MissilePoints[0], 0.0f);

							curMissileIdx++;
						}
						else if(missileOutAcc < missileOutInterval)
						{
							missileOutAcc += Time.deltaTime;
						}
						else
						{
                            if (gameObject.GetComponent<AIControllerSpiderMachine>() != null)
                            {
                                FireOneMissile(aiCharacterAttribute.m_MissilePoints[curMissileIdx], curMissileIdx * 7.5f);
                            }
                            else
                            {
							    FireOneMissile(aiCharacterAttribute.m_MissilePoints[curMissileIdx], curMissileIdx * 7.5f);
                            }
                            
							missileOutAcc = 0.0f;
							curMissileIdx++;
							if(curMissileIdx == aiCharacterAttribute.m_MissilePoints.Length)
							{
								mCurStage = FireMissileState.Fired;
                                animator.SetTrigger("EndFireMissile");
								curMissileIdx = 0;
							}
						}
				}
				else if(aiController.EPosStatus == AIControllerSmart.PosStatus.IN_AIR)
				{
					// In-air mode fires only from points 0 and 1, alternating, one shot per
					// m_FireMissileDelayTime. Every two shots raise curMissileIdx by one, so N
					// missile points give 2N missiles; for example, 4 points give 8 shots.
					if(curMissileIdx == 0)
					{
						if(m_FireMissileDelayAcc < m_FireMissileDelayTime)
						{
							m_FireMissileDelayAcc += Time.deltaTime;
						}
						else
						{
							FireOneMissile(aiCharacterAttribute.m_MissilePoints[m_FireMissileCount], m_FireMissileCount * (-75.0f));
							m_FireMissileDelayAcc = 0.0f;
							m_FireMissileCount++;
							
							if(m_FireMissileCount > 1)
							{
								m_FireMissileCount = 0;
								m_FireMissileCountAcc++;
							}
							
							if(m_FireMissileCountAcc == 1)
							{
								m_FireMissileCountAcc = 0;
								curMissileIdx++;
							}
						}
	

					}
					else
					{
						if(m_FireMissileDelayAcc < m_FireMissileDelayTime)
						{
							m_FireMissileDelayAcc += Time.deltaTime;
						}
						else
						{
							FireOneMissile(aiCharacterAttribute.m_MissilePoints[m_FireMissileCount], m_FireMissileCount * (-75.0f));
							m_FireMissileDelayAcc = 0.0f;
							m_FireMissileCount++;
							
							if(m_FireMissileCount > 1)
							{
								m_FireMissileCount = 0;
								m_FireMissileCountAcc++;
							}
							
							if(m_FireMissileCountAcc == 1)
							{
								m_FireMissileCountAcc = 0;
								curMissileIdx++;
							}
						}
	

						// Checked on every frame of this branch, including frames that only wait,
						// so the stage switches as soon as the last pair raises curMissileIdx to
						// the point count.
						if(curMissileIdx == aiCharacterAttribute.m_MissilePoints.Length)
						{
							mCurStage = FireMissileState.Fired;
							curMissileIdx = 0;
						}
					}
				}
			}
			else
			{
				// If the target is gone by launch time, nothing is fired and the behavior moves
				// straight to its wrap-up.
				mCurStage = FireMissileState.Fired;
			}
		}
		else
		{
			lockingAccTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Launches one missile from the given fire point towards the target.
	/// </summary>
	/// <param name="transFirePoint"></param>
	/// <param name="rotateAngle"></param>
	private void FireOneMissile(Transform transFirePoint, float rotateAngle)
	{
		if (targetEnemy != null)
		{
			// The missile is created at point 0 and then moved to the given fire point plus
			// launchPositionOffset before it is aimed.
			BallisticMissile missile = (BallisticMissile)UnityEngine.Object.Instantiate(missilePrefab, aiCharacterAttribute.m_MissilePoints[0].position + launchPositionOffset, Quaternion.identity);
			
			// Aims from the fire point toward the target, shifted by a random offset of up to
			// missileDeviationDistance, then normalizes for LookRotation.
			Vector3 forwardDir = (targetEnemy.transform.position - transFirePoint.position + UnityEngine.Random.insideUnitSphere * missileDeviationDistance).normalized;
			
			missile.gameObject.transform.position = transFirePoint.position + launchPositionOffset;
			missile.gameObject.transform.rotation = Quaternion.LookRotation(forwardDir);
			
			missile.m_TargetEnemy = targetEnemy.transform;

			// Caller records the launch mode, and the roll uses the ground or air variant. In any
			// other position state, the missile is spawned and aimed but receives no attack, speed
			// or range from this behavior.
			if(aiController.EPosStatus == AIControllerSmart.PosStatus.ON_THE_GROUND_IDLE)
			{
				missile.Caller = "Ground";
				missile.RotateSelfAroundXOnGroud(rotateAngle);
				
				if( missile != null )
				{
					missile.rocketAttack = aiCharacterAttribute.bomb_attack;
					missile.rocketSpeed = rocketSpeed;
					missile.damageRange = damageRange;
				}
			}
			else if(aiController.EPosStatus == AIControllerSmart.PosStatus.IN_AIR)
			{
				missile.Caller = "Air";
				missile.RotateSelfAroundX(rotateAngle);	
				
				if( missile != null )
				{
					missile.rocketAttack = aiCharacterAttribute.bomb_attack;
					missile.rocketSpeed = rocketSpeed;
					missile.damageRange = damageRange;
				}
			}
		}
	}
	
	/// <summary>
	/// Waits before finishing the behavior and making the missile ready again.
	/// </summary>
	private void UpdateFiredState()
	{
		// EndFireMissile is set on every frame of the wrap-up, not only once.
		animator.SetTrigger("EndFireMissile");
		if(m_FireMisslieAllAcc < m_FireMissileAllTime)
		{
			m_FireMisslieAllAcc += Time.deltaTime;
		}
		else
		{
			// After m_FireMissileAllTime (0.5 s by default), the behavior reports Done. It then
			// sets the ready flag back on whichever known controller the object carries, which
			// allows the next salvo.
			m_FireMisslieAllAcc = 0.0f;
			aiController.OnTrigger(BehaviorTriggerType.Done);
			mCurStage = FireMissileState.Invalid;
			if(gameObject.GetComponent<AIControllerThor>() != null)
			{
				gameObject.GetComponent<AIControllerThor>().m_MissileHasCoolDown = true;
			}
			else if(gameObject.GetComponent<AIControllerCopter>() != null)
			{
				gameObject.GetComponent<AIControllerCopter>().m_MissileHasCoolDown = true;
			}
			else if(gameObject.GetComponent<AIControllerSpiderMachine>() != null)
			{
				gameObject.GetComponent<AIControllerSpiderMachine>().m_MissileHasCoolDown = true;
			}

		}

	}

	public override void OnDisable()
	{
		base.OnDisable();
		
		// Clearing the stage, lock animation state and lockingInitialized makes the next enable
		// replay the lock start.
		mCurStage = FireMissileState.Invalid;
		animator.ResetTrigger("FireMissile");
		animator.SetInteger("OnMissileLock",-1);

		lockingInitialized = false;
	}
	
	public override void Update()
	{
		base.Update();
		
		if (bPaused)
            return;
		
		// The unit turns toward the target only while locking. Once firing starts, it keeps its
		// heading.
		if (mCurStage == FireMissileState.Locking)
		{
			if (targetEnemy != null)
			{
				this.AdjustDirection();
			}
		}

		if (mCurStage == FireMissileState.Locking)
		{
			UpdateLockingState();		
		}
		else if (mCurStage == FireMissileState.Firing)
		{
			UpdateFiringState();
		}
		else if (mCurStage == FireMissileState.Fired)
		{
			UpdateFiredState();
		}
	}
	
    /// <summary>
    /// Base member function, just override it.
    /// </summary>
    public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);

        //Remove target enemy here.
		if (e.id == AIEventID.TargetDisappeared)
		{
			// A lost target ends the salvo by jumping to Fired, so the wrap-up still runs and the
			// ready flag is restored.
			GameObject targetDisappared = e.GetData<GameObject>(); 
			
			if (aiController != null)
			{
				aiController.EnemyList.Remove(targetDisappared);
				mCurStage = FireMissileState.Fired;
			}
		}
        // Add target enemy here.
		else if (e.id == AIEventID.ReceiveDamage)
        {
			base.OnEvent(e);

            // A known attacker joins the enemy list. A null source is treated as an attack from a
            // concealed body.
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
			// Combo damage resets the timers and the shot index, so an interrupted salvo starts
			// again from its first point.
			m_FireMisslieAllAcc = 0.0f;
			m_FireMissileDelayAcc = 0.0f;
			curMissileIdx = 0;
			missileOutAcc = 0.0f;
			aiController.OnTrigger(BehaviorTriggerType.BeComboAttack);
		}
		else if (e.id == AIEventID.ReceiveSingleStrongDamage)
		{
			aiController.OnTrigger(BehaviorTriggerType.BeAttackBadly);
		}
		else if (e.id == AIEventID.UnitStealth)
		{	
			// Stealth removes the unit from the enemy list. The behavior raises
			// AttackTargetDisappear only if that unit is the current target and locking is still
			// under way.
			GameObject targetDisappared = e.GetData<GameObject>(); 
			
			if (targetDisappared != null)
			{
				if (aiController.EnemyList != null && aiController.EnemyList.Count > 0)
				{
					aiController.EnemyList.Remove(targetDisappared);

					if (targetEnemy == targetDisappared && mCurStage == FireMissileState.Locking )
					{
						aiController.OnTrigger(BehaviorTriggerType.AttackTargetDisappear);
					}
				}
			}
		}
    }
}
