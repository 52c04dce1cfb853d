/*
 * Reaction to being hit. On enable it triggers a roll whose direction comes from the side the
 * target enemy is on, but only when the controller knows more than one enemy, and then it selects
 * a target. Each Update then reports Cancel or Done at random.
 */
using UnityEngine;

public class BehaviorSecurityGuardBeAttacked : AIBehavior {

	public BehaviorSecurityGuardBeAttacked(){
	}

	public override void OnEnable(){
		base.OnEnable();
		SetRoll();
		targetEnemy = SelectTargetEnemy();
    }

	private void SetRoll()
    {
        if (null != aiController && null != aiController.EnemyList && aiController.EnemyList.Count > 1) {
            Vector3 enemyPos = targetEnemy.transform.position;
            Vector3 enemyDir = (enemyPos - transform.position).normalized;
            Vector3 curForward = transform.forward;

            // The y of forward × enemy direction gives the side. For example, forward (0,0,1) with
            // the enemy along (1,0,0) gives y = 1, and an enemy on the opposite side gives -1;
            // this goes to RollDir.
            Vector3 cross = Vector3.Cross(curForward, enemyDir);


            if (null != animator) {
				animator.SetTrigger("Roll");
				animator.SetFloat("RollDir", cross.y);
			}
		}
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();

        // Each frame is an even coin flip. On heads with one or no enemy nothing is triggered, so
        // the behaviour stays and flips again next frame.
        if (Random.Range(0f, 1f) >= 0.5f) {
            if (null != aiController && null != aiController.EnemyList && aiController.EnemyList.Count > 1) {
                // Entries 0 and 1 are swapped before Done, so a different enemy sits first in the
                // list.
                GameObject tempE = aiController.EnemyList[0];
                aiController.EnemyList[0] = aiController.EnemyList[1];
                aiController.EnemyList[1] = tempE;

                aiController.OnTrigger(BehaviorTriggerType.Done);
            }
        }
        else {
            if (null != aiController) {
                aiController.OnTrigger(BehaviorTriggerType.Cancel);
            }
        }
	}

	public override void OnEvent(AIEvent e ){
		base.OnEvent(e);
	}
}
