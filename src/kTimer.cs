using UnityEngine;

public class kTimer
{
    private float phaseLength;
    private float elapsedTime;

    //---------------------------------------------------------
    // Starts a phase of the given seconds.
    //---------------------------------------------------------
    public void Start(float seconds)
    {
        phaseLength = seconds;
        elapsedTime = 0.0f;
    }

    //---------------------------------------------------------
    // Called each frame.
    //---------------------------------------------------------
    public void Update()
    {
        // Must run once a frame; it keeps counting past the phase, so elapsed can exceed it.
        elapsedTime += Time.deltaTime;
    }

    public bool IsFinished()
    {
        // A phase of zero seconds is finished at once.
        return elapsedTime >= phaseLength;
    }

    public float GetCurrentPhaseLength()
    {
        return phaseLength;
    }

    public float GetElapsedTime()
    {
        return elapsedTime;
    }
}
