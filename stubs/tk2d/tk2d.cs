// Stand-in for the 2D Toolkit (tk2d) renderer and UI: sprites, texts, camera and scroll area keep
// their state so the game runs and the host can show it; nothing is drawn.
using UnityEngine;

public static class tk2dSystem
{
    public static string CurrentPlatform = "1x";
}

public class tk2dCamera : MonoBehaviour
{
    public float ZoomFactor = 1.0f;

    // The screen in world units, centred on 0.
    public Rect ScreenExtents
    {
        get
        {
            float w = Screen.width / ZoomFactor, h = Screen.height / ZoomFactor;
            return new Rect(-w / 2.0f, -h / 2.0f, w, h);
        }
    }
}

public class tk2dFontData : MonoBehaviour { }

public class tk2dSpriteCollectionData : Component { }

public class tk2dSpriteDefinition
{
    // A blank 1x1 sprite.
    public Bounds GetBounds() { return new Bounds(Vector3.zero, new Vector3(1, 1, 0)); }
}

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    public tk2dSpriteCollectionData Collection { get; private set; }
    public string SpriteName { get; private set; }
    public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition(); } }

    public void SetSprite(string spriteName) { SpriteName = spriteName; }

    public void SetSprite(tk2dSpriteCollectionData collection, string spriteName)
    {
        Collection = collection;
        SpriteName = spriteName;
    }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(1, 1);
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public int maxChars = 16;
    public Color color = Color.white;

    public tk2dFontData font { get; set; }

    public Color colorCommit
    {
        get { return color; }
        set { color = value; Commit(); }
    }

    public void Commit() { }
}

public class tk2dUITextInput : MonoBehaviour
{
    // What was typed; the host types with "click TextInput set_Text <text>".
    public string Text { get; set; } = string.Empty;
}

public class tk2dUIScrollbar : MonoBehaviour
{
    public float WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT;
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public static tk2dUIScrollableArea ActiveSwipeList;

    public float ContentLength;
    public float VisibleAreaLength;
    public GameObject contentContainer;

    public void StopScrolling() { }

    public void UpdateScrollbarPosition() { }
}

public class tk2dUIAudioManager
{
    static tk2dUIAudioManager instance;

    public AudioSource audioSrc = new GameObject("tk2dUIAudioManager").AddComponent<AudioSource>();

    public static tk2dUIAudioManager Instance { get { return instance ?? (instance = new tk2dUIAudioManager()); } }

    internal static void Reset() { instance = null; }
}
