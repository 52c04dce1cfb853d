/*
 * Flying-insect attack. On enable it sends the insect over the navmesh to a point behind it, then
 * turns it toward the player. It fires three projectiles timed by the attack clip's length, plays
 * a look-around animation and reports Done. The two coroutines run in sequence: ToArrivePosition
 * starts EjectAttack once the insect is in place.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 飞虫在确定攻击位置后做出的攻击行为
/// </summary>
public class BehaviorInsectAttack : AIBehavior
{
	private NavMeshAgent agent;

	public Vector3 position;

	public override void OnEnable ()
	{
		agent = GetComponent<NavMeshAgent> ();
		agent.enabled = true;
		animator.SetTrigger ("Move");
		NavMeshHit hit;
		// Looks for a navmesh point within 1 unit of the spot 10 units behind the insect. If none
		// is found, no destination is set and the attack starts from the current position.
		if (NavMesh.SamplePosition (transform.position - transform.forward.normalized * 10, out hit, 1f, agent.walkableMask)) {
			position = hit.position;
			agent.SetDestination(hit.position);
			StartCoroutine("ToArrivePosition");
		} else {
			position = transform.position;
			StartCoroutine("ToArrivePosition");
		}
		base.OnEnable ();
	}
	
	public override void OnDisable ()
	{
		base.OnDisable ();
	}
	
	public override void OnEvent (AIEvent e)
	{
		base.OnEvent (e);
	}

	IEnumerator ToArrivePosition ()
	{
		float dis = Vector3.Distance (position, transform.position);
		// Checks once per frame until the insect is within 0.01 units of position.
		while (dis > 0.01f) {
			dis = Vector3.Distance (position, transform.position);
			yield return null;
		}

		// The facing is measured from the target point, not the current position, toward the
		// player.
		Quaternion targetRotation = Quaternion.LookRotation ( PlayerController.Instance.transform.position - position);

		transform.rotation = targetRotation;
		
		StartCoroutine("EjectAttack");
	}

	//弹出来攻击三次之后就离开
	IEnumerator EjectAttack ()
	{
		animator.Play ("Attack3");
		AnimationClip clip = animator.GetCurrentAnimationClipState (0) [0].clip;
		// Animator.Play takes effect on a later frame, so this loop waits until the reported clip
		// is an Attack clip before reading its length.
		while (!clip.name.Contains ("Attack")) {
			clip = animator.GetCurrentAnimationClipState (0) [0].clip;
			yield return null;
		}
		// Clip length divided by animator speed gives real seconds per cycle; a 1.2 s clip at
		// speed 2 gives 0.6 s between shots.
		float time = clip.length / animator.speed;
		int att = 0;
		while (att < 3) {
			yield return new WaitForSeconds(time);
			GameObject beam = Instantiate (aiCharacterAttribute.projectilePrefab, aiCharacterAttribute.firePoint.position, aiCharacterAttribute.firePoint.localRotation) as GameObject;
			MonsterMissile missile = beam.GetComponent<MonsterMissile>();
			if(missile != null)
			{
				missile.transform.forward = aiCharacterAttribute.firePoint.forward;
				// Each missile is aimed at the player's position at the moment it spawns.
				missile.SetMissileInfo(this.gameObject, PlayerController.Instance.transform.position , aiCharacterAttribute);
			}
			att++;
		}
		animator.SetTrigger ("LookAround");
		clip = animator.GetCurrentAnimationClipState (0) [0].clip;
		// Waits until Idle03 is playing, then for one full cycle of it before reporting Done.
		while (!clip.name.Contains("Idle03")) {
			clip = animator.GetCurrentAnimationClipState (0) [0].clip;
			yield return null;
		}
		time = clip.length / animator.speed;
		yield return new WaitForSeconds(time);
		aiController.OnTrigger (BehaviorTriggerType.Done);
	}


}
