using UnityEngine;
/// <summary>
/// Trigger is a type  that will be triggered in the scene when checking the mission clear.
/// These triggers are supposed to reside on each enitiy.
/// </summary>
public class MissionCondTrigger 
{
    /// <summary>
    /// Condition types of a level's missions (MissionInfo.cond_type); GameManager sends 1, 2 and 3.
    /// Kill_Enemy_WayHead missions count Kill_Enemy triggers made the configured way and part.
    /// </summary>
    public enum eCondition
    {
        Hp_Above = 1,
        Time_Spent = 2,
        Kill_Enemy = 3,
        Kill_Enemy_WayHead = 4,
    }

    public int cond_type;
    /// <summary>
    /// Stored as object, so readers must cast param to the type that matches cond_type.
    /// </summary>
    public object param;

    public MissionCondTrigger(int _star_cond_type, object param)
    {
        cond_type = _star_cond_type;
        this.param = param;
    }

    /// <summary>
    /// One kill: whether the player made it, the enemy type, the kill way and the hit part.
    /// </summary>
    public class C_KillEnemy 
    {
        public bool killer_is_player;
        public E_EntityType enemy_type;
        public int kill_way;
        public HitPart kill_part;
    }
}
