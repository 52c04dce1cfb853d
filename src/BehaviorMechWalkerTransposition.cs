/*
 * Holds the walker's inherited behavior until transOriginalDir has turned toward transLoinPart,
 * then runs the base Update every frame. OnEnable resets the turn state, so each activation turns
 * again, and FaceFront advances a three-state machine by one step per Update.
 */
using UnityEngine;

public class BehaviorMechWalkerTransposition : BehaviorTransposition
{
	private enum DirStatus
	{
		NOT_FACED_FRONT,
		ROTATING_TO_FRONT,
		FACED_FRONT
	}

	public Transform transOriginalDir;

	public Transform transLoinPart;

	private float fRotateToFrontAccTime;

	private Vector3 vecTargetDir = default(Vector3);

	private Vector3 vecCurDir = default(Vector3);

	private DirStatus eDirStatus;

	/// <summary>
	/// The first call captures the start direction and the target offset and returns false. Later
	/// calls slerp toward the target until the accumulated time exceeds 1.5 seconds, so the factor
	/// tops out near 0.75 (1.5 / 2). It returns true only on the call that switches to FACED_FRONT.
	/// </summary>
	private bool FaceFront()
	{
		if (eDirStatus == DirStatus.NOT_FACED_FRONT)
		{
			eDirStatus = DirStatus.ROTATING_TO_FRONT;
			vecCurDir = transOriginalDir.forward;
			vecTargetDir = transLoinPart.position - transOriginalDir.position;
			return false;
		}
		if (eDirStatus == DirStatus.ROTATING_TO_FRONT)
		{
			// While paused, neither the rotation nor its timer advances.
			if (GameManager.isPause)
			{
				return false;
			}
			if (fRotateToFrontAccTime > 1.5f)
			{
				eDirStatus = DirStatus.FACED_FRONT;
				return true;
			}
			vecCurDir = Vector3.Slerp(vecCurDir, vecTargetDir, fRotateToFrontAccTime / 2f);
			transOriginalDir.gameObject.transform.forward = vecCurDir;
			fRotateToFrontAccTime += Time.deltaTime;
			return false;
		}
		return false;
	}

	public override void Awake()
	{
		base.Awake();
	}

	public override void OnEnable()
	{
		eDirStatus = DirStatus.NOT_FACED_FRONT;
		fRotateToFrontAccTime = 0f;
		base.OnEnable();
	}

	public override void OnDisable()
	{
		base.OnDisable();
	}

	public override void Update()
	{
		if (eDirStatus != DirStatus.FACED_FRONT && !FaceFront())
		{
			return;
		}
		base.Update();
	}

	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);
	}

	protected override void OnArriveDestination()
	{
		base.OnArriveDestination();
	}
}
