/// <summary>
/// Indexes into GameResConfig.assetFoldList: configs are text assets.
/// </summary>
public enum AssetFoldType
{
    Configures = 5,
}

/// <summary>
/// Indexes into GameResConfig.assetFoldList: screens are prefabs.
/// </summary>
public enum SceneAssetFold
{
    UI = 3,
}
