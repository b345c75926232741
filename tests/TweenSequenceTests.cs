using UnityEngine;
using Xunit;

public class TweenSequenceTests
{
    [Fact]
    public void TweensJumpsAndWaitsRunInOrderThenComplete()
    {
        FrameLoop.Reset();
        Transform target = new GameObject("target").transform;
        bool completed = false;
        TweenSequence sequence = new TweenSequence(target, () => completed = true);
        sequence.Add(0.5f, new GoTweenConfig().localPosition(new Vector3(10, 0, 0)));
        // Total time is 0.5 s of tween plus 1.0 s of wait, followed by a zero-length jump.
        sequence.AddCustom(new TweenItem(1.0f, null) { tweenItemType = TweenItem.TWEENITEM_TYPE.WAIT });
        sequence.AddCustom(new TweenItem(0, null) { tweenItemType = TweenItem.TWEENITEM_TYPE.LOCALPOSITION, positionTarget = new Vector3(5, 5, 0) });

        sequence.Play();
        // At 0.6 s the tween is done but the wait runs. At 1.1 s it still waits. At 1.7 s the jump
        // and completion have happened.
        FrameLoop.Run(0.6f);
        Assert.Equal(new Vector3(10, 0, 0), target.localPosition);
        Assert.False(completed);

        FrameLoop.Run(0.5f);
        Assert.False(completed);

        FrameLoop.Run(0.6f);
        Assert.True(completed);
        Assert.Equal(new Vector3(5, 5, 0), target.localPosition);
        Assert.True(sequence.isComplete);
    }
}
