/*
 * Builds static level tables from the "Level" config once ReadFile has run: a map of every row by
 * its packed id, the story grid by difficulty, area and level, the area star awards and each row's
 * player-level requirement. ReadFile must run before any lookup, since every query reads only
 * these tables. The pack and unpack helpers turn an id into its parts and back.
 * next_difficulty_area_level, GetItemDropLevel and checkLevelLimit answer the map screen's
 * questions about order, drops and locks from the loaded data.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The levels from the "Level" config: {"levels": {difficulty_area_level id: row},
/// "area_awards": {difficulty_area id: [{"star": n, "items": [[item id, count], ...]}, ...]}}.
/// An id is (area * 10 + difficulty) * 100 + level. Difficulties listed in "story" make the
/// story map (lstLevelDatas); the others' rows (tutorial, destroy, crazy levels) are looked up by id.
/// </summary>
public class Level
{
    /// <summary>
    /// [difficulty - 1][area - 1][level - 1].
    /// </summary>
    public static List<List<List<LevelInfo>>> lstLevelDatas = new List<List<List<LevelInfo>>>();
    /// <summary>
    /// Every row, story or not, by packed id; GetLevelInfo and next_difficulty_area_level look
    /// here.
    /// </summary>
    static Dictionary<int, LevelInfo> levels = new Dictionary<int, LevelInfo>();
    static Dictionary<int, C_Difficulty_Area_Award> areaAwards = new Dictionary<int, C_Difficulty_Area_Award>();
    /// <summary>
    /// Only rows that carry "need_level"; a level missing here has no player-level lock.
    /// </summary>
    static Dictionary<int, int> needLevels = new Dictionary<int, int>();

    public static void ReadFile()
    {
        Hashtable root = (Hashtable)PlayerSync.LoadConfig("Data/Level", "Level", true);
        // Without a config the tables from any earlier load stay as they were.
        if (root == null)
            return;

        // All four tables are cleared together so a reload never mixes old and new rows.
        levels.Clear();
        lstLevelDatas.Clear();
        areaAwards.Clear();
        needLevels.Clear();
        // Difficulties 1 to this count form the story grid; the grid gets one list per story
        // difficulty before any row is placed.
        int storyDifficulties = (int)root["story"];
        for (int d = 0; d < storyDifficulties; d++)
            lstLevelDatas.Add(new List<List<LevelInfo>>());

        List<int> ids = new List<int>();
        foreach (DictionaryEntry entry in (Hashtable)root["levels"])
            ids.Add((int)entry.Key);
        // Sorting puts rows in area, then difficulty, then level order, because the area sits in
        // the highest digits: 1105 (area 1, difficulty 1, level 5) sorts before 2101.
        ids.Sort();
        foreach (int id in ids)
        {
            Hashtable row = (Hashtable)((Hashtable)root["levels"])[id];
            LevelInfo info = new LevelInfo();
            info.difficulty_area_level = id;
            info.levelId = (string)row["scene"];
            info.name = (string)row["name"];
            info.level = (int)row["level"];
            info.monster_base_level = (int)row["monster_base_level"];
            info.attr_rate = (int)row["attr_rate"];
            info.cash_reward = (int)row["cash_reward"];
            info.exp_reward = (int)row["exp_reward"];
            info.time_limit = (int)row["time_limit"];
            info.recommend_power = (int)row["recommend_power"];
            info.level_pic = (int)row["level_pic"];
            // Optional keys: no "commodity_id" gives 0 and no "boss" gives false.
            info.commodity_id = row.ContainsKey("commodity_id") ? (int)row["commodity_id"] : 0;
            info.boss = row.ContainsKey("boss") && (bool)row["boss"];
            info.first_drop = (ArrayList)row["first_drop"];
            info.first_drop_number = (ArrayList)row["first_drop_number"];
            info.sweep_drop = (ArrayList)row["sweep_drop"];
            info.sweep_drop_number = (ArrayList)row["sweep_drop_number"];
            info.secret_drop = (ArrayList)row["secret_drop"];
            info.secret_drop_number = (ArrayList)row["secret_drop_number"];
            // Each mission is [cond_type, params...].
            ArrayList missions = (ArrayList)row["missions"];
            for (int i = 0; missions != null && i < missions.Count; i++)
            {
                ArrayList m = (ArrayList)missions[i];
                MissionInfo mission = new MissionInfo();
                // Mission ids are 1-based in list order. For example, [3, 10, 20] becomes
                // cond_type 3 with params {10, 20}.
                mission.missionId = i + 1;
                mission.cond_type = (int)m[0];
                mission.star_cond_params = new int[m.Count - 1];
                for (int p = 1; p < m.Count; p++)
                    mission.star_cond_params[p - 1] = (int)m[p];
                info.allMissionInfo.Add(mission);
            }
            levels[id] = info;
            if (row.ContainsKey("need_level"))
                needLevels[id] = (int)row["need_level"];

            int difficulty, area, level;
            unpack_difficulty_area_level(id, out difficulty, out area, out level);
            // Difficulties past the story count are kept in the levels map only.
            if (difficulty > storyDifficulties)
                continue;
            // Ids are sorted, so each difficulty's levels arrive area by area in order; the one
            // before a level in that order has to be passed first.
            List<List<LevelInfo>> areas = lstLevelDatas[difficulty - 1];
            // Missing areas are padded with empty lists so area - 1 can index the list, and
            // GetDifficultyAreaCount counts those empty areas too.
            while (areas.Count < area)
                areas.Add(new List<LevelInfo>());
            // The previous level is the last one already placed in this area. For an area's first
            // level it is the last level of the area before it. Example: 2101 gets 1105 when area
            // 1 of difficulty 1 ends at level 5.
            List<LevelInfo> previous = areas[area - 1].Count > 0 ? areas[area - 1] : (area > 1 ? areas[area - 2] : null);
            // The first level of area 1, or one whose earlier area is empty, gets 0 as its
            // previous level.
            info.pre_difficulty_area_level = previous != null && previous.Count > 0 ? previous[previous.Count - 1].difficulty_area_level : 0;
            areas[area - 1].Add(info);
        }

        foreach (DictionaryEntry entry in (Hashtable)root["area_awards"])
        {
            C_Difficulty_Area_Award award = new C_Difficulty_Area_Award();
            // Each entry is a star threshold with its item rewards, kept in config order.
            foreach (Hashtable row in (ArrayList)entry.Value)
            {
                ArrayList items = (ArrayList)row["items"];
                C_Area_Star_Award star = new C_Area_Star_Award();
                star.starCount = (int)row["star"];
                star.levelAreaStarAwards = new C_Item_With_Number[items.Count];
                for (int i = 0; i < items.Count; i++)
                {
                    ArrayList pair = (ArrayList)items[i];
                    star.levelAreaStarAwards[i] = new C_Item_With_Number { item_template_id = (int)pair[0], item_number = (int)pair[1] };
                }
                award.levelAreaStarAwards.Add(star);
            }
            areaAwards[(int)entry.Key] = award;
        }
    }

    public static LevelInfo GetLevelInfo(int difficulty_area_level)
    {
        LevelInfo info;
        // Null for an unknown id.
        levels.TryGetValue(difficulty_area_level, out info);
        return info;
    }

    public static int pack_difficulty_area_level(int difficulty, int area, int level)
    {
        // Example: difficulty 1, area 2, level 3 gives 21, then 2103.
        return pack_difficulty_area_level(area * 10 + difficulty, level);
    }

    public static int pack_difficulty_area_level(int difficulty_area, int level)
    {
        return difficulty_area * 100 + level;
    }

    /// <summary>
    /// False when any part is below 1.
    /// </summary>
    public static bool unpack_difficulty_area_level(int difficulty_area_level, out int difficulty, out int area, out int level)
    {
        // The level is the last two digits, the difficulty the hundreds digit and the area
        // everything above, so 2103 gives level 3, difficulty 1, area 2.
        level = difficulty_area_level % 100;
        difficulty = difficulty_area_level / 100 % 10;
        area = difficulty_area_level / 1000;
        return level >= 1 && difficulty >= 1 && area >= 1;
    }

    public static int GetDifficultyAreaCount(int difficulty)
    {
        return difficulty >= 1 && difficulty <= lstLevelDatas.Count ? lstLevelDatas[difficulty - 1].Count : 0;
    }

    public static int GetDifficultyLevelCount(int difficulty)
    {
        int count = 0;
        if (difficulty >= 1 && difficulty <= lstLevelDatas.Count)
            foreach (List<LevelInfo> area in lstLevelDatas[difficulty - 1])
                count += area.Count;
        return count;
    }

    /// <summary>
    /// The star awards of a difficulty_area (area * 10 + difficulty); empty when it has none.
    /// </summary>
    public static C_Difficulty_Area_Award GetDifficultyAreaAward(int difficulty_area)
    {
        C_Difficulty_Area_Award award;
        // A missing award gives a new empty object on each call; changes to it are not stored.
        return areaAwards.TryGetValue(difficulty_area, out award) ? award : new C_Difficulty_Area_Award();
    }

    /// <summary>
    /// The story level after this one in its difficulty; the same id for the last one.
    /// </summary>
    public static int next_difficulty_area_level(int difficulty_area_level)
    {
        int difficulty, area, level;
        unpack_difficulty_area_level(difficulty_area_level, out difficulty, out area, out level);
        // Example: after 1105 it tries 1106; if that row is absent it tries 2101, the first level
        // of the next area in the same difficulty.
        if (level < 100 && levels.ContainsKey(difficulty_area_level + 1))
            return difficulty_area_level + 1;
        int next = pack_difficulty_area_level(difficulty, area + 1, 1);
        // Only the next area is tried, so a gap in areas ends the chain at the current id.
        return levels.ContainsKey(next) ? next : difficulty_area_level;
    }

    public static bool IsBossLevel(int difficulty_area_level)
    {
        LevelInfo info = GetLevelInfo(difficulty_area_level);
        return info != null && info.boss;
    }

    /// <summary>
    /// The story levels, in order, whose first-pass or sweep drops hold the item.
    /// </summary>
    public static bool GetItemDropLevel(int item_template_id, out List<int> level_ids)
    {
        level_ids = new List<int>();
        // Only the story grid is searched, in difficulty, area and level order; secret drops are
        // not checked.
        foreach (List<List<LevelInfo>> difficulty in lstLevelDatas)
            foreach (List<LevelInfo> area in difficulty)
                foreach (LevelInfo info in area)
                    if ((info.first_drop != null && info.first_drop.Contains(item_template_id))
                        || (info.sweep_drop != null && info.sweep_drop.Contains(item_template_id)))
                        level_ids.Add(info.difficulty_area_level);
        return level_ids.Count > 0;
    }

    /// <summary>
    /// The requirement that keeps a level locked, or null: the player level a row's "need_level"
    /// asks for. Passing the previous level is PlayerInfo.CanEnterLevel's check.
    /// </summary>
    public static LocalTaskItem checkLevelLimit(int difficulty_area_level)
    {
        int need;
        // Null when the row sets no player level or the player has reached it.
        if (!needLevels.TryGetValue(difficulty_area_level, out need) || PlayerInfo.level >= need)
            return null;
        LocalTaskItem limit = new LocalTaskItem();
        // The required level fills the translated text's first placeholder.
        limit.NotEnoughString = string.Format(LanguageParser.TranslateLanguageID("07000104"), need);
        return limit;
    }

    public static LocalTaskItem checkLevelLimit(int difficulty, int area, int level)
    {
        // Packs the three parts and uses the same lookup.
        return checkLevelLimit(pack_difficulty_area_level(difficulty, area, level));
    }
}
