// Stand-in for LeanTween's LTSeq: tweens, waits and calls run one after another; timeScale speeds or freezes them.
using System;

public class LTSeq
{
    // Seconds from the sequence's start at which the next appended step begins.
    float end;

    public float timeScale { get; set; } = 1f;

    public LTSeq append(float delay)
    {
        end += delay;
        return this;
    }

    public LTSeq append(Action callback) => append(LeanTween.delayedCall(0f, callback));

    public LTSeq append(LTDescr tween)
    {
        tween.delay = end;
        tween.sequence = this;
        end += tween.time;
        return this;
    }
}
