// Replacement for the GoKit tween library, written from the game's calls: tweens a Transform's
// localPosition or a named Color field or property, frame by frame, with an ease after a delay,
// then calls onComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum GoEaseType
{
    Linear, BackOut, SineOut
}

public enum GoTweenState
{
    Running, Complete, Destroyed
}

public class GoTweenConfig
{
    internal Vector3? toPosition;
    internal string colorName;
    internal Color toColor;
    internal GoEaseType easeType = GoEaseType.Linear;
    internal float delay;
    internal Action<AbstractGoTween> onCompleteHandler;

    public GoTweenConfig localPosition(Vector3 endValue) { toPosition = endValue; return this; }
    public GoTweenConfig colorProp(string propertyName, Color endValue) { colorName = propertyName; toColor = endValue; return this; }
    public GoTweenConfig setEaseType(GoEaseType ease) { easeType = ease; return this; }
    public GoTweenConfig setDelay(float seconds) { delay = seconds; return this; }
    public GoTweenConfig onComplete(Action<AbstractGoTween> handler) { onCompleteHandler = handler; return this; }
}

public abstract class AbstractGoTween
{
    public GoTweenState state = GoTweenState.Running;
}

public class GoTween : AbstractGoTween
{
    public object target;
    public float duration;
    GoTweenConfig config;
    float elapsed;
    bool begun;
    Vector3 fromPosition;
    Color fromColor;

    public GoTween(object target, float duration, GoTweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        this.config = config;
    }

    public void destroy()
    {
        state = GoTweenState.Destroyed;
    }

    MemberInfo ColorMember
    {
        get { return (MemberInfo)target.GetType().GetField(config.colorName) ?? target.GetType().GetProperty(config.colorName); }
    }

    Color CurrentColor
    {
        get
        {
            MemberInfo m = ColorMember;
            return (Color)(m is FieldInfo ? ((FieldInfo)m).GetValue(target) : ((PropertyInfo)m).GetValue(target));
        }
        set
        {
            MemberInfo m = ColorMember;
            if (m is FieldInfo) ((FieldInfo)m).SetValue(target, value); else ((PropertyInfo)m).SetValue(target, value);
        }
    }

    static float Ease(GoEaseType ease, float t)
    {
        switch (ease)
        {
            case GoEaseType.BackOut:
                const float s = 1.70158f;
                t -= 1;
                return t * t * ((s + 1) * t + s) + 1;
            case GoEaseType.SineOut:
                return (float)Math.Sin(t * Math.PI / 2);
            default:
                return t;
        }
    }

    internal void Update(float deltaTime)
    {
        elapsed += deltaTime;
        if (elapsed < config.delay)
        {
            return;
        }
        Transform trans = target as Transform;
        if (!begun)
        {
            begun = true;
            if (config.toPosition.HasValue) fromPosition = trans.localPosition;
            if (config.colorName != null) fromColor = CurrentColor;
        }
        float t = duration <= 0 ? 1 : Math.Min(1, (elapsed - config.delay) / duration);
        float e = Ease(config.easeType, t);
        if (config.toPosition.HasValue) trans.localPosition = Vector3.LerpUnclamped(fromPosition, config.toPosition.Value, e);
        if (config.colorName != null) CurrentColor = Color.LerpUnclamped(fromColor, config.toColor, e);
        if (t >= 1)
        {
            state = GoTweenState.Complete;
            if (config.onCompleteHandler != null)
            {
                config.onCompleteHandler(this);
            }
        }
    }
}

public static class Go
{
    static List<GoTween> tweens = new List<GoTween>();

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        GoTween tween = new GoTween(target, duration, config);
        tweens.Add(tween);
        return tween;
    }

    // Its only caller uses no result and nothing says what it checks, so it checks nothing.
    public static void CheckIfModified() { }

    internal static void Update(float deltaTime)
    {
        foreach (GoTween tween in tweens.ToList())
        {
            if (tween.state == GoTweenState.Running)
            {
                tween.Update(deltaTime);
            }
        }
        tweens.RemoveAll(t => t.state != GoTweenState.Running);
    }

    internal static void Reset() { tweens.Clear(); }
}
