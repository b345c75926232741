using UnityEngine;
using System.Collections.Generic;

public static class AssetBundleManager
{
    private static Dictionary<string, WWW> downloads = new Dictionary<string, WWW>();

    // The keys of the bundles that have been downloaded.
    public static HashSet<string> Cached = new HashSet<string>();

    public static WWW DownloadAssetBundle(string url, string key)
    {
        WWW www = new WWW(url);
        downloads[key] = www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            Cached.Add(key);
        }
        return www;
    }

    public static void UnloadAssetBundle(string key)
    {
        WWW www;
        if (downloads.TryGetValue(key, out www))
        {
            if (www.assetBundle != null)
            {
                www.assetBundle.Unload(false);
            }
            downloads.Remove(key);
        }
    }
}
