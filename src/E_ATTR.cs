/// <summary>
/// Attribute ids 0-10 (G_CONST.ATTR_SCORE_RATE): 0 fire power, 1 attack, 2 hp, 3 penetration,
/// 4 critical, 5 clip, 6 fire speed, 7 reload time, 8 defence, 9 accuracy, 10 recoil.
/// </summary>
public static class E_ATTR
{
    public static readonly int[] enum_id_list = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

    /// <summary>
    /// The translated attribute name, language id "attr_N".
    /// </summary>
    public static string enum_name(int attr)
    {
        return LanguageParser.TranslateLanguageID("attr_" + attr);
    }
}

/// <summary>
/// Attribute labels with a {0} slot for the value, language id "newattr_N".
/// </summary>
public static class E_NEWATTR
{
    public static string enum_name(int attr)
    {
        return LanguageParser.TranslateLanguageID("newattr_" + attr);
    }
}
