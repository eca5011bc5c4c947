/*
 * Drives the office status window for one worker and the buttons inside it. SetStatusWindow resets
 * the work buttons and the selection, shows or hides the window, and fills in the face and five
 * skill bar rows from the worker's status values. HireButton, FireButton and ExitButton all close
 * the window through that same call. Other code subscribes to the four UnityAction fields to react
 * to hiring, work selection, firing and closing. PressOfficeButton keeps one work button pressed
 * at a time and can be limited to a single button through tutorialnumber.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIActionsManager : MonoBehaviour
{
    //Actions with delegates
    public UnityAction HireWorker = null;
    /// <summary>
    /// Raised only when a work button other than the currently selected one is pressed, and not on
    /// repeated presses.
    /// </summary>
    public UnityAction SelectWork = null;
    public UnityAction FireWorker = null;
    public UnityAction CloseWorkerWindow = null;

    /// <summary>
    /// Five bar rows in the order harvest, collect basket, sickness, housekeeping and selling. Each
    /// row needs at least three children, one per bar, and the parent of row 2 is what sickness
    /// care toggles.
    /// </summary>
    [SerializeField] GameObject[] levelCountainers = null;
    [SerializeField] Image faceImage = null;
    [SerializeField] private Button[] worksButtons = null;
    [SerializeField] private Button hireButton = null;
    /// <summary>
    /// buttonsPressed and buttonsUnpressed are indexed like worksButtons, and facesSprites is
    /// indexed by skin minus one.
    /// </summary>
    [SerializeField] private Sprite[] buttonsPressed = null, buttonsUnpressed = null, facesSprites = null;

    /// <summary>
    /// 99 means no work is selected, and every SetStatusWindow call resets it to that.
    /// </summary>
    private int currentSelectedWork = 99;
    /// <summary>
    /// 99 leaves every work button usable; any other value lets only the button with that index
    /// react.
    /// </summary>
    [HideInInspector] public int tutorialnumber = 99;

    //Set the elementes to display the status in the office
    public void SetStatusWindow(bool activate = false, Worker currentWorker = null, bool sicknessCareAble = false)
    {
        //Invoke the close method before deactivate, just in case something need to know it.
        if(!activate && CloseWorkerWindow != null)
        {
            CloseWorkerWindow();
        }

        // Clearing the selection means the next press of any work button raises SelectWork again.
        currentSelectedWork = 99;

        //Reset the butons asset.
        for (int i = 0; i < worksButtons.Length; i++)
        {
            worksButtons[i].image.sprite = this.buttonsUnpressed[i];
        }

        //Enable or disable the status window
        this.gameObject.SetActive(activate);

        //Cancel the rest of the method if the worker given is null.
        if (!currentWorker)
            return;

        // Hiring is offered only to a worker whose current work is vagabond.
        hireButton.gameObject.SetActive(currentWorker.myCurrentWork == Works.vagabond);
        
        // Skin 99 means no face is shown; otherwise skin is 1-based, so skin 3 shows
        // facesSprites[2].
        if(currentWorker.skin == 99)
        {
            faceImage.gameObject.SetActive(false);
        }
        else
        {
            faceImage.gameObject.SetActive(true);
            faceImage.sprite = this.facesSprites[currentWorker.skin - 1];
        }

        if (!sicknessCareAble)
        {
            // The parent of the sickness row is hidden unless sicknessCareAble is true, but its
            // bars are still filled below.
            levelCountainers[2].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            levelCountainers[2].transform.parent.gameObject.SetActive(true);
        }

        //Reset the bars in the levels of the workers.
        for (int i = 0; i < levelCountainers.Length; i++)
        {
            for (int j = 0; j < levelCountainers[i].transform.childCount; j++)
            {
                // Every bar in every row starts as the SP_Workpoints_2 sprite, and the bars a
                // status reaches are then switched to SP_Workpoints_1.
                levelCountainers[i].transform.GetChild(j).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_2");
            }
        }

        // Each status fills zero to three bars: above 0 fills one, 33.3 or more fills two, and
        // 66.6 or more fills three. For example, harvestStatus 50 fills bars 0 and 1, and a status
        // of 0 or less fills none.
        if (currentWorker.harvestStatus > 0)
        {
            levelCountainers[0].transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
            if (currentWorker.harvestStatus >= 33.3f)
            {
                levelCountainers[0].transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
                
            }
            if (currentWorker.harvestStatus >= 66.6f)
            {
                levelCountainers[0].transform.GetChild(2).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
            }
        }
        // The collect basket row, index 1, uses the same thresholds.
        if (currentWorker.collectBasketStatus > 0)
        {
            levelCountainers[1].transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
            if (currentWorker.collectBasketStatus >= 33.3f)
            {
                levelCountainers[1].transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
            }
            if (currentWorker.collectBasketStatus >= 66.6f)
            {
                levelCountainers[1].transform.GetChild(2).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
            }
        }
        if (currentWorker.sicknessStatus > 0)
        {
            levelCountainers[2].transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
            if (currentWorker.sicknessStatus >= 33.3f)
            {
                levelCountainers[2].transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
            }
            if (currentWorker.sicknessStatus >= 66.6f)
            {
                levelCountainers[2].transform.GetChild(2).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
            }
        }
        if (currentWorker.housekeepingStatus > 0)
        {
            levelCountainers[3].transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
            if (currentWorker.housekeepingStatus >= 33.3f)
            {
                levelCountainers[3].transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
            }
            if (currentWorker.housekeepingStatus >= 66.6f)
            {
                levelCountainers[3].transform.GetChild(2).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
            }
        }
        // The selling row uses index 4, the last row the code reads.
        if (currentWorker.sellingStatus > 0)
        {
            levelCountainers[4].transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
            if (currentWorker.sellingStatus >= 33.3f)
            {
                levelCountainers[4].transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
            }
            if (currentWorker.sellingStatus >= 66.6f)
            {
                levelCountainers[4].transform.GetChild(2).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
            }
        }
    }

    /// <summary>
    /// Method called by buttons, call the method and show the selected work as pressed
    /// </summary>
    /// <param name="buttonIdPressed">Work id</param>
    public void PressOfficeButton(int buttonIdPressed)
    {
        // With tutorialnumber 99 any button passes; otherwise only the matching id does, so
        // tutorialnumber 1 ignores presses of buttons 0 and 2.
        if (tutorialnumber == 99 || tutorialnumber == buttonIdPressed)
        {
            //if this is the first that is presed call de work selected delegate
            if (currentSelectedWork != buttonIdPressed)
            {
                if (SelectWork != null)
                {
                    SelectWork();
                }
            }


            // Stored after the check, so pressing the same button twice raises SelectWork only
            // once.
            currentSelectedWork = buttonIdPressed;
            this.worksButtons[buttonIdPressed].image.sprite = this.buttonsPressed[buttonIdPressed];
            //Here, the butons that werent pressed, change to unpressed sprite
            for (int i = 0; i < this.worksButtons.Length; i++)
            {
                if (buttonIdPressed != i)
                {
                    this.worksButtons[i].image.sprite = this.buttonsUnpressed[i];
                }
            }
        }
    }

    /// <summary>
    /// Raises HireWorker first, then closes the window, which also raises CloseWorkerWindow.
    /// </summary>
    public void HireButton()
    {
        //Hire the worker selected 
        HireWorker?.Invoke();

        //close window
        SetStatusWindow();
    }

    /// <summary>
    /// The order is the reverse of HireButton: the window closes and CloseWorkerWindow fires before
    /// FireWorker.
    /// </summary>
    public void FireButton()
    {
        //close window
        SetStatusWindow();
        //Give able button methods
        if (FireWorker != null)
        {
            FireWorker();
        }
    }

    /// <summary>
    /// Closing with the default arguments hides the window and raises CloseWorkerWindow if it is
    /// set.
    /// </summary>
    public void ExitButton()
    {
        //close window
        SetStatusWindow();
    }
}
