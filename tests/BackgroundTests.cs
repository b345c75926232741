using UnityEngine;
using Xunit;

public class BackgroundTests
{
    [Fact]
    public void BuiltInBackgroundsLoadByNameScaledToTheScreen()
    {
        SceneMain scene = TestScene.Start();
        Assert.Equal("green", scene.SpriteBackground.SpriteName);
        // The stub sprite is 1x1, so this y scale is the height it is stretched to.
        Assert.Equal(768.0f, scene.SpriteBackground.scale.y);

        TestScene.Do(scene, "click SceneMain LoadBackground wood");
        Assert.Equal("wood", scene.SpriteBackground.SpriteName);
        Assert.Equal("wood", Globals.TheOptions.Background);

        // marble is no background, so the current one stays.
        TestScene.Do(scene, "click SceneMain LoadBackground marble");
        Assert.Equal("wood", scene.TheBackground);
    }

    [Fact]
    public void TheDownloadableBackgroundIsFetchedLoadedAndRemembered()
    {
        SceneMain scene = TestScene.Start();
        TestScene.Do(scene, "click SceneMain LoadBackground blossom");
        // The stub WWW is done when made, so one frame lets the scene take up the bundle.
        FrameLoop.Step();

        Assert.Equal("blossom", scene.SpriteBackground.SpriteName);
        Assert.Equal("blossom", Globals.TheOptions.Background);
        Assert.Contains("The background has been downloaded.", Scene.Look());
        Assert.Null(scene.LoadingAssetBundleBackground);
        Assert.True(Globals.TheAssetDownloadManager.AreAllCached());

        TestScene.Do(scene, "pause");
        // keepSave restarts on the stored prefs, so the choice must come back by itself.
        scene = TestScene.Start(keepSave: true);
        FrameLoop.Step();
        Assert.Equal("blossom", scene.SpriteBackground.SpriteName);
    }

    [Theory]
    [InlineData(NorvitiaPlatform.PlatformType.Linux, true)]
    [InlineData(NorvitiaPlatform.PlatformType.Web, false)]
    public void AFailedDownloadLoadsNothing(NorvitiaPlatform.PlatformType platform, bool popup)
    {
        SceneMain scene = TestScene.Start(platform, NorvitiaPlatform.RegistrationType.Full);
        string address = OptionsBehaviour.BackgroundBundleAddress;
        // No file is there, so the stub WWW ends with an error.
        OptionsBehaviour.BackgroundBundleAddress = "file:///nowhere/";
        try
        {
            TestScene.Do(scene, "click SceneMain LoadBackground blossom");
            FrameLoop.Step();
        }
        finally
        {
            // The address is static, so it is put back even when a step throws.
            OptionsBehaviour.BackgroundBundleAddress = address;
        }

        Assert.Equal("green", scene.SpriteBackground.SpriteName);
        Assert.Equal("green", Globals.TheOptions.Background);
        Assert.False(scene.IsDownloadingAssetBundleBackground);
        // Only the Linux build shows a popup for the failure; Web stays silent.
        Assert.Equal(popup, Scene.Look().Contains("The background could not be downloaded."));
        Assert.False(Globals.TheAssetDownloadManager.AreAllCached());
    }
}
