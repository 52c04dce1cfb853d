using UnityEngine;

/// <summary>
/// A summoned bomber's load (read by BehaviorLaunchMissile): how many missiles it still drops, the
/// area they land in, and their blast when attack is above 0.
/// </summary>
public class SummonObject : MonoBehaviour
{
    public int attackCount;
    public Vector3 attackCenter;
    public float attackRange;
    public int attack;
    public float explosionRange;
}
