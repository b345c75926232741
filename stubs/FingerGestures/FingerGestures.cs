// Stand-in for the FingerGestures input library: the gestures carry what the host feeds in.
using UnityEngine;

public static class FingerGestures
{
    public static float PixelDistanceScale = 1.0f;
}

public class DragRecognizer : MonoBehaviour
{
    public float MoveTolerance = 5.0f;
}

public class TapGesture
{
    // Screen pixels.
    public Vector2 Position;
}

public class DragGesture
{
    public Vector2 Position;
    public Vector2 DeltaMove;
}

public class PinchGesture
{
    public float Delta;
}
