/*
 * Soldier controller that can skip the base start-up when manual start is requested. Every frame
 * while it has enemies, it broadcasts a CallCompanion event carrying its first enemy to
 * controllers of the same type within 10 units.
 */
using UnityEngine;

public class IntelligentSolider : AIController {

	[HideInInspector]
	public bool isLegInjured = false;
    public bool manualCtrlStartBehavior = false;

	public IntelligentSolider(){
	}
	
	public override void Awake() {
        base.Awake();
        isLegInjured = false;
	}
	
	public override void Start () {
        // With manualCtrlStartBehavior set, base.Start is not run.
        if( false == manualCtrlStartBehavior ) {
            base.Start();
        }
	}
	
    private void Update() {
        if (enemies.Count > 0 && AISystem.Instance != null) {
            // The filter keeps only controllers whose aiType equals this one's.
            AISystem.Instance.OnRangeEvent(new AIEvent(AIEventID.CallCompanion, enemies[0]), transform.position, 10.0f,
                (AIController controller) => {
                    return controller.aiType == this.aiType;
                });
        }
    }
	
	public void StartAI() {
		
	}
}
