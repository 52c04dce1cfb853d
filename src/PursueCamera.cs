/*
 * Turns the camera each frame toward the observed target, aiming at a point one local up unit
 * beyond it; ObserveTarget takes the target from an attack's hit object.
 */
using UnityEngine;


public class PursueCamera : MonoBehaviour
{
    public GameObject observeTarget;

    AttackInfo attackInfo;

    bool follow = false;
    float f = 1;
    void Update()
    {
        if (GameManager.isPause)
            return;

        if (observeTarget == null)
            return;

        Vector3 character_position = observeTarget.transform.position;
        character_position = character_position - transform.position + transform.up;
        Vector3 target_lookat = character_position.normalized;
        camera.transform.rotation = Quaternion.LookRotation(target_lookat);
    }

    public void ObserveTarget(AttackInfo info)
    {
        follow = true;
        observeTarget = info.hitTarget;
        attackInfo = info;
    }
} 
