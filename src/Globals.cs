using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public static class Globals
{
    /// <summary>
    /// It has no initializer, so it stays null until assigned.
    /// </summary>
    public static Savegame TheSavegame;
    public static Options TheOptions = new Options();
    public static TextManager TextManager = new TextManager();
    public static GoalManager TheGoalManager = new GoalManager();
    public static AssetDownloadManager TheAssetDownloadManager = new AssetDownloadManager();
    public static kTimer DemoTimer;
    public static bool ScheduledCloudLoad = false;
    public static eLanguage GameLanguage = eLanguage.eENGLISH;
    public static List<GuiAnchor> ListGuiAnchor = new List<GuiAnchor>();

    public static bool Is4x
    {
        // An exact, case-sensitive match on the tk2d platform name.
        get { return tk2dSystem.CurrentPlatform == "4x"; }
    }

    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static bool IsTrialMode()
    {
        return NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Trial;
    }

    //---------------------------------------------------------
    // The registration key check. The key scheme is the maker's and is not in this code, so
    // every key is refused.
    //---------------------------------------------------------
    public static bool CutVerticalPlane(string key)
    {
        return false;
    }

    //---------------------------------------------------------
    // Registered: the saved key passes the check.
    //---------------------------------------------------------
    public static bool CutBufferLimited()
    {
        return CutVerticalPlane(TheOptions.RegistrationKey);
    }

    public static bool IsLinux()
    {
        return NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Linux;
    }

    public static bool IsPcBuild()
    {
        // Linux and MacAppStore count as PC too, so ReplacePcBuildText applies to them.
        return NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PcBuild ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Linux ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore;
    }

    public static bool IsPortalBuild()
    {
        return NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.ChromeWebStore ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Kongregate ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Facebook ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Web;
    }

    public static bool IsNookDemo()
    {
        return NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Nook &&
            NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Demo;
    }

    //---------------------------------------------------------
    // The PC build, sold by registration key.
    //---------------------------------------------------------
    public static bool IsMahjongEpic2Build()
    {
        return NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PcBuild;
    }

    public static bool HasPromoCode()
    {
        return !string.IsNullOrEmpty(TheOptions.PromoCode);
    }

    public static bool HasLimitedStandardBoards()
    {
        // Only Demo is limited; Trial and Full are not.
        return NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Demo;
    }

    public static bool CheckStandardBoardSet()
    {
        // Only sets 0 and 1 pass; any other saved value fails.
        return TheOptions.StandardBoardSet == 0 || TheOptions.StandardBoardSet == 1;
    }

    public static bool HasUpdateMessage()
    {
        return true;
    }

    public static bool IsAspectRatio43andSmall()
    {
        // For example, 1024x768 gives 1.33, under 1.4, with height 768, so true. 1366x768 gives
        // 1.78, so false.
        return (float)Screen.width / Screen.height < 1.4f && Screen.height <= 768;
    }

    //---------------------------------------------------------
    // A whole zoom: the pixel height over 768, at least 1.
    //---------------------------------------------------------
    public static void SetGameResolutionScale(Camera camera, tk2dCamera tk2dCameraGame)
    {
        // Integer division: 1080/768 is 1 and 1536/768 is 2. A height under 768 gives 0, hence the
        // Max. With 1536 the size is 1536/2/2 = 384.
        int zoom = Mathf.Max(1, camera.pixelHeight / 768);
        camera.orthographicSize = camera.pixelHeight / 2.0f / zoom;
        tk2dCameraGame.ZoomFactor = zoom;
    }

    public static void SetGameLanguage()
    {
        string language = Application.systemLanguage.ToString();
        if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsStore)
        {
            WindowsStoreConnection.GetLanguage();
            language = WindowsStoreConnection.Language;
        }

        // Matches both the SystemLanguage name and a two-letter code, lowercased. Anything else
        // falls to English.
        switch (language.ToLower())
        {
            case "dutch":
            case "nl":
                GameLanguage = eLanguage.eDUTCH;
                break;
            case "russian":
            case "ru":
                GameLanguage = eLanguage.eRUSSIAN;
                break;
            default:
                GameLanguage = eLanguage.eENGLISH;
                break;
        }
    }

    //---------------------------------------------------------
    // On PC builds, "tap" and "touch" read "click".
    //---------------------------------------------------------
    public static void ReplacePcBuildText()
    {
        if (IsPcBuild())
        {
            // Whole words only, with the first letter's case kept: "Tap" becomes "Click" and
            // "touch" becomes "click". "tapping" and "TAP" stay as they are.
            TextManager.Replace(text => Regex.Replace(text, @"\b([Tt])(ap|ouch)\b", m => (m.Groups[1].Value == "T" ? "C" : "c") + "lick"));
        }
    }
}
