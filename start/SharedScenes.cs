// What several chapters load: the fade, saving, day-and-night, clock, score and pause canvases, and the GameOver
// scene, each registered once, in the form that serves them all.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using static SceneKit;

public static class SharedScenes
{
    public static void Register()
    {
        Host.RegisterScene("GameOver", () => Cinematic("GameOver", () => SceneManager.LoadScene("Main")));
        // The fade's and the night's clips raise their end, which the runner's cinematics, the lost run and the
        // change of day wait for.
        Host.RegisterPrefab("Chapter1/Prefabs/UI/CanvasFade", () => Clips(Go("CanvasFade", null, typeof(Canvas), typeof(Animator), typeof(UIController)), 1, ("Fade_In", "Fade_In"), ("Fade_Out", "Fade_Out")));
        Host.RegisterPrefab("Chapter1/Prefabs/UI/CanvasDayAndNight", () => Clips(Go("CanvasDayAndNight", null, typeof(Canvas), typeof(Animator), typeof(UIController)), 1, ("NightToDay", "NightToDay")));
        Host.RegisterPrefab("Common/UI/CanvasSaving", () => Go("CanvasSaving", null, typeof(Canvas), typeof(UIController)));
        Host.RegisterPrefab("Chapter1/Prefabs/UI/CanvasClockAnimation", () =>
        {
            GameObject canvas = Go("CanvasClockAnimation", null, typeof(Canvas), typeof(UIController), typeof(ChangeHourBehaviour));
            Set(canvas.GetComponent<ChangeHourBehaviour>(), "clockHand", UI("ClockHand", canvas.transform, typeof(Image)));
            return canvas;
        });
        Host.RegisterPrefab("Chapter1/Prefabs/UI/CanvasScore", () =>
        {
            GameObject score = Go("CanvasScore", null, typeof(Canvas), typeof(UIScore));
            Set(score.GetComponent<UIScore>(), "timeText", Add<Text>("Time", score.transform), "scoreText", Add<Text>("Score", score.transform),
                "tryAgainButton", UI<Button>("TryAgain", score.transform, typeof(Image)), "exitButton", UI<Button>("Exit", score.transform, typeof(Image)),
                "starsScore", Enumerable.Range(0, 3).Select(i => Inactive(Go("Star" + i, score.transform))).ToArray());
            return score;
        });
        Host.RegisterPrefab("Common/UI/PauseScreen", () =>
        {
            GameObject pause = Go("PauseScreen", null, typeof(Canvas), typeof(PauseScreen));
            Set(pause.GetComponent<PauseScreen>(), "resumeButton", UI<Button>("Resume", pause.transform, typeof(Image)), "backToMainButton", UI<Button>("BackToMain", pause.transform, typeof(Image)));
            return pause;
        });
    }
}
