/// <summary>
/// Loading screen types passed to UIHelper.LoadLevel, after UIManager.LevelUIType's 0 and 1.
/// </summary>
public enum E_BackgroundType
{
    MultiPlayerBackground = 2,
}
