/*
 * Runs three guided tutorials (collect, wash, pray) as a step machine, where each step lights up
 * the next door or work spot and sends the guide ahead. StartTutorial picks the first step,
 * subscribes to door, collect, inventory or work-complete events, and runs that step at once. Each
 * later event runs TutorialStates again, which acts on curState and then stores the next state.
 * The final step of each tutorial removes those subscriptions, reopens the doors and raises
 * endTutorial. Across all steps, a compass indicator on the guide is created once and then reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Convent_Tutorial : MonoBehaviour
{
    /// <summary>
    /// The order in which steps run comes from the assignments inside TutorialStates, not from the
    /// order of these values, and only the values handled there ever run.
    /// </summary>
    public enum ConventStatesTutotial
    {
        StartCollectTutorial, 
        PassDoor,
        PassDoor2, 
        PassDoor3,
        PassDoor4, 
        MovePointCollect,
        Collect, 
        MoveDoor5, 
        PassDoor5, 
        MoveDoor6, 
        PassDoor6, 
        MovePoint,
        FinalCollectTutorial,
        StartWashTutorial, 
        PassDoor7, 
        MovePointWash, 
        FinalWashTutorial, 
        StartPrayTutorial,
        PassDoor8, 
        MoveDoor7,
        PassDoor9, 
        MovePointPray, 
        FinalPrayTutorial
        
    }
    [Header("Tutorial State")]
    [SerializeField] private ConventStatesTutotial curState;
    [Space]
    [Header("Points To Move")]
    [SerializeField] Transform[] posAI;
    [Header("Main components")]
    [SerializeField] GuideAI guide;
    [SerializeField] DoorManager doorManager;
    [SerializeField] Player_Works playerWorks;
    [SerializeField] InventoryConvent inventory;
    [SerializeField] ManagerWorksLocations managerWorks;
    [SerializeField] CompassController compassController;
    /// <summary>
    /// Raised at the end of each tutorial, after this component has removed its own event
    /// subscriptions.
    /// </summary>
    public UnityAction endTutorial;

    /// <summary>
    /// Stays null until the first step creates the compass indicator, and is then reused for every
    /// later update.
    /// </summary>
    private int? indicatorID;

    /// <summary>
    /// Gives the guide the movement component from the same object as playerWorks, so that object
    /// must have a PlayerAgentMovement.
    /// </summary>
    private void Awake() {
        guide.Initialized(playerWorks.GetComponent<PlayerAgentMovement>());
    }

    private void Start() {
        compassController.Init();
    }

    /// <summary>
    /// Clearing the ID means that, if steps run again, the compass indicator is created anew rather
    /// than updated.
    /// </summary>
    private void OnDestroy() {
        compassController.Stop();
        indicatorID = null;
    }

    /// <summary>
    /// Each call runs one step and moves curState forward by exactly one step. The same sequence is
    /// driven by every subscribed event, so which event arrives does not matter, only how many
    /// arrive.
    /// </summary>
    private void TutorialStates() {

        Debug.Log("estas en el paso " + curState);

        // Runs before the switch, so indicatorID always has a value when the cases cast it to int.
        if(indicatorID != null){
             compassController.UpdateCompass((int)indicatorID, guide.transform, CompassSystem.Behaviour.OnlyPointOffscreenTargets);
        }
        else{
            indicatorID = compassController.SetCompass(guide.transform, CompassSystem.Behaviour.OnlyPointOffscreenTargets);
        }
      
        // Estado inicial
        switch(curState)
        {
            // Opens only door 8 and highlights it, then places the guide at waypoint 0 and walks
            // it to waypoint 1; the coroutine later moves it on to waypoint 2.
            case ConventStatesTutotial.StartCollectTutorial:
                doorManager.DisableAllDoors();
                doorManager.EnableCustomDoor(8);
                SetHighlight(true, doorManager.GetCustomDoor(8));

                guide.AdvancePos(posAI[0].position,false);
                guide.StarMovement(posAI[1].position);
                StartCoroutine(WaitForGuideMovement());
                // The next door crossing leads to PassDoor, which turns off the door 8 highlight
                // before opening door 2.
                curState = ConventStatesTutotial.PassDoor;

                compassController.SetActive((int)indicatorID, false);

                break;
            // Each door step first turns off the highlight on the door it opened, then closes
            // every door, so only the newly highlighted one is open.
            case ConventStatesTutotial.PassDoor:
                SetHighlight(false, doorManager.GetCustomDoor(8));

                doorManager.DisableAllDoors();
                doorManager.EnableCustomDoor(2);
                SetHighlight(true, doorManager.GetCustomDoor(2));

                guide.StarMovement(posAI[3].position);
                curState = ConventStatesTutotial.PassDoor2;
                managerWorks.DesctivateAll();
                compassController.SetActive((int)indicatorID, false);

                break;
            case ConventStatesTutotial.PassDoor2: 
                SetHighlight(false, doorManager.GetCustomDoor(2));

                doorManager.DisableAllDoors();
                doorManager.EnableCustomDoor(11);
                SetHighlight(true, doorManager.GetCustomDoor(11));


                guide.AdvancePos(posAI[4].position,false);
                guide.StarMovement(posAI[5].position);
                curState = ConventStatesTutotial.PassDoor3;

                break;
            case ConventStatesTutotial.PassDoor3: 
                SetHighlight(false, doorManager.GetCustomDoor(11));

                doorManager.DisableAllDoors();
                doorManager.EnableCustomDoor(5);
                SetHighlight(true, doorManager.GetCustomDoor(5));

                guide.AdvancePos(posAI[6].position,false);
                guide.StarMovement(posAI[7].position);
                curState = ConventStatesTutotial.MovePointCollect;
                compassController.SetActive((int)indicatorID, false);
                break;
            // Closes all doors and leaves only the water work spot active, so this step can only
            // move on through the collect or inventory events.
            case ConventStatesTutotial.MovePointCollect: 
                SetHighlight(false, doorManager.GetCustomDoor(5));
                managerWorks.DesctivateAll();
                doorManager.DisableAllDoors();

                guide.AdvancePos(posAI[8].position,false);
                guide.StarMovement(posAI[9].position);
                managerWorks.ActivateForItem(ItemsType.Water);
                SetHighlight(true, managerWorks.GetCustomWorkLocation(ItemsType.Water));
                curState = ConventStatesTutotial.Collect;
            
            break;
            // Reached after the water is collected. It reopens door 13 without closing the others,
            // which stay closed from the step before.
            case ConventStatesTutotial.Collect:
                doorManager.EnableCustomDoor(13);
                SetHighlight(true, doorManager.GetCustomDoor(13));

                guide.StarMovement(posAI[8].position);
                SetHighlight(false, managerWorks.GetCustomWorkLocation(ItemsType.Water));

                managerWorks.DesctivateAll();
                curState = ConventStatesTutotial.PassDoor4;
                break;

             // Opens door 6 and walks the guide back along waypoints 7 and 6, reversing the path
             // used on the way in.
             case ConventStatesTutotial.PassDoor4: 
                SetHighlight(false, doorManager.GetCustomDoor(13));

                doorManager.EnableCustomDoor(6);
                SetHighlight(true, doorManager.GetCustomDoor(6));

                guide.AdvancePos(posAI[7].position,false);
                guide.StarMovement(posAI[6].position);
                curState = ConventStatesTutotial.PassDoor5;
                break;

            case ConventStatesTutotial.PassDoor5:
                SetHighlight(false, doorManager.GetCustomDoor(6));

                managerWorks.ActivateForTypeWork(Works_Convent_Type.Collect);
                SetHighlight(true, managerWorks.GetCustomWorkLocation(Works_Convent_Type.Collect));

                guide.AdvancePos(posAI[5].position,false);
                guide.StarMovement(posAI[10].position);
                curState = ConventStatesTutotial.FinalCollectTutorial;
                break;
            // Unsubscribes before raising endTutorial, so later door crossings or collections
            // cannot start another step.
            case ConventStatesTutotial.FinalCollectTutorial: 
                SetHighlight(false, managerWorks.GetCustomWorkLocation(Works_Convent_Type.Collect));

                doorManager.CrossDoor -= AdvanceDoor;
                playerWorks.completeCollect -= Advance;
                inventory.finalList -= Advance;
            
                doorManager.ActivateAllDoors();
                endTutorial.Invoke();
                curState = ConventStatesTutotial.StartWashTutorial;
                compassController.SetActive((int)indicatorID, false);
                break;
            // Reached through TutorialStates only when StartTutorial sets it, because the collect
            // tutorial removes its handlers before it could run again.
            case ConventStatesTutotial.StartWashTutorial: 
                doorManager.DisableAllDoors();
                doorManager.EnableCustomDoor(8);
                SetHighlight(true, doorManager.GetCustomDoor(8));

                guide.AdvancePos(posAI[0].position,false);
                guide.StarMovement(posAI[1].position);
                StartCoroutine(WaitForGuideMovement());
                curState = ConventStatesTutotial.MovePointWash;
                compassController.SetActive((int)indicatorID, false);
                break;

            // Opens no door, so the wash tutorial can only move on when WorkComplete is raised.
            case ConventStatesTutotial.MovePointWash:

                SetHighlight(false, doorManager.GetCustomDoor(8));
                doorManager.DisableAllDoors();
                managerWorks.ActivateForTypeWork(Works_Convent_Type.Wash);
                SetHighlight(true, managerWorks.GetCustomWorkLocation(Works_Convent_Type.Wash));

                guide.AdvancePos(posAI[2].position,false);
                guide.StarMovement(posAI[11].position);
                curState = ConventStatesTutotial.FinalWashTutorial;
                compassController.SetActive((int)indicatorID, false);
                break;
            
            // Does not change curState; because the handlers are removed here, no later event
            // reaches TutorialStates.
            case ConventStatesTutotial.FinalWashTutorial: 

                doorManager.ActivateAllDoors();
                doorManager.CrossDoor -= AdvanceDoor;
                SetHighlight(false, managerWorks.GetCustomWorkLocation(Works_Convent_Type.Wash));
                playerWorks.WorkComplete -= AdvanceCompleteWork;
                endTutorial.Invoke();

                compassController.SetActive((int)indicatorID, false);
                break;
            
            // Also closes every work spot, so nothing but door 8 can be used until the next step.
            case ConventStatesTutotial.StartPrayTutorial: 
                doorManager.DisableAllDoors();
                doorManager.EnableCustomDoor(8);
                SetHighlight(true, doorManager.GetCustomDoor(8));

                managerWorks.DesctivateAll();

                guide.AdvancePos(posAI[0].position,false);
                guide.StarMovement(posAI[1].position);
                StartCoroutine(WaitForGuideMovement());
                curState = ConventStatesTutotial.PassDoor8;
                compassController.SetActive((int)indicatorID, false);
                break;

            case ConventStatesTutotial.PassDoor8:
                SetHighlight(false, doorManager.GetCustomDoor(8));
                doorManager.DisableAllDoors();
                doorManager.EnableCustomDoor(1);
                SetHighlight(true, doorManager.GetCustomDoor(1));

                guide.AdvancePos(posAI[2].position,false);
                guide.StarMovement(posAI[12].position);
                curState = ConventStatesTutotial.MovePointPray;
                compassController.SetActive((int)indicatorID, false);
                break;

            case ConventStatesTutotial.MovePointPray:

                SetHighlight(false, doorManager.GetCustomDoor(1));
                doorManager.DisableAllDoors();
                managerWorks.ActivateForTypeWork(Works_Convent_Type.Pray);
                SetHighlight(true, managerWorks.GetCustomWorkLocation(Works_Convent_Type.Pray));
                guide.AdvancePos(posAI[13].position,false);
                guide.StarMovement(posAI[14].position);
                curState = ConventStatesTutotial.FinalPrayTutorial;
                compassController.SetActive((int)indicatorID, false);
                break;
            
            // Unlike the other final steps, this one reopens every work spot as well as every
            // door.
            case ConventStatesTutotial.FinalPrayTutorial:

                SetHighlight(false, managerWorks.GetCustomWorkLocation(Works_Convent_Type.Pray));
                doorManager.ActivateAllDoors();
                managerWorks.ActivateAll();
                doorManager.CrossDoor -= AdvanceDoor;
                playerWorks.WorkComplete -= AdvanceCompleteWork;
                endTutorial.Invoke();
                break;
            
        }

    }

    /// <summary>
    /// Ignores which door was crossed; the step taken depends only on curState.
    /// </summary>
    private void AdvanceDoor(DoorBehaviour door)
    {
        TutorialStates();
    }

    private void Advance()
    {
        TutorialStates();
    }

    private void AdvanceCompleteWork(Works_Convent_Type work, ItemsType items)
    {
        TutorialStates();
    }

    /// <summary>
    /// Sets the icon to stay on, the nearby state and the highlight icon together, so each
    /// highlighted target must have all three switched back off the same way.
    /// </summary>
    private void SetHighlight(bool enable, InteractuableObjectBase currentObject)
    {
        currentObject.alwaysIconOn = enable;
        currentObject.OnIsNear(enable);
        currentObject.EnabledHighlightIcon(enable);
    }


    /// <summary>
    /// Used only by the first step of each tutorial, to move the guide on once its first walk ends.
    /// </summary>
    IEnumerator WaitForGuideMovement()
    {
        // Removes any earlier subscription first, so the handler is never attached twice.
        guide.CompleteMovement -= OnCompleteMovement;
        // The handler is attached only after this frame ends, so a CompleteMovement raised before
        // then is not handled.
        yield return new WaitForEndOfFrame();
        guide.CompleteMovement += OnCompleteMovement;
        guide.myCurrentState= GuideAI.GuideStates.Walking;
    }

    /// <summary>
    /// Detaches itself so it runs only once per coroutine, then sends the guide to waypoint 2.
    /// </summary>
    void OnCompleteMovement(int walkProcess)
    {
        guide.CompleteMovement -= OnCompleteMovement;
        guide.AdvancePos(posAI[2].position,false);
    }


    /// <summary>
    /// Accepts 0 (collect), 3 (wash) or 5 (pray); any other value does nothing. Each call adds
    /// subscriptions that are removed only in that tutorial's final step, so a second call before
    /// then would make each event run two steps.
    /// </summary>
    public void StartTutorial(int tutorial)
    {
         switch(tutorial)
        {
            // Only the collect tutorial listens to completeCollect and inventory.finalList,
            // because its steps move on through gathering and delivering rather than through
            // WorkComplete.
            case 0:
            curState = ConventStatesTutotial.StartCollectTutorial;
            doorManager.CrossDoor += AdvanceDoor;
            playerWorks.completeCollect += Advance;
            inventory.finalList += Advance;
            TutorialStates();
            break;

            case 3:
            
            curState = ConventStatesTutotial.StartWashTutorial;
            doorManager.CrossDoor += AdvanceDoor;
            playerWorks.WorkComplete += AdvanceCompleteWork;
            TutorialStates();
            break;
            
            case 5:
            
            curState = ConventStatesTutotial.StartPrayTutorial;
            doorManager.CrossDoor += AdvanceDoor;
            playerWorks.WorkComplete += AdvanceCompleteWork;
            TutorialStates();
            break;
        }
    }
}
