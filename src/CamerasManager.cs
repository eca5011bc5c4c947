/*
 * Switches the scene between a perspective and an orthographic Unity camera, keeps a UI camera
 * parented to and matched with whichever one is live, and points Cinemachine virtual cameras at
 * follow targets. The first two SetCameraTarget overloads snapshot the virtual camera's lens into
 * oldCameraConfig through SaveCameraConfiguration before changing it, so RestoreCamera can put
 * those values back later. Saving a new snapshot restores the previous one first. The shared
 * targetObject transform serves both as an offset follow point and as the object LeanTween moves
 * in SetCameraTransition.
 */
using Cinemachine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CamerasManager : MonoBehaviour
{
    /// <summary>
    /// None is the default value of currentCamera until SetOrtographicCamera or
    /// SetPerspectiveCamera runs, and SetActiveCamera treats None like Perspective.
    /// </summary>
    public enum TypeOfCamera{
        None,
        Orthographic,
        Perspective,
    }

    [Header("Current state")]
    [Tooltip("Estado actual de la cámara")]
    [SerializeField] private TypeOfCamera currentCamera;
    [Header("Cameras")]
    [SerializeField] private Camera perspectiveCamera;
    [SerializeField] private Camera orthographicCamera;
    [SerializeField] private Camera uiCamera;
    [Header("Others")]
    [Tooltip("Objeto que se moverá para hacer la transición")]
    public Transform targetObject;

    /// <summary>
    /// Stored by SetCameraTransition and read only when LeanTween finishes, so a later transition
    /// replaces the callback of an earlier one still running.
    /// </summary>
    private UnityAction completeCameraTransition;
    /// <summary>
    /// Holds the lens values of one virtual camera; it stays null until the first save, and
    /// RestoreCamera does nothing while it is null.
    /// </summary>
    private CameraConfiguration oldCameraConfig;

    public void UpdateCameraRoom(RoomController currentRoom, PlayerAgentMovement currentPlayer){
        // Passing true includes inactive children, so the room's virtual camera is found even
        // while its object is disabled; this local shadows the currentCamera field.
        CinemachineVirtualCamera currentCamera = currentRoom.myCamera.GetComponentInChildren<CinemachineVirtualCamera>(true);
        currentCamera.Follow = currentPlayer.transform;
        // Copying the lens size gives the UI camera the same orthographic framing as the room
        // camera.
        uiCamera.orthographicSize = currentCamera.m_Lens.OrthographicSize;
    }

    public void SetCameraTarget(CinemachineVirtualCamera currentCamera, Transform targetToFollow, float? ortographicSize){
        // Saving comes before any change, so the snapshot holds the lens values from before
        // ortographicSize overwrites them.
        SaveCameraConfiguration(currentCamera);
        // The parent GameObject is what gets activated, not the virtual camera's own object.
        currentCamera.transform.parent.gameObject.SetActive(true);
        currentCamera.Follow = targetToFollow;
        // A null size leaves the current lens size as it is.
        if(ortographicSize != null)
        {
            currentCamera.m_Lens.OrthographicSize = ortographicSize.Value;
        }
    }

    /// <summary>
    /// Works like the overload above but first finds the virtual camera under the given parent,
    /// inactive children included; the size defaults to null.
    /// </summary>
    public void SetCameraTarget(Transform currentCameraParent, Transform targetToFollow, float? ortographicSize = null){
        CinemachineVirtualCamera currentCamera = currentCameraParent.GetComponentInChildren<CinemachineVirtualCamera>(true);
        SaveCameraConfiguration(currentCamera);
        currentCamera.transform.parent.gameObject.SetActive(true);
        currentCamera.Follow = targetToFollow;
        if(ortographicSize != null)
        {
            currentCamera.m_Lens.OrthographicSize = ortographicSize.Value;
        }
    }

    /// <summary>
    /// The camera follows targetObject rather than targetToFollow: targetObject is placed under the
    /// target at localPositionDelay, so with (0, 2, 0) the camera tracks a point two units above
    /// it. Unlike the other two overloads, it takes no lens snapshot.
    /// </summary>
    public void SetCameraTarget(Transform currentCameraParent, Transform targetToFollow, Vector3 localPositionDelay, float? ortographicSize)
    {
        CinemachineVirtualCamera currentCamera = currentCameraParent.GetComponentInChildren<CinemachineVirtualCamera>(true);
        print("HEY: " + currentCameraParent);

        currentCamera.transform.parent.gameObject.SetActive(true);
        // The localPosition assignment that follows sets the exact offset regardless of where
        // targetObject was before reparenting.
        targetObject.SetParent(targetToFollow);
        targetObject.localPosition = localPositionDelay;
        currentCamera.Follow = targetObject;
        if (ortographicSize != null)
        {
            currentCamera.m_Lens.OrthographicSize = ortographicSize.Value;
        }
    }

    /// <summary>
    /// Activates the orthographic camera, moves the UI camera onto it at zero local offset with the
    /// same orthographic size, then turns the perspective camera off.
    /// </summary>
    public void SetOrtographicCamera(){
        currentCamera = TypeOfCamera.Orthographic;
        orthographicCamera.gameObject.SetActive(true);
        uiCamera.transform.SetParent(orthographicCamera.transform);
        uiCamera.transform.localPosition = Vector3.zero;
        uiCamera.orthographic = true;
        uiCamera.orthographicSize = orthographicCamera.orthographicSize;
        perspectiveCamera.gameObject.SetActive(false);
        StartCoroutine(DelayForOrtographipSize());
    }

    IEnumerator DelayForOrtographipSize()
    {
        // The field of view is copied at the end of the frame; while uiCamera.orthographic is
        // true, Unity ignores that value.
        yield return new WaitForEndOfFrame();
        Debug.Log("field " + perspectiveCamera.fieldOfView);
        uiCamera.fieldOfView = perspectiveCamera.fieldOfView;
    }

    /// <summary>
    /// Mirror of SetOrtographicCamera: the UI camera moves onto the perspective camera and renders
    /// in perspective mode.
    /// </summary>
    public void SetPerspectiveCamera(){
        currentCamera = TypeOfCamera.Perspective;
        perspectiveCamera.gameObject.SetActive(true);
        uiCamera.transform.SetParent(perspectiveCamera.transform);
        uiCamera.transform.localPosition = Vector3.zero;
        // In perspective mode the UI camera renders with fieldOfView, which DelayForField fills in
        // at the end of the frame.
        uiCamera.orthographic = false;
        orthographicCamera.gameObject.SetActive(false);
        StartCoroutine(DelayForField());
    }

    IEnumerator DelayForField()
    {
        yield return new WaitForEndOfFrame();
        uiCamera.fieldOfView = perspectiveCamera.fieldOfView;
    }

    /// <summary>
    /// Activates the parent of the given camera, then moves targetObject from originPoint to
    /// destinyPoint over transitionTime seconds with LeanTween, and calls CallbackOnComplete when
    /// the move ends.
    /// </summary>
    public void SetCameraTransition(CameraTransitionSettings cameraSettings){
        cameraSettings.cameraToInteract.transform.parent.gameObject.SetActive(true);
        completeCameraTransition = cameraSettings.CallbackOnComplete;
        // Reparenting under this manager detaches targetObject from any target the offset overload
        // attached it to.
        targetObject.SetParent(transform);
        targetObject.transform.position = cameraSettings.originPoint;
        LeanTween.move(targetObject.gameObject, cameraSettings.destinyPoint, cameraSettings.transitionTime).setOnComplete(OnCompleteCameraTransition);
        print("Se realizó el movimiento con la cámara: " + cameraSettings.cameraToInteract.transform.name);
    }

    /// <summary>
    /// LeanTween calls this method, which reads the delegate field only at completion time.
    /// </summary>
    void OnCompleteCameraTransition(){
        completeCameraTransition?.Invoke();
    }

    /// <summary>
    /// Keeps at most one camera's changes pending. For example, save A, change A's size, then save
    /// B: A returns to its saved values and the snapshot now holds B.
    /// </summary>
    void SaveCameraConfiguration(CinemachineVirtualCamera cameraToSave)
    {
        if(oldCameraConfig != null)
        {
            RestoreCamera();
        }
        oldCameraConfig = new CameraConfiguration();
        oldCameraConfig.cinemachineVirtualCamera = cameraToSave;
        oldCameraConfig.ortographicSize = cameraToSave.m_Lens.OrthographicSize;
        oldCameraConfig.fieldOfView = cameraToSave.m_Lens.FieldOfView;
        oldCameraConfig.nearClipPlane = cameraToSave.m_Lens.NearClipPlane;
        oldCameraConfig.farClipPlane = cameraToSave.m_Lens.FarClipPlane;
        oldCameraConfig.dutch = cameraToSave.m_Lens.Dutch;
    }

    /// <summary>
    /// Writes the five saved lens values back and keeps the snapshot, so a second call applies the
    /// same values again.
    /// </summary>
    public void RestoreCamera()
    {
        if (oldCameraConfig == null)
            return;
        CinemachineVirtualCamera cameraToRestore = oldCameraConfig.cinemachineVirtualCamera;
        cameraToRestore.m_Lens.OrthographicSize = oldCameraConfig.ortographicSize;
        cameraToRestore.m_Lens.FieldOfView = oldCameraConfig.fieldOfView;
        cameraToRestore.m_Lens.NearClipPlane = oldCameraConfig.nearClipPlane;
        cameraToRestore.m_Lens.FarClipPlane = oldCameraConfig.farClipPlane;
        cameraToRestore.m_Lens.Dutch = oldCameraConfig.dutch;
    }

    /// <summary>
    /// Toggles only the camera that matches the current mode; when the mode is None, it acts on the
    /// perspective camera.
    /// </summary>
    public void SetActiveCamera(bool enabled)
    {
        if(currentCamera == TypeOfCamera.Orthographic)
        {
            orthographicCamera.gameObject.SetActive(enabled);
        }
        else
        {
            perspectiveCamera.gameObject.SetActive(enabled);
        }
    }
}
