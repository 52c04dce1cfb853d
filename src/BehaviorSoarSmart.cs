/*
 * Moves an AI unit through three stages on each Update: turn toward a goal, fly along a straight
 * route to it, then hover until a timer runs out and report Done to the controller.
 * InitCustomizedParam stores the goal transform, speed and a type string, and OnEnable then resets
 * the timers and picks the goal: the fly target if one is set, otherwise an enemy from
 * SelectTargetEnemy. The "UAV" type aims 4 units below the fly target and keeps re-aiming at the
 * enemy while turning. OnEvent turns damage events into controller triggers. A unit with an
 * AIControllerThor component looks straight at its enemy instead of using the interpolated facing.
 */
using UnityEngine;
using System.Collections.Generic;

public class BehaviorSoarSmart : AIBehaviorSmart
{
	/// <summary>
	/// Stages run in order ROTATING, FLYING, STAYING, and OnEnable always restarts at ROTATING.
	/// </summary>
	private enum SoarStage
	{
		ROTATING,
		FLYING,
		STAYING,
	}
	
	private SoarStage eSoarStage;
	
	/// <summary>
	/// rotation duration, used for interpolation from current forward to target forward
	/// </summary>
	private float fRotationDuration = 0.5f;
	
	/// <summary>
	/// current accumulated rotation time
	/// </summary>
	private float fRotationTimeAcc;
	
	/// <summary>
	/// stay in air duration
	/// </summary>
	private float fStayInAirDuration;
	
	/// <summary>
	/// current accumulated time in air
	/// </summary>
	private float fStayInAirTimeAcc;
	
	/// <summary>
	/// accumulated flight time
	/// </summary>
	private float fSoarTimeLimit;
	
	/// <summary>
	/// the flight speed
	/// </summary>
	private float fFlySpeed;
		
	/// <summary>
	/// Distance to the goal measured just before the frame's step; if the distance after the step
	/// is larger, the unit has passed the goal and is snapped onto it.
	/// </summary>
	float m_Magnitude = 0;
	/// <summary>
	/// target forward vector where character will face to
	/// </summary>
	Vector3 vecTargetForward;
	/// <summary>
	/// route vector: the direction where character will fly to
	/// </summary>
	Vector3 vecRoute;
	/// <summary>
	/// current forward
	/// </summary>
	Vector3 vecCurForward;
	/// <summary>
	/// transform of target point
	/// </summary>
	Transform transFlyTarget;
	
	/// <summary>
	/// Compared against "UAV" to choose the branch in OnEnable and Update; any other value takes
	/// the non-UAV branch.
	/// </summary>
	string type;
	public BehaviorSoarSmart(Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_)
		:base(animator_, aiController_, aiCharacterAttribute_, gameObject_)
	{

	}
	
	/// <summary>
	/// Must run before OnEnable, which reads the fly target and type; a null flyTarget_ makes the
	/// behavior fly at the selected enemy instead.
	/// </summary>
	public override void InitCustomizedParam(Transform flyTarget_, float flySpeed_,string type_="",bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_=0)
	{
		bHasCoolDown = hasCoolDown_;
		fCoolDownTime = coolDownTime_;
		fFlySpeed = flySpeed_;
		transFlyTarget = flyTarget_;
		fBehaviorDelayTime = behaviorDelayTime_;
		type = type_;
	}

	/// <summary>
	/// Fixed world point for the UAV flight, taken once in OnEnable 4 units below the fly target
	/// and used as the FLYING goal.
	/// </summary>
	Vector3 transformPos;
	public override void OnEnable()
	{
		base.OnEnable();
		
		fRotationTimeAcc = 0;
		fStayInAirTimeAcc = 0;
		fSoarTimeLimit = 0;
		m_Magnitude = 0;
		eSoarStage = SoarStage.ROTATING;
		
		// The enemy is chosen on every enable, even when a fly target is set, because the Thor
		// LookAt calls in every stage use it.
		targetEnemy = SelectTargetEnemy();
		if(type=="UAV")
		{
			if (transFlyTarget != null)
			{
				// The goal is stored as a copied position, and the target is detached from its
				// parent so its world position no longer follows that parent.
				transformPos = new Vector3(transFlyTarget.position.x,transFlyTarget.position.y-4f,transFlyTarget.position.z);
				transFlyTarget.parent = null;
				vecTargetForward = transformPos - transform.position;
				vecRoute = transformPos - transform.position;
			}
			else
			{
				if (targetEnemy != null)
				{
					vecTargetForward = targetEnemy.transform.position - transform.position;
					vecRoute = targetEnemy.transform.position - transform.position;
				}
				else
				{
					targetEnemy = SelectTargetEnemy();
					if(targetEnemy != null)
					{
						vecTargetForward = targetEnemy.transform.position - transform.position;
						vecRoute = targetEnemy.transform.position - transform.position;
					}
					else
					{
						// With no fly target and no enemy there is nothing to fly to, so the
						// controller is told Done at once.
						OnBehaviorDone();
					}
				}
			}
		}
		else
		{
			if (transFlyTarget != null)
			{
				vecTargetForward = transFlyTarget.position - transform.position;
				vecRoute = transFlyTarget.position - transform.position;
			}
			else
			{
				vecTargetForward = targetEnemy.transform.position - transform.position;
				vecRoute = targetEnemy.transform.position - transform.position;
			}
		}
		// Only the facing is flattened, keeping the turn horizontal; vecRoute keeps its height
		// difference, so the flight itself can climb or descend.
		vecTargetForward.y = 0;
		vecCurForward = transform.forward;
		
	}
	
	
	public override void Update()
	{
		base.Update();
		
		if(bPaused)
		{
			return;
		}
		
		if(bEnabled == false || GameManager.isPause == true)
		{
			return;
		}
		
		//rotate to target forward
		if (eSoarStage == SoarStage.ROTATING)
		{
			// With fRotationDuration 0.5 and 0.1 s frames, t goes 0.2, 0.4 and so on. Because each
			// result feeds back as the next start, the facing closes in faster than linear. The
			// frame that pushes the time to 0.5 or more uses t of at least 1, which Vector3.Slerp
			// clamps, so it lands exactly on the target forward.
			if (fRotationTimeAcc < fRotationDuration)
			{
				if(type=="UAV")
				{

					// In the UAV case the direction is rebuilt from the enemy's current position
					// every frame and is not flattened. The turn timer only advances while an
					// enemy exists, so with no enemy the unit stays in this stage.
					if(targetEnemy==null)
					targetEnemy = SelectTargetEnemy();
					if (targetEnemy != null)
					{
						vecTargetForward = targetEnemy.transform.position - transform.position;
						vecRoute = targetEnemy.transform.position - transform.position;
						fRotationTimeAcc += Time.deltaTime;
						vecCurForward = Vector3.Slerp(vecCurForward, vecTargetForward, (fRotationTimeAcc / fRotationDuration));
						transform.forward = vecCurForward;
					}
				}
				else
				{
					//if a = Slerp(a,b,t), then the repeated call might thereafter be Slerp(a,c,t) and not Slerp(b,c,t)
					fRotationTimeAcc += Time.deltaTime;
					vecCurForward = Vector3.Slerp(vecCurForward, vecTargetForward, (fRotationTimeAcc / fRotationDuration));
					
					// Units with an AIControllerThor face the enemy directly; the interpolated
					// vector is still updated but not applied.
					if(gameObject.GetComponent<AIControllerThor>()!=null)
					{
						transform.LookAt(targetEnemy.transform);
						
					}
					else
					{
						transform.forward = vecCurForward;
					}
				}
			}
			else
			{
				// By this frame the previous step has already reached t of 1, so only the timer
				// reset, stage change and fly animation remain.
				fRotationTimeAcc = 0;
				eSoarStage = SoarStage.FLYING;
				animator.SetTrigger("FlyMoving");
			}
		}
		
		else if (eSoarStage == SoarStage.FLYING)
		{
			// Each branch below repeats the same step against a different goal: the fly target for
			// non-UAV units, the stored point below it for UAV units, or the enemy when no fly
			// target is set.
			if (transFlyTarget != null)
			{
				if(type!="UAV")
				{
					if(gameObject.GetComponent<AIControllerThor>()!=null)
					{
						transform.LookAt(targetEnemy.transform);
						
					}
					m_Magnitude = (transform.position - transFlyTarget.position).magnitude;
					if ((transform.position - transFlyTarget.position).magnitude <= 0.05f)
					{
						transform.position = transFlyTarget.position;
						
						eSoarStage = SoarStage.STAYING;
						
						animator.SetTrigger("StayInAir");
					}
					else
					{
						// The route is not normalized, so each second covers fFlySpeed times the
						// whole route. With a 10-unit route and fFlySpeed 0.5 the unit moves 5
						// units per second and arrives in about 2 seconds; the travel time is 1 /
						// fFlySpeed whatever the distance.
						Vector3 vecDelta = vecRoute * fFlySpeed * Time.deltaTime;
						fSoarTimeLimit += Time.deltaTime;
						transform.position += vecDelta;
					}
					// A step longer than the 0.05 arrival radius can carry the unit past the goal,
					// so the distance grows instead of shrinking; snapping here ends the flight on
					// the goal.
					if (((transform.position - transFlyTarget.position).magnitude > m_Magnitude))
					{
						transform.position = transFlyTarget.position;
						
						eSoarStage = SoarStage.STAYING;
						
						animator.SetTrigger("StayInAir");
					}

				}

			else
			{
					if(gameObject.GetComponent<AIControllerThor>()!=null)
					{
						transform.LookAt(targetEnemy.transform);
						
					}
					m_Magnitude = (transform.position - transformPos).magnitude;
					if ((transform.position - transformPos).magnitude <= 0.05f)
					{
						transform.position = transformPos;
						
						eSoarStage = SoarStage.STAYING;
						
						animator.SetTrigger("StayInAir");
					}
					else
					{
						Vector3 vecDelta = vecRoute * fFlySpeed * Time.deltaTime;
						fSoarTimeLimit += Time.deltaTime;
						transform.position += vecDelta;
					}
					if (((transform.position - transformPos).magnitude > m_Magnitude))
					{
						transform.position = transformPos;
						
						eSoarStage = SoarStage.STAYING;
						
						animator.SetTrigger("StayInAir");
					}
				}
			}
			else
			{
				// The enemy is searched for again only while none is held, and an empty search
				// ends the behavior. The goal is the enemy's live position, but the step still
				// follows the vecRoute set in OnEnable or during the UAV turn.
				if (targetEnemy == null)
				{
					targetEnemy = SelectTargetEnemy();
					if ( targetEnemy != null)
					{
						if(gameObject.GetComponent<AIControllerThor>()!=null)
						{
							transform.LookAt(targetEnemy.transform);
							
						}
						m_Magnitude = (transform.position - targetEnemy.transform.position).magnitude;

						if ((transform.position - targetEnemy.transform.position).magnitude <= 0.05f)
						{
							transform.position = targetEnemy.transform.position;
							
							eSoarStage = SoarStage.STAYING;
							
							animator.SetTrigger("StayInAir");
						}
						else
						{
							Vector3 vecDelta = vecRoute * fFlySpeed * Time.deltaTime;
							fSoarTimeLimit += Time.deltaTime;
							transform.position += vecDelta;
						}
						if (((transform.position - targetEnemy.transform.position).magnitude > m_Magnitude))
						{
							transform.position = targetEnemy.transform.position;
							
							eSoarStage = SoarStage.STAYING;
							
							animator.SetTrigger("StayInAir");
						}
					}
					else
					{
						OnBehaviorDone();
					}
				}
				else
				{
					if(gameObject.GetComponent<AIControllerThor>()!=null)
					{
						transform.LookAt(targetEnemy.transform);
						
					}
					m_Magnitude = (transform.position - targetEnemy.transform.position).magnitude;
					if ((transform.position - targetEnemy.transform.position).magnitude <= 0.05f )
					{
						transform.position = targetEnemy.transform.position;
						
						eSoarStage = SoarStage.STAYING;
						
						animator.SetTrigger("StayInAir");
					}
					else
					{
						Vector3 vecDelta = vecRoute * fFlySpeed * Time.deltaTime;
						fSoarTimeLimit += Time.deltaTime;
						transform.position += vecDelta;
					}

					if (((transform.position - targetEnemy.transform.position).magnitude > m_Magnitude))
					{
						transform.position = targetEnemy.transform.position;
						
						eSoarStage = SoarStage.STAYING;
						
						animator.SetTrigger("StayInAir");
					}
				}
			}
			
		}
		
		else if (eSoarStage == SoarStage.STAYING)
		{
			if(gameObject.GetComponent<AIControllerThor>()!=null)
			{
				transform.LookAt(targetEnemy.transform);				
			}

			// The hover ends once the accumulated time reaches fStayInAirDuration, and then Done
			// is sent to the controller.
			if (fStayInAirTimeAcc < fStayInAirDuration)
			{
				fStayInAirTimeAcc += Time.deltaTime;
			}
			else
			{
				OnBehaviorDone();
			}
		}
	}

	public override void OnEvent (AIEvent e)
	{
		base.OnEvent(e);
		// Events whose data is this object are ignored here.
		if(e.GetData<GameObject>() != gameObject)
		{
			// A dead unit is removed from the controller's enemy list so it cannot be selected
			// again.
			if(e.id == AIEventID.UnitDie)
			{
				GameObject goDied = e.GetData<GameObject>();
				if(aiController != null)
				{
					aiController.EnemyList.Remove(goDied);
				}
			}
			else if(e.id == AIEventID.ReceiveDamage)
			{
				base.OnEvent(e);
				
				GameObject RD_GO = e.GetData<GameObject>();
				if(RD_GO != null)
				{
					// Damage whose source has an Explosion component adds no enemy and raises no
					// trigger.
					if(RD_GO.GetComponent<Explosion>()!=null)
					{
						return;
					}

					aiController.AddEnemy(RD_GO);
					if(aiController != null){
						aiController.OnTrigger(BehaviorTriggerType.BeAttack);
					}
				}
				else
				{
					// Damage with no source object is reported as a concealed-body attack.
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
	
	/// <summary>
	/// Sends Done only when a controller is attached.
	/// </summary>
	private void OnBehaviorDone()
	{
		if(aiController != null)
		{
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
	}
	
}
