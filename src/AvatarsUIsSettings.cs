/*
 * Drives one avatar slot's UI: it shows or hides the slot, swaps the avatar sprite and lock chain
 * for availability, removes the slot from layout and fills its work bar. SetIgnoreLayoutActivate
 * uses the LayoutElement cached in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarsUIsSettings : MonoBehaviour
{
    [Header("Images")]
    public Image imageAvatar;
    public Image imageBarWork;
    public Image imageBackgroundWindow;
    public Image imageBase;
    public Image lockChainImage;

    [Header("Sprites")]
    public Sprite enabledCharacterSprite;
    public Sprite disableCharacterSprite;

    private LayoutElement layoutElement;

    void Awake()
    {
        // The LayoutElement must sit on this same GameObject.
        layoutElement = GetComponent<LayoutElement>();
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
    public void SetPlayerAvailable(bool available)
    {
        // Locked slots show the disabled sprite with the chain over it.
        if (available)
        {
            imageAvatar.sprite = enabledCharacterSprite;
            lockChainImage.enabled = false;
        }
        else
        {
            imageAvatar.sprite = disableCharacterSprite;
            lockChainImage.enabled = true;
        }
    }
    public void SetIgnoreLayoutActivate(bool ignoreLayout)
    {
        layoutElement.ignoreLayout = ignoreLayout;
    }
    public void SetWorkProgress(float currentProgress, float maxProgress)
    {
        // For example, 3 of 12 gives a quarter-filled bar (0.25).
        imageBarWork.fillAmount = currentProgress / maxProgress;
    }
}
