/*
 * Patrol-and-shoot behaviour driven by animator state and a nav agent, advancing on each AIEvent.
 * Start sends the agent to the first destination. When the agent arrives outside the attack and
 * defend states it stops, faces the player and sets BeginFire, and the attack state fires one shot
 * after 55% of the clip. Once a shot has been fired, later arrivals send it running to the other
 * of two destinations, and the defend state waits intervalTime before running again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unity adds a NavMeshAgent when one is missing, so the lookup in Start finds one.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
public class Intelligent : AIBehavior {
	
	public AIBehavior IntelligentAttack; //if sergent find player need attack change to attack state
	private AnimatorStateInfo stateInfo;
	/// <summary>
	/// Full state-path hashes, compared with the nameHash of layer 0's current state.
	/// </summary>
	private int attState = Animator.StringToHash("Base Layer.Attack");
	private int defState = Animator.StringToHash("Base Layer.Defend");
	private int hitState = Animator.StringToHash("Base Layer.Hit");
	private int runState = Animator.StringToHash("Move.run");
	
	private int lastStateHash;

	public List<Transform> moveDestination;
	public Transform player;
	
	private NavMeshAgent navAgent;
	private int arraySize;
	private int curIndex;

    public LayerMask hitLayer;
	public float fireRange = 100f;
	public float speed = 3f;
	public float intervalTime = 5f;
	public AudioClip shotAudioClip = null;
	
	/// <summary>
	/// Armed on arrival and cleared by the shot, so each arrival yields at most one shot.
	/// </summary>
	private bool attackOnce;
	private float defendTime;
	/// <summary>
	/// Shot count, capped at 1; once it reaches 1, every later arrival also sends the agent onward.
	/// </summary>
	private int attTime;

	public Intelligent(){
		
	}
	
	public override void OnEvent(AIEvent e ){
		stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		
		if( stateInfo.nameHash == defState ){
			
			AdjustDirection();
			
			defendTime += Time.deltaTime;
			if( defendTime > intervalTime ){
				
				defendTime = 0;
				
				animator.SetTrigger("Dtm");
				
				navAgent.speed = speed;
				
				animator.SetTrigger("Run");
	
				// curIndex%2 alternates between the first two destinations, so this path needs at
				// least two entries; curIndex 3 picks entry 1.
				navAgent.SetDestination(moveDestination[curIndex%2].position);
			}
		}else if( stateInfo.nameHash == attState ){
			// A normalizedTime of 0.55 is just past half the clip, and values above 1 from later
			// loops also pass.
			if( attackOnce && stateInfo.normalizedTime >= 0.55f ){//attack anim
				Attack(player.gameObject);
				animator.ResetTrigger("BeginFire");//stop "BeginFire"
				animator.ResetTrigger("Stand");
				attTime ++;
				attackOnce = false;
				if( attTime > 1 )
					attTime = 1;	
			}
			
		}
		
		if( stateInfo.nameHash != defState && stateInfo.nameHash != attState ){//run state
			
			// A remaining distance below 0.0001 counts as arrival, and the attackOnce check keeps
			// a second BeginFire from being set before the shot.
			if( navAgent.remainingDistance < 0.0001f && !attackOnce ){ //if arrived						
				AdjustDirection();
				
				animator.ResetTrigger("Run");	
				
				animator.SetTrigger("BeginFire");//stand and get ready fire

				navAgent.Stop();
				
				attackOnce = true;
				
				if( attTime == 1 ){
					curIndex ++ ;
					//defend part
					navAgent.speed = speed;
					
					animator.SetTrigger("Run");
					
					navAgent.SetDestination(moveDestination[curIndex%2].position);	
					
				}
					
			}
			animator.ResetTrigger("Hit");
		}
		
		
		//need to stop under some conditions
		if( e.id == AIEventID.UnitMove ){
			// UnitMove events, such as those MonsterController sends each frame, clear Run once
			// the unit is within 0.1 units of the agent's destination.
			if(  Mathf.Abs((transform.position-navAgent.destination).magnitude) < 0.1f ){//if arrived						
				animator.ResetTrigger("Run");
				AdjustDirection();
			}
		}
		
		if( stateInfo.nameHash == hitState ){//hit anim
			// The agent is halted while the hit animation plays.
			navAgent.Stop(true);
		}
		
		if( stateInfo.nameHash == runState ){
			animator.ResetTrigger("Dtm");
		}

	}
	
	public override void Start(){
		navAgent = GetComponent<NavMeshAgent>();
		
		arraySize = moveDestination.Count;
		
		if( player == null )
		{
			// Without an assigned player, the object named CameraRoot becomes the target.
			player = GameObject.Find("CameraRoot").transform;
		}
		
		// With an empty destination list the agent is never sent anywhere at start.
		if( arraySize != 0 ){
			
			navAgent.speed = speed;
			animator.SetTrigger("Run");
			navAgent.SetDestination(moveDestination[curIndex].position);			
		}
	}
	
	private void AdjustDirection()
    {
        if (null != aiController) {
            Vector3 Dir = player.position - transform.position;
            Dir.y = 0;
            // The facing is offset 9 degrees about the vertical axis from the direct line to the
            // player.
            Quaternion turn = Quaternion.Euler(0, 9, 0);
            transform.forward = turn * Dir.normalized;
        }
    }
	
	private void Attack(GameObject target ){
		if( null != aiCharacterAttribute && null != aiCharacterAttribute.firePoint ){
			Vector3 fireStart = aiCharacterAttribute.firePoint.position;
			Vector3 fireVec = (target.transform.position-aiCharacterAttribute.firePoint.position+Vector3.up).normalized;
			RaycastHit hitInfo = new RaycastHit();
			AttackInfo attackInfo = null;//建立伤害信息
			// Only colliders on hitLayer layers are tested.
			if(Physics.Raycast(fireStart, fireVec, out hitInfo, fireRange,(int)hitLayer)){
				attackInfo = AttackInfo.BuildAttackInfo_MonsterAttack(aiCharacterAttribute,hitInfo,null,false);
			}

			if( null != aiCharacterAttribute.projectilePrefab ){
				GameObject projectile = GameObject.Instantiate(aiCharacterAttribute.projectilePrefab,aiCharacterAttribute.firePoint.position,Quaternion.identity) as GameObject;
				MonsterMissileRectify simple = projectile.GetComponent<MonsterMissileRectify>();
				if( null != simple ){
					// The missile starts along the fire point's right axis and is given the
					// shooter, the target's position at firing time and the attribute.
					simple.transform.forward = aiCharacterAttribute.firePoint.right;
                    if (target != null) {
                        simple.SetMissileInfo(gameObject, target.transform.position, aiCharacterAttribute);
                    }
                }
            } else if (null != attackInfo ){
				hitInfo.collider.gameObject.SendMessage("OnDamage",attackInfo,SendMessageOptions.DontRequireReceiver);
				hitInfo.collider.gameObject.SendMessage("OnHit",attackInfo,SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// called by animation event
	/// </summary>
	private void PlaySound() {
        if (null != shotAudioClip) {
            SoundManager.PlaySFX(shotAudioClip, transform.position);
        }
    }
}
