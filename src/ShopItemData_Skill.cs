/// <summary>
/// Skill shop entry; skillId holds the bought item's template linkID.
/// </summary>
public class ShopItemData_Skill : ShopItemData
{
    public int skillId;     // link_id
}
