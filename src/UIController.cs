/*
 * Wraps a UI canvas with an animator and controls how that canvas ends. SetLifeTime either
 * schedules the canvas object's destruction after a delay or defers it to the next completed
 * animation, optionally with a callback. The OnCompleteAnimation override runs that callback and
 * the deferred destruction.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIController : AnimatorManager
{
    public enum FadeAnimations
    {
        Fade_In,
        Fade_Out,
        None,
    }

    private bool destroyInEndAnimation = false;

    private bool useCallback = false;

    public UnityAction CompleteAnimationAction;

    Canvas canvas;

    protected override void Awake()
    {
        base.Awake();

        canvas = GetComponent<Canvas>();

        // Falls back to a Canvas on a parent when this object has none, so the whole canvas object
        // is what gets destroyed.
        if (canvas == null)
            canvas = GetComponentInParent<Canvas>();

        if (animator == null)
            animator = GetComponentInChildren<Animator>();
    }

    public void SetLifeTime(float time = 1f, bool waitForAnimationEnds = false, UnityAction CompleteAnimation = null)
    {
        animator = GetComponentInChildren<Animator>();

        useCallback = CompleteAnimation != null;

        if (useCallback)
        {
            CompleteAnimationAction = CompleteAnimation;
        }

        destroyInEndAnimation = waitForAnimationEnds;

        if (!waitForAnimationEnds)
        {
            if (canvas)
                Destroy(canvas.gameObject, time);
        }
    }

    protected override void OnCompleteAnimation(string animationName)
    {
        base.OnCompleteAnimation(animationName);

        if (useCallback)
            CompleteAnimationAction?.Invoke();

        if(destroyInEndAnimation)
            Destroy(canvas.gameObject);


        // The callback is one-shot: it is cleared after the first completed animation, while
        // destroyInEndAnimation stays set.
        useCallback = false;
    }
}
