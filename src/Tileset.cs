using UnityEngine;

public class Tileset
{
    public string ID;
    public tk2dSpriteCollectionData SpriteCollectionData;

    // Half a tile's size: tiles lie on half-tile steps.
    public float TileWidth;
    public float TileHeight;

    // The offset of each layer above the one below.
    public float TileLayerWidth;
    public float TileLayerHeight;

    public int NumTiles;

    public float UndoScale;
    public float MatchOffset;
    public float UndoListHeight;

    public Vector3 ColliderSize;
    public Vector3 ColliderCenter;

    public Color ColorDarken;
}
