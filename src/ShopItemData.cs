/*
 * Plain field holder for one shop entry, filled by Shop.ReadShopConfig from config.
 */
using UnityEngine;

public class ShopItemData
{
    public int id;          // shop_id
    public int itemId;
    public int count;
    public int money_type;  // currency
    public int price;
    public int discount;
    public int sellprice;
    public int state;
}
