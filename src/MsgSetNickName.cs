/*
 * Client response that stores the nickname from the message in PlayerInfo.
 */
using UnityEngine;
namespace LS
{

public class MsgSetNickName : MsgBase
{
    public string nickname = null;
    public MsgSetNickName()
    {
    }

    public LS.MessageType MessageType()
    {
        return LS.MessageType.MT_SetNickName;
    }

    public void OnResponse()
    {
        PlayerInfo.nickname = nickname;
    }
}
}
