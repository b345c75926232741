using UnityEngine;

/// <summary>
/// Added to Globals.ListGuiAnchor on Awake; nothing in this class removes it.
/// </summary>
public class GuiAnchor : MonoBehaviour
{
    public enum ANCHOR
    {
        CENTER,
        LEFT,
        RIGHT,
        TOP,
        BOTTOM
    }

    public ANCHOR anchor = ANCHOR.CENTER;
    public Vector2 anchorOffset = Vector2.zero;
    public Vector2 slicedSpriteSubtractDimensions = Vector2.zero;

    private void Awake()
    {
        Globals.ListGuiAnchor.Add(this);
    }

    //---------------------------------------------------------
    // Places the object at its screen edge plus anchorOffset, and sizes its sliced sprite to the
    // screen less slicedSpriteSubtractDimensions.
    //---------------------------------------------------------
    public void Setup()
    {
        Rect extents = SceneMain.Instance.tk2dCameraGame.ScreenExtents;
        // CENTER keeps the edge at zero, so only anchorOffset applies. Each edge sets one axis and
        // leaves the other at 0.
        Vector2 edge = Vector2.zero;
        switch (anchor)
        {
            case ANCHOR.LEFT: edge = new Vector2(extents.xMin, 0); break;
            case ANCHOR.RIGHT: edge = new Vector2(extents.xMax, 0); break;
            case ANCHOR.TOP: edge = new Vector2(0, extents.yMax); break;
            case ANCHOR.BOTTOM: edge = new Vector2(0, extents.yMin); break;
        }
        transform.SetWithCurrentZ(edge + anchorOffset);

        tk2dSlicedSprite sprite = GetComponent<tk2dSlicedSprite>();
        if (sprite != null)
        {
            // For example, extents of 1024x768 less (20, 40) give 1004x728.
            sprite.dimensions = new Vector2(extents.width, extents.height) - slicedSpriteSubtractDimensions;
        }
    }
}
