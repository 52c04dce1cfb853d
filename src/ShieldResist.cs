/*
 * Refills lifeTimeAccum to lifeTime each time the object is enabled, and zeroes it when disabled.
 */
using UnityEngine;

public class ShieldResist : MonoBehaviour
{
    public float lifeTime;

    [HideInInspector]
    public float lifeTimeAccum;

    private void OnEnable()
    {
        lifeTimeAccum = lifeTime;
    }

    private void OnDisable()
    {
        lifeTimeAccum = 0;
    }
};
