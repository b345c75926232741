using UnityEngine;

public class Tile : MonoBehaviour
{
    // Place in half tiles, and layer.
    public int X;
    public int Y;
    public int Z;

    public int Face;

    public Vector3 ColliderSize;
    public Vector3 ColliderCenter;

    public tk2dSprite Sprite
    {
        get { return GetComponent<tk2dSprite>(); }
    }

    public bool IsRemoved
    {
        get { return !gameObject.activeSelf; }
    }

    //---------------------------------------------------------
    // Whether the tile lies over or beside the other in half-tile steps.
    //---------------------------------------------------------
    public bool Overlaps(Tile other, int dx)
    {
        return Mathf.Abs(other.X - X - dx) < 2 && Mathf.Abs(other.Y - Y) < 2;
    }

    //---------------------------------------------------------
    // Whether a world point lies in the tile's collider.
    //---------------------------------------------------------
    public bool Contains(Vector3 point)
    {
        Vector3 scale = transform.lossyScale;
        Vector3 center = transform.position + Vector3.Scale(ColliderCenter, scale);
        return Mathf.Abs(point.x - center.x) <= ColliderSize.x * scale.x / 2.0f &&
            Mathf.Abs(point.y - center.y) <= ColliderSize.y * scale.y / 2.0f;
    }
}
