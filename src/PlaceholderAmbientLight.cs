/*
 * Sets the scene's ambient light once at Start from one of four serialized colours chosen by
 * dayTime. ExecuteInEditMode makes this also run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlaceholderAmbientLight : MonoBehaviour
{
    [SerializeField] private Color dayColor = new Color32(192, 189, 182, 255);
    [SerializeField] private Color middayColor = new Color32(204, 194, 175, 255);
    [SerializeField] private Color sunsetColor = new Color32(157, 139, 134, 255);
    [SerializeField] private Color nightColor = new Color32(46, 46, 76, 255);

    [SerializeField] private int dayTime;

    #region Core

    void Start()
    {
        // dayTime values 0 to 3 select day, midday, sunset and night; any other value leaves
        // RenderSettings.ambientLight unchanged.
        if (dayTime == 0) {
            RenderSettings.ambientLight = dayColor;
        }
        
        if (dayTime == 1) {
            RenderSettings.ambientLight = middayColor;
        }
        
        if (dayTime == 2) {
            RenderSettings.ambientLight = sunsetColor;
        }
        
        if (dayTime == 3) {
            RenderSettings.ambientLight = nightColor;
        }
    }
    
    #endregion
}
