/*
 * Number keys 1 to 5 toggle mute on the first five output tracks of the director's timeline.
 * MuteUnmuteTrack flips the track's muted flag, rebuilds the graph so the change applies, and then
 * restores the playback time saved before the rebuild.
 */
using UnityEngine;using UnityEngine.Playables;using UnityEngine.Timeline;public class TimelineTrackController : MonoBehaviour{private PlayableDirector director;
private TimelineAsset timelineAsset;void Start(){director=GetComponent<PlayableDirector>();
timelineAsset=(TimelineAsset)director.playableAsset;}
void Update(){
if(Input.GetKeyDown(KeyCode.Alpha1)){
MuteUnmuteTrack(0);
}else if(Input.GetKeyDown(KeyCode.Alpha2)){
MuteUnmuteTrack(1);}else if(Input.GetKeyDown(KeyCode.Alpha3)){
MuteUnmuteTrack(2);
}else if(Input.GetKeyDown(KeyCode.Alpha4)){
MuteUnmuteTrack(3);
}else if(Input.GetKeyDown(KeyCode.Alpha5)){
MuteUnmuteTrack(4);}}
public void MuteUnmuteTrack(int index){
TrackAsset track=timelineAsset.GetOutputTrack(index);
if(track!=null){
track.muted=!track.muted;
double currentTime=director.time;
director.RebuildGraph();
director.time=currentTime;}
}}
