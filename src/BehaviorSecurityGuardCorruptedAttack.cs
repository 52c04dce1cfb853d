/*
 * A close-combat attack in which the first activation of any instance turns random attack
 * selection off, and every later one turns it on. A coroutine counts finished attack clips and
 * reports Done after three of them.
 */
using UnityEngine;
using System.Collections;

public class BehaviorSecurityGuardCorruptedAttack : BehaviorCloseCombatMonsterAttack {

	public BehaviorSecurityGuardCorruptedAttack(){
		
	}

	/// <summary>
	/// Static, so it is shared by every instance: once any guard has set it, all later enables use
	/// random attacks.
	/// </summary>
	private static bool mAlreadyJumpAttack = false;

	public override void OnEnable(){
		if( !mAlreadyJumpAttack ){
			needRandomAttack = false;
			mAlreadyJumpAttack = true;
		}else{
			needRandomAttack = true;
		}
		//for more attack
		StartCoroutine("AttackTime");
		base.OnEnable();
	}


	
	// Update is called once per frame
	public override void Update () {
		base.Update();
	}

	private IEnumerator AttackTime(){
		int attackCount = 0;
		while(true){
			AnimationClip clip = animator.GetCurrentAnimationClipState(0)[0].clip;
			// Frames whose current clip name lacks "Attack" are skipped without being counted.
			if( !clip.name.Contains("Attack") ){
				yield return null;
				continue;
			}
			
			// The wait is the clip length scaled by animator speed; a 1.2 s clip at speed 2 waits
			// 0.6 s.
			float time = clip.length/animator.speed;
			
			yield return new WaitForSeconds(time);			
			
			attackCount ++;
			if( attackCount >= 3 ){
				StopCoroutine("AttackTime");
				//go to look for player
				aiController.OnTrigger(BehaviorTriggerType.Done);
			}
			
		}
	}
}
