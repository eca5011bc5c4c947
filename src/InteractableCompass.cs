/*
 * Raises the inspector-wired OnClicked with the indicator's position converted from screen to
 * world coordinates when it is clicked.
 */
using UnityEngine;
using UnityEngine.Events;

public class InteractableCompass : InteractableObjectBase
{
    [SerializeField]
    private IndicatorClicked OnClicked;

    protected override void OnPointerClick()
    => OnClicked?.Invoke(Camera.main.ScreenToWorldPoint(transform.position));
}

[System.Serializable]
public class IndicatorClicked : UnityEvent<Vector3> { }
