/*
 * Loads chest definitions, per-category settings, drop lists, quality settings and a
 * time-to-diamond factor from one JSON config into static tables. It also maps quality codes "1"
 * to "5" to sprite names, material names and localisation keys. ReadFile loads only once per
 * process, and every other member depends on it having run. GenerateDrops uses the loaded
 * ChestInfo to produce one money pack followed by randomly chosen item packs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChestConfig
{
    public static Dictionary<string, ChestInfo> datas;
    public static Dictionary<int, Hashtable> categoryConfigs;
    public static Dictionary<int, int> categoryChestLimit;
    static Dictionary<string, string> dropListConfigs;
    static Hashtable qualityConfig;
    public static float TimeToDiamondFactor;

    static Dictionary<string, string> chestSpriteNames = new Dictionary<string, string> {
        { "1", "Ordinary_Box" },
        { "2", "Excellent_Box" },
        { "3", "Rare_Box" },
        { "4", "Legend_Box" },
        { "5", "Mysterious_Box" }
    };

    static Dictionary<string, string> chestQualityNames = new Dictionary<string, string> {
        { "1", "WhiteBK-Material" },
        { "2", "GreenBK-Material" },
        { "3", "BlueBK-Material" },
        { "4", "VioletBK-Material" },
        { "5", "OrangeBK-Material" }
    };

    public static Dictionary<string, string> qualityStrings = new Dictionary<string, string> {
        { "1", "id#94" },
        { "2", "id#95" },
        { "3", "id#96" },
        { "4", "id#97" },
        { "5", "id#98" }
    };

    public static void ReadFile()
    {
        // datas doubles as the loaded flag, so later calls leave every table unchanged.
        if (datas != null)
        {
            return;
        }
        // The JSON numbers are unboxed as double before the cast to int, which is why every
        // numeric field below goes through (int)(double).
        var root = PlayerSync.LoadConfigContent("Data/chests", "chests").hashtableFromJson();
        datas = ((Hashtable)root["chests"]).Cast<DictionaryEntry>().Select(item =>
        {
            var value = (Hashtable)item.Value;
            return new ChestInfo
            {
                Id = (string)item.Key,
                OpenTime = TimeSpan.FromSeconds((int)(double)value["openTime"]),
                Quality = (string)value["quality"],
                Level = (int)(double)value["level"],
                PackCount = (int)(double)value["packCount"],
                MoneyMin = (int)(double)((Hashtable)value["moneyPack"])["min"],
                MoneyMax = (int)(double)((Hashtable)value["moneyPack"])["max"],
                PacksConfig = (ArrayList)value["packs"]
            };
        }).ToDictionary(c => c.Id);
        // Category keys are JSON strings and are parsed to int here. A non-numeric key makes
        // int.Parse throw.
        categoryConfigs = ((Hashtable)root["category"]).Cast<DictionaryEntry>()
            .ToDictionary(item => int.Parse((string)item.Key), item => (Hashtable)item.Value);
        dropListConfigs = ((Hashtable)root["chests"]).Cast<DictionaryEntry>()
            .ToDictionary(item => (string)item.Key, item => (string)((Hashtable)item.Value)["dropList"]);
        // Built from the same "category" section as categoryConfigs, so both dictionaries share
        // the same key set.
        categoryChestLimit = ((Hashtable)root["category"]).Cast<DictionaryEntry>()
            .ToDictionary(item => int.Parse((string)item.Key), item => (int)(double)((Hashtable)item.Value)["chestLimit"]);
        var configConfig = ((Hashtable)root["config"]);
        TimeToDiamondFactor = (float)(double)configConfig["timeToDiamonds"];
        qualityConfig = (Hashtable)root["quality"];
    }

    public static string GetChestSpriteName(string quality)
    {
        // Only the codes "1" to "5" exist in this map, and any other code throws
        // KeyNotFoundException.
        return chestSpriteNames[quality];
    }

    public static string GetChestQualityName(string quality)
    {
        return chestQualityNames[quality];
    }

    public static string GetQualityTextSpriteName(string quality)
    {
        return (string)((Hashtable)qualityConfig[quality])["qualityTextTexture"];
    }

    public static string GetQualityTextBgSpriteName(string quality)
    {
        return (string)((Hashtable)qualityConfig[quality])["qualityTextBgTexture"];
    }

    public static string GetQualityString(string quality)
    {
        return LanguageParser.TranslateLanguageID(qualityStrings[quality]);
    }

    public static IEnumerable<ItemTemplate> GetDropList(string chestId)
    {
        // The list is split on commas and spaces, and each token is parsed and resolved through
        // Item.GetItemTemplate. Select is deferred, so the lookups run only when the result is
        // enumerated.
        return dropListConfigs[chestId].Split(new[] { ',', ' ' }).Select(itemId =>
        {
            ItemTemplate template;
            Item.GetItemTemplate(int.Parse(itemId), out template);
            return template;
        });
    }

    /// <summary>
    /// This is an iterator, so no randomness or lookup happens until the caller enumerates it.
    /// </summary>
    public static IEnumerable<StMultiItemPack> GenerateDrops(string chestId)
    {
        // The id is turned into its ChestInfo through the explicit conversion declared on
        // ChestInfo.
        var info = (ChestInfo)chestId;
        var rand = new System.Random();
        // The upper bound of Random.Next is exclusive. With min 10 and max 20, the money amount
        // falls between 10 and 19.
        yield return new StMultiItemPack
        {
            addItemList = new List<ItemData>
            {
                new ItemData{ id = (int)EResourceGetType.Resource_Money, number = rand.Next(info.MoneyMin, info.MoneyMax) }
            }
        };

        // Ordering by fresh Guids shuffles the packs. PackCount includes the money pack, so a
        // PackCount of 3 takes 2 item packs.
        var packsSelected = info.PacksConfig.Cast<Hashtable>().OrderBy(c => Guid.NewGuid())
            .Take(info.PackCount - 1);
        foreach (var pack in packsSelected)
        {
            var itemConfs = (ArrayList)pack["data"];
            var packItemCount = (int)(double)pack["randomCount"];
            var packItemConfs = itemConfs.Cast<Hashtable>();
            // A negative randomCount keeps every item in the pack. Otherwise that many items are
            // picked at random, for example 2 out of 5.
            if (packItemCount >= 0)
            {
                packItemConfs = packItemConfs.OrderBy(i => Guid.NewGuid()).Take(packItemCount);

            }
            // Materialising fixes the random choice once, so enumerating the pack again does not
            // reshuffle it.
            packItemConfs = packItemConfs.ToList();
            yield return new StMultiItemPack
            {
                addItemList = packItemConfs.Select(c => new ItemData
                {
                    id = (int)(double)c["id"],
                    number = rand.Next((int)(double)c["min"], (int)(double)c["max"]),
                }).ToList()
            };
        }
    }
}
