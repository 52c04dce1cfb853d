/// <summary>
/// One level of a skill. The subclasses carry each skill's own values; the config names the
/// subclass and its fields (see SkillInfo).
/// </summary>
public class SkillLevelInfo
{
    public int m_Level;
    /// <summary>
    /// Cool-down in seconds.
    /// </summary>
    public int cd;
    public string desc;
}

public class LaunchRocketInfo : SkillLevelInfo
{
    public string rocketLauncherPrefabPath;
    public float range;
}

public class LaunchRPGInfo : SkillLevelInfo
{
    public string m_RPGLauncherPrefabPath;
    public float m_Range;
}

public class ConcentrateInfo : SkillLevelInfo
{
    public float duration;
}

public class FirstAidKitInfo : SkillLevelInfo
{
    /// <summary>
    /// Percent of the maximum hp healed.
    /// </summary>
    public int health_rate;
    public string effectPrefabPath;
    public string injectorPrefabPath;
}

public class EnergyShieldInfo : SkillLevelInfo
{
    public int resistCacheSize;
    public float energy;
    public string resistPrefabPath;
    public string activeEffectPrefabPath;
    public string breakEffectPrefabPath;
}

public class UAV : SkillLevelInfo
{
    public float duration;
    public string effectPrefabPath;
    public string UAVPrefabPath;
}

public class MaxArmor : SkillLevelInfo
{
    public float duration;
    public string effectPrefabPath;
}

public class MaxStrong : SkillLevelInfo
{
    public float duration;
    public float proceed;
    public string effectPrefabPath;
}

public class DefensiveArmor : SkillLevelInfo
{
    public float duration;
    public float proceed;
    public string effectPrefabPath;
}
