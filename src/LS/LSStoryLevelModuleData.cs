/*
 * Holds the player's saved story-level progress: the star rank per level and the claimed
 * star-award bits per area, plus a per-area star total that is rebuilt at load.
 */
using System;
using System.Collections.Generic;

namespace LS
{
    public class LSStoryLevelModuleData : LSModuleDataBase
    {
        //key:difficulty_area_level_id
        //value: 星级情况
        public Dictionary<int, int> dictStarRank = new Dictionary<int, int>(8);
        //key:difficulty_area_id
        //value:领取情况
        public Dictionary<int, int> dictAreaStarAward = new Dictionary<int, int>(8);

        //key:difficulty_area_id
        [NonSerialized]
        public Dictionary<int, int> dictAreaStar = new Dictionary<int, int>(8);

        public LSStoryLevelModuleData()
        { }

        public void OnInitDocData()
        {
            foreach (KeyValuePair<int, int> kvp in dictStarRank)
            {
                // Groups levels into areas by dividing the level key by 100, so key 30205 counts
                // toward area 302. Totals are added to without clearing, so this expects one call
                // per load.
                int difficulty_area_id = kvp.Key / 100;
                if (dictAreaStar.ContainsKey(difficulty_area_id))
                {
                    dictAreaStar[difficulty_area_id] += G_CONST.CONST_RANK_STAR[kvp.Value];
                }
                else
                {
                    dictAreaStar[difficulty_area_id] = G_CONST.CONST_RANK_STAR[kvp.Value];
                }
            }
        }

        /// <summary>
        /// Recomputes the total from dictStarRank for levels 1 to 5 of the area instead of reading
        /// dictAreaStar, so it reflects ranks stored since load.
        /// </summary>
        public int GetAreaStarCount(int difficulty_area)
        {
            int count = 0;
            for (int level = 1; level <= 5; ++level)
            {
                int difficulty_area_level = Level.pack_difficulty_area_level(difficulty_area, level);
                if (dictStarRank.ContainsKey(difficulty_area_level))
                {
                    count += G_CONST.CONST_RANK_STAR[dictStarRank[difficulty_area_level]];
                }
            }
            return count;
        }
    }
}
