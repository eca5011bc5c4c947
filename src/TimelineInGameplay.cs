/*
 * Wraps a PlayableDirector with a tracked state and pauses it on Awake. Play stores a completion
 * callback; OnActionTimeline and OnCompleteTimeline are entry points, each action call raising
 * ActionEvent with a running count that completion resets to 0.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Events;
public class TimelineInGameplay : MonoBehaviour{
public enum TimelineState{Paused,Playing,Stopped,Completed}[Tooltip("Estdo actual del timeline")]
[SerializeField]
private TimelineState currentTimelineState;
private PlayableDirector director;
public UnityAction CompleteTimeline;
private int currentActionTimeProcess;
public UnityAction<int> ActionEvent;
private void Awake(){
director=GetComponent<PlayableDirector>();
if(!director)
Debug.LogError("No se ha encontrado el director");Pause();}
public void Play(UnityAction CompleteTimeline=null){
this.CompleteTimeline=CompleteTimeline;
director.Play();
currentTimelineState=TimelineState.Playing;
}
public void Resume(){
director.Resume();
currentTimelineState=TimelineState.Playing;
}public void Pause(){
director.Pause();
currentTimelineState=TimelineState.Paused;
}public void Stop(){
director.Stop();
currentTimelineState=TimelineState.Stopped;
}public void OnActionTimeline(int eventId){
// eventId is not used: the first call sends 0, the next 1, and so on.
ActionEvent?.Invoke(currentActionTimeProcess++);
}
public void OnCompleteTimeline(){ currentActionTimeProcess=0;
currentTimelineState=TimelineState.Completed;
CompleteTimeline?.Invoke();}
}
