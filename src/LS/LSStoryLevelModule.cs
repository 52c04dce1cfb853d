/*
 * Runs the story-level flow. Entering a level only sends a log record. Leaving a level logs the
 * result and, on success, grants experience, gold and item drops and records the star rank. Star
 * awards for an area are granted once each when enough stars have been collected. Star ranks per
 * level and claimed awards per area live in LSStoryLevelModuleData, and a level's first recorded
 * rank also unlocks a discount weapon commodity and notifies the skill data.
 */
using System.Collections;
using System.Collections.Generic;
using ZaldeZo;

namespace LS
{
    //章节剧情生存模式的管理器
    public class LSStoryLevelModule : LSModuleBase
    {
        private LSStoryLevelModuleData data;

        public LSStoryLevelModule()
        {
            Inst = this;
            data = new LSStoryLevelModuleData();
            LocalServer.Inst.AddDocData(this.GetType().FullName, this.data);
        }

        public static LSStoryLevelModule Inst = null;

        public void OnInitModule()
        {
            LocalServer.Inst.RegisterResponse(MessageType.MT_EnterStoryLevel, OnRequestEnterLevel);
            LocalServer.Inst.RegisterResponse(MessageType.MT_LeaveStoryLevel, OnRequestLeaveLevel);
            LocalServer.Inst.RegisterResponse(MessageType.MT_TakeStarAward, OnTakeStarAward);
        }

        public void OnInitDocData()
        {
            data.OnInitDocData();
        }

        public LSStoryLevelModuleData StoryLevelData()
        {
            return data;
        }

        /// <summary>
        /// A level counts as passed only when it has a stored rank above 0, so a stored 0 still
        /// counts as not passed.
        /// </summary>
        public bool IsPassed(int difficulty_area_level_id)
        {
            return data.dictStarRank.ContainsKey(difficulty_area_level_id) && data.dictStarRank[difficulty_area_level_id] > 0;
        }

        public void OnRequestEnterLevel(RequestData request)
        {
            MsgEnterStoryLevel msg = request.msg as MsgEnterStoryLevel;
            UnityEditorDebugLog.PrintLog("LSStoryLevelModule.OnRequestEnterLevel:{0}", msg.difficulty_area_level_id);

            //数据统计
            WebServer.Inst.Upload(EReqType.ReqType_LevelLogger,
                new Dictionary<string, string>()
                {
                    {"level_type","story"},
                    {"level_id", msg.difficulty_area_level_id.ToString()},
                    {"reason",G_CONST.LogReason.storyLevelEnter.ToString()},
                });
        }

        public void OnRequestLeaveLevel(RequestData request)
        {
            MsgLeaveStoryLevel msg = request.msg as MsgLeaveStoryLevel;
            UnityEditorDebugLog.PrintLog("LSStoryLevelModule.OnRequestLeaveLevel:{0}-{1}",
                msg.difficulty_area_level_id, msg.starRank);

            //数据统计
            string level_result = string.Empty;
            // Ranks -1, -2 and -3 are failure codes; any other value, including other negatives,
            // is logged as success.
            if (msg.starRank == -1)
            {
                level_result = "runAway";
            }
            else if (msg.starRank == -2)
            {
                level_result = "timeOver";
            }
            else if (msg.starRank == -3)
            {
                level_result = "die";
            }
            else
            {
                level_result = "success";
            }
            WebServer.Inst.Upload(EReqType.ReqType_LevelLogger,
                new Dictionary<string, string>()
                {
                    {"level_type","story"},
                    {"level_id", msg.difficulty_area_level_id.ToString()},
                    {"level_result", level_result},
                    {"reason",G_CONST.LogReason.storyLevelLeave.ToString()},
                });

            // Every negative rank stops here after logging, so failures grant nothing and store
            // nothing.
            if (msg.starRank < 0)
            {
                //逃跑
                return;
            }

            // Ranks outside the CONST_RANK_STAR table are forced to 1, so star lookups by rank
            // stay in range.
            if (msg.starRank >= G_CONST.CONST_RANK_STAR.Length)
            {
                msg.starRank = 1;
            }

            LevelInfo levelInfo = Level.GetLevelInfo(msg.difficulty_area_level_id);

            LSAccountModuleData accountData = LSAccountModule.Inst.GetAccountData();

            int expAdd = levelInfo.exp_reward;

            // VIP players get 20% more experience, truncated: 55 becomes 66 and 7 becomes 8.
            if (accountData.vipLv > 0)
            {
                expAdd = (int)(expAdd * 1.2f);
            }
            accountData.Award(expAdd, levelInfo.cash_reward, G_CONST.LogReason.storyLevelLeave);

            msg.pveExp = expAdd;
            msg.pveLevel = accountData.pveLevel;
            msg.golds = levelInfo.cash_reward;

            // Must be computed before dictStarRank is updated below; otherwise every pass would
            // look like a repeat.
            bool isFirstPass = !IsPassed(msg.difficulty_area_level_id);
            //发放秘密掉落
            if (isFirstPass && levelInfo.secret_drop != null)
            {
                // secret_drop and secret_drop_number are parallel lists read by the same index.
                // These items are reported in msg.dictAddSecretItems instead of msg.
                for (int i = 0; i < levelInfo.secret_drop.Count; ++i)
                {
                    LSItemModule.Inst.GetItemData().Add((int)levelInfo.secret_drop[i], (int)levelInfo.secret_drop_number[i],
                        msg.dictAddSecretItems, G_CONST.LogReason.storyLevelLeave);
                }
            }

            ArrayList drops = null;
            ArrayList drops_num = null;
            // First-pass drops replace sweep drops only when the level has a first_drop list;
            // otherwise the sweep lists are used on every pass.
            if (isFirstPass && levelInfo.first_drop != null)
            {
                drops = levelInfo.first_drop;
                drops_num = levelInfo.first_drop_number;
            }
            else
            {
                drops = levelInfo.sweep_drop;
                drops_num = levelInfo.sweep_drop_number;
            }

            if (drops != null)
            {
                for (int i = 0; i < drops.Count; ++i)
                {
                    LSItemModule.Inst.GetItemData().Add((int)drops[i], (int)drops_num[i],
                        msg, G_CONST.LogReason.storyLevelLeave);
                }
            }

            GameStatistics.Instance.IncCounter("PASS_BARRIER", 1, null);

            // Repeat passes merge the new rank with a bitwise OR, so a stored 1 and a new 2 give
            // 3. The first stored rank also grants the level's discount weapon, if there is one,
            // and unlocks skills tied to the level.
            if (data.dictStarRank.ContainsKey(msg.difficulty_area_level_id))
            {
                data.dictStarRank[msg.difficulty_area_level_id] |= msg.starRank;
            }
            else
            {
                ShopItemData_DiscountWeapon discountWeapon = Shop.Instance.GetDiscountWeaponCommondity_ByBarrierLevel(msg.difficulty_area_level_id);
                if (discountWeapon != null)
                {
                    accountData.AddDiscountWeaponCommodity(discountWeapon);
                }
                data.dictStarRank[msg.difficulty_area_level_id] = msg.starRank;
                //解锁技能
                LSSkillModule.Inst.GetSkillData().OnStoryLevelPassed(msg.difficulty_area_level_id);
            }

            // Sends back the merged rank, not just this run's rank.
            msg.starRank = data.dictStarRank[msg.difficulty_area_level_id];
        }

        public void OnTakeStarAward(RequestData request)
        {
            MsgTakeStarAward msg = request.msg as MsgTakeStarAward;
            UnityEditorDebugLog.PrintLog("LSStoryLevelModule.OnTakeStarAward:{0}-{1}", msg.difficulty_area_id, msg.award_index);

            int starCount = data.GetAreaStarCount(msg.difficulty_area_id);
            List<C_Area_Star_Award> awards = Level.GetDifficultyAreaAward(msg.difficulty_area_id).levelAreaStarAwards;
            // award_index is 1-based: award i reads awards[i - 1] and needs that entry's
            // starCount, while the claimed flag uses bit 1 << i.
            if (msg.award_index > awards.Count || starCount < awards[msg.award_index - 1].starCount)
            {
                return;
            }

            int oldValue = 0;
            if (data.dictAreaStarAward.ContainsKey(msg.difficulty_area_id))
            {
                oldValue = data.dictAreaStarAward[msg.difficulty_area_id];
            }

            // For example, index 2 uses bit 4, so a stored value of 2 becomes 6 after this claim,
            // and a second request for index 2 returns here.
            int bit = 1 << msg.award_index;
            if ((oldValue & bit) != 0)
            {
                //领过了
                return;
            }

            foreach (C_Item_With_Number item in awards[msg.award_index - 1].levelAreaStarAwards)
            {
                LSItemModule.Inst.GetItemData().Add(item.item_template_id, item.item_number,
                    msg, G_CONST.LogReason.storyLevelStarAward);
            }
            // Marked as claimed only after all its items have been added.
            data.dictAreaStarAward[msg.difficulty_area_id] = oldValue | bit;
        }
    }
}
