/*
 * Shows an indicator sprite for a set time, then hides it and calls a completion callback. Show
 * enables the renderer, optionally picks a sprite by index and sets the lifetime and callback,
 * while Update counts lifeTime down only while active.
 */
using UnityEngine;
using UnityEngine.Events;
public class SpriteIndicatorComponent : MonoBehaviour{public enum SpriteIndicatorStates{Hidden,Active}
[Tooltip("Sprite encargado de mostrar el sprite indicador")]
[SerializeField]
private SpriteRenderer indicatorSpriteRenderer;
[Tooltip("Sprites que se van a mostrar, se puede dejar vacio")]
[SerializeField]
private Sprite[]spritesToShow;
[Tooltip("Estado actual del sprite indicator")]
[SerializeField]
private SpriteIndicatorStates currentState;
[Tooltip("Tiempo que va a durar el icono")]
[SerializeField]
private float lifeTime;private UnityAction CompleteTime;
private void Awake(){
Hide();
}private void Update(){
// A lifeTime of exactly 0 means no timeout; a positive one ticks down and, once at or below 0, is
// set to 0, so a later Show needs a custom lifetime to time out again.
if(currentState==SpriteIndicatorStates.Active&&lifeTime!=0){
if(lifeTime<=0){
lifeTime=0;CompleteTime?.Invoke();
Hide();return;
}lifeTime-=Time.deltaTime;
}}
public void Show(int?spriteIdTpShow=0,float?customLifetime=null,UnityAction CompleteCallback=null){
currentState=SpriteIndicatorStates.Active;indicatorSpriteRenderer.enabled=true;
if(spriteIdTpShow!=null&&spritesToShow.Length>spriteIdTpShow){
indicatorSpriteRenderer.sprite=spritesToShow[(int)spriteIdTpShow];
}if(customLifetime!=null){
lifeTime=(float)customLifetime;
}if(CompleteCallback!=null){
// A null callback keeps the previous one rather than clearing it.
CompleteTime=CompleteCallback;
}}
public void Hide(){currentState=SpriteIndicatorStates.Hidden;
indicatorSpriteRenderer.enabled=false;
}}
