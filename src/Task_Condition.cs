using System.Collections.Generic;

/// <summary>
/// A parsed task condition: "ENEMY_KILL,7,20" has key "ENEMY_KILL" and cond [7, 20]; the last
/// number is the target count.
/// </summary>
public class Task_Condition
{
    public string key;
    public List<int> cond = new List<int>();
}
