using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One row of the "Level" config: a story level (difficulty_area_level id
/// (area * 10 + difficulty) * 100 + level) or a special mode's level.
/// </summary>
public class LevelInfo
{
    public int difficulty_area_level;
    /// <summary>
    /// The scene loaded for this level.
    /// </summary>
    public string levelId;
    public string name;
    public int level;
    public int monster_base_level;
    public int attr_rate = 100;
    public int cash_reward;
    public int exp_reward;
    public int time_limit;
    public int recommend_power;
    public int level_pic;
    public int commodity_id;
    public bool boss;
    /// <summary>
    /// The level that must be passed first; 0 for none.
    /// </summary>
    public int pre_difficulty_area_level;
    public ArrayList first_drop;
    public ArrayList first_drop_number;
    public ArrayList sweep_drop;
    public ArrayList sweep_drop_number;
    public ArrayList secret_drop;
    public ArrayList secret_drop_number;
    public List<MissionInfo> allMissionInfo = new List<MissionInfo>();

    public string GetShowName()
    {
        return LanguageParser.TranslateLanguageID(name);
    }
}
