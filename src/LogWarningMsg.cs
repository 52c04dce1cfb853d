/// <summary>
/// Ids of the warning messages LogDebugManager can list, formatted with their arguments; the game
/// names none.
/// </summary>
public enum LogWarningMsg
{
}
