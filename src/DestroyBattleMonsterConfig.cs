using UnityEngine;
/// <summary>
/// 怪物击杀得分
/// </summary>
public class DestroyBattleMonsterConfig : MonoBehaviour
{
    [HideInInspector]
    public int m_MonsterGold; //击杀金钱
    [HideInInspector]
    public int m_MonsterScore; //击杀得分
}
