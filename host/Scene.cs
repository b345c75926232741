// The start: does the engine's part. It builds the scene that the engine would load, wiring the
// fields the scene sets, and shows what is on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Scene
{
    // Shown by the code with SetActive(true), so they start inactive.
    static readonly string[] StartInactive =
    {
        "SpriteBlackBackground", "GoTutorialMessage", "GoTutorialUndoMessage", "GoTutorialHintMessage", "GoUpsell", "GoUpgrade", "PanelWaiting"
    };

    // Where the scene places an object: under another field's object of the same owner.
    static readonly Dictionary<string, string> Parents = new Dictionary<string, string>
    {
        { "TheBoardList", "TransformPanelRightBoards" }, { "TheGoalList", "TransformPanelRightGoals" },
        { "TheOptionsBehaviour", "TransformPanelRightOptions" }, { "TheUpgradeBehaviour", "TransformPanelRightUpgrade" },
        { "TheCreditsBehaviour", "TransformPanelRightCredits" }, { "TheStartupBehaviour", "TransformPanelRightStartup" },
        { "TheHelpBehaviour", "TransformPanelRightHelp" }, { "TheFriendsBehaviour", "TransformPanelRightFriends" },
        { "TheGameMenuBehaviour", "TransformPanelLeftGameMenu" }, { "TheMessageBoxBehaviour", "TransformPanelMessageBox" },
        { "ThePopupMessageBehaviour", "TransformPanelPopupMessage" }, { "ThePopupProgressBehaviour", "TransformPanelPopupProgress" },
        { "TheStarsBehaviour", "TransformPanelStars" }, { "TheProfilesBehaviour", "TransformPanelProfiles" },
        { "TheFinishedBehaviour", "TransformPanelFinished" }, { "TransformPanelFinishedWindow", "TransformPanelFinished" },
        { "LabelTutorialMessage", "GoTutorialMessage" }, { "LabelTutorialMessageShadow", "GoTutorialMessage" },
        { "SpriteTutorialBackground", "GoTutorialMessage" }, { "LabelTutorialUndoMessage", "GoTutorialUndoMessage" },
        { "LabelTutorialUndoMessageShadow", "GoTutorialUndoMessage" }, { "SpriteTutorialUndoBackground", "GoTutorialUndoMessage" },
        { "LabelTutorialHintMessage", "GoTutorialHintMessage" }, { "LabelTutorialHintMessageShadow", "GoTutorialHintMessage" },
        { "LabelWaiting", "PanelWaiting" }, { "SpriteWaiting", "PanelWaiting" }, { "TransformSpriteWaiting", "PanelWaiting" },
        { "LabelMessage", "GoUpgrade" }, { "LabelHeader", "GoUpgrade" }, { "LabelButtonUpgrade", "GoUpgrade" }, { "SpriteUpgrade", "GoUpgrade" },
        { "LabelUpsellMessage", "GoUpsell" }, { "LabelUpsellHeader", "GoUpsell" }, { "LabelUpsellButtonUpgrade", "GoUpsell" }, { "SpriteUpsell", "GoUpsell" },
        { "TextTimeShadow", "TextTime" }, { "TextMatchesLeftShadow", "TextMatchesLeft" }, { "LabelButtonContinue", "GoButtonContinue" }
    };

    //---------------------------------------------------------
    // Builds the scene, then wakes it: the pool first, then SceneMain and what it holds. The
    // window settles once after start, as the player's does (SceneMain.UpdateResize takes that
    // first size change for the settling): Start sees it a pixel narrower than it is.
    //---------------------------------------------------------
    public static SceneMain Build()
    {
        WindowsStoreConnection.GetLanguageEvent -= AnswerLanguage;
        WindowsStoreConnection.GetLanguageEvent += AnswerLanguage;

        FrameLoop.Loading++;
        new GameObject("PoolMain").AddComponent<SpawnPool>();
        SceneMain scene = new GameObject("SceneMain").AddComponent<SceneMain>();
        Wire(scene);

        GameObject prefab = new GameObject("PrefabBoardItem");
        prefab.SetActive(false);
        Wire(prefab.AddComponent<BoardItem>());
        scene.TheBoardList.PrefabBoardItem = prefab.transform;
        scene.TheBoardList.TransformListParent.parent = scene.TheBoardList.ScrollableArea.contentContainer.transform;
        FrameLoop.Loading--;

        int width = Screen.width;
        Screen.width = width - 1;
        FrameLoop.Step();
        Screen.width = width;
        return scene;
    }

    // The store app's shell answers with the current culture's language.
    static void AnswerLanguage(object sender, EventArgs e)
    {
        WindowsStoreConnection.Language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
    }

    //---------------------------------------------------------
    // A child object for every public field of a concrete component or game object type; the
    // state fields of the game's item types are left empty, component arrays empty, and each
    // sound a blank clip named after its field.
    //---------------------------------------------------------
    static void Wire(Component owner)
    {
        List<FieldInfo> fields = owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).ToList();
        Dictionary<string, Transform> made = new Dictionary<string, Transform>();
        foreach (FieldInfo f in fields)
        {
            Type t = f.FieldType;
            if (t.IsArray && typeof(Component).IsAssignableFrom(t.GetElementType()))
            {
                f.SetValue(owner, Array.CreateInstance(t.GetElementType(), 0));
                continue;
            }
            if (t == typeof(AudioClip))
            {
                f.SetValue(owner, new AudioClip { name = f.Name });
                continue;
            }
            if (t.IsAbstract || t == typeof(BoardItem) || t == typeof(Tile) || (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)))
            {
                continue;
            }

            GameObject child = new GameObject(f.Name);
            child.transform.parent = owner.transform;
            made[f.Name] = child.transform;
            if (t == typeof(GameObject))
            {
                f.SetValue(owner, child);
            }
            else
            {
                Component c = t == typeof(Transform) ? child.transform : child.AddComponent(t);
                f.SetValue(owner, c);
                Wire(c);
            }
            if (StartInactive.Contains(f.Name) || (f.Name.StartsWith("TransformPanel") && !f.Name.EndsWith("Window")))
            {
                child.SetActive(false);
            }
        }
        foreach (KeyValuePair<string, Transform> m in made)
        {
            if (Parents.ContainsKey(m.Key) && made.ContainsKey(Parents[m.Key]))
            {
                m.Value.parent = made[Parents[m.Key]];
            }
        }
    }

    //---------------------------------------------------------
    // The active object of that name (or path), shallowest first.
    //---------------------------------------------------------
    public static GameObject Find(string name)
    {
        return FrameLoop.Objects.Where(go => go.activeInHierarchy && (go.name == name || ("/" + Path(go)).EndsWith("/" + name)))
            .OrderBy(go => Path(go).Count(ch => ch == '/')).FirstOrDefault();
    }

    public static string Path(GameObject go)
    {
        return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }

    //---------------------------------------------------------
    // What is on screen: each active text, and each active sprite with its sprite name, place
    // and colour (fully transparent ones are not seen).
    //---------------------------------------------------------
    public static string Look(GameObject under = null)
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject go in FrameLoop.Objects.Where(o => o.activeInHierarchy && (under == null || Path(o).StartsWith(Path(under)))).OrderBy(Path, StringComparer.Ordinal))
        {
            tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
            if (text != null && text.text.Length > 0 && text.color.a > 0)
            {
                sb.AppendLine(string.Format("{0}: \"{1}\"", Path(go), text.text.Replace("\n", "\\n")));
            }
            tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
            if (sprite != null && sprite.color.a > 0)
            {
                sb.AppendLine(string.Format("{0}: sprite {1} at {2} {3}", Path(go), sprite.SpriteName ?? "-", go.transform.position, sprite.color));
            }
        }
        return sb.ToString();
    }
}
