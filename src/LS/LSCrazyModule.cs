/*
 * Handles the crazy battle mode: it logs entries and, on leaving, logs the outcome, grants wave
 * rewards and spends one of the daily entries. The constructor sets the static Inst and registers
 * the entry data for saving. OnInitModule binds the enter and leave messages to their handlers.
 * OnInitDocData applies the daily reset and registers the CRAZY_SETTLE statistic that OnLeave
 * increments.
 */
namespace LS
{
    using System.Collections.Generic;
	using ZaldeZo;
    
    public class LSCrazyModule : LSModuleBase, ISaveData
    {
        public static LSCrazyModule Inst = null;
        private LSCrazyModuleData data;
        public LSCrazyModule()
        {
            Inst = this;
            data = new LSCrazyModuleData();
            LocalServer.Inst.AddDocData(this.GetType().FullName, data);
        }
        
        public void OnInitModule()
        {
            LocalServer.Inst.RegisterResponse(MessageType.MT_EnterCrazy, new RequestReponse(OnEnter));
            LocalServer.Inst.RegisterResponse(MessageType.MT_LeaveCrazy, new RequestReponse(OnLeave));
        }
        
        public void OnInitDocData()
        {
            data.OnInitDocData();
            LSTaskModule.AddStatisticsTaskDef("CRAZY_SETTLE");
        }
        
        public void SetupData()
        {
            data.leftEnterCount = 3;
        }
		
		public LSCrazyModuleData GetData()
		{
			return data;
		}
		
		/// <summary>
		/// Only uploads a battle log; entering spends no entry.
		/// </summary>
		public void OnEnter(RequestData request)
		{
			WebServer.Inst.Upload(
                    ZaldeZo.EReqType.battle,
                    new Dictionary<string, string>(){
                        { "level_type", "crazy"},
                        { "reason", G_CONST.LogReason.crazyLevelEnter.ToString()}                 
			 });
		}
        
        public void OnLeave(LS.RequestData request)
        {
			MsgLeaveCrazy msg = (MsgLeaveCrazy)request.msg;
			
			string result = string.Empty;
			// settle_type 0, 1 and 2 name run away, death and time over; any other value counts as
			// success.
			if(msg.settle_type== 0)
			{
				result = "runAway";
			}
			else if(msg.settle_type== 1)
			{
				result = "die";
			}
			else if(msg.settle_type== 2)
			{
				result = "timeOver";
			}
			else
			{
				result = "success";
			}
			
			WebServer.Inst.Upload(
                    ZaldeZo.EReqType.battle,
                    new Dictionary<string, string>(){
                        { "level_type", "crazy"},
                        { "level_result", result},
                        { "reason", G_CONST.LogReason.crazyLevelLeave.ToString()}                 
			 });
            // When no entries remain or the player ran away, there is no reward and no entry is
            // spent; the log above is sent regardless.
            if (data.leftEnterCount == 0||msg.settle_type==0)
                return;
            CrazyBattleConfig cfg = null;
            CrazyBattleConfigRead.GetCrazyBattleConfig(msg.templateid, out cfg);
            if (cfg != null)
            {
                // The reward key combines the config's reward id with the wave reached, e.g.
                // reward id 3 at wave 12 gives 300012.
                int nRewardIndex = cfg.m_RewardConfigID * 100000 + msg.wave;

                CrazyBattleReward reward = null;
                CrazyBattleConfigRead.GetCrazyBattleRewardConfig(nRewardIndex, out reward);
                if (reward != null)
                {
                    for (int i = 0; i < reward.m_Reward.Count; i++)
                    {
                        // Each reward entry is a pair: item id at index 0, count at index 1.
                        LSItemModule.Inst.GetItemData().Add(
                             reward.m_Reward[i][0],
                             reward.m_Reward[i][1], msg, G_CONST.LogReason.crazyLevelLeave
                         );
                    }
                }
            }
            // An entry is spent even when no config or reward row was found.
            data.leftEnterCount--;
            msg.leftEnterCount = data.leftEnterCount;
            GameStatistics.Instance.IncCounter("CRAZY_SETTLE",1);
        }
    }
}
