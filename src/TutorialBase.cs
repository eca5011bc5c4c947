using System;
using UnityEngine;

/// <summary>
/// Base of a tutorial: the guide that shows the player the way, the cinematic it plays, and the
/// event raised once it is over.
/// </summary>
public class TutorialBase : MonoBehaviour
{
    [SerializeField] protected GuideAIChapter4 guide;
    [SerializeField] protected TutorialCinematic cinematic;

    public event Action TutorialComplete;

    protected void CompleteTutorial() => TutorialComplete?.Invoke();
}
