/*
 * Animates a pooled icon with a looping LeanTween while enabled, either bobbing or pulsing, and on
 * its first click passes its PlaceInsideAction to a UnityEvent listener. The tween targets the
 * animate child when assigned, else the icon itself, and its id is kept so unloading can cancel
 * it.
 */
using PoolSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class IconBehaviour : InteractableObjectBase, IPoolableObject
{
    public bool InteractionDone { get; set; }

    [SerializeField] private PlaceInsideAction insideAction;

    [SerializeField] private Transform animate;

    public enum Animation { Jumping, Poping, None }
    [SerializeField] private Animation animation;

    [SerializeField] private bool interactable;

    [Space]
    [SerializeField] private InteractionInsideAction OnInteractionInsideAction;

    private int? id;

    public void OnLoad()
    {
        switch (animation)
        {
            case Animation.Jumping:
                // Jumping ping-pongs local Y to 1.5 with a 1 second tween; Poping ping-pongs scale
                // to two thirds of unit size; None starts no tween.
                if (animate) id = LeanTween.moveLocalY(animate.gameObject, 1.5f, 1).setEaseInOutSine().setLoopPingPong().uniqueId;
                else id = LeanTween.moveLocalY(gameObject, 1.5f, 1).setEaseInOutSine().setLoopPingPong().uniqueId;
                break;
            case Animation.Poping:
                if (animate) id = LeanTween.scale(animate.gameObject, Vector3.one / 1.5f, 1).setEaseInOutSine().setLoopPingPong().uniqueId;
                else id = LeanTween.scale(gameObject, Vector3.one / 1.5f, 1).setEaseInOutSine().setLoopPingPong().uniqueId;
                break;
        }
    }

    public void OnUnload()
    {
        // World and local transform are both reset before the tween is cancelled, and id takes the
        // value CancelLeanTween returns.
        if (animate)
        {
            animate.position = Vector3.zero;
            animate.rotation = Quaternion.identity;

            animate.localPosition = Vector3.zero;
            animate.localRotation = Quaternion.identity;

            id = id.CancelLeanTween(animate.gameObject);
        }
        else
        {
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;

            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;

            id = id.CancelLeanTween(gameObject);
        }
    }

    private void OnEnable()
    {
        // Tweens follow the enable state only when interactable is set.
        if (interactable) OnLoad();
    }

    private void OnDisable()
    {
        if (interactable) OnUnload();
    }

    protected override void OnPointerClick()
    {
        // InteractionDone makes the click fire once; its setter is public, so other code can
        // re-arm the icon by setting it false.
        if (interactable && !InteractionDone)
        {
            OnInteractionInsideAction?.Invoke(insideAction);
            InteractionDone = true;
        }
    }
}

[System.Serializable]
public class InteractionInsideAction : UnityEvent<PlaceInsideAction> { }
