/*
 * Terminal behaviour: enabling it hides the unit, calls OnMissing on
 * DestroyBattle.m_DestroyBattle, and destroys the game object.
 */
using UnityEngine;

public class BehaviorVanish : AIBehavior {

	public BehaviorVanish(){
	}

	public override void OnEnable(){
        base.OnEnable();
        gameObject.SetActive(false);
        DestroyBattle.m_DestroyBattle.OnMissing();
        Object.Destroy(gameObject);
    }

    public override void OnDisable() {
        base.OnDisable();
    }

    public override void Update() {
        base.Update();
    }

    public override void OnEvent(AIEvent e) {
        base.OnEvent(e);
    }
}
