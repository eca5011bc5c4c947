/*
 * Fades a CanvasGroup's alpha up or down over 0.75 seconds, cancelling the previous fade first.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskContainerBehaviour : MonoBehaviour
{
    private CanvasGroup group;

    private int? id;

    private void Awake()
    {
        group = GetComponent<CanvasGroup>();
        group.alpha = 1;
    }

    private void Fade(float target)
    {
        // The loop runs at most twice: a stored tween is cancelled and its id cleared, then the
        // next pass starts the new tween from the current alpha.
        while (true)
        {
            if (!id.HasValue)
            {
                id = LeanTween.value(gameObject, (value) => { group.alpha = value; }, group.alpha, target, .75f).setEaseInOutSine().uniqueId;
                return;
            }

            LeanTween.cancel(gameObject, id.Value, false);
            id = null;
        }
    }

    public void Show()
    {
        Fade(1);
    }

    public void Hide()
    {
        Fade(0);
    }
}
