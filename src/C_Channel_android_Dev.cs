/// <summary>
/// Uses the message-box purchase flow of C_Channel_None unchanged.
/// </summary>
public class C_Channel_android_Dev : C_Channel_None
{
}
