/*
 * Holds the energy a spawned monster gives the skill bar when it is killed.
 */
using UnityEngine;

public class CrazyMonsterEnergy : MonoBehaviour
{
    public int m_MonsterEnergy;
}
