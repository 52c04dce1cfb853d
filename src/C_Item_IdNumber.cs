/// <summary>
/// An item template id with a count, e.g. a crafting component or an armor level's material.
/// </summary>
public class C_Item_IdNumber
{
    public int itemId;
    public int itemNum;

    public C_Item_IdNumber(int itemId, int itemNum)
    {
        this.itemId = itemId;
        this.itemNum = itemNum;
    }
}
