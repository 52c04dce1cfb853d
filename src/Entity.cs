using UnityEngine;

/// <summary>
/// 所有角色实体（怪物，Boss，宝箱等的基类）
/// </summary>
public abstract class Entity : MonoBehaviour
{
    /// <summary>
    /// Subclasses implement all five members. Move takes path point indices, and is_user_action
    /// separates player commands from scripted moves.
    /// </summary>
    public abstract int GetEntityType();

    /// <summary>
    /// 角色实体从POINT_A移动到POINT_B
    /// </summary>
    /// <param name="path_point_a">起点</param>
    /// <param name="path_point_b">终点</param>
    /// <param name="is_user_action">是否用户操作</param>
    public abstract void Move(int path_point_a, int path_point_b, bool is_user_action);

    /// <summary>
    /// 进入剧情模式
    /// </summary>
	public abstract void EnterStoryMode();

    /// <summary>
    /// 离开剧情模式
    /// </summary>
	public abstract void LeaveStoryMode();

    /// <summary>
    /// 角色实体到指定路点
    /// </summary>
    /// <param name="isBorn"></param>
    /// <param name="hole"></param>
    public abstract void OnMoveArrived(bool isBorn, PathPointHole hole);
}
