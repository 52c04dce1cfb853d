/// <summary>
/// 实时对战数据
/// </summary>
public class C_RTBattle_Data
{
    /// <summary>
    /// rank starts at -1 while the other fields start at 0.
    /// </summary>
    public int exp;
    public int level;
    public int winPercentage;
    public int rank = -1;
}
