/*
 * Idle behaviour in which the unit turns toward a wave target during its first 1.5 seconds and
 * reports Done after a random wave time. Companion calls, damage and ricochet sounds add enemies,
 * and the first two can switch behaviour. Idle animation events sometimes play a random idle
 * sound.
 */
using UnityEngine;

public class BehaviorWave : AIBehavior{

	public float minWaveTime;
    public float maxWaveTime;
    protected float waveTime = 0f;
    public GameObject waveTarget = null;

    private Vector3 curForwardVec;

    public AudioClip[] idleAudioClips = null;
	
	public BehaviorWave(){
	}
	
	public override void OnEnable(){
        base.OnEnable();
        // A duration at or below zero, for example with both bounds left at 0, is replaced by
        // float.MaxValue, so the wave never times out.
        waveTime = Random.Range(minWaveTime, maxWaveTime);
        waveTime = waveTime <= 0f ? float.MaxValue : waveTime;

        curForwardVec = transform.forward;
	}
	
	public override void OnDisable(){
        base.OnDisable();
	}

    public override void Update() {
        base.Update();
        if (behaviorStayTime < 1.5f) {
            Vector3 v = waveTarget.transform.position - transform.position;
            // The blend factor grows from 0 to 1 over 1.5 s and the result is fed back each frame,
            // so the turn eases toward the target. At 0.75 s it moves halfway from the last
            // direction.
            curForwardVec = Vector3.Slerp(curForwardVec, v, behaviorStayTime / 1.5f);

            transform.forward = curForwardVec;
        }
        if (behaviorStayTime > waveTime) {
            aiController.OnTrigger(BehaviorTriggerType.Done);
        }
    }

    public override void OnEvent(AIEvent e) {
        base.OnEvent(e);

        if( e.id == AIEventID.CallCompanion ){
            GameObject temp = e.GetData<GameObject>();
            // EncounterEnemies fires only when AddEnemy returns true.
            if(temp!=null && aiController!=null && aiController.AddEnemy(temp))
            {
                aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);
            }
        }else if(e.id == AIEventID.ReceiveDamage){
            GameObject source = e.GetData<GameObject>();
            if (source != null) {
                // Unlike the companion case, BeAttack fires whatever AddEnemy returns.
                aiController.AddEnemy(source);
                aiController.OnTrigger(BehaviorTriggerType.BeAttack);

            }
            else {
                aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
            }
        }else if(e.id == AIEventID.RicochetSound){
            GameObject source = e.GetData<GameObject>();
            if( null != source && null != aiController ){
                // A ricochet only records the source as an enemy and triggers no behaviour change.
                aiController.AddEnemy(source);
            }
            else {
			}
        }
    }
	
	private void OnAnimationEventIdle(int nEventID){
        // Random.Range(0,100) yields 0..99, so 76 values return early and a sound is attempted 24%
        // of the time.
        if( Random.Range(0, 100) <= 75 ){
            return;
        }
		
		if( null == idleAudioClips || 0 == idleAudioClips.Length ) {
            return;
        }
		
		int Index = Random.Range(0, idleAudioClips.Length);
        AudioClip Clip = idleAudioClips[Index];
        if (Clip != null) {
            SoundManager.PlaySFX(Clip, transform.position);
        }
	}
}
