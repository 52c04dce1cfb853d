/// <summary>
/// Steps of the level loading screen. A step's number is the GameResConfig.assetFoldList index its
/// assets load from: effects are prefabs ("Prefab/GameObject").
/// </summary>
public static class LoadingGamePanel
{
    public enum E_LoadStep
    {
        effect = 3,
    }
}
