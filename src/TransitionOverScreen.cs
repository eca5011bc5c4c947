using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flies a UI image with spriteToShow from originPoint to destinyPoint (local positions) and then
/// reports it is done.
/// </summary>
public class TransitionOverScreen : MonoBehaviour
{
    public Vector2 originPoint;
    public Vector2 destinyPoint;
    public Sprite spriteToShow;

    [SerializeField] private float transitionTime = 1f;

    public void StartDestination(Action<TransitionOverScreen> completed)
    {
        GetComponent<Image>().sprite = spriteToShow;
        transform.localPosition = originPoint;
        LeanTween.moveLocal(gameObject, destinyPoint, transitionTime).setOnComplete(() => completed(this));
    }
}
