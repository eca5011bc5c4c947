using UnityEngine;

/// <summary>
/// Image effect of the main camera: every frame is drawn through its material, whose values the
/// chapters change to grey or dirty the screen.
/// </summary>
public class GrayEffect : MonoBehaviour
{
    public Material material;

    private void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        Graphics.Blit(src, dest, material);
    }
}
