/*
 * Plays a slow-motion final shot: the bullet travels distance along its forward axis while the
 * attached camera circles and the bullet model shrinks, then the hit is delivered and the camera
 * pulls back. Flight runs on scaled time in two phases, with LowSpeedTime covering the first 30%
 * of the distance and HighSpeedTime the rest. When both have passed, isHit flips, RunTime restarts
 * at zero, and the camera phase runs on unscaled time for CameraBackTime before the object
 * destroys itself. The hit step ends the match, either as a mission victory or as a PVP
 * settlement.
 */
using UnityEngine;

[System.Serializable]
public class FinalProjectile : MonoBehaviour
{
	public Transform CameraNode;
	public Transform CameraRotateNode;
	public Transform BulletMode;
	[HideInInspector]
	public bool 	is_pvp = false;

	public GameObject explodeFire;
	private float RunTime;
	public float LowSpeedTime = 2f;
	public float HighSpeedTime = 0.5f;
	public float CameraBackTime = 1f;
	
	public AnimationCurve DistanceCurveLowSpeed;
	public AnimationCurve DistanceCurveHighSpeed;
	public AnimationCurve CameraRotateMove;
	public AnimationCurve CameraRotateMove2;
	private float LowSpeed = 0.3f;
	private float BulletScaleOld;
	private Vector3 BulletPosOld;
	private Vector3 BulletSpeed;
	private float CameraInitDistance;
	private float BulletScale = 0.2f;
	[HideInInspector]
	public float distance;
	[HideInInspector]
	public Camera cameraEffect;
	[HideInInspector]
	public AttackInfo attackInfo = null;
	private bool isHit = false;
	public float showTimeScale = 0.05f;
	public float showTimeDelayRecover = 1f;

	void Start()
	{
		GameMode.IsBulletPlayingEffect = true;
		UIMain.m_UIMain.HideBattleUI();
		cameraEffect.transform.SetParent(CameraNode.transform, false);
		cameraEffect.nearClipPlane = 0.1f;
		BulletScaleOld = BulletMode.localScale.x;
		BulletPosOld = this.transform.position;
		CameraInitDistance = CameraNode.localPosition.x;
		explodeFire.SetActive(true);
	}

	// Update is called once per frame
	void Update()
	{
		if(isHit)
		{
			// Unscaled time keeps the pull-back independent of the time scale changed at the hit.
			RunTime += Time.unscaledDeltaTime;
			if(RunTime <= CameraBackTime)
			{
				// For a curve rising from 0 to 1, the camera slides from x = -1.5 to -3.
				float CameraRate = (1 + CameraRotateMove2.Evaluate(RunTime/CameraBackTime)) * -1.5F;
				CameraNode.localPosition = new Vector3(CameraRate, 0, 0);
			}else
			{
				this.cameraEffect.nearClipPlane = 0.5f;
				cameraEffect.transform.parent = null;
				Destroy(gameObject);
			}
		}else
		{
			RunTime += Time.deltaTime;
			if(RunTime <= LowSpeedTime)
			{
				// At curve value 1 this reaches 270 degrees, the same angle the else branch holds.
				float CameraRate = 360F - DistanceCurveLowSpeed.Evaluate(RunTime/LowSpeedTime) * 90F;
				CameraRotateNode.localRotation = Quaternion.Euler(0, CameraRate, 0);
			}else
			{
				CameraRotateNode.localRotation = Quaternion.Euler(0, -90F + 360F, 0);
			}

			if(RunTime <= LowSpeedTime)
			{
				float CameraRate = CameraInitDistance * CameraRotateMove.Evaluate(RunTime/LowSpeedTime);
				CameraNode.localPosition = new Vector3(CameraRate, 0, 0);
			}
			if(RunTime <= LowSpeedTime)
			{
				// The scale drops toward BulletScale (0.2) of its start as the curve reaches 1;
				// for example, a curve value of 0.5 gives 1 - 0.5 × 0.8 = 0.6 of it.
				float BulletScaleNow = BulletScaleOld * (1-DistanceCurveLowSpeed.Evaluate(RunTime/LowSpeedTime) * (1-BulletScale));
				BulletMode.localScale = new Vector3(BulletScaleNow, BulletScaleNow, BulletScaleNow);
			}else
			{
				float BulletScaleNow = BulletScaleOld * BulletScale;
				BulletMode.localScale = new Vector3(BulletScaleNow, BulletScaleNow, BulletScaleNow);
			}
			if(RunTime <= LowSpeedTime)
			{
				// Positions are set from the start point rather than accumulated, so the bullet
				// sits 0.3 × distance × curve along its forward axis.
				Vector3 EndPos = this.transform.forward * distance * LowSpeed * DistanceCurveLowSpeed.Evaluate(RunTime/LowSpeedTime);
				BulletSpeed = (BulletPosOld + EndPos - transform.position)/Time.deltaTime;
				this.transform.position = BulletPosOld + EndPos;
			}else if(RunTime <= LowSpeedTime + HighSpeedTime)
			{
				float BulletSpeedRate = DistanceCurveHighSpeed.Evaluate((RunTime - LowSpeedTime)/HighSpeedTime);
				// The fraction blends from LowSpeed to the full distance: a curve value of 0.5
				// gives 0.3 + 0.7 × 0.5 = 0.65 of distance.
				float BulletSpeed = LowSpeed + (1-LowSpeed) * BulletSpeedRate;
				Vector3 EndPos = this.transform.forward * distance * BulletSpeed;
				this.BulletSpeed = (BulletPosOld + EndPos - transform.position)/Time.deltaTime;
				this.transform.position = BulletPosOld + EndPos;
			}else
			{
				if(!isHit)
				{
					isHit = true;
					// Restarting RunTime lets the camera phase measure CameraBackTime from the
					// moment of the hit.
					RunTime = 0f;
					AISystem.Instance.FreezeAllEnd();
					if(attackInfo != null && attackInfo.hitTarget != null)
					{
						attackInfo.hitTarget.SendMessage("OnHit", this.attackInfo, SendMessageOptions.DontRequireReceiver);
					}
					GameMode.IsBulletPlayingEffect = false;
					if(!is_pvp && GameMode.CurGameMode != eGameMode.CrazyBattle)
					{
						// Outside PVP and CrazyBattle, the first mission is marked finished.
						MissionSystem.Instance.allMissions[0].FinishTask();
						GameManager.Instance.curMissionState = MissionState.Completed;
					}
					if(!is_pvp)
					{
						UIMain.m_UIMain.OnVictory();
					}else
					{
						// In PVP the dead side plays its death animation: the local player if it
						// is no longer alive, otherwise dozenPlayers[0].
						if(!PlayerController.Instance.characterAttribute.isAlive)
						{
							PlayerController.Instance.characterAnimation.DieAnimation();
						}else
						{
							RTData.Instance.dozenPlayers[0].DieAnimation();
						}
						RTData.Instance.rtgame.Settle(false);
					}
					this.BulletMode.gameObject.SetActive(false);
					GameManager.DelayGameSpeed(showTimeScale, showTimeDelayRecover);
				}
			}
		}
	}
}
