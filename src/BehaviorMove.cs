/*
 * Drives an AI unit toward one of its moveTargets and records arrival once. On the ground it moves
 * through a NavMeshAgent; in fly mode it moves the transform directly. OnEnable picks the target
 * index, and Update moves the unit and detects arrival. OnArriveDestination then copies the
 * side-walk direction from an EnemyPathPoint on the reached target into the controller. bArrived
 * is the shared guard that halts movement and limits arrival handling to one call per activation.
 * Arrival disables the agent, and MoveToDestination re-enables it.
 */
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class BehaviorMove : AIBehavior
{
	protected NavMeshAgent agent;

	public bool m_IsFlyMode;

	public Transform[] moveTargets;

	/// <summary>
	/// -1 means no target is chosen yet; in sequential mode the first OnEnable moves it to 0.
	/// </summary>
	protected int curTargetID = -1;

	public float walkSpeed = 1.4f;

	public float runSpeed = 5f;

	public bool needRandomTargetPos = true;

	protected bool bArrived;

	public AudioClip[] moveAudioClips;

	public float timeForDelay;

	[HideInInspector]
	public float m_UpdatePosition;

	private float m_Magnitude;

	[HideInInspector]
	public float m_WaitTime;

	private Vector3 vecRoute;

	public override void Awake()
	{
		base.Awake();
		agent = GetComponent<NavMeshAgent>();
	}

	public override void OnEnable()
	{
		PlayerController.Instance.ShowMySelf();
		bArrived = false;
		m_WaitTime = 0f;
		m_UpdatePosition = 0f;
		base.OnEnable();
		targetEnemy = SelectTargetEnemy();
		if (moveTargets != null && moveTargets.Length > 0)
		{
			// Random mode picks from [0, Length), because integer Random.Range excludes its upper
			// bound. Sequential mode steps to the next index. Past the end it wraps to 0, or, when
			// a BehaviorCharge is present, stays on the last target: with 3 targets, index 3 is
			// pulled back to 2.
			if (needRandomTargetPos)
			{
				curTargetID = Random.Range(0, moveTargets.Length);
				if (curTargetID >= moveTargets.Length)
				{
					curTargetID -= moveTargets.Length;
				}
			}
			else
			{
				curTargetID++;
				if (curTargetID == moveTargets.Length)
				{
					BehaviorCharge component = base.transform.gameObject.GetComponent<BehaviorCharge>();
					if (component == null)
					{
						curTargetID = 0;
					}
					else
					{
						curTargetID--;
					}
				}
			}
		}
		if (curTargetID >= 0 && moveTargets[curTargetID] != null)
		{
			Vector3 position = moveTargets[curTargetID].position;
			// vecRoute is the whole unnormalized offset to the target; fly mode scales it by
			// runSpeed each frame, so flight speed grows with the starting distance.
			vecRoute = position - base.transform.position;
			m_Magnitude = (base.transform.position - position).magnitude;
			if ((base.transform.position - position).magnitude > m_Magnitude && !bArrived)
			{
				animator.ResetTrigger(behaviorBeginTrigger);
				OnArriveDestination();
				bArrived = true;
			}
		}
	}

	public override void OnDisable()
	{
		base.OnDisable();
		animator.ResetTrigger("Run");
		animator.ResetTrigger("Walk");
	}

	public override void Update()
	{
		base.Update();
		if (bArrived)
		{
			return;
		}
		if (!animator.GetCurrentAnimatorStateInfo(0).IsName(behaviorBeginTrigger) && !string.IsNullOrEmpty(behaviorBeginTrigger))
		{
			animator.SetTrigger(behaviorBeginTrigger);
		}
		if (curTargetID >= 0 && moveTargets[curTargetID] != null)
		{
			Vector3 position = moveTargets[curTargetID].position;
			// In CrazyBattle the distance is sampled about every 0.7 seconds, and a shrink of 0.3
			// or less since the last sample counts as stuck and is treated as arrival. Samples of
			// 10.0 then 9.8 give 0.2 and trigger arrival; 10.0 then 9.0 give 1.0 and just store
			// 9.0.
			if (GameMode.CurGameMode == eGameMode.CrazyBattle)
			{
				if (m_WaitTime >= 0.7f)
				{
					m_WaitTime = 0f;
					if (m_UpdatePosition == 0f)
					{
						m_UpdatePosition = (base.transform.position - position).magnitude;
					}
					else if (m_UpdatePosition - (base.transform.position - position).magnitude <= 0.3f)
					{
						m_UpdatePosition = 0f;
						if (agent != null)
						{
							agent.enabled = false;
						}
						if (!bArrived)
						{
							OnArriveDestination();
							bArrived = true;
						}
					}
					else
					{
						m_UpdatePosition = (base.transform.position - position).magnitude;
					}
				}
				else
				{
					m_WaitTime += Time.deltaTime;
				}
			}
			// Within 0.3 units the agent is switched off so it stops steering, and arrival is
			// reported once.
			if ((base.transform.position - position).magnitude <= 0.3f)
			{
				if (agent != null)
				{
					agent.enabled = false;
				}
				if (!bArrived)
				{
					OnArriveDestination();
					bArrived = true;
				}
			}
		}
		if (!m_IsFlyMode)
		{
			// Ground units re-issue the destination every frame once behaviorStayTime passes
			// timeForDelay, leaving the pathing to the agent.
			if (behaviorStayTime > timeForDelay && moveTargets.Length > 0 && moveTargets[curTargetID] != null)
			{
				Vector3 position2 = moveTargets[curTargetID].position;
				MoveToDestination(position2);
			}
			return;
		}
		m_Magnitude = (base.transform.position - moveTargets[curTargetID].position).magnitude;
		if ((base.transform.position - moveTargets[curTargetID].position).magnitude > m_Magnitude)
		{
			base.transform.position = moveTargets[curTargetID].position;
			if (agent != null)
			{
				agent.enabled = false;
			}
			if (!bArrived)
			{
				OnArriveDestination();
				bArrived = true;
			}
		}
		else if (behaviorStayTime > timeForDelay)
		{
			// The distance in m_Magnitude is taken before this step. If the step leaves the unit
			// farther away, it has overshot, so the unit is snapped onto the target and arrives.
			Vector3 vector = vecRoute * runSpeed * Time.deltaTime;
			base.transform.position += vector;
			if ((base.transform.position - moveTargets[curTargetID].position).magnitude > m_Magnitude)
			{
				base.transform.position = moveTargets[curTargetID].position;
				if (agent != null)
				{
					agent.enabled = false;
				}
				if (!bArrived)
				{
					OnArriveDestination();
					bArrived = true;
				}
			}
		}
	}

	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);
	}

	/// <summary>
	/// True only while an agent exists and currently holds a path.
	/// </summary>
	protected bool IsNavigateing()
	{
		if (agent != null && agent.hasPath)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Needs curTargetID to index a live entry of moveTargets; when the target has no
	/// EnemyPathPoint, the controller's side-walk direction is left unchanged.
	/// </summary>
	protected virtual void OnArriveDestination()
	{
		EnemyPathPoint component = moveTargets[curTargetID].gameObject.GetComponent<EnemyPathPoint>();
		if (component != null)
		{
			aiController.eNextSideWalkDir = component.eSideWalkDir;
		}
	}

	/// <summary>
	/// Maps the begin trigger name to a speed. "Run" gives runSpeed, and the walk triggers or a
	/// BehaviorMechWalkerCharge on the object give walkSpeed. Anything else, or a missing animator
	/// or controller, gives 0.
	/// </summary>
	protected virtual float GetNavSpeed()
	{
		float result = 0f;
		if (animator != null && aiController != null)
		{
			if (behaviorBeginTrigger.Equals("Run"))
			{
				result = runSpeed;
			}
			else if (behaviorBeginTrigger.Equals("Walk") || behaviorBeginTrigger.Equals("WalkFront") || behaviorBeginTrigger.Equals("WalkLeft") || behaviorBeginTrigger.Equals("WalkRight"))
			{
				result = walkSpeed;
			}
			else if (base.gameObject.GetComponent<BehaviorMechWalkerCharge>() != null)
			{
				result = walkSpeed;
			}
		}
		return result;
	}

	protected void MoveToDestination(Vector3 targetPos)
	{
		if (agent != null)
		{
			// SetDestination needs an enabled agent, and the arrival paths switch it off, so the
			// agent is enabled first.
			agent.enabled = true;
			agent.speed = GetNavSpeed();
			agent.SetDestination(targetPos);
		}
	}

	private void OnAnimationEventMove(int nEventID)
	{
		// Only 49 of the 100 values from 0 to 99 pass, so slightly under half of the move events
		// play a clip.
		bool flag = Random.Range(0, 100) > 50;
		if (flag && moveAudioClips != null && moveAudioClips.Length != 0)
		{
			int num = Random.Range(0, moveAudioClips.Length);
			AudioClip audioClip = moveAudioClips[num];
			if (audioClip != null)
			{
				SoundManager.PlaySFX(audioClip, base.transform.position);
			}
		}
	}

	/// <summary>
	/// Rebuilds the array one slot larger and appends tr, so existing indices, curTargetID
	/// included, still point at the same targets.
	/// </summary>
	public void AddPoint(Transform tr)
	{
		Transform[] array = new Transform[moveTargets.Length + 1];
		for (int i = 0; i < moveTargets.Length; i++)
		{
			array[i] = moveTargets[i];
		}
		array[moveTargets.Length] = tr;
		moveTargets = array;
	}
}
