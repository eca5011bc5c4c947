/*
 * Shows one face object at a time by hiding every entry in faces and then enabling the entry at
 * faceId.
 */
using UnityEngine;

public class JeanneAgeController : MonoBehaviour
{
    [SerializeField]GameObject[] faces;

    public void SetFace(int faceId)
    {
        for (int i = 0; i < faces.Length; i++)
        {
            faces[i].SetActive(false);
        }
        faces[faceId].SetActive
            (true);
    }
}
