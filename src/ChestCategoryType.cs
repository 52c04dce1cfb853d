/// <summary>
/// Chest categories; each id needs a "category" entry in the chests config. The PVP chests are 0.
/// </summary>
public static class ChestCategoryType
{
    public const int Pvp = 0;
    public static readonly int[] enum_id_list = { Pvp };
}

/// <summary>
/// What earns PVP chest points; the value is the chest category the points go to.
/// </summary>
public enum PvpChestPointType
{
    WinAnyOne = ChestCategoryType.Pvp,
}
