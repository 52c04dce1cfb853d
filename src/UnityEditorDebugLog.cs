/// <summary>
/// Provides three PrintLog overloads with empty bodies, so calls log nothing.
/// </summary>
public class UnityEditorDebugLog
{
    public static void PrintLog(string str)
    {
    }

    public static void PrintLog(string str, params object[] parObjs)
    {
    }

    public static void PrintLog(params object[] str)
    {
    }
}
