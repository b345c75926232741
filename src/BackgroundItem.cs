public class BackgroundItem
{
    public string Background;
    public bool IsDownloadable;
    public string Url;

    public BackgroundItem(string background, bool isDownloadable)
    {
        Background = background;
        IsDownloadable = isDownloadable;
    }

    //---------------------------------------------------------
    // Before loading: a downloadable background takes its bundle's address from the setting.
    //---------------------------------------------------------
    public void Init()
    {
        if (IsDownloadable)
        {
            Url = OptionsBehaviour.BackgroundBundleAddress + Background + ".unity3d";
        }
    }
}
