using System;
using System.IO;
using UnityEngine;
using Xunit;

public class UpgradeTests
{
    [Fact]
    public void TheStartupNagOnPcAndTheNormalLayoutOnLinux()
    {
        // A PcBuild trial opens the nag at startup, with Continue labelled PLAY.
        SceneMain scene = TestScene.Start(NorvitiaPlatform.PlatformType.PcBuild);
        UpgradeBehaviour upgrade = scene.TheUpgradeBehaviour;
        Assert.True(upgrade.IsShowingNag() && !upgrade.isExiting);
        Assert.True(upgrade.GoButtonContinue.activeSelf && upgrade.GoUpgrade.activeSelf && !upgrade.GoUpsell.activeSelf);
        Assert.Equal("PLAY", upgrade.LabelButtonContinue.text);
        Assert.Equal(-80.0f, upgrade.GoButtonUpgrade.transform.localPosition.x);
        // The 60 minutes come from the 3600 s trial phase.
        Assert.Equal("Your trial has 60 minutes left. Buy the full version for $9.95 to keep playing.", upgrade.LabelMessage.text);
        TestScene.Do(scene, "click TheUpgradeBehaviour ButtonContinue");
        Assert.False(upgrade.IsActive);

        scene = TestScene.Start();
        upgrade = scene.TheUpgradeBehaviour;
        Assert.False(upgrade.IsActive);
        TestScene.Do(scene, "click SceneMain ButtonUpsell");
        Assert.True(upgrade.IsActive && !upgrade.LabelButtonContinue.gameObject.activeInHierarchy);
        Assert.Equal(40.0f, upgrade.AnchorControls.anchorOffset.x);
        Assert.Equal("Full version", upgrade.LabelHeader.text);
        Assert.StartsWith("Buy the full version for $9.95", upgrade.LabelMessage.text);
    }

    [Fact]
    public void UpgradeWithoutInternetSaysSoAndAPurchaseMakesPremium()
    {
        SceneMain scene = TestScene.Start(NorvitiaPlatform.PlatformType.GooglePlay, NorvitiaPlatform.RegistrationType.Demo);
        TestScene.Do(scene, "click SceneMain ButtonUpsell");
        TestScene.Do(scene, "click TheUpgradeBehaviour ButtonUpgrade");
        Assert.Equal("The internet is unavailable. Please try again later.", scene.TheMessageBoxBehaviour.LabelHeader.text);
        // While offline, the purchase command throws and KulKar stays false.
        Assert.Throws<ArgumentException>(() => TestScene.Do(scene, "click TheUpgradeBehaviour PurchaseWasSuccessful false"));
        Assert.False(Globals.TheOptions.KulKar);
        TestScene.Do(scene, "click TheMessageBoxBehaviour Button0");

        // Reachability is static. Once it is set, an upgrade completes at once, saves KulKar and
        // plays SoundBuy.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        TestScene.Do(scene, "click TheUpgradeBehaviour ButtonUpgrade");
        Assert.True(Globals.TheOptions.KulKar);
        Assert.Contains("\"o.KulKar\":\"True\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
        Assert.Equal(13 + 210 - 1, scene.TheBoardList.ListAllBoardItems.Count);
        Assert.False(scene.TheGameMenuBehaviour.SpriteButtonUpgrade.gameObject.activeSelf);
        Assert.StartsWith("Thank you for your purchase!", scene.TheMessageBoxBehaviour.LabelHeader.text);
        Assert.Contains(scene.TheSoundCore.gameObject.GetComponents<AudioSource>(), source => source.isPlaying && source.clip.name == "SoundBuy");
        Assert.False(scene.TheUpgradeBehaviour.PanelWaiting.activeSelf);

        TestScene.Do(scene, "click TheMessageBoxBehaviour Button0");
        Assert.False(scene.TheUpgradeBehaviour.IsActive);
    }

    [Fact]
    public void RestoresEndUnpaidAndTheCheckOutOpensItsPage()
    {
        SceneMain scene = TestScene.Start(NorvitiaPlatform.PlatformType.GooglePlay);
        UpgradeBehaviour upgrade = scene.TheUpgradeBehaviour;
        Assert.False(upgrade.GoButtonRestore.activeSelf);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // A silent restore followed by a clicked restore both end unpaid. The waiting panel and
        // both flags are cleared, and the panel stays open.
        upgrade.SilentRestore();
        TestScene.Do(scene, "click TheUpgradeBehaviour ButtonRestore");

        Assert.False(upgrade.PanelWaiting.activeSelf || upgrade.silentRestore || upgrade.attemptingPurchase);
        Assert.False(Globals.TheOptions.KulKar);
        Assert.True(upgrade.IsActive);

        // OpenURL writes the page to the console here, so output is captured to read it.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        TestScene.Do(scene, "click TheUpgradeBehaviour ButtonCheckOut");
        Console.SetOut(console);
        Assert.Equal("OpenURL: http://www.gamestudio.example/mahjongsolitaireepic/?googleplay", output.ToString().Trim());
    }

    /// <summary>
    /// Every key, including empty, is refused. The key stays empty and the demo timer is kept.
    /// </summary>
    [Theory]
    [InlineData("ABCD-1234-EFGH")]
    [InlineData("")]
    public void EveryRegistrationKeyIsRefused(string key)
    {
        SceneMain scene = TestScene.Start(NorvitiaPlatform.PlatformType.PcBuild);
        TestScene.Do(scene, "click TheUpgradeBehaviour ButtonRestore");
        Assert.True(scene.TheMessageBoxBehaviour.TextInput.gameObject.activeInHierarchy);
        scene.TheMessageBoxBehaviour.TextInput.Text = key;
        TestScene.Do(scene, "click TheMessageBoxBehaviour Button0");

        Assert.Equal("This registration key is not valid.", scene.TheMessageBoxBehaviour.LabelHeader.text);
        Assert.Equal(string.Empty, Globals.TheOptions.RegistrationKey);
        Assert.False(Globals.CutBufferLimited());
        Assert.NotNull(Globals.DemoTimer);
    }

    [Fact]
    public void TheTrialRunsOutIntoTheExitNag()
    {
        SceneMain scene = TestScene.Start();
        // The timer pauses while the upsell is open and resumes after Continue.
        FrameLoop.Run(1.0f);
        TestScene.Do(scene, "click SceneMain ButtonUpsell");
        float elapsed = Globals.DemoTimer.GetElapsedTime();
        FrameLoop.Run(1.0f);
        Assert.Equal(elapsed, Globals.DemoTimer.GetElapsedTime());
        TestScene.Do(scene, "click TheUpgradeBehaviour ButtonContinue");
        FrameLoop.Run(1.0f);
        Assert.True(Globals.DemoTimer.GetElapsedTime() > elapsed);
        Globals.TheSavegame.Save();
        // About 2 s have elapsed in frames, so the time left lies just under 3600. The range
        // allows for frame steps.
        Assert.InRange(PlayerPrefs.GetFloat("o.DemoTimeLeft"), 3596.0f, 3598.5f);

        // A 0.5 s phase forces expiry within the next second. Expiry clears the timer, saves
        // HasExpired and shows the exit nag.
        Globals.DemoTimer.Start(0.5f);
        FrameLoop.Run(1.0f);
        Assert.Null(Globals.DemoTimer);
        Assert.Equal("True", PlayerPrefs.GetString("o.HasExpired"));
        Assert.True(scene.TheUpgradeBehaviour.IsShowingNag() && scene.TheUpgradeBehaviour.isExiting);
        Assert.Equal("EXIT", scene.TheUpgradeBehaviour.LabelButtonContinue.text);
        // Escape does not close the exit nag, and menu clicks throw, so the upgrade panel stays
        // current.
        TestScene.Do(scene, "key Escape");
        Assert.Throws<ArgumentException>(() => TestScene.Do(scene, "click SceneMain ButtonBoards"));
        Assert.Same(scene.TheUpgradeBehaviour, scene.CurrentRightPanel);

        // A saved expiry means no timer on relaunch, and Continue quits.
        scene = TestScene.Start(NorvitiaPlatform.PlatformType.PcBuild, NorvitiaPlatform.RegistrationType.Trial, true);
        Assert.Null(Globals.DemoTimer);
        Assert.True(scene.TheUpgradeBehaviour.isExiting);
        TestScene.Do(scene, "click TheUpgradeBehaviour ButtonContinue");
        Assert.True(FrameLoop.HasQuit);
    }

    [Fact]
    public void QuittingATrialIsCancelledWithTheExitNag()
    {
        SceneMain scene = TestScene.Start();
        // In a trial, quitting is cancelled and the exit nag is shown instead.
        TestScene.Do(scene, "quit");
        Assert.False(FrameLoop.HasQuit);
        Assert.True(scene.TheUpgradeBehaviour.IsShowingNag() && scene.TheUpgradeBehaviour.isExiting);

        scene = TestScene.Start(NorvitiaPlatform.PlatformType.Linux, NorvitiaPlatform.RegistrationType.Full);
        // The tap starts a board, so quitting has game state to save.
        TestScene.Do(scene, "tap 1 1");
        TestScene.Do(scene, "quit");
        Assert.True(FrameLoop.HasQuit);
        Assert.True(PlayerPrefs.GetString("s.s.state") == "1");
    }

    [Fact]
    public void PauseSavesAndResumeGoesOn()
    {
        SceneMain scene = TestScene.Start();
        TestScene.Do(scene, "tap 1 1");
        TestScene.Do(scene, "pause");
        Assert.Equal("standard/tutorial", PlayerPrefs.GetString("s.s.file"));

        // The resume comes after a six-minute gap.
        scene.LastSessionTime = DateTime.Now.AddMinutes(-6);
        TestScene.Do(scene, "resume");
        scene = TestScene.Start(NorvitiaPlatform.PlatformType.PcBuild, NorvitiaPlatform.RegistrationType.Full);
        TestScene.Do(scene, "pause");
        TestScene.Do(scene, "resume");
        // After a pause and resume, the session time is renewed to about now.
        Assert.True(DateTime.Now - scene.LastSessionTime < TimeSpan.FromMinutes(1));
    }
}
