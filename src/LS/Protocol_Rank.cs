/*
 * One leaderboard row type and three rank messages. The two query replies carry the rows built by
 * LSRankMgrModule and raise a ranking refresh event for their tab. The refresh message sends the
 * player's new fighting value and raises the same event for the fighting tab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LS
{
    /// <summary>
    /// Rank is a one-based place. On the fighting board Value is the fighting value and Value2 the
    /// vip level; on the PvP board they are the level and the experience.
    /// </summary>
    public class CommonRank
    {
        public int PicID;
        public string PlayerName;
        public int Rank;
        public int Value;
        public int Value2;
        public int VipLV;
    }

    //战力排行
    public class MsgQueryFightingRank : MsgBase
    {
        public List<CommonRank> rankList = new List<CommonRank>();

        public MessageType MessageType() { return LS.MessageType.MT_QueryFightingRank; }
        public void OnResponse()
        {
            UIManager.TriggerEventListener("EVENT_UI_RANKING_REFRESH", E_UIRankingTabPage.Fighting, this);
        }
    }

    //pvp竞技场排行
    public class MsgQueryRTBattleRank : MsgBase
    {
        public List<CommonRank> rankList = new List<CommonRank>();

        public MessageType MessageType() { return LS.MessageType.MT_QueryPVPRank; }
        public void OnResponse()
        {
            UIManager.TriggerEventListener("EVENT_UI_RANKING_REFRESH", E_UIRankingTabPage.PVP, this);
        }
    }

    // 刷新战力排行
    public class MsgRefreshFightingRank : MsgBase
    {
        public int Fighting;

        public MsgRefreshFightingRank(int figthing)
        {
            Fighting = figthing;
        }

        public MessageType MessageType() { return LS.MessageType.MT_RefreshFightingRank; }
        public void OnResponse()
        {
            // The event receives this message, which carries only the fighting value and no rows.
            UIManager.TriggerEventListener("EVENT_UI_RANKING_REFRESH", E_UIRankingTabPage.Fighting, this);
        }
    }
}
