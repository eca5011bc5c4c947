/*
 * A slot in the board word. Initialized makes it accept letters only when its text is "_". While a
 * "Drag"-tagged letter rests on it after release, the slot snaps the letter onto itself, sends any
 * previous occupant home, and records the letter's character. When the letter leaves, the
 * character resets to '_'. GetTheCorrectSpace reports the slot's position when myCorrectLetter
 * matches the given character.
 */
using UnityEngine;
using UnityEngine.UI;

public class LatinDropController : MonoBehaviour
{
    public System.Action WordPut;
    public System.Action<Vector2> CorrectSpaceFinded;

    public char myCurrentCharacter;
    public char myCorrectLetter;

    private bool iAmDraggable;
    Text mytext;

    LatinDragController currentDrag;

    private void Awake()
    {
        mytext = GetComponent<Text>();
    }
    public void Initialized()
    {
        var startText = mytext.text.ToCharArray();
        myCurrentCharacter = startText[0];
        if (mytext.text == "_")
        {
            iAmDraggable = true;
        }
        else
        {
            iAmDraggable = false;
        }
    }
    public void GetTheCorrectSpace(char charToFind)
    {
        if( myCorrectLetter == charToFind)
        {
            if(CorrectSpaceFinded != null)
            {
                CorrectSpaceFinded.Invoke(transform.position);
            }
        }
    }
  
    void OnCollisionStay2D(Collision2D col)
    {
        // This runs on every physics step while the colliders touch. inPosition is set even
        // mid-drag, so the letter's Drop leaves it here instead of sending it home.
        if (col.transform.CompareTag("Drag") && iAmDraggable)
        {
            col.transform.GetComponent<LatinDragController>().inPosition = true;
            // Snapping waits until release, because the drag controller clears inDrag only in
            // Drop.
            if (!col.transform.GetComponent<LatinDragController>().inDrag)
            {
                col.transform.parent.position = transform.position;
                if(currentDrag != null && currentDrag != col.transform.GetComponent<LatinDragController>())
                {
                    currentDrag.BackToPosition();
                    currentDrag.GetComponentInChildren<Text>().color = Color.black;
                }
                // WordPut and the placement sound fire only when a different letter takes the
                // slot, not on every step the same letter stays.
                if (currentDrag == null || currentDrag != col.transform.GetComponent<LatinDragController>())
                {
                    if (WordPut != null)
                    {
                        WordPut.Invoke();
                    }
                    SoundManager.PlaySoundByName("Effect_LatinPutLetter", false);
                }
                currentDrag = col.transform.GetComponent<LatinDragController>();
                // White text marks a placed letter; the text goes back to black when the letter
                // leaves or is displaced.
                currentDrag.GetComponentInChildren<Text>().color = Color.white;
                myCurrentCharacter = currentDrag.myCharacter;
                
            }
        }
    }
    void OnCollisionExit2D(Collision2D col)
    {
        if (col.transform.CompareTag("Drag") && iAmDraggable)
        {
            col.transform.GetComponent<LatinDragController>().inPosition = false;
            // When a letter that is not the current occupant leaves, only its inPosition flag is
            // cleared.
            if (currentDrag != null && col.transform.GetComponent<LatinDragController>() == currentDrag)
            {
                myCurrentCharacter = '_';
                currentDrag.GetComponentInChildren<Text>().color = Color.black;
                currentDrag = null;
            }
        }
    }
}
