/*
 * Turns the character left or right by rotating its transform 180 degrees around Y and flipping
 * local Z scale, with a 0.1 second cooldown kept in PlayerData.canRotate. LookAt chooses the side
 * from where the target lies relative to this object's right axis.
 */
using UnityEngine;
public class PlayerFlip : MonoBehaviour{
public bool lookingLeft;
private PlayerData playerData;
private PlayerComponents playerComponents;
public void SetInfo(PlayerController playerInfo){
playerComponents=playerInfo.GetPlayersComponents();
playerData=playerInfo.GetPlayerData();
}private void Start(){Rotate(false,false);
}public void Rotate(bool left, bool canRotateStartsTrue=false){
if(canRotateStartsTrue){playerData.canRotate=true;
}if((!playerData.canRotate&&!playerComponents.playerUISignals.signalPress)){
return;
}if(playerData.invertedRotation){left=!left;}
if(left){playerData.currentCharacter.localRotation=Quaternion.identity;
playerData.currentCharacter.localScale=new Vector3(playerData.currentCharacter.localScale.x,
playerData.currentCharacter.localScale.y,1);playerData.lookRight=true;
if(playerComponents.playerAgentMovement.HasPath && !lookingLeft){
playerComponents.playerAgentMovement.SetAgentVelocity(Vector3.zero);
}
lookingLeft=true;}else{
playerData.currentCharacter.localRotation=Quaternion.Euler(0,
180,0);
playerData.currentCharacter.localScale=new Vector3(playerData.currentCharacter.localScale.x,
playerData.currentCharacter.localScale.y,-1);
playerData.lookRight=false;
if(playerComponents.playerAgentMovement && lookingLeft){
playerComponents.playerAgentMovement.SetAgentVelocity(Vector3.zero);
}
lookingLeft=false;
}playerData.canRotate=false;
Invoke("CanRotateDelay",0.1f);
}
public void LookAt(Vector3 target){
// Example: from the origin with no rotation, a target at (-2,0,0) gives a dot product of -1, so
// the call turns left.
Rotate(Vector3.Dot((target-
transform.localPosition).normalized,
transform.TransformDirection(Vector3.right))<0,
false);
}
private void CanRotateDelay(){
playerData.canRotate=true;}
}
