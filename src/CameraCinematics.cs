/*
 * Holds a set of Cinemachine virtual cameras and records the camera index and cinematics mode most
 * recently passed to SetCameraCinematics.
 */
using UnityEngine;
using Cinemachine;

public class CameraCinematics : MonoBehaviour
{
    [SerializeField] private CinemachineVirtualCamera[] cameras;
    private int currentCameraID;
    private CameraCinematicsType cameraType;
    public enum CameraCinematicsType
    {
        focusTarget
    }

    public void SetCameraCinematics(int cameraID, CameraCinematicsType cinematics)
    {
        currentCameraID = cameraID;
        cameraType = cinematics;
    }

}
