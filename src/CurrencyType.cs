/// <summary>
/// Currencies by their item template id (G_CONST.ITEM_TEMPLATE_ID_*).
/// </summary>
public static class CurrencyType
{
    public const int CURRENCY_GOLD = 1;
    public const int CURRENCY_DIAMOND = 2;
    public const int CURRENCY_HEJIN = 3;
}

/// <summary>
/// Quick-buy store types, as UIQuickBuy reads them: 0 gold, 1 diamond.
/// </summary>
public static class StoreTypes
{
    public const int STORE_TYPE_GOLD_INDEX = 0;
    public const int STORE_TYPE_DIAMOND_INDEX = 1;
}

/// <summary>
/// Money types of PlayerInfo.check_money (G_CONST.MoneyType_*).
/// </summary>
public enum CURRENCY_ITEM_ID
{
    GOLD = 0,
    DIAMOND = 1,
}

/// <summary>
/// Money types of LSAccountModuleData.SubMoney: money_id_2 is the diamond (item template 2).
/// </summary>
public enum EItemId
{
    money_id_2 = 1,
}

/// <summary>
/// Money types of PlayerInfo.check_money (G_CONST.MoneyType_*).
/// </summary>
public enum E_PlayerCurrency
{
    Golds = 0,
    Diamond = 1,
    Currency = 2,
}

/// <summary>
/// The currencies' item template ids (G_CONST.ITEM_TEMPLATE_ID_*).
/// </summary>
public enum E_MallItemId
{
    Gold = 1,
    Diamond = 2,
    Currency = 3,
}
