using UnityEngine;
/// <summary>
/// Trigger is a type  that will be triggered in the scene when checking the mission clear.
/// These triggers are supposed to reside on each enitiy.
/// </summary>
public class MissionCondTrigger 
{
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
