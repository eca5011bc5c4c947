using UnityEngine;

/// <summary>
/// The tutorial's cinematics. The current one plays wherever the tutorial places this object.
/// </summary>
public class TutorialCinematic : MonoBehaviour
{
    [SerializeField] private TimelineInGameplay[] cinematics;

    public TimelineInGameplay currentCinematic { get; private set; }

    public void SetCurrentCinematic(int index) => currentCinematic = cinematics[index];

    public void SetCinematicPosition(Vector3 position) => transform.position = position;

    public void SetActiveCinematic(bool value) => gameObject.SetActive(value);
}
