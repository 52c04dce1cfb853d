/*
 * Drives a tank enemy through a state machine in LateUpdate. Start places it at bornFrom and
 * navigates it back to its scene position, after which it cycles through aiming its muzzle at the
 * player, firing a projectile and cooling down. Aiming interpolates an Euler offset that is added
 * to the muzzle bone's rotation each frame, and firing waits for Animator layer 1 to enter and
 * then leave the Fire state. A UnitDie event for this object ends the cycle with sound, effects
 * and a layer change.
 */
using UnityEngine;

[RequireComponent (typeof (NavMeshAgent))]
public class Tank01_AI : AIBehavior 
{
	public AudioClip	dieAudioClip;

	public Transform	muzzleBone;		//炮管引用
	public float		muzzleAngularSpeed = 10.0f;

	public Vector3		bornFrom;		//诞生地点
	public LayerMask	hitLayer;
	public GameObject 	fireEffectPrefab;

	public GameObject	playerObj;		//Player物体引用

	public float 		fireCoolDownTime = 3.0f;
	public AudioClip	fireAudioClip;

	private Vector3	aimBeginMuzzleEulerAngles = Vector3.zero;	//瞄准阶段 炮管开始角度
	private Vector3	aimEndMuzzleEulerAngles = Vector3.zero;		//瞄准阶段 炮管结束角度
	/// <summary>
	/// Offset added onto the bone's rotation each LateUpdate, so the aim is reapplied on top of
	/// whatever the animation set.
	/// </summary>
	private Vector3	muzzleEulerAngles = Vector3.zero;

	public float	aimTotalTime = 1.0f;
	public float	aimPassedTime = 0.0f;
	public float	aimWaitTime = 1.0f;

	private Vector3 aimPos = Vector3.zero;

	
	private enum E_TankState
	{
		TankState_Invalid,
		TankState_Born,
		

		TankState_SearchEnemy,
		TankState_Aim,
		TankState_AimOver,

		TankState_FireBegan,
		TankState_Fire,
		TankState_FireCoolDown,

		TankState_Die
	};

	private E_TankState state = E_TankState.TankState_Born;

	private int FIRE_STATE = Animator.StringToHash("Upper Layer.Fire");
	private int MOVE_STATE = Animator.StringToHash("Base Layer.Move");

	private float lastMoveRemainDistance = 0.0f;

	private float waitTimeLeft = 0.0f;

	/// <summary>
	/// Retry delay in seconds while no player object is known.
	/// </summary>
	static public float AIM_INTERVAL = 0.1f;

	private NavMeshAgent navMeshAgent;

	public GameObject effectsDie;
	public GameObject effectsBurn;
	public GameObject BurnPosition;

	void LateUpdate() 
	{
		if (state == E_TankState.TankState_Aim)
		{
			aimPassedTime += Time.deltaTime;
			// Between aimTotalTime and aimTotalTime + aimWaitTime the offset keeps its last
			// interpolated value and the aim holds. Example: a 45° turn at 10°/s lerps for 4.5 s,
			// holds 1 s, then becomes AimOver.
			if (aimPassedTime < aimTotalTime)
			{
				muzzleEulerAngles = Vector3.Lerp(aimBeginMuzzleEulerAngles, aimEndMuzzleEulerAngles, aimPassedTime / aimTotalTime);
			}
			else if (aimPassedTime > aimTotalTime + aimWaitTime)
			{
				muzzleEulerAngles = aimEndMuzzleEulerAngles;
				state = E_TankState.TankState_AimOver;
			}

			muzzleBone.rotation = Quaternion.Euler(muzzleBone.rotation.eulerAngles + muzzleEulerAngles);
		}
		else
		{
			muzzleBone.rotation = Quaternion.Euler(muzzleBone.rotation.eulerAngles + muzzleEulerAngles);

			if (state == E_TankState.TankState_Fire)
			{
				// Firing ends when layer 1 leaves Fire, and cooldown then starts from
				// fireCoolDownTime.
				AnimatorStateInfo animatorStateInfo = animator.GetCurrentAnimatorStateInfo(1);
				if (animatorStateInfo.nameHash != FIRE_STATE)
				{
					state = E_TankState.TankState_FireCoolDown;

					waitTimeLeft = fireCoolDownTime;
				}
			}
			else if (state == E_TankState.TankState_FireCoolDown || state == E_TankState.TankState_SearchEnemy)
			{
				waitTimeLeft -= Time.deltaTime;
				if (waitTimeLeft <= 0.0f)
				{
					TryAimEnemy();
				}
			}
			else if (state == E_TankState.TankState_AimOver)
			{
				// FireBegan waits for layer 1 to actually enter Fire before it moves on, so the
				// leave check in the Fire state cannot end firing before the animation starts.
				state = E_TankState.TankState_FireBegan;

				animator.SetTrigger("Fire");
			
				FireMissile();
			}
			else if (state == E_TankState.TankState_FireBegan)
			{
				AnimatorStateInfo animatorStateInfo = animator.GetCurrentAnimatorStateInfo(1);
				if (animatorStateInfo.nameHash == FIRE_STATE)
				{
					state = E_TankState.TankState_Fire;

					animator.ResetTrigger("Fire");
				}
			}
			else if (state == E_TankState.TankState_Born)
			{
				// Counts as arrived once under 1 unit remains and the distance either stops
				// shrinking between frames or drops below 0.01. The 10000 start value keeps the
				// first frame from passing.
				if (lastMoveRemainDistance < 1.0f)
				{
					//剩余路程不再减少了 表示到达目的地
					if (lastMoveRemainDistance == navMeshAgent.remainingDistance || navMeshAgent.remainingDistance < 0.01f)
					{
						navMeshAgent.Stop();
						animator.ResetTrigger("Move");
						TryAimEnemy();
						return;
					}
				}

				lastMoveRemainDistance = navMeshAgent.remainingDistance;
			}
		}
	}

	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);
		
		if (e.id == AIEventID.UnitDie)
		{
			if (state != E_TankState.TankState_Die)
			{
				// Die events for other units are ignored.
				if (e.GetData<GameObject>() != gameObject)
				{
					return;
				}

				SoundManager.PlaySFX(dieAudioClip, this.transform.position);
				
				state = E_TankState.TankState_Die;
				this.gameObject.layer = LayerMask.NameToLayer("Ragdoll");
				
				animator.ResetTrigger("Fire");
				animator.ResetTrigger("Move");
				animator.SetTrigger("Die");
				GameObject effects = Instantiate(effectsDie, transform.position, transform.rotation) as GameObject;
				Destroy(effects, 4.0f);
				// The burn effect is parented to BurnPosition so that it follows it.
				GameObject effects_burn = Instantiate(effectsBurn, BurnPosition.transform.position, effectsBurn.transform.rotation) as GameObject;
				effects_burn.transform.parent = BurnPosition.transform;
			}
		}
	}

	public override void Start()
	{
		if (playerObj == null)
		{
			playerObj = GameObject.Find("Player");
		}

		navMeshAgent = GetComponent<NavMeshAgent>();

		state = E_TankState.TankState_Born;

		// The placed scene position becomes the navigation target while the tank moves to
		// bornFrom, so it drives in to its placed spot.
		Vector3 fromXZ = transform.position;

		transform.position = bornFrom;

		navMeshAgent.SetDestination(fromXZ);
		navMeshAgent.enabled = true;
		navMeshAgent.updatePosition = true;
        navMeshAgent.updateRotation = true;

		lastMoveRemainDistance = 10000.0f;

		animator.SetTrigger("Move");
	}
 
	private void TryAimEnemy()
	{
		if (playerObj != null)
		{
			state = E_TankState.TankState_Aim;

			PlayerController player = playerObj.GetComponent<PlayerController>();
			if (player != null){
				aimPos = player.enemyAimTarget.position;
			}else{
				aimPos = playerObj.transform.position + new Vector3(Random.insideUnitSphere.x * 0.5f, 1.3f);
			}

			Vector3 aimVec = aimPos - muzzleBone.position;
			// Giving the aim vector the forward's height keeps the rotation mostly a yaw, and only
			// the yaw is used for timing.
			aimVec.y = transform.forward.y;

			aimEndMuzzleEulerAngles = Quaternion.FromToRotation(transform.forward, aimVec).eulerAngles;

			// Euler angles come back in 0..360, so this wraps the yaw to take the short way: 350°
			// becomes -10°.
			if (aimEndMuzzleEulerAngles.y > 180.0f)
			{
				aimEndMuzzleEulerAngles.y -= 360f;
			}
			else if (aimEndMuzzleEulerAngles.y < -180.0f)
			{
				aimEndMuzzleEulerAngles.y += 360f;
			}

			aimBeginMuzzleEulerAngles = muzzleEulerAngles;

			// Duration is the yaw change divided by the angular speed: from 0° to -30° at 10°/s
			// takes 3 s.
			aimTotalTime = Mathf.Abs(aimEndMuzzleEulerAngles.y - muzzleEulerAngles.y) / muzzleAngularSpeed;
			aimPassedTime = 0.0f;
		}
		else
		{
			waitTimeLeft = AIM_INTERVAL;
			state = E_TankState.TankState_SearchEnemy;
		}
	}

	private void FireMissile()
	{
		Vector3 pos = aiCharacterAttribute.firePoint.position;
		Vector3 forward = (aimPos - pos).normalized;

		if (aiCharacterAttribute.projectilePrefab != null)
		{
			AttackInfo hitAttackInfo = null;
			float distance = 0.0f;
			RaycastHit hit = new RaycastHit();
			GameObject hitObject = null;
			// The ray reaches twice the aim distance. A hit sets the bullet's target, attack info
			// and travel distance, and a miss leaves no attack info and a travel distance of twice
			// the aim distance.
			if (Physics.Raycast(pos, forward, out hit, (aimPos - pos).magnitude * 2.0f, hitLayer))
			{
				hitObject = GameManager.Instance.GetEnemyByCollider(hit.collider);
				hitAttackInfo = AttackInfo.BuildAttackInfo_MonsterAttack(aiCharacterAttribute, hit, hitObject, false);
				distance = hit.distance;
			}
			else
			{
				hitAttackInfo = null;
				distance = (aimPos - pos).magnitude * 2.0f;
			}
			
			GameObject missileObj = (GameObject)Instantiate(aiCharacterAttribute.projectilePrefab,  pos, Quaternion.LookRotation(forward));
			
			if (missileObj != null)
			{
				SimpleBullet simpleBullet = missileObj.GetComponent<SimpleBullet>();
				if (simpleBullet != null)
				{
					simpleBullet.attackInfo = hitAttackInfo;
					simpleBullet.distance = distance;
					simpleBullet.hitObject = hitObject;
					// On a miss, hit keeps its default point and normal, and these are passed on
					// as they are.
					simpleBullet.hitPoint = hit.point;
					simpleBullet.hitNormal = hit.normal;

					simpleBullet.bomb_from = -1;
				}
			}

			if (fireEffectPrefab != null)
			{
				GameObject effects = Instantiate(fireEffectPrefab) as GameObject;
				effects.transform.position = aiCharacterAttribute.firePoint.position;

				if (effects.GetComponent<CFX_AutoDestructShuriken>() == null)
				{
					effects.AddComponent<CFX_AutoDestructShuriken>();
				}
			}

			if (fireAudioClip != null)
			{
				SoundManager.PlaySFX(fireAudioClip, this.transform.position);
			}
		}
	}
}
