/*
 * Reports once to LevelManager when the unit's health falls to hp_rate percent or below, then
 * removes itself; the check runs in OnBeAttacked.
 */
using UnityEngine;

/// <summary>
/// Aihp rate. 当怪物血量低于某个百分比 向游戏核心发送该信号
/// </summary>
public class AIHpRate : MonoBehaviour {

    public string monster_unique_id;
    public int hp_rate;
    private CharacterAttribute aiAttribute;

    // Use this for initialization
    void Awake()
    {
        aiAttribute = this.GetComponent<CharacterAttribute>();
    }

    void OnBeAttacked()
    {
        // Health 250 of 1000 is 25 percent, which meets an hp_rate of 30. If LevelManager is
        // absent, the check repeats on the next call.
        if (aiAttribute.healPoint * 100 / aiAttribute.maxHealPoint <= hp_rate)
        {
            if (LevelManager.Inst != null)
            {
                LevelManager.Inst.OnHpRate(monster_unique_id, hp_rate);
                Destroy(this);
            }
        }
    }
}
