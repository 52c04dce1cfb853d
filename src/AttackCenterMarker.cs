/*
 * Declares a MonoBehaviour with no members, so it adds no behavior of its own.
 */
using UnityEngine;

public class AttackCenterMarker : MonoBehaviour
{

}
