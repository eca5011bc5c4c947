/*
 * Drives the minigame's UI feedback: the character face sprite and its Explaining animator flag,
 * the hand that sweeps across the phrase, and the tutorial hands over paper letters and board
 * slots. It also sets the translation text and runs a fade canvas created on first use. Face
 * changes return to the neutral sprite two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class LatinUIManager : MonoBehaviour
{

    [SerializeField] Sprite[] characterFaces;
    [SerializeField] Image characterFaceImage;

    [SerializeField]GameObject boardHands;
    [SerializeField]GameObject paperHands;
    [SerializeField]GameObject readHand;
    [SerializeField]Text translationText;
   
    UIController currentFade;
  
    public void SetCharacterFace(bool happy = false, bool sad = false, bool explaining = false)
    {
        // CancelInvoke clears a pending revert, so the two seconds count from the latest change.
        // If both happy and sad are true, sad wins because it is written last. With neither, only
        // the animator flag changes.
        CancelInvoke();
        if(happy)
        {
            characterFaceImage.sprite = characterFaces[1];
        }
        if (sad)
        {
            characterFaceImage.sprite = characterFaces[2];
        }
        characterFaceImage.GetComponent<Animator>().SetBool("Explaining", explaining);
        Invoke("FacesBackToNormal", 2f);
    }

    public void SetReadHand(float timeToPassBoard)
    {
        readHand.SetActive(true);
        readHand.transform.localPosition = new Vector2(-700, 130);
        // The hand starts at local (-700, 130) and LeanTween slides it to local x 400 over
        // timeToPassBoard seconds, then hides it.
        LeanTween.moveLocalX(readHand, 400, timeToPassBoard).setOnComplete(OnCompleteTrayectInBoard);
    }

    void OnCompleteTrayectInBoard()
    {
        readHand.SetActive(false);
    }

    public void SetFade(bool fadeIn, float timeToDestroy = 10, bool destroyWhenAnimationsEnds = false)
    {
        // The fade canvas is created once and reused; each later call only resets its lifetime and
        // replaces the running animation.
        if(currentFade == null)
        {
            currentFade = UIFactory.SetUI(Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasFade"), transform);
        }
        currentFade.SetLifeTime(timeToDestroy, destroyWhenAnimationsEnds);
        if (fadeIn)
        {
            currentFade.DeactiveAnimations();
            currentFade.ChangeAnimation(UIController.FadeAnimations.Fade_In, false, true);
        }
        else
        {
            currentFade.DeactiveAnimations();
            currentFade.ChangeAnimation(UIController.FadeAnimations.Fade_Out, false, true);
        }
    }

    public void SetPaperHandTutorial(bool activate, Vector2[] positionsToGo)
    {
       
        if (activate)
        {
            SoundManager.PlaySoundByName("Effect_HandTutorial", true);
            // There is one hand child per position, so more positions than children throws. Each
            // hand is placed at the letter's world position, then raised 125 local units to sit
            // above it.
            for (int i = 0; i < positionsToGo.Length; i++)
            {
                paperHands.transform.GetChild(i).gameObject.SetActive(true);
                paperHands.transform.GetChild(i).position = positionsToGo[i];
                paperHands.transform.GetChild(i).localPosition = new Vector2(paperHands.transform.GetChild(i).localPosition.x, paperHands.transform.GetChild(i).localPosition.y + 125);
            }
        }
        else
        {
            SoundManager.StopSoundByName("Effect_HandTutorial", true);
            for (int i = 0; i < paperHands.transform.childCount; i++)
            {
                paperHands.transform.GetChild(i).gameObject.SetActive(false);
                // On deactivation every hand child is hidden and reset, not just those used last
                // time.
                paperHands.transform.GetChild(i).position = Vector2.zero;
            }
        }
        
    }
    public void SetBoardHandTutorial(bool activate, Vector2 positionsToGo)
    {

        // Only the first board hand is used. It is moved even when being hidden, and it is placed
        // 125 local units below the slot.
        boardHands.transform.GetChild(0).gameObject.SetActive(activate);
        boardHands.transform.GetChild(0).position = positionsToGo;
        boardHands.transform.GetChild(0).localPosition = new Vector2(boardHands.transform.GetChild(0).localPosition.x, boardHands.transform.GetChild(0).localPosition.y - 125);
        if (activate)
        {
            SoundManager.PlaySoundByName("Effect_HandTutorial2", true);
        }
        else
        {
            SoundManager.StopSoundByName("Effect_HandTutorial2", true);
        }
    }

    public void SetTranslationText(string textToPut)
    {
        translationText.text = textToPut;
    }

    void FacesBackToNormal()
    {
        characterFaceImage.sprite = characterFaces[0];
    }
    public void DisableAllCanvas()
    {
        var canvas = GetComponentsInChildren<Canvas>();
        for (int i = 0; i < canvas.Length; i++)
        {
            canvas[i].enabled = false ;
        }
    }
}
