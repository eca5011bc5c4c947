using UnityEngine;

/// <summary>
/// The resource drawn over an interactable; it shows only while the player is near it.
/// </summary>
public class ResourceInHead : MonoBehaviour
{
    private void Awake()
    {
        SetActivate(false);
    }

    public void SetActivate(bool activate)
    {
        GetComponent<Renderer>().enabled = activate;
    }
}
