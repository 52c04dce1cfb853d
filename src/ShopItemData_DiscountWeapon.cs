/*
 * Discount weapon entry that adds a title sprite name, wait time, levels and score.
 */
using UnityEngine;

public class ShopItemData_DiscountWeapon: ShopItemData
{
    public string special;

    public int waitTime;
    public int advanceLevel = 1;
    public int starLevel = 1;
    public int score = 1;
}
