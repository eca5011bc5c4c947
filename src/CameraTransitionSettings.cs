/*
 * Serializable data for one camera move: the Cinemachine virtual camera, its start and end points,
 * a duration, and an optional callback for when the move completes.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class CameraTransitionSettings
{
    [Tooltip("Lugar donde comienza la transición")]
    public Vector3 originPoint;
    [Tooltip("Lugar donde destino la transición")]
    public Vector3 destinyPoint;
    [Tooltip("Tiempo en que tardará la transición")]
    public float transitionTime;
    public UnityAction CallbackOnComplete;
    [Tooltip("Cámara que va a realizar la transición")]
    public CinemachineVirtualCamera cameraToInteract;
}
