/*
 * Handles the seven-day sign-in request. Once per server day it finds the first unclaimed day in a
 * bitmask, grants that day's items and marks the day claimed.
 */
using UnityEngine;

namespace LS
{
    //7天签到
    public class LSSevenSignModule : LSModuleBase
    {
        public LSSevenSignModule()
        {
            Inst = this;
        }

        public static LSSevenSignModule Inst = null;

        public void OnInitModule()
        {
           LocalServer.Inst.RegisterResponse(MessageType.MT_SevenSign, OnRequest); 
        }

        public void OnInitDocData()
        {

        }

        public void OnRequest(RequestData request)
        {
            MsgSevenSign msg = request.msg as MsgSevenSign;

            LSAccountModuleData playerData = LSAccountModule.Inst.GetAccountData();
            // Acts only when the last sign-in stamp is earlier than the server's day-zero
            // timestamp; otherwise the request changes nothing.
            if (playerData.SevenLoginTime < PlayerInfo.getServer_day_zero_Timestamp())
            {
                SignInData signInData = null;
                int signIn = 0;
                // Finds the lowest clear bit. If all seven bits are set, signIn stays 0 and day
                // 1's entry is looked up.
                for (int i = 0; i < 7; i++)
                {
                    if ((playerData.SevenLoginAward & (1 << i)) == 0)
                    {
                        signIn = i;
                        break;
                    }
                }

                if (SignInInfo.TryGetValue(signIn + 1, out signInData))
                {
                    for (int i = 0; i < signInData.items.Count; i++)
                    {
                        LSItemModule.Inst.GetItemData().Add(signInData.items[i].id, signInData.items[i].number, msg,
                            G_CONST.LogReason.sevenSign);
                    }
                    // Sets the next bit above the claimed run: 0 becomes 1, 1 becomes 1|3 = 3, and
                    // 3 becomes 3|7 = 7.
                    playerData.SevenLoginAward |= ((playerData.SevenLoginAward << 1) + 1);
                    playerData.SevenLoginTime = PlayerInfo.GetTimestamp();
                }
            }
        }
    }
}
