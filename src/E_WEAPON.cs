/// <summary>
/// Weapon subtypes (ItemTemplate.subType): 0 sniper, 1 auto, 2 scatter, 3 heavy, 4 laser, the order
/// of G_CONST.WEAPOM_ATTR_SCORE_RATE and WeaponBattle.sub_type.
/// </summary>
public static class E_WEAPON
{
    public const int SNIPE = 0;
    public const int AUTO = 1;
    public const int SCATTER = 2;
    public const int HEAVY = 3;
    public const int LASER = 4;
    public const int PISTOL = 5;
    public const int DUSTFOOT = 6;

    /// <summary>
    /// The translated subtype name, language id "weaponType_N".
    /// </summary>
    public static string enum_name(int subType)
    {
        return LanguageParser.TranslateLanguageID("weaponType_" + subType);
    }
}
