/*
 * Roll behaviour that starts the Roll animation with RollDir 0 and slides the body forward while
 * the animation's event window is open. When the animation signals its end, each Update reports
 * Done if enemies remain and NotFoundEnemies otherwise. Animation events set the two flags that
 * Update reads.
 */
using UnityEngine;

public class BehaviorSecurityGuardRoll : AIBehavior {

	/// <summary>
	/// Forward speed in units per second while rolling; for example, a 0.4 s window at 5 covers 2
	/// units.
	/// </summary>
	public float rollOffset = 5f;
	
	private bool needMove = false;
	private bool animationFinish = false;
	
	public BehaviorSecurityGuardRoll(){
	}

	public override void OnEnable(){
		base.OnEnable();
		needMove = false;
		animationFinish = false;

		SetRoll();
		targetEnemy = SelectTargetEnemy();
    }

	public override void Start(){
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();

        if (needMove) {
            transform.position += rollOffset * transform.forward * Time.deltaTime;
        }
		
        if(animationFinish){
            if (null != aiController && aiController.EnemyList.Count > 0) {
                //go to shoot
                //can attack
                aiController.OnTrigger(BehaviorTriggerType.Done);

            }
            else {
                aiController.OnTrigger(BehaviorTriggerType.NotFoundEnemies);
            }
		}
	}

	private void SetRoll()
    {
        if (null != aiController.EnemyList && aiController.EnemyList.Count > 0 && null != animator) {
            animator.SetTrigger("Roll");

            // RollDir is fixed at 0 here, unlike the signed side value set by
            // BehaviorSecurityGuardBeAttacked.
            animator.SetFloat("RollDir", 0);
		}
	}

	public override void OnEvent(AIEvent e ){
		base.OnEvent(e);
	}

    /// <summary>
    /// Event 0 starts forward movement, event 1 stops it and marks the animation as finished, and
    /// any other id is ignored.
    /// </summary>
    public void OnAnimationEventRoll(int eventID) {
        if (eventID == 0) {
            needMove = true;
        }
        else if (eventID == 1) {
            needMove = false;
            animationFinish = true;
        }
    }
}
