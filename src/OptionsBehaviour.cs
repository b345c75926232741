using UnityEngine;
using System;
using System.Collections.Generic;

public class OptionsBehaviour : NorvitiaPanel
{
    // The setting for where downloadable backgrounds are fetched: the bundles that ship in
    // Resources/bundles on this machine.
    public static string BackgroundBundleAddress = new Uri(System.IO.Path.Combine(Resources.Folder, "bundles")).AbsoluteUri + "/";

    /// <summary>
    /// Names must match Options.Background exactly, since FindBackgroundItem compares strings.
    /// </summary>
    public List<BackgroundItem> Backgrounds = new List<BackgroundItem>()
    {
        new BackgroundItem("green", false),
        new BackgroundItem("wood", false),
        new BackgroundItem("blossom", true)
    };

    public override Transform GetPanelTransform() { return SceneMain.Instance.TransformPanelRightOptions; }
    public override PANEL_TYPE GetPanelType() { return PANEL_TYPE.RIGHT; }

    public BackgroundItem FindBackgroundItem(string name)
    {
        // Returns null when no name matches.
        return Backgrounds.Find(bi => bi.Background == name);
    }

    //---------------------------------------------------------
    // A built-in background loads at once; a downloadable one starts its download, which
    // SceneMain.UpdateAssetBundle follows.
    //---------------------------------------------------------
    public void SelectedBackground(BackgroundItem bi)
    {
        if (!bi.IsDownloadable)
        {
            SceneMain.Instance.LoadBackgroundFromResource(bi.Background);
            // For a download, the saved option keeps the old background until
            // SelectLoadedBackground runs.
            Globals.TheOptions.Background = bi.Background;
        }
        else
        {
            SceneMain.Instance.LoadingAssetBundleBackgroundItem = bi;
            SceneMain.Instance.LoadingAssetBundleBackgroundKey = bi.Background;
            SceneMain.Instance.LoadingAssetBundleBackground = AssetBundleManager.DownloadAssetBundle(bi.Url, bi.Background);
            // The flag is set last, after every field it depends on.
            SceneMain.Instance.IsDownloadingAssetBundleBackground = true;
        }
    }

    public void SelectLoadedBackground(BackgroundItem bi)
    {
        SceneMain.Instance.LoadBackgroundFromAssetBundle();
        Globals.TheOptions.Background = bi.Background;
    }
}
