public class Options
{
    public bool FirstLaunch = true;
    public bool KulKar = false;
    public bool HasExpired = false;
    /// <summary>
    /// In seconds: 3600 is one hour.
    /// </summary>
    public float DemoTimeLeft = 3600.0f;
    public string RegistrationKey = string.Empty;
    public string PromoCode = string.Empty;
    public string ShownUpdateMessage = string.Empty;
    public bool ShownMessageHdEnabled = false;
    public float SoundVolume = 1.0f;
    public bool ShowTime = true;
    public bool ShowMatchesLeft = true;
    public string Background = "green";
    public string Tileset = "classic";
    public bool SortOnStars = false;
    public bool DidRate = false;
    /// <summary>
    /// CheckStandardBoardSet accepts only 0 and 1.
    /// </summary>
    public int StandardBoardSet = 0;
    public bool TutorialHintShown = false;
    public bool TutorialUndoShown = false;
}
