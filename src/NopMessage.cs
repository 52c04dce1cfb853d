/*
 * Message that does nothing: a shared instance Nop, message type -1 and an empty response.
 */
using LS;

public class NopMessage : MsgBase
{
    public static readonly NopMessage Nop = new NopMessage();
    public NopMessage()
    {
    }

    public LS.MessageType MessageType()
    {
        return (LS.MessageType)(-1);
    }

    public void OnResponse()
    {
    }
}
