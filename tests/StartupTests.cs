using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class StartupTests
{
    [Fact]
    public void FirstLaunchShowsTheTutorialMessageAndSaves()
    {
        SceneMain scene = TestScene.Start();

        Assert.True(scene.TheTutorial.TutorialTouchMessage);
        Assert.Contains("start the tutorial", Scene.Look());
        // A trial starts with a 3600 s phase, which the upgrade nag shows as 60 minutes.
        Assert.Equal(3600.0f, Globals.DemoTimer.GetCurrentPhaseLength());
        Assert.NotEmpty(scene.TheBoardList.ListAllBoardItems);
        Assert.Equal("classic", scene.TheTileset.ID);
        // The first launch writes the save at once, so a crash before any play still counts the
        // launch.
        Assert.Contains("\"o.FirstLaunch\":\"False\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
    }

    [Fact]
    public void ALaterLaunchAppliesTheSavedOptionsAndTellsWhatIsNew()
    {
        TestScene.Start();
        // Options are stored under an "o." prefix. An empty ShownUpdateMessage makes the
        // what's-new box show, after which it is stored as "c".
        foreach (string option in new[] { "FirstLaunch=False", "ShownUpdateMessage=", "ShowTime=False", "ShowMatchesLeft=False", "Background=wood", "Tileset=flags", "SoundVolume=0.5" })
        {
            PlayerPrefs.SetString("o." + option.Split('=')[0], option.Split('=')[1]);
        }
        PlayerPrefs.Save();

        SceneMain scene = TestScene.Start(keepSave: true);

        Assert.Same(scene.TheGameMenuBehaviour, scene.CurrentLeftPanel);
        Assert.False(scene.TheTutorial.TutorialTouchMessage);
        Assert.StartsWith("^cFF0FNew in this version", scene.TheMessageBoxBehaviour.LabelHeader.text);
        // Hiding the time and matches labels hides their shadows too.
        Assert.False(scene.TextTime.gameObject.activeSelf || scene.TextMatchesLeft.gameObject.activeSelf);
        Assert.False(scene.TextTimeShadow.gameObject.activeInHierarchy || scene.TextMatchesLeftShadow.gameObject.activeInHierarchy);
        Assert.Equal("wood", scene.SpriteBackground.SpriteName);
        Assert.Equal("flags", scene.TheTileset.ID);
        Assert.Equal(0.5f, tk2dUIAudioManager.Instance.audioSrc.volume);
        Assert.Equal("c", PlayerPrefs.GetString("o.ShownUpdateMessage"));
    }

    /// <summary>
    /// German on GooglePlay falls back to English. A PcBuild says Click instead of Touch.
    /// </summary>
    [Theory]
    [InlineData("nl-NL", NorvitiaPlatform.PlatformType.Linux, eLanguage.eDUTCH, "Raak het scherm aan")]
    [InlineData("ru-RU", NorvitiaPlatform.PlatformType.Linux, eLanguage.eRUSSIAN, "Коснитесь экрана")]
    [InlineData("ru-RU", NorvitiaPlatform.PlatformType.WindowsStore, eLanguage.eRUSSIAN, "Коснитесь экрана")]
    [InlineData("de-DE", NorvitiaPlatform.PlatformType.GooglePlay, eLanguage.eENGLISH, "Touch the screen")]
    [InlineData("en-US", NorvitiaPlatform.PlatformType.PcBuild, eLanguage.eENGLISH, "Click the screen")]
    public void LanguageFollowsTheSystemAndPcBuildsClick(string culture, NorvitiaPlatform.PlatformType platform, eLanguage language, string text)
    {
        // The culture is process-wide, so it is restored in finally for the tests that follow.
        CultureInfo before = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo(culture);
        try
        {
            TestScene.Start(platform);

            Assert.Equal(language, Globals.GameLanguage);
            Assert.Contains(text, Scene.Look());
        }
        finally
        {
            CultureInfo.CurrentCulture = before;
        }
    }

    [Fact]
    public void Crc32OfAStreamAndOfAString()
    {
        CRC32 crc = new CRC32();

        // 0xCBF43926 is the standard CRC-32 check value for "123456789". The stream and string
        // overloads must agree on ASCII input.
        Assert.Equal(0xCBF43926u, crc.GetCrc32(new MemoryStream(Encoding.ASCII.GetBytes("123456789"))));
        Assert.Equal(0xCBF43926u, crc.GetCrc32("123456789"));
        Assert.Equal(0u, crc.GetCrc32(string.Empty));
        // Accented letters must not hash like their plain lookalikes.
        Assert.NotEqual(crc.GetCrc32("Lodz"), crc.GetCrc32("\u0141\u00f3d\u017a"));
    }
}
