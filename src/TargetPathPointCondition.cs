using UnityEngine;
/// <summary>
/// None is 0, so an unassigned condition field means no condition.
/// </summary>
public enum TargetPathPointCondition //路点条件
{
    //一般为空
    None,
    
    //到达路点
    Arrived,

    //杀死敌人
    KillEnemy,
}
