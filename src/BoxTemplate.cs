using System.Collections.Generic;

/// <summary>
/// A box (gift) template, by the box item's subType. Opening draws GetCount entries from itemIDs
/// ([item id, weight], or [item id, count] when GetCount exceeds the entries), a count between
/// count[0] and count[1], and one multiplier from Crit ([multiplier, weight]).
/// </summary>
public class BoxTemplate
{
    public int id;
    public string name;
    public string desc;
    public string quality;
    public string boxImage;
    public int boxType;
    public List<KeyValuePair<string, List<int>>> icons = new List<KeyValuePair<string, List<int>>>();
    public List<List<int>> itemIDs = new List<List<int>>();
    public List<int> count = new List<int>();
    public int GetCount;
    public List<List<int>> Crit = new List<List<int>>();
    /// <summary>
    /// E_SHOP_ITEM_STATE bits, worked out by StoreDynamicInfo.
    /// </summary>
    public int commodityState;
}
