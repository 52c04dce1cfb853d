/// <summary>
/// A mall commodity: an item (a box) sold for diamonds; sellprice is what the screen charges now.
/// </summary>
public class commodityTemplate
{
    public int id;
    public int itemID;
    public int price;
    public int discount;
    public int sellprice;
    public int purchaseRestrictions;
}
