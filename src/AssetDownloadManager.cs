using System.Linq;

public class AssetDownloadManager
{
    //---------------------------------------------------------
    // Whether every bundle it knows, the downloadable backgrounds, has been downloaded.
    //---------------------------------------------------------
    public bool AreAllCached()
    {
        return SceneMain.Instance.TheOptionsBehaviour.Backgrounds.Where(bi => bi.IsDownloadable).All(bi => AssetBundleManager.Cached.Contains(bi.Background));
    }
}
