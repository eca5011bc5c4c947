/*
 * Wires a player's sibling components together and relays work progress to listeners, tagged with
 * playerID. Awake builds fresh PlayerData and PlayerComponents from lookups on this object, hands
 * itself to movement, animator and flip through SetInfo, and subscribes to the work events of
 * whichever action controllers are present. Starting work locks movement and raises
 * PlayerStartWorking, progress passes straight through, and completion unlocks movement. Other
 * scripts then place the player, set task times and route chapter actions to the matching action
 * controller.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
/// <summary>
/// Each event carries playerID so one listener can tell players apart; the update event also passes
/// the current and maximum work amounts.
/// </summary>
public class PlayerController : MonoBehaviour{public UnityAction<int> PlayerStartWorking;
public UnityAction<int, float, float> PlayerUpdateWorking;
public UnityAction<int> PlayerFinishWorking;
[Header("States & Info")]
public PlayerState currentWorkState;
public RoomController currentRoom;
public int playerID;
[Header("Main components")]
[SerializeField]
private PlayerData playerData;
[SerializeField]
private PlayerComponents playerComponents;
[HideInInspector]
public NavMeshAgent navMeshAgent;private void Awake(){
// Data and components must be built before the SetInfo calls, since the receivers read them back
// through GetPlayerData and GetPlayersComponents; the first three SetInfo calls expect those
// components to exist.
SetPlayerData();
SetPlayerComponents();
playerComponents.playerAnimator.SetInfo(this);
playerComponents.playerAgentMovement.SetInfo(this);
playerComponents.playerFlip.SetInfo(this);
if(playerComponents.player_Works){
playerComponents.player_Works.SetInfo(this);
}
if(playerComponents.actionHomeless){
playerComponents.actionHomeless.SetInfo(this);
playerComponents.actionHomeless.WorkStart+=OnPlayerWork;
playerComponents.actionHomeless.WorkUpdate+=OnPlayerWorkUpdate;
playerComponents.actionHomeless.WorkComplete+=OnPlayerEndWork;
}
if(playerComponents.actionOrphans){
playerComponents.actionOrphans.SetInfo(this);
playerComponents.actionOrphans.WorkStart+=OnPlayerWork;
playerComponents.actionOrphans.WorkUpdate+=OnPlayerWorkUpdate;
playerComponents.actionOrphans.WorkComplete+=OnPlayerEndWork;
}
if(playerComponents.actionSick){
playerComponents.actionSick.SetInfo(this);
playerComponents.actionSick.WorkStart+=OnPlayerWork;
playerComponents.actionSick.WorkUpdate+=OnPlayerWorkUpdate;
playerComponents.actionSick.WorkComplete+=OnPlayerEndWork;
}
navMeshAgent=GetComponent<NavMeshAgent>();
}
/// <summary>
/// Overwrites the serialized PlayerComponents with GetComponent results from this object only; any
/// component not found is left null.
/// </summary>
private void SetPlayerComponents(){
playerComponents=new PlayerComponents();
playerComponents.playerAgentMovement=GetComponent<PlayerAgentMovement>();
playerComponents.playerAnimator=GetComponent<PlayerAnimator>();
playerComponents.playerUISignals=GetComponent<PlayerUISignals>();
playerComponents.playerFlip=GetComponent<PlayerFlip>();
playerComponents.player_Works=GetComponent<Player_Works>();
playerComponents.founderDuties=GetComponent<Founder>();
playerComponents.playerInventory=GetComponent<InventoryConvent>();
playerComponents.followable=GetComponent<Followable>();
playerComponents.follower=GetComponent<Follower>();
playerComponents.actionHomeless=GetComponent<ActionHomelessController>();
playerComponents.actionOrphans=GetComponent<ActionOrphansController>();
playerComponents.actionSick=GetComponent<ActionSickController>();
playerComponents.inventoryController=GetComponent<InventoryController>();}
/// <summary>
/// The first Animator found on this object or its children becomes myAnim, and its transform is the
/// one PlayerFlip rotates; an Animator must exist there.
/// </summary>
private void SetPlayerData(){
playerData=new PlayerData();
playerData.myAnim=GetComponentInChildren<Animator>();
playerData.currentCharacter=playerData.myAnim.transform;}
public void SetPlayerInStartPosition(Vector3 customPos){
playerComponents.playerAgentMovement.BackToStartedPosition(customPos);}
/// <summary>
/// All three work actions get the same task time, so each of them must be present.
/// </summary>
public void SetWorkTimes(float workTimeForCurrentDay){
playerComponents.actionOrphans.taskTime=workTimeForCurrentDay;
playerComponents.actionHomeless.taskTime=workTimeForCurrentDay;
playerComponents.actionSick.taskTime=workTimeForCurrentDay;
}public void SetChapter4Works(PlaceInsideAction action, Vector3 placeToMove){
switch(action){
case PlaceInsideAction.FeedOrphan:
playerComponents.actionOrphans.MoveToWorkPlace(placeToMove);
break;
case PlaceInsideAction.FeedHomeless:
playerComponents.actionHomeless.MoveToWorkPlace(placeToMove);
break;
case PlaceInsideAction.FeedSick_0:
case PlaceInsideAction.FeedSick_1:
case PlaceInsideAction.FeedSick_2:
case PlaceInsideAction.TakeCareSick_0:
case PlaceInsideAction.TakeCareSick_1:
case PlaceInsideAction.TakeCareSick_2:
playerComponents.actionSick.MoveToWorkPlace(placeToMove);
break;
}}public GameObject PlayerObject(){
return gameObject;
}public PlayerData GetPlayerData(){
return playerData;
}public PlayerComponents GetPlayersComponents(){
return playerComponents;
}public void Initialized(MouseInputManager inputManager=null){
// While movement is null, tries again after half a second and skips the setup below.
if(playerComponents.playerAgentMovement==null){
Invoke("Initialized",0.5f);
return;
}
playerComponents.playerAgentMovement.Initialized(0,0);
if(inputManager){
playerData.inputManager=inputManager;
}}public void UpdateChapter5Section(float walkLimitSpeed, float runLimitSpeed, Chapter5Dresses chapter5Dresses){
if(playerComponents.playerAgentMovement==null){
return;
}
playerComponents.playerAgentMovement.UpdateChapter5Section(walkLimitSpeed,
runLimitSpeed, chapter5Dresses);
}public void UpdateChapter4Section(float walkLimitSpeed, float runLimitSpeed){
if(playerComponents.playerAgentMovement==null){
return;
}
playerComponents.playerAgentMovement.UpdateChapter4Section(walkLimitSpeed,
runLimitSpeed);
}private void OnPlayerWork(){
playerComponents.playerAgentMovement.canMove=false;
PlayerStartWorking?.Invoke(playerID);
}private void OnPlayerWorkUpdate(float currentWorkAmount, float maxWorkAmount){
PlayerUpdateWorking?.Invoke(playerID,
currentWorkAmount, maxWorkAmount);
}private void OnPlayerEndWork(){
playerComponents.playerAgentMovement.canMove=true;
PlayerFinishWorking?.Invoke(playerID);
}}
