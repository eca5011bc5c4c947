/*
 * Coordinates the HUD work cards. Initialize collects the child Work_Info cards, parks them, and
 * subscribes to the player's delivery and collect events and to the clock's end event.
 * NewPackWorks deals one card per work, one second apart, into pool positions. CompleteObjective
 * routes delivered items to matching cards and raises CompleteAllTasks when the number of finished
 * cards reaches the pack size. When the clock ends, TwilightIE evaluates each card still in use,
 * reopens the positions and raises endDaySection five seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class Works_Manager : MonoBehaviour
{
    /// <summary>
    /// Receives each card's points and success flag through FinalWork.
    /// </summary>
    public UnityAction<float, bool> endWork;
    public UnityAction<bool> endDaySection;
    public UnityAction CompleteAllTasks;

    [SerializeField]
    private Work_Info[] worksInUse;

    private PoolPositions poolPos;
    private Player_Works playerWork;
    private Clock clock;
    private PlayerAgentMovement playerMove;

    /// <summary>
    /// Finished cards in the current pack. Reset when a pack finishes dealing and when all of its
    /// cards are complete.
    /// </summary>
    private int amountComplete;
    private int activeTasksAmount;
    private bool inFinalTimeDay;

    private bool myBool;

    public void Initialize(PoolPositions poolPositions, Player_Works _player_Works, Clock _clock, PlayerAgentMovement _playerMove)
    {
        poolPos = poolPositions;
        playerWork = _player_Works;
        clock = _clock;
        playerMove = _playerMove;
        // Replaces any inspector value with the child cards, in hierarchy order.
        worksInUse = GetComponentsInChildren<Work_Info>();

        InitializeWorks();

        playerWork.WorkComplete += CompleteObjective;
        playerWork.completeCollect += onCompleteCollect;

        clock.endTime += Twilight;
    }

    private void InitializeWorks()
    {
        for (int i = 0; i < worksInUse.Length; i++)
        {
            worksInUse[i].Initialize(transform.position);
        }
    }

    IEnumerator NewPackWorksIE(Work_Convent[] worksList)
    {
        for (int i = 0; i < worksList.Length; i++)
        {
            // Reads a position id, then passes it to the overload to get the target object.
            int pos = poolPos.SearchPosID();
            SearchNewWork().StartNewWork(worksList[i], poolPos.SearchPosID(pos).transform.position, FinalWork);
            yield return new WaitForSeconds(1);
        }
        // Set only after the last card is dealt, which is worksList.Length seconds after the
        // start.
        activeTasksAmount = worksList.Length;
        amountComplete = 0;
    }
    
    public void NewPackWorks(Work_Convent[] worksList, bool isFinalTimeDay)
    {
        StartCoroutine(NewPackWorksIE(worksList));
        // Set at once while dealing continues in the coroutine, and passed on at the end of the
        // day.
        inFinalTimeDay = isFinalTimeDay;
    }

    private void Twilight()
    {
        StartCoroutine(TwilightIE());
    }

    public IEnumerator TwilightIE()
    {
        // Only cards still in use are evaluated, half a second apart, so their exit slides are
        // staggered.
        for (int i = 0; i < worksInUse.Length; i++)
        {
            if (worksInUse[i].InUse)
            {
                worksInUse[i].EvaluateObjectives();
                yield return new WaitForSeconds(.5f);
            }
        }
        poolPos.OpenPos();
        yield return new WaitForSeconds(5);
        Debug.Log("Entra al final del dia");
        endDaySection(inFinalTimeDay);
    }

    private void FinalWork(float amount, bool isSuccesful)
    {
        endWork(amount, isSuccesful);
    }

    /// <summary>
    /// Returns the first card in child order whose InUse is false.
    /// </summary>
    Work_Info SearchNewWork()
    {
        Work_Info temp = new Work_Info();
        for (int i = 0; i < worksInUse.Length; i++)
        {
            if (!worksInUse[i].InUse)
            {
                temp = worksInUse[i];
                break;
            }
        }
        return temp;
    }

    /// <summary>
    /// Delivers the item to the first matching open card and stops there; that card counts as
    /// complete once its last item is in.
    /// </summary>
    void CompleteObjective(Works_Convent_Type workType, ItemsType item)
    {
        // Example: with a pack of 3, the third card finished by a delivery raises CompleteAllTasks
        // and resets the count.
        int activeWKcompletes = activeTasksAmount;
        for (int i = 0; i < worksInUse.Length; i++)
        {
            if (worksInUse[i].InUse && worksInUse[i].TypeAction == workType && worksInUse[i].IsNeedItem(item))
            {
                worksInUse[i].ItemObtain(item);
                print($"Tarea isDone {worksInUse[i].isDone}  , WorksInUse {worksInUse[i].InUse} , todo es {(worksInUse[i].isDone && worksInUse[i].InUse)}");
                // Counts only when this delivery finished the card.
                if (worksInUse[i].isDone && worksInUse[i].InUse)
                {
                    amountComplete++;
                    print($"Tarea lista numero {amountComplete}  de {activeWKcompletes} tareas y todo es {amountComplete >= activeWKcompletes}");
                    if (amountComplete >= activeWKcompletes)
                    {
                        CompleteAllTasks?.Invoke();
                        amountComplete = 0;
                    }
                }
                break;
            }
        }
        // Movement is re-enabled after every delivery, whether or not it matched a card.
        playerMove.canMove = true;
    }

    private void onCompleteCollect()
    {
        playerMove.canMove = true;
    }
}
