/*
 * Sets Animator parameters by name on the current character: SetInfo must run before SetAnimator
 * caches the Animator, and until that cache is filled every setter does nothing.
 */
using UnityEngine;
public class PlayerAnimator : MonoBehaviour{
private Animator animator;
private PlayerData playerData;
public void SetInfo(PlayerController playerInfo){
playerData=playerInfo.GetPlayerData();}
public void SetAnimator(){
if(playerData.currentCharacter){
animator=playerData.currentCharacter.GetComponent<Animator>();}}
/// <summary>
/// The parameter name comes from ToString, so an enum passes its member name; with isTrigger set,
/// activate is ignored.
/// </summary>
public void ChangeAnimation<T>(T animation,bool isTrigger =false,bool activate=true){
if(animator){
if(!isTrigger){
animator.SetBool(animation.ToString(),activate);return;}else{
animator.SetTrigger(animation.ToString());}}}
public void SetAnimatorParameter<T>(T parameterID,bool parameterValue){
if(animator){
animator.SetBool(parameterID.ToString(),parameterValue);}}
public void ChangeAnimation<T>(T animation, float value){
if(animator){animator.SetFloat(animation.ToString(),
value);}}public void DesactiveAnimations(){
// Only bool parameters are reset to false; triggers and floats keep their values.
if(animator){for(int i=0;
i<animator.parameterCount;
i++){if(animator.parameters[i].type==AnimatorControllerParameterType.Bool){
animator.SetBool(animator.parameters[i].name,false);}}}}
}
