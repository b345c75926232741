using UnityEngine;
using System;
using System.Collections.Generic;

public class TweenSequence
{
    public object target;
    public List<TweenItem> listTweenItems = new List<TweenItem>();
    public Action onComplete;
    public bool isComplete = false;

    public TweenItem currentTweenItem;
    public GoTween currentTween;
    public int index;

    //---------------------------------------------------------
    // Constructor.
    //---------------------------------------------------------
    public TweenSequence(object theTarget, Action onCompleteHandler)
    {
        target = theTarget;
        onComplete = onCompleteHandler;
    }

    //---------------------------------------------------------
    // Add a tween to the sequence.
    //---------------------------------------------------------
    public void Add(float duration, GoTweenConfig tweenConfig)
    {
        listTweenItems.Add(new TweenItem(duration, tweenConfig));
    }

    //---------------------------------------------------------
    // Add a tween to the sequence (using TweenItem).
    //---------------------------------------------------------
    public void AddCustom(TweenItem ti)
    {
        listTweenItems.Add(ti);
    }

    //---------------------------------------------------------
    // Destroy the sequence.
    //---------------------------------------------------------
    public void Destroy()
    {
        if (currentTween != null)
        {
            currentTween.destroy();
            currentTween = null;
        }
        isComplete = true;
    }

    //---------------------------------------------------------
    // End the sequence.
    //---------------------------------------------------------
    public void Complete()
    {
        Destroy();
        index = 0;
        if (onComplete != null)
        {
            onComplete();
        }
    }

    //---------------------------------------------------------
    // Start the sequence.
    //---------------------------------------------------------
    public void Play()
    {
        Transform theTransform = null;

        if (index < listTweenItems.Count)
        {
            currentTweenItem = listTweenItems[index];
            switch (currentTweenItem.tweenItemType)
            {
                case TweenItem.TWEENITEM_TYPE.POSITION:
                    theTransform = target as Transform;
                    if (theTransform != null)
                    {
                        theTransform.position = currentTweenItem.positionTarget;
                    }
                    TweenComplete(null);
                    break;
                case TweenItem.TWEENITEM_TYPE.LOCALPOSITION:
                    theTransform = target as Transform;
                    if (theTransform != null)
                    {
                        theTransform.localPosition = currentTweenItem.positionTarget;
                    }
                    TweenComplete(null);
                    break;
                case TweenItem.TWEENITEM_TYPE.NORMAL:
                    currentTween = Go.to(target, currentTweenItem.duration, currentTweenItem.tweenConfig.onComplete(TweenComplete));
                    break;
                case TweenItem.TWEENITEM_TYPE.WAIT:
                    currentTween = Go.to(target, currentTweenItem.duration, new GoTweenConfig().onComplete(TweenComplete));
                    break;
            }   
        }
        else
        {
            Complete();
        }
    }

    //---------------------------------------------------------
    // Completes a tween in the sequence.
    //---------------------------------------------------------
    public void TweenComplete(AbstractGoTween at)
    {
        GoTween theTween = at as GoTween;
        if (theTween != null && theTween.state != GoTweenState.Destroyed)
        {
            theTween.destroy();
        }

        index++;
        Play();
    }

}
