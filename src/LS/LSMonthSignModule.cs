/*
 * Handles a month sign-in request on the local server. It reads today's month and day and the
 * account's packed sign mask, which uses two bits per day. It counts signed days, days missed
 * before today, and slots holding the value 2. It then either marks today as signed or charges a
 * repair cost and fills the earliest empty day. Both paths add the award whose index is the number
 * of days already signed, and the mask, diamonds and items go back in the message.
 */
using System.Collections.Generic;
namespace LS
{
    public class LSMonthSignModule : LSModuleBase
    {
        public LSMonthSignModule()
        {
            Inst = this;
        }
        public static LSMonthSignModule Inst = null;

        public void OnInitModule()
        {
            LocalServer.Inst.RegisterResponse(MessageType.MT_MonthSign, OnRequest);
        }

        public void OnInitDocData()
        {
        }

        public void OnRequest(RequestData request)
        {
            MsgMonthSign msg = (MsgMonthSign)request.msg;
            int Month = LSAccountModule.Inst.month;
            int Day = LSAccountModule.Inst.day;
            LSAccountModuleData data = LSAccountModule.Inst.GetAccountData();
            ulong MonthSignData = data.monthSign;
            int SignCount = 0;
            int UnRepairCount = 0;
            int VipRepairSignCount = 0;
            bool IsSignToday = false;

            List<List<int>> SignAwardList;
            MonthSign.GetMonthSignAwards(Month, out SignAwardList);

            int doubleAwardVipLevelCondition = VipConfig.getMonthSignDoubleAwardLevel();

            // 取得vip等级补签花的钻石数
            List<int> cons;
            // cons is indexed by the player's vip level in config; only its first entry is used as
            // the repair price below.
            MonthSign.GetMonthSignRepair(PlayerInfo.vipLv, out cons);

            for (int i = 0; i < Day; ++i)
            {
                // Day index i occupies bits 2i and 2i+1, so day 3 (i = 2) is read from bits 4 and
                // 5; zero means unsigned and any nonzero value counts as signed.
                ulong tempMask = MonthSignData >> (2 * i) & 3;
                if (tempMask == 0)
                {
                    // Only days before today count as repairable, because today's empty slot is
                    // filled by a normal sign instead.
                    if (i < Day - 1) UnRepairCount++;
                }
                else if (tempMask > 0)
                {
                    SignCount++;
                    if (i == Day - 1) IsSignToday = true;
                    if (tempMask == 2) VipRepairSignCount++;
                }
            }

            msg.Diamonds = data.diamonds;

            if (msg.Sign == 1)//签到
            {
                if (!IsSignToday)
                {
                    // Writes the value 1 into today's slot, for example Day 5 shifts 1 left by 8.
                    // SignCount is the number of days signed before this one, so the first sign of
                    // a month takes SignAwardList[0].
                    data.monthSign = MonthSignData | 1ul << (2 * (Day - 1)); //当天签到
                    msg.SignInfo = data.monthSign;
                    data.MonthSignUpdateTime = PlayerInfo.GetTimestamp();
                    int multiple = 1;
                    // The award is doubled only when the vip level equals the configured level
                    // exactly, not when it is higher.
                    if (data.vipLv == doubleAwardVipLevelCondition)
                    {
                        multiple = 2;
                    }
                    LSItemModule.Inst.GetItemData().Add(SignAwardList[SignCount][0], SignAwardList[SignCount][1] * multiple, msg, G_CONST.LogReason.monthSign);
                }
            }
            else
            {
                if (UnRepairCount > 0)//补签
                {
                    // The repair price is deducted once, before the slot is chosen.
                    data.SubMoney((int)EItemId.money_id_2, cons[0], null, G_CONST.LogReason.monthRepaireSign);
                    msg.Diamonds = data.diamonds;

                    // The scan starts at day 1 and stops at the first empty slot. Because
                    // UnRepairCount > 0 guarantees an empty day before today, today's slot is
                    // never the one repaired.
                    for (int i = 0; i < Day; ++i)
                    {
                        ulong tempMask = MonthSignData >> (2 * i) & 3;
                        if (tempMask == 0)
                        {
                            // The value 2 marks a repaired day, which the counting loop tallies
                            // separately in VipRepairSignCount.
                            data.monthSign = MonthSignData | (2ul << (2 * i));//补签
                            msg.SignInfo = data.monthSign;
                            data.MonthSignUpdateTime = PlayerInfo.GetTimestamp();
                            int multiple = 1;
                            if (data.vipLv == doubleAwardVipLevelCondition)
                            {
                                multiple = 2;
                            }
                            LSItemModule.Inst.GetItemData().Add(SignAwardList[SignCount][0], SignAwardList[SignCount][1] * multiple, msg, G_CONST.LogReason.monthRepaireSign);
                            break;
                        }
                    }
                }
            }
        }
    }
}
