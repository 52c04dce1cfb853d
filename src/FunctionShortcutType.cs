/// <summary>
/// The currencies UIEquipRebuilds shows in the top bar (UIFunctionMenu_new.show takes item
/// template ids): the star-up alloy, the gold and the diamonds that the upgrades cost.
/// </summary>
public enum FunctionShortcutType
{
    WeaponBuild = CurrencyType.CURRENCY_HEJIN,
    HeroBuild = CurrencyType.CURRENCY_GOLD,
    MagicAmorBuild = CurrencyType.CURRENCY_DIAMOND,
}
