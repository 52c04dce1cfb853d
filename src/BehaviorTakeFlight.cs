/*
 * Drives a scripted hop: the unit turns toward a hang point, waits after the take-off trigger,
 * moves up to the hang point, then moves to a drop point and reports Done. OnEnable switches the
 * NavMeshAgent off so the transform can be moved directly, and it reads both target transforms, so
 * they must be assigned before the behavior is enabled. A shared timer, pullBackProtectionAcc,
 * pushes the unit on to its next stage or point when a stage runs longer than
 * pullBackProtectionTime.
 */
using UnityEngine;

public class BehaviorTakeFlight : AIBehavior
{
	private enum FlightStage
	{
		ROTATING,
		LIFTING,
		/// <summary>
		/// LIFTING only waits; the unit actually moves to the hang point in HANING.
		/// </summary>
		HANING,
		DROPPING,
	}
	
	public float fLiftSpeed = 1f;
	public float fDropSpeed = 1f;
	
	private FlightStage eFlightStage;
	
	/// <summary>
	/// rotation duration, used for the interpolation from current forward to target forward
	/// </summary>
	private float fRotationDuration = 1f;
	
	/// <summary>
	/// current accumulated rotation time
	/// </summary>
	private float fRotationAccTime;
	
	public float fHangingDuration = 1f;
	private float fHangingAccTime;
	
	private float fLandingAccTime;
	
	/// <summary>
	/// The protection timer is not reset on normal stage changes, so it measures time across
	/// LIFTING, HANING and DROPPING since its last reset.
	/// </summary>
	public float pullBackProtectionTime = 10f; 
	private float pullBackProtectionAcc; 
	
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
	
	protected NavMeshAgent agent;
	
	public Transform transTargetHangPoint;
	
	public Transform transTargetDropPoint;
	
	public BehaviorTakeFlight()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
		agent = GetComponent<NavMeshAgent>();
	}
	
	// Use this for initialization
	public override void OnEnable ()
	{
		// Off so the agent no longer drives the position while the stages move the transform
		// directly.
		agent.enabled = false;
		base.OnEnable();
		eFlightStage = FlightStage.ROTATING;
		
		animator.ResetTrigger("Hanging");
		animator.ResetTrigger("DropDown");
		// -1 clears the landing value; DROPPING sets it to 0 within 3 units of the drop point.
		animator.SetInteger("JumpLand", -1);
		
		vecTargetForward = transTargetHangPoint.position - transform.position;
		vecTargetForward.y = 0;
		vecCurForward = transform.forward;
		

		// vecRoute keeps its height, so its length is the full start-to-hang distance, and that
		// length sets the lift speed.
		vecRoute = transTargetHangPoint.position - transform.position;
		
		pullBackProtectionAcc = 0;
		fRotationAccTime = 0;
		fHangingAccTime = 0;
	}
	
	public override void OnDisable ()
	{
		base.OnDisable();

		animator.ResetTrigger("TakeOff");
		animator.ResetTrigger("Hanging");
		animator.ResetTrigger("DropDown");
		animator.SetInteger("JumpLand", -1);
	}
	
	/// <summary>
	/// Virtual, so a subclass can change what happens when hanging ends. Here it switches to
	/// DROPPING and aims the route at the drop point from the current position.
	/// </summary>
	public virtual void HangingStateFinished()
	{
		eFlightStage = FlightStage.DROPPING;
		
		animator.SetTrigger("DropDown");
		
		vecRoute = transTargetDropPoint.position - transform.position;
	}
	
	public void UpdateFlightState()
	{
		if(GameManager.isPause == true)
		{
			return;
		}
		
		if (eFlightStage == FlightStage.ROTATING)
		{
			if (fRotationAccTime < fRotationDuration)
			{
				fRotationAccTime += Time.deltaTime;
				
				//if a = Slerp(a,b,t), then the repeated call might thereafter be Slerp(a,c,t) and not Slerp(b,c,t)
				vecCurForward = Vector3.Slerp(vecCurForward, vecTargetForward, (fRotationAccTime / fRotationDuration));
				
				transform.forward = vecCurForward;
			}
			else
			{
				fRotationAccTime = 0;
				eFlightStage = FlightStage.LIFTING;
				animator.SetTrigger("TakeOff");
			}
		}
		
		else if (eFlightStage == FlightStage.LIFTING)
		{
			// Nothing moves here; the stage waits fHangingDuration seconds after the TakeOff
			// trigger.
			if(fHangingAccTime < fHangingDuration)
			{
				fHangingAccTime += Time.deltaTime;
			}
			else
			{
				eFlightStage = FlightStage.HANING;
				animator.SetTrigger("Hanging");
				fHangingAccTime = 0;
			}
			
			
			if (pullBackProtectionAcc < pullBackProtectionTime)
			{
				pullBackProtectionAcc += Time.deltaTime;
			}
			else
			{
				eFlightStage = FlightStage.HANING;
				animator.SetTrigger("Hanging");
				fHangingAccTime = 0;
				pullBackProtectionAcc = 0;
			}
		}
		
		else if (eFlightStage == FlightStage.HANING)
		{
			if ((transform.position - transTargetHangPoint.position).magnitude <= 0.3f)
			{
				transform.position = transTargetHangPoint.position;
				
				HangingStateFinished();
			}
			else
			{
				// MoveTowards caps the step at the route length times speed per second and never
				// passes the point. With a 6-unit route, fLiftSpeed 1 and a 0.02 s frame the step
				// is 0.12, so the climb takes about 1 second.
				Vector3 vecDelta = vecRoute * fLiftSpeed * Time.deltaTime;
				transform.position = Vector3.MoveTowards(transform.position, transTargetHangPoint.position, vecDelta.magnitude);
			}
			
			if (pullBackProtectionAcc < pullBackProtectionTime)
			{
				pullBackProtectionAcc += Time.deltaTime;
			}
			else
			{
				transform.position = transTargetHangPoint.position;
				
				HangingStateFinished();
				pullBackProtectionAcc = 0;
			}
		}
		
		else if (eFlightStage == FlightStage.DROPPING)
		{
			// The 0.3 snap radius is checked first, then the 3-unit band in which the landing
			// value is set to 0 while the unit keeps moving.
			if ((transform.position - transTargetDropPoint.position).magnitude <= 0.3f)
			{
				transform.position = transTargetDropPoint.position;
				OnBehaviorDone();
			}
			else if ((transform.position - transTargetDropPoint.position).magnitude <= 3f)
			{
				animator.SetInteger("JumpLand", 0);
				
				Vector3 vecDelta = vecRoute * fDropSpeed * Time.deltaTime;
				transform.position = Vector3.MoveTowards(transform.position, transTargetDropPoint.position, vecDelta.magnitude);
			}
			else
			{
				Vector3 vecDelta = vecRoute * fDropSpeed * Time.deltaTime;
				transform.position = Vector3.MoveTowards(transform.position, transTargetDropPoint.position, vecDelta.magnitude);
			}
			
			if (pullBackProtectionAcc < pullBackProtectionTime)
			{
				pullBackProtectionAcc += Time.deltaTime;
			}
			else
			{
				// On timeout the unit is placed on the drop point and Done is sent, and the timer
				// is not cleared.
				transform.position = transTargetDropPoint.position;
				OnBehaviorDone();
			}
		}
	}
	
	// Update is called once per frame
	public override void Update ()
	{
		base.Update();
		UpdateFlightState();
	}
	
	public override void OnEvent (AIEvent e)
	{
		base.OnEvent(e);
	}
	
	private void OnBehaviorDone()
	{
		aiController.OnTrigger(BehaviorTriggerType.Done);
	}
}
