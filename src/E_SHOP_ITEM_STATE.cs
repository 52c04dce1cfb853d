/// <summary>
/// Bit flags of a shop row's "state" (the same bits as StoreDynamicInfo's STATE_*).
/// </summary>
public enum E_SHOP_ITEM_STATE
{
    hot = 1,
    limittime = 2,
    limitcount = 4,
    discount = 8,
}
