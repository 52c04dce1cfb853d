/*
 * Turret-style attacker that turns its base toward the player and fires in bursts. All firing
 * logic runs in OnEvent, so it advances only as events arrive, each adding one frame's delta. Once
 * the interval passes it shoots, until the accumulated burst time reaches haltTime; it then drains
 * that time back to zero before firing again. Shots use a projectile when the character has one,
 * otherwise an instant ray hit.
 */
using UnityEngine;

public class HyperionIntelligent : AIBehavior {

	public Transform baseFoundation = null;
	
	private int rotateSpeed;
	private AnimatorStateInfo stateInfo;
	public  Transform player = null;
	private bool stopRotate;
	
	//attack vars
	public float fireRange = 100f;
	public float intervalTime = 1f;
	public float haltTime = 1f;
	private float ActTime;//attack interval interred
	private float AcuTime;//accumulated attack time

	/// <summary>
	/// Set while the cooldown drains AcuTime back to zero.
	/// </summary>
	private bool halt;
	
	private float angleRange = 45.0f;
	
	private float startAngle;
	
	private int SpeedConstant = 20;
	
	public HyperionIntelligent(){
		
	}
	
	public override void Start(){
			
		rotateSpeed = SpeedConstant;
		// The interval timer starts full, so the first event fires immediately.
		ActTime = intervalTime;
		
		// Angles above 180 are mapped to negatives; for example, 350 becomes -10.
		startAngle = baseFoundation.eulerAngles.y;
		if( startAngle > 180f ){
			startAngle -= 360f;
		}
		
		// Requires an object tagged Player, whose transform is cached once.
		player = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	public override void OnEvent(AIEvent e ){
		stopRotate = true;
		ActTime += Time.deltaTime;
		if(ActTime > intervalTime ){//attack
			// With intervalTime 1 and haltTime 1, the first shot raises AcuTime to 1, so the next
			// due shot sets halt instead. The cooldown then subtracts a frame delta per event
			// until AcuTime drops below zero.
			if( !halt && AcuTime < haltTime ){			
				AdjustDirection();
				
				animator.SetTrigger("Attack");
		
				Attack(player.gameObject);
		
				ActTime = 0f;
				AcuTime += intervalTime;
			}
			else{
				halt = true; 	
			}		
		}else{
			animator.ResetTrigger("Attack");
		}
				
		if( halt ){
			AcuTime -= Time.deltaTime;
			if(AcuTime < 0f ){
				halt = false;
				ActTime = 0f;
				AcuTime = 0f;
			}
		}
	}
			

	private void AdjustDirection()
    {
        if (null != aiController) {
            Vector3 Dir = player.position - baseFoundation.position;
            baseFoundation.forward = Dir.normalized;
        }
    }
	
	private void Attack(GameObject target ){
		if( null != aiCharacterAttribute && null != aiCharacterAttribute.firePoint ){
			Vector3 fireStart = aiCharacterAttribute.firePoint.position;
			// The aim point is one unit above the target's origin.
			Vector3 fireVec = (target.transform.position-aiCharacterAttribute.firePoint.position+Vector3.up).normalized;
			RaycastHit hitInfo;
			AttackInfo attackInfo = null;
			// This ray has no layer mask, so it tests the default raycast layers.
			if(Physics.Raycast(fireStart, fireVec, out hitInfo, fireRange)){
				attackInfo = AttackInfo.BuildAttackInfo_MonsterAttack(aiCharacterAttribute,hitInfo,null,false);
			}

			if( null != aiCharacterAttribute.projectilePrefab ){
				GameObject projectile = GameObject.Instantiate(aiCharacterAttribute.projectilePrefab,aiCharacterAttribute.firePoint.position,Quaternion.identity) as GameObject;
				SimpleBullet simple = projectile.GetComponent<SimpleBullet>();
				if( null != simple ){
					// The projectile flies along the fire point's negative right axis, and its
					// AttackInfo is built from an empty RaycastHit.
					simple.transform.forward = -aiCharacterAttribute.firePoint.right;
					simple.attackInfo = AttackInfo.BuildAttackInfo_MonsterAttack(aiCharacterAttribute,new RaycastHit(),null,false);
					simple.bomb_from = -1;
				}
			}else if( null != attackInfo ){
				// Without a projectile, OnDamage and then OnHit go straight to the object whose
				// collider the ray struck.
				hitInfo.collider.gameObject.SendMessage("OnDamage",attackInfo,SendMessageOptions.DontRequireReceiver);
				hitInfo.collider.gameObject.SendMessage("OnHit",attackInfo,SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
}
