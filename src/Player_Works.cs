/*
 * Carries out the player's work animations and reports their results when the character controller
 * signals that an animation has finished. Initialize must run before any animation ends, and
 * SetInfo before PlayAnimation or a finished "CompleteWork". NewWork sets the current work spot,
 * and each finished animation uses it and then clears it.
 */
using UnityEngine;
using UnityEngine.Events;

public class Player_Works : MonoBehaviour
{
    public UnityAction<Works_Convent_Type, ItemsType> WorkComplete;
    public UnityAction completeCollect;

    public UnityAction<Works_Convent_Type, ItemsType> WorkStart;
    MyCharacterController myCharacter;

    PlayerAgentMovement playerM;

    Works_Interactable currentWork;
    InventoryConvent inventory;

    PlayerData playerData;
    PlayerComponents playerComponents;

    public Works_Interactable CurrentWork{get{return currentWork;}}
    public void Initialize(MyCharacterController _myCharacter, InventoryConvent _inventory, PlayerAgentMovement playerAgent)
    {
        playerM = playerAgent;
        myCharacter = _myCharacter;
        inventory = _inventory;
        // This is the only place the handler is attached; it is never detached here.
        myCharacter.AnimationComplete += OnCompleteAnimation;
    }

    public void SetInfo(PlayerController playerInfo)
    {
        playerComponents = playerInfo.GetPlayersComponents();
        playerData = playerInfo.GetPlayerData();
    }

    public void NewWork(Works_Interactable nextWork)
    {
        currentWork = nextWork;
    }

    public void DesActiveRef()
    {
        currentWork = null;
    }

    void OnCompleteAnimation(string animation)
    {
       Debug.Log(animation);
        // Adds the spot's item to the inventory, which ignores it when three items are already
        // held, and then raises completeCollect.
        if(animation == "Gather")
        {
             Debug.Log("entra Item "+currentWork.Item);
            inventory.NewItemInList(currentWork.Item);
            inventory.ActivateBasket();
            completeCollect?.Invoke();
            currentWork.EndUse();
            currentWork = null;
             
        }

        if(animation == "CompleteWork" && currentWork)
        {
            playerComponents.playerAgentMovement.blink.EnabledDisable(true);
             Debug.Log( currentWork.TypeWork+" "+ currentWork.Item);
            WorkComplete?.Invoke(currentWork.TypeWork, currentWork.Item);
            // The sound to stop is found by the item's enum name.
            SoundManager.StopSoundByName(currentWork.Item.ToString());
            inventory.ActivateBasket();
            currentWork.EndUse();
            currentWork = null;
          
        }
        if(animation == "Deliver" && currentWork)
        {
            // Sends one Collect completion per carried item, then one completion for the delivery
            // work with No_Need, before clearing the inventory, which raises finalList.
            for(int i =0; i<inventory.ItemsInList.Count; i++)
            {
                 WorkComplete?.Invoke(Works_Convent_Type.Collect, inventory.ItemsInList[i]);
            }
            WorkComplete?.Invoke(currentWork.TypeWork, ItemsType.No_Need);
            currentWork.EndUse();
            inventory.RemoveItemInList();

            currentWork = null;

             // The inventory was just cleared, so this leaves the basket hidden.
             inventory.ActivateBasket();
        }
    }

    public void PlayAnimation()
    {

        if(!currentWork)return;

        // A Leave animation, when the player carries nothing, ends here without any effect.
        if(currentWork.AnimC == AnimationConvent.Leave && playerComponents.playerInventory.ItemsInList.Count==0)return;

        playerComponents.playerAgentMovement.blink.EnabledDisable(false);
        playerComponents.playerAnimator.ChangeAnimation(currentWork.AnimC, true, true);
        // Movement stays blocked until other code turns canMove back on.
        playerM.canMove = false;
       
    }
}
