/*
 * Declares a MonoBehaviour whose Start method is empty.
 */
using UnityEngine;

public class ForcePlayerStand : MonoBehaviour
{
    void Start()
    {
    }
}
