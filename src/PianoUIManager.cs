/*
 * Controls the minigame's screen feedback: the fade canvas, the tutorial hand, the turn and demo
 * notices, the character's face sprite, and the metronome's sound and animation. Other scripts
 * call its setters. It keeps only the current fade and the pop-up waiting to be hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class PianoUIManager : MonoBehaviour
{
    [SerializeField]
    private GameObject demoAdvice, playerTurnAdvice, metronome, tutorialhand;
    [SerializeField]
    private Image characterImage;
    [SerializeField]
    private Sprite[] facesSprites;

    private GameObject popUpToDesactivate;
    private UIController currentFade;

    private Animator animatorMetronome;

    private void Awake()
    {
        animatorMetronome = metronome.GetComponent<Animator>();

        Cursor.SetCursor(Resources.Load<Texture2D>("Cursors/Cursor_Normal"), Vector2.zero, CursorMode.Auto);
    }
    public void SetFade(bool fadeIn, float timeToDestroy = 10, bool destroyWhenAnimationsEnds = false)
    {
        // A destroyed fade compares equal to null in Unity, so a new fade canvas is created once
        // the previous one has removed itself.
        if(currentFade == null)
        {
            currentFade = UIFactory.SetUI(Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasFade"), transform);
        }

        currentFade.SetLifeTime(timeToDestroy, destroyWhenAnimationsEnds, null);

        if(fadeIn)
        {

            currentFade.DeactiveAnimations();
            currentFade.ChangeAnimation<UIController.FadeAnimations>(UIController.FadeAnimations.Fade_In, false, true);
        }
        else
        {

            currentFade.DeactiveAnimations();
            currentFade.ChangeAnimation<UIController.FadeAnimations>(UIController.FadeAnimations.Fade_Out, false, true);
        }
    }
    
    public void SetHandTutorial(bool activate, KeyController keyToShow)
    {
        tutorialhand.SetActive(activate);
        
        if (!activate)
        {
            SoundManager.StopSoundByName("Effect_HandTutorial", true);
        }
        
        if (keyToShow)
        {
            SoundManager.PlaySoundByName("Effect_HandTutorial", true);

            // The hand is first moved to the key's world position, then shifted in local units: 12
            // right for every key, and 60 up as well for black keys.
            tutorialhand.transform.position = keyToShow.transform.position;

            if(!keyToShow.blackKey)
            {
                tutorialhand.transform.localPosition = 
                    new Vector2(tutorialhand.transform.localPosition.x + 12,
                        tutorialhand.transform.localPosition.y);
            }
            else
            {
                tutorialhand.transform.localPosition =
                    new Vector2(tutorialhand.transform.localPosition.x + 12,
                        tutorialhand.transform.localPosition.y + 60);
            }
        }
    }
    public void SetDemoWarning(bool activate)
    {
        demoAdvice.SetActive(activate);
    }
    
    public void SetplayerAdvice()
    {
        playerTurnAdvice.SetActive(true);
        popUpToDesactivate = playerTurnAdvice;
        // Only one pop-up reference is kept, and each call schedules its own hide after 2 seconds.
        Invoke("DesactivePopUps", 2);

    }
    public void SetCharacterFace(bool idle = false, bool happy = false, bool sad = false)
    {
        // The checks run in order, so if several flags are set the last one wins, sad over happy
        // over idle. With no flag set the sprite stays unchanged, and facesSprites needs at least
        // 3 entries.
        if (idle)
        {
            characterImage.sprite = facesSprites[0];
        }
        if(happy)
        {
            characterImage.sprite = facesSprites[1];
        }
        if(sad)
        {
            characterImage.sprite = facesSprites[2];
        }
    }
    public void SetMetronome(bool activate)
    {
        if(activate)
        {
            SoundManager.PlaySoundByName("Effect_Metronome", true);
        }
        else
        {
            SoundManager.StopSoundByName("Effect_Metronome", true);
        }
        

        // The metronome's Animator must have a bool parameter named Moving.
        animatorMetronome.SetBool("Moving", activate);
    }
    private void DesactivePopUps()
    {
        popUpToDesactivate.SetActive(false);
    }
    public void DisableAllCanvas()
    {
        // Only canvases on active objects under this one are found. They are hidden by disabling
        // the component rather than the objects.
        Canvas[] allCanvas = GetComponentsInChildren<Canvas>();

        for (int i = 0; i < allCanvas.Length; i++)
        {
            allCanvas[i].enabled = false;
        }
    }
}
