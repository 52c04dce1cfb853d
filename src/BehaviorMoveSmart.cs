/*
 * Moves an AI unit either to a path point or, in close-combat mode, toward its target enemy. It is
 * a plain object built by its constructor and set up by InitCustomizedParam. OnEnable chooses the
 * destination and forces the WalkFront trigger, and Update steers the NavMeshAgent and detects
 * arrival. Once bArrived is set, each later enabled Update reports Done to the controller. Arrival
 * also copies the side-walk direction and shoot type from the point's EnemyPathPoint.
 */
using UnityEngine;

public class BehaviorMoveSmart : AIBehaviorSmart
{
	protected NavMeshAgent agent;

	public Transform[] moveTargets;

	protected int curTargetID = -1;

	public float walkSpeed = 5f;

	public float runSpeed = 9f;

	public bool needRandomTargetPos = true;

	public bool isCloseCombat;

	protected bool bArrived;

	public AudioClip[] moveAudioClips;

	public float timeForDelay;

	public BehaviorMoveSmart(Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_)
		: base(animator_, aiController_, aiCharacterAttribute_, gameObject_, null)
	{
	}

	/// <summary>
	/// agent and moveTargets come only from here, so this call is expected to run before OnEnable
	/// and Update; the integer speeds are stored as floats.
	/// </summary>
	public override void InitCustomizedParam(NavMeshAgent agent_, Transform[] moveTargets_, int walkSpeed_, int runSpeed_, bool isCloseCombat_ = false, bool hasCoolDown_ = false, float coolDownTime_ = 0f, float behaviorDelayTime_ = 0f)
	{
		agent = agent_;
		moveTargets = moveTargets_;
		isCloseCombat = isCloseCombat_;
		bHasCoolDown = hasCoolDown_;
		fCoolDownTime = coolDownTime_;
		fBehaviorDelayTime = behaviorDelayTime_;
		walkSpeed = walkSpeed_;
		runSpeed = runSpeed_;
	}

	public override void OnEnable()
	{
		bArrived = false;
		base.OnEnable();
		targetEnemy = SelectTargetEnemy();
		// With the trigger fixed to WalkFront, GetNavSpeed returns walkSpeed unless the trigger is
		// changed later.
		behaviorBeginTrigger = "WalkFront";
		if (!isCloseCombat)
		{
			if (moveTargets != null && moveTargets.Length > 0)
			{
				// The random pick stays within [0, Length). Sequential mode wraps past the end to
				// 0, or stays on the last point when a BehaviorCharge is present.
				if (needRandomTargetPos)
				{
					curTargetID = Random.Range(0, moveTargets.Length);
					if (curTargetID >= moveTargets.Length)
					{
						curTargetID = moveTargets.Length - 1;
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
				// Starting within 0.3 units of the point counts as already arrived.
				if ((base.transform.position - position).magnitude <= 0.3f && !bArrived)
				{
					animator.ResetTrigger(behaviorBeginTrigger);
					OnArriveDestination();
					bArrived = true;
				}
			}
		}
		else if (targetEnemy != null)
		{
			Vector3 position2 = targetEnemy.transform.position;
			if ((base.transform.position - position2).magnitude <= 0.3f && !bArrived)
			{
				animator.ResetTrigger(behaviorBeginTrigger);
				OnArriveDestination();
				bArrived = true;
			}
		}
	}

	public override void Update()
	{
		base.Update();
		if (bPaused)
		{
			return;
		}
		// Nothing advances while the behavior is disabled or the game is paused.
		if (!bEnabled || GameManager.isPause)
		{
			return;
		}
		// After arrival, Done is sent to the controller on every frame that this behavior stays
		// enabled.
		if (bArrived)
		{
			aiController.OnTrigger(BehaviorTriggerType.Done);
			return;
		}
		// Re-fires the begin trigger whenever base layer 0 is not in a state of that name.
		if (!animator.GetCurrentAnimatorStateInfo(0).IsName(behaviorBeginTrigger))
		{
			animator.SetTrigger(behaviorBeginTrigger);
		}
		if (!isCloseCombat)
		{
			if (curTargetID >= 0 && moveTargets[curTargetID] != null)
			{
				Vector3 position = moveTargets[curTargetID].position;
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
			if (behaviorStayTime > timeForDelay && moveTargets.Length > 0 && moveTargets[curTargetID] != null)
			{
				Vector3 position2 = moveTargets[curTargetID].position;
				MoveToDestination(position2);
			}
		}
		else
		{
			if (targetEnemy != null)
			{
				Vector3 position3 = targetEnemy.transform.position;
				// Close combat stops 3 units from the enemy instead of 0.3, so the unit halts
				// short of it.
				if ((base.transform.position - position3).magnitude <= 3f)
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
			// The destination is refreshed every frame, so the agent follows a moving enemy.
			if (behaviorStayTime > timeForDelay && targetEnemy != null)
			{
				Vector3 position4 = targetEnemy.transform.position;
				MoveToDestination(position4);
			}
		}
	}

	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);
	}

	protected bool IsNavigateing()
	{
		if (agent != null && agent.hasPath)
		{
			return true;
		}
		return false;
	}

	protected virtual void OnArriveDestination()
	{
		// Reads EnemyPathPoint twice, once for the side-walk direction and once for the shoot
		// type. Each value is left unchanged when the point has no such component.
		EnemyPathPoint component = moveTargets[curTargetID].gameObject.GetComponent<EnemyPathPoint>();
		if (component != null)
		{
			aiController.eNextSideWalkDir = component.eSideWalkDir;
		}
		EnemyPathPoint component2 = moveTargets[curTargetID].gameObject.GetComponent<EnemyPathPoint>();
		if (component2 != null)
		{
			aiController.EShootDirection = component2.eShootType;
		}
	}

	/// <summary>
	/// Same mapping as the component move behavior, except that running is keyed on "RunFront",
	/// "Walk" is not matched, and the fallback looks up the component through gameObject.
	/// </summary>
	protected virtual float GetNavSpeed()
	{
		float result = 0f;
		if (animator != null && aiController != null)
		{
			if (behaviorBeginTrigger.Equals("RunFront"))
			{
				result = runSpeed;
			}
			else if (behaviorBeginTrigger.Equals("WalkFront") || behaviorBeginTrigger.Equals("WalkLeft") || behaviorBeginTrigger.Equals("WalkRight"))
			{
				result = walkSpeed;
			}
			else if (gameObject.GetComponent<BehaviorMechWalkerCharge>() != null)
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
			agent.enabled = true;
			agent.speed = GetNavSpeed();
			agent.SetDestination(targetPos);
		}
	}

	private void OnAnimationEventMove(int nEventID)
	{
		bool flag = Random.Range(0, 100) > 50;
		if (flag && moveAudioClips != null && moveAudioClips.Length != 0)
		{
			int num = Random.Range(0, moveAudioClips.Length);
			AudioClip audioClip = moveAudioClips[num];
			if (audioClip != null)
			{
				SoundManager.PlaySFX(audioClip, transform.position);
			}
		}
	}
}
