public class MoneyTemplate
{
    /// <summary>
    /// Shop "currency" values (G_CONST.MoneyType_*): 0 gold, 1 diamonds, 5 paid with real money.
    /// </summary>
    public enum MoneyType2
    {
        WinCoin = 0,
        CrystalCoin = 1,
        Type5 = 5,
    }
}
