using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pause canvas of Common/UI/PauseScreen with its resume and back-to-main buttons; it goes away
/// through SetLifeTime like any UIController.
/// </summary>
public class PauseScreen : UIController
{
    [SerializeField] private Button resumeButton = null;
    [SerializeField] private Button backToMainButton = null;

    public Button GetPauseButtons(bool backToMain)
    {
        if (backToMain)
        {
            return backToMainButton;
        }

        return resumeButton;
    }
}
