// Stand-in for LeanTween: tweens of position, rotation, scale, alpha and plain values, advanced once a frame by the
// scaled frame time. A tween whose GameObject is destroyed is dropped; onComplete runs once, after the tween is removed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        // Tweens advance on Host.Tick and are all dropped on Host.Resetting, rather than being
        // driven by the Update of the hidden GameObject that LeanTween creates.
        Host.Tick += Update;
        Host.Resetting += tweens.Clear;
    }

    static void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tweens.Contains(tween)) continue;
            if (tween.target is object && tween.target == null) tweens.Remove(tween);
            else if (tween.Update(Time.deltaTime))
            {
                tweens.Remove(tween);
                tween.Complete();
            }
        }
    }

    static LTDescr Add(GameObject target, Func<Vector3> from, Action<Vector3> apply, Vector3 to, float time)
    {
        var tween = new LTDescr { target = target, from = from, apply = apply, to = to, time = time };
        tweens.Add(tween);
        return tween;
    }

    // One coordinate of the position (local or world), tweened alone.
    static LTDescr Axis(GameObject g, int axis, bool local, float to, float time)
    {
        Transform t = g.transform;
        return Add(g, () => new Vector3(Get(local ? t.localPosition : t.position, axis), 0f, 0f), v =>
        {
            Vector3 p = local ? t.localPosition : t.position;
            if (axis == 0) p.x = v.x; else if (axis == 1) p.y = v.x; else p.z = v.x;
            if (local) t.localPosition = p; else t.position = p;
        }, new Vector3(to, 0f, 0f), time);
    }

    static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) =>
        Add(gameObject, () => gameObject.transform.position, v => gameObject.transform.position = v, to, time);

    public static LTDescr move(GameObject gameObject, Vector2 to, float time) =>
        move(gameObject, new Vector3(to.x, to.y, gameObject.transform.position.z), time);

    // A RectTransform moves by its anchoredPosition.
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) =>
        Add(rectTrans.gameObject, () => rectTrans.anchoredPosition, v => rectTrans.anchoredPosition = v, to, time);

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) =>
        Add(gameObject, () => gameObject.transform.localPosition, v => gameObject.transform.localPosition = v, to, time);

    public static LTDescr moveX(GameObject gameObject, float to, float time) => Axis(gameObject, 0, false, to, time);
    public static LTDescr moveY(GameObject gameObject, float to, float time) => Axis(gameObject, 1, false, to, time);
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) => Axis(gameObject, 0, true, to, time);
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) => Axis(gameObject, 1, true, to, time);
    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time) => Axis(gameObject, 2, true, to, time);

    // Tweens the local Euler angles themselves, so a target past 360 turns that far.
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time) =>
        Add(gameObject, () => gameObject.transform.localEulerAngles, v => gameObject.transform.localEulerAngles = v, to, time);

    // Turns add degrees about axis from the local rotation the tween starts at.
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        Transform t = gameObject.transform;
        Quaternion start = Quaternion.identity;
        return Add(gameObject, () => { start = t.localRotation; return Vector3.zero; },
            v => t.localRotation = start * Quaternion.AngleAxis(v.x, axis), new Vector3(add, 0f, 0f), time);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) =>
        Add(gameObject, () => gameObject.transform.localScale, v => gameObject.transform.localScale = v, to, time);

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time) =>
        Add(canvasGroup.gameObject, () => new Vector3(canvasGroup.alpha, 0f, 0f), v => canvasGroup.alpha = v.x, new Vector3(to, 0f, 0f), time);

    // Fades the Text on the RectTransform.
    public static LTDescr alphaText(RectTransform rectTransform, float to, float time)
    {
        Text text = rectTransform.GetComponent<Text>();
        return Add(rectTransform.gameObject, () => new Vector3(text.color.a, 0f, 0f), v =>
        {
            Color c = text.color;
            text.color = new Color(c.r, c.g, c.b, v.x);
        }, new Vector3(to, 0f, 0f), time);
    }

    // Fades every SpriteRenderer of the object and its children together, from the first one's alpha.
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        SpriteRenderer[] renderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
        return Add(gameObject, () => new Vector3(renderers.Length > 0 ? renderers[0].color.a : 1f, 0f, 0f), v =>
        {
            foreach (SpriteRenderer r in renderers) r.color = new Color(r.color.r, r.color.g, r.color.b, v.x);
        }, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) =>
        Add(gameObject, () => new Vector3(from, 0f, 0f), v => callOnUpdate?.Invoke(v.x), new Vector3(to, 0f, 0f), time);

    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time) =>
        Add(gameObject, () => from, v => callOnUpdate?.Invoke(v), to, time);

    // Calls callback (as onComplete) after delayTime seconds.
    public static LTDescr delayedCall(float delayTime, Action callback) =>
        Add(null, () => Vector3.zero, v => { }, Vector3.zero, delayTime).setOnComplete(callback);

    public static LTSeq sequence(bool initSequence = true) => new LTSeq();

    public static bool isTweening(GameObject gameObject) => tweens.Exists(t => ReferenceEquals(t.target, gameObject));

    public static void cancel(GameObject gameObject) => tweens.RemoveAll(t => ReferenceEquals(t.target, gameObject));

    public static void cancel(GameObject gameObject, int uniqueId, bool callOnComplete = false)
    {
        LTDescr tween = tweens.Find(t => t.uniqueId == uniqueId && ReferenceEquals(t.target, gameObject));
        if (tween == null) return;
        tweens.Remove(tween);
        if (callOnComplete) tween.Complete();
    }

    public static void pause(GameObject gameObject) => tweens.FindAll(t => ReferenceEquals(t.target, gameObject)).ForEach(t => t.paused = true);
    public static void resume(GameObject gameObject) => tweens.FindAll(t => ReferenceEquals(t.target, gameObject)).ForEach(t => t.paused = false);
    public static void pause(int uniqueId) => tweens.FindAll(t => t.uniqueId == uniqueId).ForEach(t => t.paused = true);
    public static void resume(int uniqueId) => tweens.FindAll(t => t.uniqueId == uniqueId).ForEach(t => t.paused = false);
}
