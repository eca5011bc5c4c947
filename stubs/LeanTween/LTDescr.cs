// Stand-in for LeanTween's LTDescr: one tween from the value read when it starts (after its delay) to its target,
// eased, optionally ping-ponging forever; LeanTween advances it each frame.
using System;
using UnityEngine;

public class LTDescr
{
    static int lastId;

    internal GameObject target;
    internal Func<Vector3> from;
    internal Action<Vector3> apply;
    internal Vector3 start, to;
    internal float time, delay, passed, speed = -1f;
    internal bool paused;
    internal LTSeq sequence;
    bool started, pingPong, backward;
    LeanTweenType ease;
    Action onComplete;

    public int uniqueId { get; } = ++lastId;

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setEaseInOutBack() => setEase(LeanTweenType.easeInOutBack);
    public LTDescr setEaseInOutSine() => setEase(LeanTweenType.easeInOutSine);
    // Goes to the target and back, over and over; it never completes.
    public LTDescr setLoopPingPong() { pingPong = true; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    // Units per second: the time becomes the distance over the speed, once the start is known.
    public LTDescr setSpeed(float speed) { this.speed = speed; return this; }

    // Advances by dt seconds; true once the tween has ended.
    internal bool Update(float dt)
    {
        if (sequence != null) dt *= sequence.timeScale;
        if (paused) return false;
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return false;
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            started = true;
            start = from();
            if (speed >= 0f) time = (to - start).magnitude / speed;
        }
        passed += dt;
        float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        apply(start + (to - start) * Ease(backward ? 1f - ratio : ratio));
        if (ratio < 1f) return false;
        if (!pingPong) return true;
        backward = !backward;
        passed -= time;
        return false;
    }

    internal void Complete() => onComplete?.Invoke();

    float Ease(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeInOutSine: return (1f - Mathf.Cos(Mathf.PI * t)) / 2f;
            case LeanTweenType.easeInOutExpo:
                return t <= 0f || t >= 1f ? t : t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, 10f - 20f * t)) / 2f;
            case LeanTweenType.easeInOutBack:
                const float s = 1.70158f * 1.525f;
                float u = 2f * t;
                return t < 0.5f ? u * u * ((s + 1f) * u - s) / 2f : ((u - 2f) * (u - 2f) * ((s + 1f) * (u - 2f) + s) + 2f) / 2f;
            // Out past the target and back, in shrinking swings, ending where it began.
            case LeanTweenType.punch: return Mathf.Sin(3f * Mathf.PI * t) * (1f - t);
            default: return t;
        }
    }
}
