/*
 * At start, mutes the AudioSource unless audio and music are both enabled.
 */
using UnityEngine;
public class PlayableAudioTrack : MonoBehaviour{
AudioSource source;
private void Start(){
source=GetComponent<AudioSource>();
source.mute=!(Constants.IsAudioActive &&
Constants.IsMusicActive);
}
}
