// What the loading timeline's signal does in the editor: at the timeline's end it calls
// LoadingBehaviour.OnCompleteLoading.
using UnityEngine;
using UnityEngine.Playables;

public class LoadingSignal : MonoBehaviour
{
    void Awake()
    {
        GetComponent<PlayableDirector>().stopped += director => GetComponent<LoadingBehaviour>().OnCompleteLoading();
    }
}
