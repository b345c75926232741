using UnityEngine;

/// <summary>
/// All of these set localPosition, so values are relative to the parent.
/// </summary>
public static class ExtensionTransform
{
    //---------------------------------------------------------
    // Sets the local position, keeping the current z.
    //---------------------------------------------------------
    public static void SetWithCurrentZ(this Transform trans, Vector3 position)
    {
        trans.localPosition = new Vector3(position.x, position.y, trans.localPosition.z);
    }

    public static void SetX(this Transform trans, float x)
    {
        trans.localPosition = new Vector3(x, trans.localPosition.y, trans.localPosition.z);
    }

    public static void SetY(this Transform trans, float y)
    {
        trans.localPosition = new Vector3(trans.localPosition.x, y, trans.localPosition.z);
    }
}
