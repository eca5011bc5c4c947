/*
 * Drives one on-screen compass indicator. Set points it at a fixed Vector3 or a moving Transform,
 * starts a looping arrow tween, and gives poll an update callback. That callback orients the
 * pivot, eases the indicator toward a screen-clamped spot and applies the visibility rule chosen
 * by Behaviour. SetActive and State both write to the same CanvasGroup, so State can hide or
 * disable a compass that SetActive reported as active. Set always calls Stop before starting, so
 * the previous poll and tween never keep running alongside the new ones.
 */
using UnityEngine;
using UnityEngine.UI;

using Helper.CooperativeThreading;

[RequireComponent(typeof(CanvasGroup))]
public class CompassBehaviour : MonoBehaviour
{
    /// <summary>
    /// Local axis the arrow tween moves along; the arrow's other two local position components are
    /// held at zero.
    /// </summary>
    [SerializeField]
    private Axis axis;

    [SerializeField]
    private float from, to;

    [SerializeField, Header("Arrow"), Space]
    private GameObject arrow;

    [SerializeField, Header("Pointer"), Space]
    private GameObject pivot;

    [SerializeField]
    private Image icon;

    private CanvasGroup group;

    private Poll poll;

    /// <summary>
    /// LeanTween unique id of the running arrow tween, or null when none runs; Stop cancels exactly
    /// this tween through it.
    /// </summary>
    private int? id;

    /// <summary>
    /// Holds the last value passed to SetActive; State changes alpha and raycast blocking without
    /// updating it.
    /// </summary>
    public bool IsActive { get; private set; }
    public Vector2 Padding { private get; set; }
    public float Smoothness { private get; set; }

    public CompassSystem.Behaviour Behaviour { get; set; }

    private void Awake()
    {
        poll = new Poll(this);
        group = GetComponent<CanvasGroup>();
    }

    public void Set<T>(T target, Sprite icon = null)
    {
        // A destroyed Sprite converts to false and is stored as a real null; a null override makes
        // the Image fall back to its own sprite.
        if(this.icon)
            this.icon.overrideSprite = icon ? icon : null;

        while (poll.IsRunning)
            Stop();

        // The new arrow tween starts after Stop has cancelled the previous one, so id tracks it.
        Animate();

        switch (target)
        {
            case Vector3 v:
                // Each call captures its own v or t, so the closure stays bound to this target.
                // Any other type leaves the poll stopped while the arrow still animates.
                poll.Start(onUpdate: delegate { OnStaticUpdate(v); });
                break;
            case Transform t:
                poll.Start(onUpdate: delegate { OnDynamicUpdate(t); });
                break;
        }
    }

    public void SetActive(bool value)
    {
        group.alpha = value ? 1 : 0;
        group.interactable = group.blocksRaycasts =  value;
        IsActive = value;
    }

    public void Stop()
    {
        if (poll.IsRunning)
            poll.Stop();

        // Clearing id makes a repeated Stop skip the cancel.
        if(arrow && id != null)
        {
            LeanTween.cancel(arrow, id.Value);
            id = null;
        }
    }

    private void Animate()
    {
        if (arrow)
            id = LeanTween.value(arrow, delegate (float position)
            {
                Vector3 v = Vector3.zero;

                switch (axis)
                {
                    case Axis.X:
                        v.x = position;
                        break;
                    case Axis.Y:
                        v.y = position;
                        break;
                    case Axis.Z:
                        v.z = position;
                        break;
                }

                arrow.transform.localPosition = v;
            }, from, to, 0.75f).setEaseInOutSine().setLoopPingPong().uniqueId;
    }

    private void OnStaticUpdate(Vector3 target)
    {
        if (pivot)
        {
            pivot.transform.FromScreenCoordinatesLookAt(target);
            // Slerp clamps its factor to 0..1. With deltaTime 0.02 and Smoothness 10 the factor is
            // 0.2 per update; a product of 1 or more jumps straight to the clamped point.
            transform.position = Vector3.Slerp(transform.position, target.PositionClampedToScreenPoint(Padding), Time.deltaTime * Smoothness);
            icon.transform.rotation = Quaternion.identity;

            State(target);
        }
    }
    private void OnDynamicUpdate(Transform target)
    {
        // A destroyed target Transform converts to false, so updates stop taking effect while the
        // poll keeps running.
        if (pivot && target)
        {
            pivot.transform.FromScreenCoordinatesLookAt(target.position);
            transform.position = Vector3.Slerp(transform.position, target.position.PositionClampedToScreenPoint(Padding), Time.deltaTime * Smoothness);
            icon.transform.rotation = Quaternion.identity;

            State(target.position);
        }
    }

    private void State(Vector3 target)
    {
        float value;

        switch (Behaviour)
        {
            case CompassSystem.Behaviour.AlwaysPoint:
                {
                    if (IsActive)
                    {
                        // Only viewport x is tested. At x 0.5 the target is inside (0,1) and the
                        // compass accepts clicks; at x 1.2 or -0.1 clicks are off, but alpha is
                        // left as it is.
                        value = Camera.main.WorldToViewportPoint(target).x;
                        switch (value)
                        {
                            case var val when val > 0f && val < 1f:
                                group.interactable = group.blocksRaycasts = true;
                                break;
                            default:
                                group.interactable = group.blocksRaycasts = false;
                                break;
                        }
                    }
                }
                break;
            case CompassSystem.Behaviour.OnlyPointOffscreenTargets:
                {
                    if (IsActive)
                    {
                        // In this mode the compass never accepts clicks. It is hidden at, say, x
                        // 0.4 and shown at x 1.3 or -0.2.
                        group.interactable = group.blocksRaycasts = false;

                        value = Camera.main.WorldToViewportPoint(target).x;
                        switch (value)
                        {
                            case var val when val > 0f && val < 1f:
                                group.alpha = 0f;
                                break;
                            default:
                                group.alpha = 1f;
                                break;
                        }
                    }
                }
                break;
        }
    }

    private enum Axis
    {
        X, Y, Z
    }
}
