// 资源包名称（启动时全部加载）
public enum AssetBundleNames
{
    /// <summary>
    /// LogoTransition passes prefabs to AssetBundleManager.LoadAsset to load its prefab.
    /// </summary>
    prefabs,
    sounds,
    gamedatas,
    textures,
}
