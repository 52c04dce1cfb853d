/*
 * Replaces a dying unit with a physics ragdoll. On enable it announces the death, plays a random
 * death sound and spawns the ragdoll prefab posed like the unit's skeleton. It then pushes ragdoll
 * bodies near the lethal hit, drops the held weapon as a free physics object, and hides the unit.
 * The ragdoll, weapon and unit are all scheduled for destruction after timeToDestroy seconds, so 0
 * removes them at the end of the frame.
 */
using UnityEngine;

[System.Serializable]
public class BehaviorDieRagdoll : AIBehavior
{
    public float timeToDestroy = 0;
    public AudioClip[] dieAudioClips;
    public AudioClip hitAudioClip;
    public DeadRagdoll deadRagdollPrefab;

    public GameObject weaponRootNode = null;

    /// <summary>
    /// Lift added to every copied bone. Positions are set in world space, so each ragdoll bone ends
    /// exactly 0.25 above its source rather than the lift adding up down the hierarchy.
    /// </summary>
    static Vector3 upOffset = new Vector3(0, 0.25f, 0);
    public override void Awake()
    {
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        if (AISystem.Instance != null)
        {
            AISystem.Instance.OnEvent(new AIEvent(AIEventID.UnitDie, gameObject));
        }

        PlayAudio();

        DeadRagdoll deadRagdoll = null;
        if (deadRagdollPrefab != null)
        {
            deadRagdoll = (DeadRagdoll)Instantiate(deadRagdollPrefab, transform.position + upOffset, transform.rotation);

            if (deadRagdoll != null)
            {
                Transform rootBone = null;
                // The root bone is taken as the first child of the first child. A unit without
                // that depth leaves the ragdoll in the prefab's own pose.
                if (transform.childCount > 0 && transform.GetChild(0).childCount > 0)
                {
                    rootBone = transform.GetChild(0).GetChild(0);
                    if (rootBone != null)
                    {
                        CopyTransformsRecurse(rootBone, deadRagdoll.transform, Vector3.zero);
                    }
                }
                SimulateBeAttacked();

                Destroy(deadRagdoll.gameObject, timeToDestroy);
            }
        }
        // The weapon is detached before the unit is deactivated, so it stays active and falls on
        // its own.
        DoThrowWeapon();
        gameObject.SetActive(false);
        Destroy(gameObject, timeToDestroy);
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void Update()
    {
        base.Update();

    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);
    }

    /// <summary>
    /// Walks the ragdoll hierarchy, placing each bone on the living bone of the same name. Each
    /// bone's Rigidbody gets the start velocity with gravity on. A ragdoll bone with no matching
    /// source name is not recursed into, so it and its children keep their prefab pose.
    /// </summary>
    void CopyTransformsRecurse(Transform src, Transform dst, Vector3 velocity)
    {
        Rigidbody r = dst.rigidbody;
        if (r != null)
        {
            r.velocity = velocity;
            r.useGravity = true;
        }

        dst.position = src.position + upOffset;
        dst.rotation = src.rotation;

        foreach (Transform child in dst)
        {
            // Match the transform with the same name
            Transform curSrc = src.Find(child.name);
            if (curSrc)
            {
                CopyTransformsRecurse(curSrc, child, velocity);
            }
        }
    }

    // 隐藏人体敌人走动时 的碰撞体转为布娃娃，似乎感觉受到子弹的命中击走动作。
    void SimulateBeAttacked()
    {
        if (aiController == null)
        {
            return;
        }

        // Only colliders on the Ragdoll layer are found, within lethalRadius of the lethal hit
        // point.
        int layerMask = 1 << LayerMask.NameToLayer("Ragdoll");
        Collider[] hitColliders = Physics.OverlapSphere(aiController.lethalPosition, aiController.lethalRadius, layerMask);
        for (int i = 0, imax = hitColliders.Length; i < imax; ++i)
        {
            Collider collider = hitColliders[i];
            if (collider != null)
            {
                Rigidbody r = collider.gameObject.GetComponent<Rigidbody>();
                if (r != null)
                {
                    // A force of 300 along the hit direction is applied at the hit point, so
                    // bodies whose centre lies off that point also spin.
                    r.AddForceAtPosition(aiController.lethalHitDirection * 300, aiController.lethalPosition);
                }
            }
        }
    }

    void PlayAudio()
    {
        if (dieAudioClips != null && dieAudioClips.Length > 0)
        {
            // The integer upper bound is exclusive, so with three clips the index is 0, 1 or 2. A
            // null entry plays nothing.
            int index = UnityEngine.Random.Range(0, dieAudioClips.Length);
            if (dieAudioClips[index] != null)
            {
                SoundManager.PlaySFX(dieAudioClips[index], transform.position);
            }  
        }
    }

    void DoThrowWeapon()
    {
        if (weaponRootNode != null)
        {
            // Unparented so the weapon no longer follows the body. Its colliders are then switched
            // on and a Rigidbody is added if missing, letting it fall under gravity.
            weaponRootNode.transform.parent = null;

            Collider[] colliders = weaponRootNode.GetComponents<Collider>();

            if(colliders != null)
            {
                for(int i=0, imax = colliders.Length; i<imax; ++i)
                {
                    Collider collider = colliders[i];
                    if(collider != null)
                    {
                        collider.enabled = true;
                    }
                }
            }

            Rigidbody rigidbody = weaponRootNode.GetComponent<Rigidbody>();
            if (rigidbody == null)
            {
                rigidbody = weaponRootNode.AddComponent<Rigidbody>();
            }

            if (rigidbody != null)
            {
                rigidbody.useGravity = true;
            }

            Destroy(weaponRootNode, timeToDestroy);
        }
    }
}
