using UnityEngine;

public class MonsterController : MonoBehaviour {

	public MonsterController(){
		
	}
	
	void Start(){
		
	}

	// Update is called once per frame
	void Update () {
        // Broadcasts a UnitMove event for this object every frame while the AI system exists.
        if( AISystem.Instance != null ) {
            AISystem.Instance.OnEvent(new AIEvent(AIEventID.UnitMove,gameObject));
        }
    }
}
