using UnityEngine;

public class UndoMatch
{
    public Tile TileA;
    public Tile TileB;
    public Transform TransformUndoListItem;
    public bool IsFlying;
    public float TimeMatched;
}
