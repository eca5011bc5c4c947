/*
 * Manages the dream scene's two action-button canvases and one shared fade overlay.
 * SetActionButton remembers the highest dream process it has seen. Moving to a higher process
 * switches the visible canvas and collects that canvas's buttons. Every call after the first hides
 * the current button images and can then show one button by index. SetFade creates the overlay on
 * first use and reuses it while it exists.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class DreamUIManager : MonoBehaviour
{
    [SerializeField]
    private Canvas firstActionsCanvas;   
    [SerializeField]
    private Canvas SecondActionsCanvas;

    /// <summary>
    /// Only ever rises. A call with a lower or equal process keeps the current canvas and button
    /// array.
    /// </summary>
    private int currentDreamProcess;
    private Button[] buttons;
    private UIController currentFade;

    public void SetFade(bool fadeIn, float timeToDestroy = 10, bool destroyWhenAnimationsEnds = false, UnityAction CompleteFadeCallback = null)
    {
        // A destroyed Unity object compares equal to null, so once the overlay is gone a fresh one
        // is loaded here.
        if(currentFade == null)
        {
            currentFade = UIFactory.SetUI(Resources.Load<GameObject>($"Chapter1/Prefabs/UI/CanvasFade"), transform);
        }
        // Every call overwrites the lifetime and callback with the passed values (default 10 and
        // false).
        currentFade.SetLifeTime(timeToDestroy, destroyWhenAnimationsEnds, CompleteFadeCallback);

        if (fadeIn)
        {
            // Running animations are stopped first, so the new fade does not play over the
            // previous one.
            currentFade.DeactiveAnimations();
            currentFade.ChangeAnimation<UIController.FadeAnimations>(UIController.FadeAnimations.Fade_In, false, true);
        }
        else
        {
            currentFade.DeactiveAnimations();
            currentFade.ChangeAnimation<UIController.FadeAnimations>(UIController.FadeAnimations.Fade_Out, false, true);
        }
    }

    public void SetActionButton(int dreamProcess, int buttonId, bool disableAll = false)
    {
        // Skipped on the very first call, because buttons is only filled once a process above 0
        // has been taken.
        if(currentDreamProcess > 0)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].image.enabled = false;
            }
        }

        // Example: Awake's (1,0,true) raises 0 to 1, picks the first canvas and hides its buttons.
        // A later (1,2,false) only hides and then shows button 2. (2,0,true) moves everything to
        // the second canvas.
        if (currentDreamProcess < dreamProcess)
        {
            currentDreamProcess = dreamProcess;
            switch (dreamProcess)
            {
                case 1:
                    firstActionsCanvas.enabled = true;
                    SecondActionsCanvas.enabled = false;
                    buttons = firstActionsCanvas.GetComponentsInChildren<Button>();
                for (int i = 0; i < buttons.Length; i++)
                 {
                     buttons[i].image.enabled = false;
                 }
                    break;
                case 2:
                    buttons = SecondActionsCanvas.GetComponentsInChildren<Button>();
                for (int i = 0; i < buttons.Length; i++)
                 {
                     buttons[i].image.enabled = false;
                 }
                    SecondActionsCanvas.enabled = true;
                    firstActionsCanvas.enabled = false;
                    break;
            }
        }

        if (!disableAll)
        {
            // buttonId must be below the button count of the current canvas.
            buttons[buttonId].image.enabled = true;
        }
    }
}
