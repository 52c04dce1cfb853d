/*
 * Ragdoll death for units run by AIControllerSmart. InitCustomizedParam supplies the ragdoll
 * prefab, sound list and lifetime, and must run before enabling because OnEnable does all the
 * work. Enabling announces the death to the AI system, plays one random clip, spawns the ragdoll
 * lifted 0.25 and copies the unit's skeleton pose onto it. It then pushes ragdoll bodies near the
 * lethal hit, drops the weapon and deactivates the unit. Unit, ragdoll and weapon share one
 * fTimeToDestroy delay, and Update only checks pause state without doing further work.
 */
using UnityEngine;

[System.Serializable]
public class BehaviorDieRagdollSmart : AIBehaviorSmart
{
    /// <summary>
    /// Delay in seconds before the unit, the ragdoll and the weapon are destroyed.
    /// </summary>
    public float fTimeToDestroy = 0;
    public AudioClip[] dieAudioClips;
    /// <summary>
    /// Set only through InitCustomizedParam. If it is left null, no ragdoll is spawned and the unit
    /// simply disappears.
    /// </summary>
    protected DeadRagdoll deadRagdollPrefab;

    public GameObject weaponRootNode = null;

    public BehaviorDieRagdollSmart(Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_) :
        base(animator_, aiController_, aiCharacterAttribute_, gameObject_)
    {

    }

    static Vector3 upOffset = new Vector3(0, 0.25f, 0);
    /// <summary>
    /// Also stores the cool-down and delay settings kept by the behaviour base.
    /// </summary>
    public override void InitCustomizedParam(DeadRagdoll deadRagdollPrefab_, AudioClip[] dieAudioClips_, float timeToDestroy_, bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0)
    {
        deadRagdollPrefab = deadRagdollPrefab_;
        dieAudioClips = dieAudioClips_;
        fTimeToDestroy = timeToDestroy_;

        bHasCoolDown = hasCoolDown_;
        fCoolDownTime = coolDownTime_;

        fBehaviorDelayTime = behaviorDelayTime_;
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
                // The skeleton root is expected two levels down, as the first child of the first
                // child. Shallower units skip the pose copy.
                if (transform.childCount > 0 && transform.GetChild(0).childCount > 0)
                {
                    rootBone = transform.GetChild(0).GetChild(0);
                    if (rootBone != null)
                    {
                        CopyTransformsRecurse(rootBone, deadRagdoll.transform, Vector3.zero);
                    }
                }
                SimulateBeAttacked();

                // The ragdoll lifetime uses the same delay as the unit below.
                Destroy(deadRagdoll.gameObject, fTimeToDestroy);
            }
        }
        DoThrowWeapon();
        // Hidden immediately; the scheduled Destroy removes it later.
        gameObject.SetActive(false);
        Destroy(gameObject, fTimeToDestroy);
    }

    public override void Update()
    {
        base.Update();

        if (bPaused)
        {
            return;
        }
        if (bEnabled == false || GameManager.isPause)
        {
            return;
        }
    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);
    }

    /// <summary>
    /// Recursive pose copy that looks up each ragdoll child by name in the source, so the two
    /// hierarchies need matching bone names. Every Rigidbody reached gets the given velocity (zero
    /// here) and gravity.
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

        // The NameToLayer result is shifted into a mask that selects only the Ragdoll layer.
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
                    // Pushes each Ragdoll-layer body inside lethalRadius with 300 along
                    // lethalHitDirection, applied at lethalPosition.
                    r.AddForceAtPosition(aiController.lethalHitDirection * 300, aiController.lethalPosition);
                }
            }
        }
    }

    void PlayAudio()
    {
        if (dieAudioClips != null && dieAudioClips.Length > 0)
        {
            // Random.Range with integers excludes the upper bound, so every index is within the
            // array.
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
            // Detaching before the unit is deactivated keeps the weapon active in the scene.
            weaponRootNode.transform.parent = null;

            Collider[] colliders = weaponRootNode.GetComponents<Collider>();

            if (colliders != null)
            {
                for (int i = 0, imax = colliders.Length; i < imax; ++i)
                {
                    Collider collider = colliders[i];
                    if (collider != null)
                    {
                        collider.enabled = true;
                    }
                }
            }

            Rigidbody rigidbody = weaponRootNode.GetComponent<Rigidbody>();
            if (rigidbody == null)
            {
                // The weapon gets a Rigidbody if it lacks one, so it can fall.
                rigidbody = weaponRootNode.AddComponent<Rigidbody>();
            }

            if (rigidbody != null)
            {
                rigidbody.useGravity = true;
            }

            Destroy(weaponRootNode, fTimeToDestroy);
        }
    }
}
