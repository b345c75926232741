using UnityEngine;

public class TweenItem
{
    public enum TWEENITEM_TYPE
    {
        NORMAL = 1,
        POSITION,
        LOCALPOSITION,
        WAIT
    }

    public float duration;
    public GoTweenConfig tweenConfig;
    public TWEENITEM_TYPE tweenItemType = TWEENITEM_TYPE.NORMAL;
    public Vector3 positionTarget = Vector3.zero;

	//---------------------------------------------------------
    // Constructor.
	//---------------------------------------------------------
    public TweenItem(float theDuration, GoTweenConfig theTweenConfig)
    {
        duration = theDuration;
        tweenConfig = theTweenConfig;
    }

}
