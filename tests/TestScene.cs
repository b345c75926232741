using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the scene as the host does, on a clean engine, build and save in a temporary folder.
public static class TestScene
{
    public static SceneMain Start(NorvitiaPlatform.PlatformType platform = NorvitiaPlatform.PlatformType.Linux,
        NorvitiaPlatform.RegistrationType registration = NorvitiaPlatform.RegistrationType.Trial, bool keepSave = false)
    {
        // Frames left from an earlier test must not run into this scene.
        FrameLoop.Reset();
        if (!keepSave)
        {
            // A fresh folder gives an empty save. With keepSave, the folder from the previous
            // start is reused, so its save is read.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "mahjong-test-" + Guid.NewGuid());
        }
        NorvitiaPlatform.platformType = platform;
        NorvitiaPlatform.registrationType = registration;
        // These statics outlive a scene and are cleared so state cannot leak between tests.
        // Parallel runs are disabled for the same reason.
        Globals.TheSavegame = null;
        Globals.TheOptions = new Options();
        Globals.DemoTimer = null;
        Globals.ListGuiAnchor.Clear();
        AssetBundleManager.Cached.Clear();
        // The singleton field is cleared so the build creates a new instance instead of finding
        // the old scene.
        typeof(SceneMain).GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        SceneMain scene = Scene.Build();
        // 0.1 s of frames lets the startup steps run before the caller asserts.
        FrameLoop.Run(0.1f);
        return scene;
    }

    public static void Do(SceneMain scene, string command)
    {
        // Commands are split on single spaces, so no argument can contain a space.
        Program.Command(scene, command.Split(' '));
    }
}
