/*
 * A piano-style UI key swaps its Image to a pressed sprite, plays a clip named from its index, and
 * returns to the normal sprite one second later. Listeners learn of player presses through
 * KeyPlayed and of a target match through FoundRightKey.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyController : MonoBehaviour
{
    public System.Action<KeyController> KeyPlayed;
    public System.Action<KeyController> FoundRightKey;
    public int idKey;
    [SerializeField] Sprite normalWhiteKey;
    [SerializeField] Sprite pressedWhiteKey;
    [SerializeField] Sprite normalBlackKey;
    [SerializeField] Sprite pressedBlackKey;

    public bool blackKey;
    public bool canPress = true;

    Image myButtonImage;

    private void Awake()
    {
        myButtonImage = GetComponent<Image>();
       // The black or white sprite pair is chosen by the GameObject's name: only an object named
       // exactly "BlackKeys" uses the black sprites.
       blackKey = transform.name == "BlackKeys";
    }

    public void Pressed()
    {
        if (blackKey)
        {
            myButtonImage.sprite = pressedBlackKey;
        }
        else
        {
            myButtonImage.sprite = pressedWhiteKey;
        }
        // Clip names are 1-based while idKey is 0-based, so idKey 0 plays "Key_1"; stopping first
        // restarts the clip instead of layering a second copy.
        SoundManager.StopSoundByName("Key_" + (idKey + 1), false);
        SoundManager.PlaySoundByName("Key_" + (idKey + 1), false);
        Invoke("ButtonBackToNormal", 1f);
    }

    public void GetTheRightkey(int keyToFind, bool disableOthers)
    {
        if(keyToFind == idKey)
        {
            // Pressing and the Button component are re-enabled only when a listener is subscribed
            // to FoundRightKey.
            if (FoundRightKey != null)
            {
                FoundRightKey.Invoke(this);
                canPress = true;
                GetComponent<Button>().enabled = true;
            }
        }
    }
    
    public void PressByPlayer(bool correct)
    {
        if (canPress)
        {
            // CancelInvoke drops any pending revert, so the one-second timer counts from this
            // press.
            CancelInvoke();
            if (KeyPlayed != null)
            {
                KeyPlayed.Invoke(this);
            }
            if (blackKey)
            {
                myButtonImage.sprite = pressedBlackKey;
            }
            else
            {
                myButtonImage.sprite = pressedWhiteKey;
            }
            Invoke("ButtonBackToNormal", 1f);
        }
       
    }
    void ButtonBackToNormal()
    {
        if (blackKey)
        {
            myButtonImage.sprite = normalBlackKey;
        }
        else
        {
            myButtonImage.sprite = normalWhiteKey;
        }
    }
}
