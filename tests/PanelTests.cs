using System.Linq;
using UnityEngine;
using Xunit;

public class PanelTests
{
    /// <summary>
    /// The first start writes the save that marks the first launch as done. The second start keeps
    /// that save, so it skips the tutorial touch message and opens with the game menu as the left
    /// panel.
    /// </summary>
    static SceneMain SecondLaunch(NorvitiaPlatform.PlatformType platform = NorvitiaPlatform.PlatformType.Linux,
        NorvitiaPlatform.RegistrationType registration = NorvitiaPlatform.RegistrationType.Trial)
    {
        TestScene.Start(platform, registration);
        return TestScene.Start(platform, registration, true);
    }

    [Fact]
    public void MenuButtonsOpenOneRightPanelAtATime()
    {
        SceneMain scene = SecondLaunch();
        Assert.Same(scene.TheGameMenuBehaviour, scene.CurrentLeftPanel);
        Assert.True(scene.TransformPanelRightStartup.gameObject.activeSelf);

        TestScene.Do(scene, "click SceneMain ButtonBoards");
        Assert.Same(scene.TheBoardList, scene.CurrentRightPanel);
        Assert.Equal(BoardList.COLOR_ACTIVE, scene.TheGameMenuBehaviour.SpriteButtonBoards.color);
        // While the board list is open, the upsell button does not replace it as the current right
        // panel.
        TestScene.Do(scene, "click SceneMain ButtonUpsell");
        Assert.Same(scene.TheBoardList, scene.CurrentRightPanel);

        TestScene.Do(scene, "click TheGameMenuBehaviour ButtonUpgrade");
        Assert.Same(scene.TheUpgradeBehaviour, scene.CurrentRightPanel);
        // The new panel becomes current at once, but the old one is still sliding out. Running 0.6
        // s of frames lets the slide finish and deactivate it.
        Assert.Equal(NorvitiaPanel.PANEL_STATE.HIDING, scene.TheBoardList.PanelState);
        FrameLoop.Run(0.6f);
        Assert.False(scene.TransformPanelRightBoards.gameObject.activeSelf);
        Assert.Equal(SceneMain.POSITION_RIGHT_PANEL_SHOW, scene.TransformPanelRightUpgrade.localPosition);
        // Escape closes only the right panel, and its menu button goes back to the inactive
        // colour.
        TestScene.Do(scene, "key Escape");
        Assert.Equal(BoardList.COLOR_NOTACTIVE, scene.TheGameMenuBehaviour.SpriteButtonUpgrade.color);

        TestScene.Do(scene, "click TheGameMenuBehaviour ButtonClose");
        FrameLoop.Run(0.6f);
        Assert.Null(scene.CurrentRightPanel);
        Assert.Null(scene.CurrentLeftPanel);
        // Only x is compared, because the hide position is checked for the slide direction alone.
        Assert.Equal(SceneMain.POSITION_LEFT_PANEL_HIDE.x, scene.TransformPanelLeftGameMenu.localPosition.x);
    }

    [Fact]
    public void EscapeClosesInOrderAndTheMenuKeyToggles()
    {
        SceneMain scene = SecondLaunch();
        TestScene.Do(scene, "click SceneMain ButtonBoards");
        MessageBoxBehaviour.MSGBOX_RESULT? result = null;
        // A message box sits above the panels. The first Escape cancels it and leaves the right
        // panel open. Each later Escape closes one more layer.
        scene.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO, "?", "Yes", "No", string.Empty, r => result = r);

        TestScene.Do(scene, "key Escape");
        Assert.Equal(MessageBoxBehaviour.MSGBOX_RESULT.CANCEL, result);
        Assert.NotNull(scene.CurrentRightPanel);
        TestScene.Do(scene, "key Escape");
        Assert.Null(scene.CurrentRightPanel);
        TestScene.Do(scene, "key Escape");
        Assert.Null(scene.CurrentLeftPanel);
        TestScene.Do(scene, "key Menu");
        Assert.Same(scene.TheGameMenuBehaviour, scene.CurrentLeftPanel);

        // On GooglePlay Full, Escape with only the menu open quits the app and leaves the menu
        // current.
        scene = SecondLaunch(NorvitiaPlatform.PlatformType.GooglePlay, NorvitiaPlatform.RegistrationType.Full);
        TestScene.Do(scene, "key Escape");
        Assert.Same(scene.TheGameMenuBehaviour, scene.CurrentLeftPanel);
        Assert.True(FrameLoop.HasQuit);
    }

    [Fact]
    public void TheMenuKeyWaitsForTheTutorialTouch()
    {
        // On a first launch the tutorial touch is still pending, so the Menu key is ignored.
        SceneMain scene = TestScene.Start();
        TestScene.Do(scene, "key Menu");
        Assert.Null(scene.CurrentLeftPanel);
    }

    [Theory]
    [InlineData(MessageBoxBehaviour.MSGBOX_TYPE.OK, "Button0", MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)]
    [InlineData(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO, "Button1", MessageBoxBehaviour.MSGBOX_RESULT.CANCEL)]
    [InlineData(MessageBoxBehaviour.MSGBOX_TYPE.KEY, "ButtonBack", MessageBoxBehaviour.MSGBOX_RESULT.CANCEL)]
    public void MessageBoxButtonsHandTheResultOn(MessageBoxBehaviour.MSGBOX_TYPE type, string button, MessageBoxBehaviour.MSGBOX_RESULT expected)
    {
        SceneMain scene = TestScene.Start();
        MessageBoxBehaviour box = scene.TheMessageBoxBehaviour;
        MessageBoxBehaviour.MSGBOX_RESULT? result = null;
        box.Show(type, "Header", "A", "B", string.Empty, r => result = r);

        Assert.Contains("LabelHeader: \"Header\"", Scene.Look());
        // OK shows one button; only KEY shows the text input.
        Assert.Equal(type != MessageBoxBehaviour.MSGBOX_TYPE.OK, box.LabelButton1.gameObject.activeInHierarchy);
        Assert.Equal(type == MessageBoxBehaviour.MSGBOX_TYPE.KEY, box.TextInput.gameObject.activeInHierarchy);
        TestScene.Do(scene, "click TheMessageBoxBehaviour " + button);
        Assert.Equal(expected, result);
        Assert.False(box.IsActive || scene.TransformPanelMessageBox.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(NorvitiaPlatform.RegistrationType.Demo, 2, true)]
    [InlineData(NorvitiaPlatform.RegistrationType.Demo, 3, false)]
    [InlineData(NorvitiaPlatform.RegistrationType.Trial, 2, false)]
    public void TheFinishedPanelFadesAndShowsTheUpsellEverySecondBoard(NorvitiaPlatform.RegistrationType registration, int completed, bool upsell)
    {
        SceneMain scene = TestScene.Start(NorvitiaPlatform.PlatformType.Linux, registration);
        // The first two board items are skipped. The upsell is expected only for Demo with an even
        // count (2 yes, 3 no), and never for Trial.
        foreach (BoardItem item in scene.TheBoardList.ListAllBoardItems.Skip(2).Take(completed))
        {
            item.Completed = true;
        }
        scene.ShowPanelFinished(new[] { true, false, true });
        FrameLoop.Run(1.0f);

        Assert.Equal(upsell, scene.TransformPanelUpsell.gameObject.activeSelf);
        // Alpha is compared to two decimals, since it reaches 0.5 by a fade.
        Assert.Equal(0.5f, scene.SpriteBlackBackground.color.a, 2);
        Assert.Equal(0.0f, scene.TransformPanelFinishedWindow.localPosition.y);
        // The second flag is false, so the second star shows off.
        Assert.Equal("star-off", scene.TheFinishedBehaviour.SpriteStar2.SpriteName);

        scene.HidePanelFinished();
        FrameLoop.Run(0.6f);
        Assert.False(scene.SpriteBlackBackground.gameObject.activeSelf || scene.TransformPanelFinished.gameObject.activeSelf);
    }

    [Fact]
    public void TheHdMessageShowsOnceOn4xWhenAllIsCached()
    {
        SceneMain scene = TestScene.Start();
        // Without a 4x platform and a cached bundle, the overlay fades out and no popup appears.
        Assert.True(scene.SpriteOverlayBlackBackground.gameObject.activeSelf);
        FrameLoop.Run(2.0f);
        Assert.False(scene.ThePopupMessageBehaviour.gameObject.activeInHierarchy);

        // The HD message needs both the 4x platform and a cached bundle. Its shown flag is saved,
        // so it appears once.
        tk2dSystem.CurrentPlatform = "4x";
        AssetBundleManager.Cached.Add("blossom");
        scene.FadeOutOverlayBlack();
        FrameLoop.Run(2.0f);
        Assert.Contains("HD graphics activated", Scene.Look());
        Assert.True(Globals.TheOptions.ShownMessageHdEnabled);
        FrameLoop.Run(PopupMessageBehaviour.SHOW_SECONDS);
        Assert.False(scene.TransformPanelPopupMessage.gameObject.activeSelf);
    }

    [Fact]
    public void BannerAdsOnlyWhereTheOnlineOptionsAllowThem()
    {
        SceneMain scene = TestScene.Start();
        Assert.False(scene.IsShowingBannerAd);
        // showad3 is static and shared by every test, so it is reset to 0 in finally.
        OnlineOptions.showad3 = 1;
        try
        {
            scene.AfterFullscreenAd();
            Assert.True(scene.IsShowingBannerAd && !scene.CanShowBannerAds);
            scene.ShowPanelFinished(new[] { true, true, true });
            // With a banner showing, the finished window sits at y 5 instead of 0. Hiding the
            // finished panel also removes the banner.
            Assert.Equal(5.0f, scene.TransformPanelFinishedWindow.localPosition.y);
            scene.HidePanelFinished();
            Assert.False(scene.IsShowingBannerAd);

            // A promo code, a PcBuild platform and a Demo registration each prevent banners.
            Globals.TheOptions.PromoCode = "promo";
            scene.ShowBannerAd();
            Assert.False(scene.IsShowingBannerAd);

            scene = TestScene.Start(NorvitiaPlatform.PlatformType.PcBuild);
            scene.AfterFullscreenAd();
            Assert.False(scene.IsShowingBannerAd);
            scene = TestScene.Start(NorvitiaPlatform.PlatformType.Linux, NorvitiaPlatform.RegistrationType.Demo);
            scene.ShowBannerAd();
            Assert.False(scene.IsShowingBannerAd);
        }
        finally
        {
            OnlineOptions.showad3 = 0;
        }
    }

    [Fact]
    public void AResizeRelaysAndRestartsTheBoardAndFullscreenSetsTheResolution()
    {
        SceneMain scene = TestScene.Start();
        // The tap starts a board, so there is a scale to compare after the resize.
        TestScene.Do(scene, "tap 1 1");
        float scale = scene.TheBoard.transform.localScale.x;

        TestScene.Do(scene, "resize 800 600");
        FrameLoop.Run(0.1f);
        Assert.NotEqual(scale, scene.TheBoard.transform.localScale.x);
        // The right panel's hide position is recomputed from the size: 610 for a 600-high screen,
        // 810 for 1600 high at zoom 2.
        Assert.Equal(610.0f, SceneMain.POSITION_RIGHT_PANEL_HIDE.y);
        scale = scene.TheBoard.transform.localScale.x;
        TestScene.Do(scene, "resize 1200 1600");
        FrameLoop.Run(0.1f);
        Assert.NotEqual(scale, scene.TheBoard.transform.localScale.x);
        Assert.Equal(810.0f, SceneMain.POSITION_RIGHT_PANEL_HIDE.y);
        Assert.Equal(2.0f, scene.tk2dCameraGame.ZoomFactor);

        TestScene.Do(scene, "fullscreen");
        // The full-screen resolution is applied late. After 0.5 s the width is still 1200, and
        // after another 0.5 s it is 1920.
        FrameLoop.Run(0.5f);
        Assert.Equal(1200, Screen.width);
        FrameLoop.Run(0.5f);
        Assert.Equal(1920, Screen.width);
    }

    [Fact]
    public void SoundsPlayOnSourcesInTurn()
    {
        SceneMain scene = TestScene.Start();
        Globals.TheOptions.SoundVolume = 0.25f;
        AudioClip clip = new AudioClip();

        // Only the extra last call asks to loop, yet source 0 ends up looping. The calls take
        // sources in turn, so the extra one wraps round to the first.
        AudioSource[] sources = Enumerable.Range(0, SoundCore.NUM_AUDIO_SOURCES + 1).Select(i => scene.PlaySoundClip(clip, i == SoundCore.NUM_AUDIO_SOURCES)).ToArray();

        Assert.True(sources[0].isPlaying && sources[0].loop && sources[0].clip == clip);
        Assert.Equal(0.25f, sources[1].volume);
        Assert.Equal(SoundCore.NUM_AUDIO_SOURCES, sources.Distinct().Count());
        Assert.Same(sources[0], sources[SoundCore.NUM_AUDIO_SOURCES]);
    }
}
