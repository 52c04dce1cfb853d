/*
 * Parses the mall config into three static tables keyed by id: boxes, regular commodities and
 * discount commodities. ReadFile fills all three in one pass, and each table is cleared just
 * before it is refilled. The getters only look ids up in these tables, so nothing is found until
 * ReadFile has run with a loaded config.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The mall from the "Mall" config: {"boxes": {box id: row}, "commodity": {id: row},
/// "discount": {id: row}}. Rows name their fields like BoxTemplate and commodityTemplate; a box
/// row's "icons" are [[sprite, x, y], ...].
/// </summary>
public class Mall
{
    static Dictionary<int, BoxTemplate> boxes = new Dictionary<int, BoxTemplate>();
    static Dictionary<int, commodityTemplate> commodities = new Dictionary<int, commodityTemplate>();
    static Dictionary<int, commodityTemplate> discounts = new Dictionary<int, commodityTemplate>();

    public static void ReadFile()
    {
        Hashtable root = (Hashtable)PlayerSync.LoadConfig("Data/Mall", "Mall", true);
        // With no config, the early return keeps every table as it was, because no Clear has run
        // yet.
        if (root == null)
            return;

        boxes.Clear();
        foreach (DictionaryEntry entry in (Hashtable)root["boxes"])
        {
            Hashtable row = (Hashtable)entry.Value;
            BoxTemplate box = new BoxTemplate();
            box.id = (int)entry.Key;
            box.name = (string)row["name"];
            box.desc = (string)row["desc"];
            box.quality = (string)row["quality"];
            box.boxImage = (string)row["boxImage"];
            box.boxType = (int)row["boxType"];
            box.GetCount = (int)row["getCount"];
            // Each icon entry [sprite, x, y] becomes a pair of the sprite name and the list [x,
            // y]: ["star", 4, -2] gives ("star", [4, -2]).
            foreach (ArrayList icon in (ArrayList)row["icons"])
                box.icons.Add(new KeyValuePair<string, List<int>>((string)icon[0], new List<int> { (int)icon[1], (int)icon[2] }));
            box.itemIDs = Pairs((ArrayList)row["itemIDs"]);
            box.Crit = Pairs((ArrayList)row["crit"]);
            foreach (object n in (ArrayList)row["count"])
                box.count.Add((int)n);
            boxes[box.id] = box;
        }
        // Commodities and discounts share one row format, so one reader fills either table, and
        // Read clears that table itself.
        Read((Hashtable)root["commodity"], commodities);
        Read((Hashtable)root["discount"], discounts);
    }

    /// <summary>
    /// Turns rows of at least two numbers into [first, second] lists: [[101, 3], [102, 1]] gives
    /// two lists, and any extra numbers in a row are dropped.
    /// </summary>
    static List<List<int>> Pairs(ArrayList rows)
    {
        List<List<int>> list = new List<List<int>>();
        foreach (ArrayList row in rows)
            list.Add(new List<int> { (int)row[0], (int)row[1] });
        return list;
    }

    static void Read(Hashtable rows, Dictionary<int, commodityTemplate> into)
    {
        into.Clear();
        foreach (DictionaryEntry entry in rows)
        {
            Hashtable row = (Hashtable)entry.Value;
            commodityTemplate c = new commodityTemplate();
            c.id = (int)entry.Key;
            c.itemID = (int)row["itemID"];
            c.price = (int)row["price"];
            c.discount = (int)row["discount"];
            // sellprice is taken from the row's discount value, not from price.
            c.sellprice = c.discount;
            c.purchaseRestrictions = (int)row["purchaseRestrictions"];
            into[c.id] = c;
        }
    }

    public static bool GetBoxTemplate(int id, out BoxTemplate box)
    {
        return boxes.TryGetValue(id, out box);
    }

    public static bool GetDiscountTemplate(int id, out commodityTemplate commodity)
    {
        return discounts.TryGetValue(id, out commodity);
    }

    public static Dictionary<int, commodityTemplate> GetAllDiscountTemplate()
    {
        // Returns the live table itself, so a change the caller makes to it reaches every later
        // lookup.
        return discounts;
    }

    /// <summary>
    /// A commodity of the discount list for showType "Discount", of the regular list otherwise.
    /// </summary>
    public static bool GetTemplate(int id, out commodityTemplate commodity, string showType)
    {
        return (showType == "Discount" ? discounts : commodities).TryGetValue(id, out commodity);
    }
}
