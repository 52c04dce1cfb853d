/// <summary>
/// Ids of the error messages LogDebugManager can list; the game names none.
/// </summary>
public enum LogErrorMsg
{
}
