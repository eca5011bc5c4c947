/*
 * Controls a HUD panel that holds a main signal icon, an optional key icon and a progress bar with
 * a gear child. The parent panel is switched on and off as a whole. ShowUISignal picks sprites by
 * signal index, SetUIKey shows key art, and UpdateProgressBar fills the bar. ShowUIForAMoment sets
 * canHide to false, waits half a second and shows a sprite for three seconds before setting
 * canHide back, so HideUISignal and SetUIKey do nothing in the meantime. The icon material's
 * _Highlight goes on for signal 9 and off on hide or on key display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerUISignals : MonoBehaviour
{
    [SerializeField] private Sprite[] signalsSprites;
    [SerializeField] private Sprite[] keySprites;
    [SerializeField] private Image mainIconImage;
    [SerializeField] private Image keyIconImage;
    [SerializeField] private Image imageProgressBar;
    
    private Image gearForLoading;
    private Material highLightMat;
    private int currentSignalToShow;
    public bool signalPress;
    private int currentSignalID;
    public Worker currentWorkerToGo;
    private bool canHide = true;

    private void Awake()
    {
        mainIconImage.transform.parent.gameObject.SetActive(false);
        mainIconImage.gameObject.SetActive(true);
        // Caches the icon's material, whose _Highlight float is switched later.
        highLightMat = mainIconImage.material;

        // Expects the progress bar's first child to carry an Image, used as the loading gear.
        gearForLoading = imageProgressBar.transform.GetChild(0).GetComponent<Image>();
        gearForLoading.gameObject.SetActive(false);
    }

    public void Initialized()
    {
    }
    
    public void SetUiSignal(bool activate,Sprite spriteToShow = null)
    {
        mainIconImage.transform.parent.gameObject.SetActive(activate);
        
        // A null sprite keeps the current one, so only visibility changes.
        if (spriteToShow)
        {
            mainIconImage.sprite = spriteToShow;    
        }
        
    }
    
    
    public void ShowUISignal(int signalID, bool activate = true)
    {
        if (signalID == 9)
        {
            highLightMat.SetFloat("_Highlight", 1f);
        }
        
        // Tutorial, GIO, BLAIR and NonAction signals change nothing here beyond the highlight.
        if (signalID != (int)NormalSignals.ShowTutorial && 
            signalID != (int)NormalSignals.GIO && 
            signalID != (int)NormalSignals.BLAIR && 
            signalID != (int)NormalSignals.NonAction)
        {
            mainIconImage.transform.parent.gameObject.SetActive(true);
            mainIconImage.gameObject.SetActive(activate);
            
            // currentSignalID remembers the last index, so a repeated call skips reassigning the
            // sprite. An index past the array end keeps the old sprite but still updates the
            // remembered ID.
            if (activate && currentSignalID != signalID)
            {
                currentSignalID = signalID;
                if (signalsSprites.Length > signalID)
                {
                    mainIconImage.sprite = signalsSprites[signalID];    
                }   
            }
        }
    }

    IEnumerator test(int signalID)
    {
        mainIconImage.sprite = signalsSprites[1];
        mainIconImage.SetNativeSize();
        mainIconImage.enabled = false;
        yield return new WaitForSeconds(0.1f);
        mainIconImage.enabled = true;
        print("? " + signalID);

    }

    public void SetUIKey(int keyID = 0, bool activate = false)
    {
        // While a timed display from ShowUIForAMoment runs, this returns early so it is not cut
        // short.
        if (!canHide) return;
        
        mainIconImage.transform.parent.gameObject.SetActive(activate);

        if (keyIconImage)
        {
            keyIconImage.gameObject.SetActive(activate);    
        }
        
        highLightMat.SetFloat("_Highlight", 0f);
        // keySprites is offset by one, so key 1 uses element 0. A keyID of 0 keeps the current
        // sprite.
        if (keyID != 0 && keyIconImage) keyIconImage.sprite = keySprites[keyID - 1];

    }
    
    public void UpdateProgressBar(float amount, float maxAmount)
    {
        if (amount <= 0)
        {
            gearForLoading.gameObject.SetActive(false);
        }
        else
        {
            gearForLoading.gameObject.SetActive(true);
        }
        // Fill is the ratio, e.g. 3 of 4 gives 0.75. The gear shows only while amount is above
        // zero.
        imageProgressBar.fillAmount = amount / maxAmount;
    }

    public void OnButtonPress()
    {
        signalPress = true;
    }

    public void ShowUIForAMoment(int signalID)
    {
        currentSignalToShow = signalID;
        canHide = false;
        // Calls the method by its name after 0.5 seconds, so renaming StartShowing would stop the
        // delayed display.
        Invoke("StartShowing",0.5f );
    }

    private void StartShowing()
    {
        StartCoroutine(ShowUISomeTime());
    }

    IEnumerator ShowUISomeTime()
    {
        // Waits for the end of the frame before swapping the sprite. It then keeps the panel up
        // for three seconds before hiding it and setting canHide back to true.
        yield return new WaitForEndOfFrame();
        mainIconImage.sprite = signalsSprites[currentSignalToShow];
        mainIconImage.gameObject.SetActive(true);
        mainIconImage.transform.parent.gameObject.SetActive(true);
        yield return new WaitForSeconds(3f);
        mainIconImage.transform.parent.gameObject.SetActive(false);
        canHide = true;
    }
    public void HideUISignal(int signalID = 99)
    {
        if (!canHide) return;
        
        highLightMat.SetFloat("_Highlight", 0f);
        // Setting 0 of 1 empties the bar. The signalID argument is not read.
        UpdateProgressBar(0,1);
        gearForLoading.gameObject.SetActive(false);
        mainIconImage.transform.parent.gameObject.SetActive(false);
        signalPress = false;
    }
}
