using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Highlights a sprite or a UI image through the "_Highlight" value of its material.
/// </summary>
public class HighlightBase : MonoBehaviour
{
    public void SetEnabled()
    {
        Material.SetFloat("_Highlight", 1);
    }

    public void SetDisabled()
    {
        Material.SetFloat("_Highlight", 0);
    }

    private Material Material => TryGetComponent(out Renderer spriteRenderer) ? spriteRenderer.material : GetComponent<Graphic>().material;
}
