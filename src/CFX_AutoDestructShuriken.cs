using System.Collections;
using UnityEngine;

/// <summary>
/// Removes a one-shot effect object once its particle system is no longer alive (checked twice a
/// second).
/// </summary>
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(CheckIfAlive());
    }

    IEnumerator CheckIfAlive()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            ParticleSystem ps = GetComponent<ParticleSystem>();
            if (ps == null || !ps.IsAlive(true))
            {
                Destroy(gameObject);
                yield break;
            }
        }
    }
}
