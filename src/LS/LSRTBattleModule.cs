/*
 * Runs real-time PvP settlement on the local server and keeps a simulated leaderboard. A settle
 * request turns the result, kills and deaths into experience for both sides and updates the
 * player's PvP record. It also re-ranks the player on the PvP board and fills the reply with both
 * sides' rows. LSRankMgrModule builds two static boards, fighting power and PvP experience, from
 * robot rows in the "Data/rank_ai" config. The player is inserted into each board as the single
 * entry with id -1. OnInitModule must fill the boards before OnInitDocData inserts the player, and
 * the query handlers then read the top ten plus the player's own place.
 */
using System;
using System.Collections.Generic;

using System.Collections;
using ZaldeZo;

namespace LS
{
    public class LSRTBattleModule : LSModuleBase
    {
        private LSRTBattleModuleData data;

        public LSRTBattleModule()
        {
            Inst = this;
            data = new LSRTBattleModuleData();
            // Registers the data object with LocalServer under this type's full name, in the
            // constructor and before any init call.
            LocalServer.Inst.AddDocData(this.GetType().FullName, data);
        }
        public static LSRTBattleModule Inst = null;

        public void OnInitModule()
        {
            LocalServer.Inst.RegisterResponse(MessageType.MT_RTBattleStart, OnBattleStart);
            LocalServer.Inst.RegisterResponse(MessageType.MT_RTBattleSettke, OnBattleSettle);
        }

        public void OnInitDocData()
        {
            data.OnInitDocData();
        }

        /// <summary>
        /// Only logs; no state changes on battle start.
        /// </summary>
        public void OnBattleStart(RequestData request)
        {
            MsgRTBattleStart msg = (MsgRTBattleStart)request.msg;

            UnityEditorDebugLog.PrintLog("LSSkillModule.OnBattleStart");
        }

        /// <summary>
        /// A result of 0 returns before any change. A result of 1 is a win, and any other nonzero
        /// value is treated as a loss. On a win the player gets win_base_exp + kills × kill_exp,
        /// and the opponent gets lose_base_exp + the player's deaths × kill_exp. On a loss the two
        /// base values swap.
        /// </summary>
        public void OnBattleSettle(RequestData request)
        {
            MsgRTBattleSettle msg = (MsgRTBattleSettle)request.msg;
            UnityEditorDebugLog.PrintLog("LSSkillModule.OnBattleSettle {0}-{1}-{2}", msg.kill_count, msg.dead_count, msg.result);

            if (msg.result == 0) return;

            int win_exp = 0;
            int lose_exp = 0;
            if (msg.result == 1)
            {
                win_exp = RTConfig.win_base_exp + msg.kill_count * RTConfig.kill_exp;
                lose_exp = RTConfig.lose_base_exp + msg.dead_count * RTConfig.kill_exp;

                LSPvpChestModule.Instance.AddPoint((int)PvpChestPointType.WinAnyOne);
            }
            else
            {
                win_exp = RTConfig.lose_base_exp + msg.kill_count * RTConfig.kill_exp;
                lose_exp = RTConfig.win_base_exp + msg.dead_count * RTConfig.kill_exp;
            }

            // The 1.2 factor applies only to the player's experience and is truncated toward zero,
            // for example 50 becomes 60. The opponent's lose_exp is never scaled.
            if (LSAccountModule.Inst.GetAccountData().vipLv > 0)
            {
                win_exp = (int)(win_exp * 1.2f);
            }

            // The record and rank are updated before the reply is filled, so rtbattleData below
            // already holds the new totals.
            data.OnSettle(msg.result == 1, win_exp);

            msg.hero.name = RTGame.hero_role_info.playerName;
            msg.hero.kill_count = msg.kill_count;
            msg.hero.dead_count = msg.dead_count;
            msg.hero.exp = win_exp;
            msg.opp.name = RTGame.opp_role_info.playerName;
            // The opponent's row mirrors the player's: the player's deaths are its kills and the
            // player's kills are its deaths.
            msg.opp.kill_count = msg.dead_count;
            msg.opp.dead_count = msg.kill_count;
            msg.opp.exp = lose_exp;

            // The reply carries a reference to the live data object, which the client's OnResponse
            // reads for experience, level and win counts.
            msg.rtbattleData = data;

            GameStatistics.Instance.IncCounter(GameStatistics.PVP_COUNT, 1, "1");
        }

        public LSRTBattleModuleData GetData()
        {
            return data;
        }
    }

    /// <summary>
    /// pvpLevel is always derived from pvpExp through RTConfig.CalcuLevel. It is recomputed after
    /// loading and after each settlement, so its stored value is not trusted on its own.
    /// </summary>
    public class LSRTBattleModuleData : LSModuleDataBase
    {
        public int pvpExp;
        public int pvpLevel = 1;
        public int pvpWinCount;                    ///< 胜利场次
        public int pvpTotalCount;                  ///< 总场次

        public LSRTBattleModuleData()
        {
        }

        public void OnInitDocData()
        {
            pvpLevel = RTConfig.CalcuLevel(pvpExp);
        }

        /// <summary>
        /// Counts the match, adds the experience, recomputes the level, moves the player on the PvP
        /// board by the new total, and uploads the totals plus this award with the pvpAward reason.
        /// </summary>
        public void OnSettle(bool is_winner, int award_exp)
        {
            pvpTotalCount++;
            if (is_winner)
                pvpWinCount++;
            pvpExp += award_exp;
            pvpLevel = RTConfig.CalcuLevel(pvpExp);

            LSRankMgrModule.Inst.RefreshPVPRank(pvpExp);//刷新排行榜
            //上传AccountData 到投BI
            WebServer.Inst.Upload(EReqType.pvp_battle, new Dictionary<string, string> { 
            {"pvp_level",pvpLevel.ToString()},
            {"pvp_exp",pvpExp.ToString()},
            {"pvp_winCount",pvpWinCount.ToString()},
            {"pvp_totalCount",pvpTotalCount.ToString()},
            {"award_exp",award_exp.ToString()},
             {"reason",G_CONST.LogReason.pvpAward.ToString()}
            });

      
        }
    }

    /// <summary>
    /// 排行榜模块（模拟产生机器人数据）
    /// </summary>
    public class LSRankMgrModule : LSModuleBase
    {
        //玩家数据
        private class RankPlayerInfo {
            public int Id;
            public string Name;
            public int VipLv;
            public int PVPExp;
            public int PVPLv;
            public int Fighting;
        }

        //排行榜
        private class Rank {
            private class RankData
            {
                public int Id; //id为 -1 的是玩家数据
                public int Data;//排行榜依据的数据
            }

            /// <summary>
            /// Kept in descending order of Data, and the list index is the zero-based place.
            /// </summary>
            private List<RankData> RankList = new List<RankData>();

            /// <summary>
            /// Each row is [value, count] and produces count entries with that value. Ids are
            /// numbered consecutively across rows, so [[900,2],[500,1]] gives ids 0 and 1 at 900
            /// and id 2 at 500. AddPlayer's insertion keeps the board descending only if rows are
            /// listed from high to low.
            /// </summary>
            public void init(ArrayList robotData)
            {
                int id = 0;
                foreach (ArrayList data in robotData)
                {
                    for (int i = 0; i < (int)data[1]; ++i)
                    {
                        RankData rankdata = new RankData();
                        rankdata.Id = id;
                        ++id;
                        rankdata.Data = (int)data[0];
                        RankList.Add(rankdata);
                    }
                }
            }

            /// <summary>
            /// Inserts before the first entry whose value is strictly smaller, so the player ranks
            /// below robots with an equal value. If none is smaller, the player is appended. For
            /// example, player 500 on a board of 900,500,500 ends up at index 3. On an empty board
            /// the loop body never runs and nothing is added.
            /// </summary>
            public void AddPlayer(int playerData)
            {
                RankData rankdata = new RankData();
                rankdata.Id = -1;
                rankdata.Data = playerData;
                for (int i = 0; i < RankList.Count; ++i)
                {
                    if (RankList[i].Data < playerData)
                    {
                        RankList.Insert(i, rankdata);
                        break;
                    }
                    else if (i == RankList.Count - 1)
                    {
                        RankList.Add(rankdata);
                        break;
                    }
                }
            }

            /// <summary>
            /// Removes the first entry with id -1 and then reinserts at the new value. The break is
            /// needed because continuing the foreach after Remove would throw.
            /// </summary>
            public void Refresh(int playerData)
            {
                foreach (RankData rankdata in RankList)
                {
                    if (rankdata.Id == -1)
                    {
                        RankList.Remove(rankdata);
                        break;
                    }
                }
                AddPlayer(playerData);
            }

            /// <summary>
            /// Returns the zero-based index of the player's entry, or -1 if the player is not on
            /// the board.
            /// </summary>
            public int GetPlayerPlacing()
            {
                foreach (RankData rankdata in RankList)
                {
                    if (rankdata.Id == -1)
                    {
                        return RankList.IndexOf(rankdata);
                    }
                }
                return -1;
            }

            /// <summary>
            /// Returns the ids of the first Count entries from the top, or fewer if the board is
            /// shorter.
            /// </summary>
            public List<int> GetTopRank(int startIndex, int Count)
            {
                List<int> idlist = new List<int>();
                foreach (RankData rankdata in RankList)
                {
                    idlist.Add(rankdata.Id);
                    if (idlist.Count >= Count) { break; }
                }

                return idlist;
            }
        }

        //玩家数据
        private static Dictionary<int, RankPlayerInfo> PlayerData = new Dictionary<int, RankPlayerInfo>();

        //玩家战力排行榜
        private static Rank FightingRank = new Rank();
        
        //玩家pvp排行榜
        private static Rank RtbattleRank = new Rank();

        public LSRankMgrModule()
        {
            Inst = this;
        }
        public static LSRankMgrModule Inst = null;

        /// <summary>
        /// The handlers are registered before the config load, so they stay registered even when
        /// the config is missing and the boards remain empty. Each top_info row is [name, vip
        /// level, pvp exp, pvp level, fighting], and its id is its row index.
        /// </summary>
        public void OnInitModule()
        {
            LocalServer.Inst.RegisterResponse(MessageType.MT_QueryFightingRank, OnRequestFightingRank);
            LocalServer.Inst.RegisterResponse(MessageType.MT_QueryPVPRank, OnRequestPVPRank);
            LocalServer.Inst.RegisterResponse(MessageType.MT_RefreshFightingRank, OnRefreshFightingRank);

            Hashtable _data = (Hashtable)PlayerSync.LoadConfig("Data/rank_ai", "rank_ai");
            if (_data == null) return;

            ArrayList players = (ArrayList)_data["top_info"];
            int idcount = 0;
            foreach (ArrayList data in players)
            {
                RankPlayerInfo info = new RankPlayerInfo();
                info.Id = idcount;
                info.Name = (string)data[0];
                info.VipLv = (int)data[1];
                info.PVPExp = (int)data[2];
                info.PVPLv = (int)data[3];
                info.Fighting = (int)data[4];
                PlayerData.Add(idcount, info);
                ++idcount;
            }


            ArrayList listFighting = (ArrayList)_data["rank_fighting"];
            FightingRank.init(listFighting);
            ArrayList listRtbattle = (ArrayList)_data["rank_rtbattle"];
            RtbattleRank.init(listRtbattle);

        }

        public void OnInitDocData()
        {
            // Must run after OnInitModule has filled the boards and after the account and battle
            // data are loaded, since it reads the player's current fighting and pvpExp.
            FightingRank.AddPlayer(LSAccountModule.Inst.GetAccountData().fighting);
            RtbattleRank.AddPlayer(LSRTBattleModule.Inst.GetData().pvpExp);
        }

        /// <summary>
        /// Sends up to ten rows with places 1 to 10. If the player is not among them, an extra row
        /// is added with place GetPlayerPlacing() + 1; that place is 0 when the player is absent.
        /// Value is the fighting value and Value2 repeats the vip level.
        /// </summary>
        public void OnRequestFightingRank(RequestData request)
        {
            MsgQueryFightingRank msg = (MsgQueryFightingRank)request.msg;
            List<int> ids = FightingRank.GetTopRank(0, 10);
            bool IsPlayerTop = false;
            for (int i = 0; i < ids.Count; ++i)
            {
                int id = ids[i];
                CommonRank comrank = new CommonRank();
                comrank.Rank = i + 1;
                if (id == -1)
                {
                    IsPlayerTop = true;
                    LSAccountModuleData data = LSAccountModule.Inst.GetAccountData();
                    comrank.PlayerName = data.nickName;
                    comrank.VipLV = data.vipLv;
                    comrank.Value = data.fighting;
                    comrank.Value2 = data.vipLv;
                }
                else
                {
                    RankPlayerInfo data = PlayerData[id];
                    comrank.PlayerName = data.Name;
                    comrank.VipLV = data.VipLv;
                    comrank.Value = data.Fighting;
                    comrank.Value2 = data.VipLv;
                }
                msg.rankList.Add(comrank);
            }
            if (IsPlayerTop==false)
            {
                CommonRank comrank = new CommonRank();
                comrank.Rank = FightingRank.GetPlayerPlacing() + 1;
                LSAccountModuleData data = LSAccountModule.Inst.GetAccountData();
                comrank.PlayerName = data.nickName;
                comrank.VipLV = data.vipLv;
                comrank.Value = data.fighting;
                comrank.Value2 = data.vipLv;

                msg.rankList.Add(comrank);
            }
        }

        /// <summary>
        /// Works like the fighting query, but Value is the PvP level and Value2 is the PvP
        /// experience. Robots show the level stored in config rather than one computed from their
        /// experience.
        /// </summary>
        public void OnRequestPVPRank(RequestData request)
        {
            MsgQueryRTBattleRank msg = (MsgQueryRTBattleRank)request.msg;

            List<int> ids = RtbattleRank.GetTopRank(0, 10);
            bool IsPlayerTop = false;
            for (int i = 0; i < ids.Count; ++i)
            {
                int id = ids[i];
                CommonRank comrank = new CommonRank();
                comrank.Rank = i + 1;
                if (id == -1 )
                {
                    IsPlayerTop = true;
                    LSAccountModuleData data = LSAccountModule.Inst.GetAccountData();
                    LSRTBattleModuleData data2 = LSRTBattleModule.Inst.GetData();
                    comrank.PlayerName = data.nickName;
                    comrank.VipLV = data.vipLv;
                    comrank.Value = data2.pvpLevel;
                    comrank.Value2 = data2.pvpExp;
                }
                else
                {
                    RankPlayerInfo data = PlayerData[id];
                    comrank.PlayerName = data.Name;
                    comrank.VipLV = data.VipLv;
                    comrank.Value = data.PVPLv;
                    comrank.Value2 = data.PVPExp;
                }
                msg.rankList.Add(comrank);
            }
            if (IsPlayerTop == false)
            {
                CommonRank comrank = new CommonRank();
                comrank.Rank = RtbattleRank.GetPlayerPlacing() + 1;
                LSAccountModuleData data = LSAccountModule.Inst.GetAccountData();
                LSRTBattleModuleData data2 = LSRTBattleModule.Inst.GetData();
                comrank.PlayerName = data.nickName;
                comrank.VipLV = data.vipLv;
                comrank.Value = data2.pvpLevel;
                comrank.Value2 = data2.pvpExp;

                msg.rankList.Add(comrank);
            }
        }

        public void OnRefreshFightingRank(RequestData request)
        {
            MsgRefreshFightingRank msg = (MsgRefreshFightingRank)request.msg;
            // Moves the player's entry on the fighting board to the value sent in the request.
            FightingRank.Refresh(msg.Fighting);
        }

        public void RefreshPVPRank(int pvpExp) { 
            RtbattleRank.Refresh(pvpExp);
        }

        /// <summary>
        /// A zero-based position, or -1 if the player is absent. The client saves it plus one, the
        /// place from 1, with its battle data at login and after settlement.
        /// </summary>
        public int PlayerPVPRank
        {
            get
            {
                return RtbattleRank.GetPlayerPlacing();
            }
        }

        /// <summary>
        /// Zero-based place on the fighting board, or -1 when the player is absent.
        /// </summary>
        public int PlayerFightingRank
        {
            get
            {
                return FightingRank.GetPlayerPlacing();
            }
        }
    }
}
