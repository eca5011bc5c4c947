using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Highlights a UI image by tinting it with highlightColor, and gives its own color back.
/// </summary>
public class HighlightColor : MonoBehaviour
{
    [SerializeField] private Color highlightColor = Color.yellow;

    private Color? normalColor;

    public void SetEnabled()
    {
        Graphic graphic = GetComponent<Graphic>();
        normalColor ??= graphic.color;
        graphic.color = highlightColor;
    }

    public void SetDisabled()
    {
        if (normalColor.HasValue)
        {
            GetComponent<Graphic>().color = normalColor.Value;
        }
    }
}
