/*
 * Runs the daily PvP chest slots. Points fill the next unlocked empty slot with a chest, which can
 * then be timed and opened for drops, either when its timer ends or early for diamonds. The single
 * static instance registers itself as saved data, and state changes are flagged to LocalServer and
 * copied into PlayerInfo.chestSystem. A new server day, detected by DayCheck, clears finished
 * chests and points.
 */
using System;
using ICSharpCode.SharpZipLib;

namespace LS
{
    using System.Collections.Generic;
    using System.Linq;
    using ZaldeZo;
    public class LSPvpChestModule : LSModuleBase, LSModuleDataBase
    {
        [Serializable]
        public class ChestDataRaw
        {
            public int position;
            public string chestId;
            public int _startTime;
            public bool started;
            public bool finished;
            public int category = 1;

            /// <summary>
            /// Saved as whole Unix seconds, so sub-second precision is lost.
            /// </summary>
            public DateTime StartTime
            {
                get { return TimeHelper.FromUnixTime(_startTime); }
                set { _startTime = (int)TimeHelper.ToUnixTime(value); }
            }


            /// <summary>
            /// Converted from the string chestId on each read.
            /// </summary>
            public ChestInfo Info
            {
                get { return (ChestInfo)chestId; }
            }

            public DateTime EndTime
            {
                get { return StartTime + Info.OpenTime; }
            }
        }

        private LSPvpChestModule()
        {
            LocalServer.Inst.AddDocData(GetType().FullName, this);
        }

        public static readonly LSPvpChestModule Instance = new LSPvpChestModule();

        public List<ChestDataRaw> rawDatas = new List<ChestDataRaw>();
        /// <summary>
        /// Day-start timestamp of the last daily reset.
        /// </summary>
        private int moduleTime;
        private int Points;

        private ChestCategory2 catConfig
        {
            get { return (ChestCategory2)PlayerInfo.chestSystem.categories[0]; }
        }
        static LSAccountModuleData AccountData { get { return LSAccountModule.Inst.GetAccountData(); } }

        /// <summary>
        /// Runs once per server day: finished chests free their slots only here, and points restart
        /// at zero.
        /// </summary>
        private void DayCheck()
        {
            if (moduleTime < PlayerInfo.getServer_day_zero_Timestamp())
            {
                moduleTime = PlayerInfo.getServer_day_zero_Timestamp();
                rawDatas.RemoveAll(c => c.finished);
                Points = 0;
                SyncClient();
                LocalServer.Inst.TriggerDataChange();
            }
        }

        /// <summary>
        /// Stamps the chest at position as started now; returns false when that slot is empty.
        /// </summary>
        public bool StartOpen(int categoryId, int position)
        {
            var data = rawDatas.FirstOrDefault(c => c.position == position);
            if (data==null)
                return false;

            data.StartTime = DateTime.Now;
            data.started = true;
            LocalServer.Inst.TriggerDataChange();
            return true;
        }

        /// <summary>
        /// Opens a chest, grants its drops and returns them in itemPacks, which is null on failure.
        /// Without diamonds the timer must have ended. With diamonds the cost is ceil(remaining
        /// seconds / TimeToDiamondFactor), using the full OpenTime if the chest was never started.
        /// E.g. 3601 s left with a factor of 60 costs 61.
        /// </summary>
        public bool EndOpen(int categoryId, int position,bool useDiamond,out List<StMultiItemPack> itemPacks)
        {
            LSItemModuleData itemData = LSItemModule.Inst.GetItemData();
            itemPacks = null;
            var data = rawDatas.FirstOrDefault(c => c.position == position);
            if (data == null || data.finished)
                return false;
            if (!useDiamond)
            {
                if(data.EndTime>DateTime.Now)
                    return false;
            }
            else
            {
                TimeSpan time = data.started ? (data.EndTime - DateTime.Now) : data.Info.OpenTime;
                int diamond = (int)Math.Ceiling(time.TotalSeconds / ChestConfig.TimeToDiamondFactor);
                if (!itemData.CheckItem(2, diamond))
                    return false;
                itemData.SubDirect(2, diamond, G_CONST.LogReason.chestOpen);
            }

            itemPacks = ChestConfig.GenerateDrops(data.chestId).ToList();
            var items = itemPacks.SelectMany(pack => pack.addItemList).Select(item => new KeyValuePair<int, int>(item.id, item.number));
            itemData.AddDirect(items, G_CONST.LogReason.chestOpen);
            
            // The chest keeps its slot until the next daily reset in DayCheck.
            data.finished = true;
            LocalServer.Inst.TriggerDataChange();
            return true;
        }

        /// <summary>
        /// Scans slots in order and stops at the first one the player's VIP level has not unlocked,
        /// so later slots are never reached. Returns the first unused index, or -1.
        /// </summary>
        public int GetNextEmptyPosition()
        {
            HashSet<int> usedSlots = new HashSet<int>(rawDatas.Select(c => c.position));
            for (int i = 0; i < catConfig.ChestLimit; i++)
            {
                if (PlayerInfo.vipLv < catConfig.Slots[i].UnlockVip)
                    break;
                if (!usedSlots.Contains(i))
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Points only build up while a slot is free, and at most one chest is granted per call;
        /// any surplus carries over. E.g. 8 points plus 3 against a slot needing 10 grants a chest
        /// and leaves 1.
        /// </summary>
        public void AddPoint(int category,int add=1)
        {
            DayCheck();

            int position = GetNextEmptyPosition();
            if (position >= 0)
            {
                Points += add;
                ChestSlot slot = catConfig.Slots[position];
                if (Points >= slot.PointsNeed)
                {
                    Points -= slot.PointsNeed;
                    GainChest(category, position);
                }
                ((ChestCategory2)PlayerInfo.chestSystem.categories[0]).points = this.Points;
            }

            LocalServer.Inst.TriggerDataChange();

        }

        /// <summary>
        /// Picks the lowest-level chest of the slot's quality whose level is at least the account
        /// pveLevel; First throws when none qualifies.
        /// </summary>
        private void GainChest(int category, int position)
        {
            var slot = catConfig.Slots[position];
            var best = ChestConfig.datas.Values.Where(c => c.Quality == slot.SlotQuality).OrderBy(c => c.Level).First(c => c.Level >= AccountData.pveLevel);
            rawDatas.Add(new ChestDataRaw()
            {
                category = category,
                chestId = best.Id,
                position = position
                
            });
            PlayerInfo.chestSystem.Gain(category, best.Id);
        }

        public void OnInitModule()
        {
        }

        /// <summary>
        /// AddPoint with zero runs the daily check, and can still grant a chest if the saved points
        /// already meet the slot's need.
        /// </summary>
        public void OnInitDocData()
        {
            SyncClient();
            AddPoint(0, 0);
            DayCheck();
        }

        /// <summary>
        /// Passes the live rawDatas list itself as the slot list, together with the points, in a
        /// single category.
        /// </summary>
        private void SyncClient()
        {
            PlayerInfo.chestSystem.Load(new MsgQueryChest()
            {
                categories = new List<StChestCategoryInfo>()
                {
                    new StChestCategoryInfo()
                    {
                        points = Points,
                        slots = rawDatas
                    }
                }
            });
        }
    }
}

namespace ZaldeZo
{
    using System.Collections.Generic;
    using LS;
    /// <summary>
    /// Category payload for the client chest system: id, points and slot list.
    /// </summary>
    public class StChestCategoryInfo
    {
        public int id;
        public List<LSPvpChestModule.ChestDataRaw> slots;
        public int points;
    }

    public class MsgQueryChest
    {
        public List<StChestCategoryInfo> categories;
    }
}
