using UnityEngine;

[ExecuteInEditMode]
public class PlaceholderAmbientLight : MonoBehaviour
{
    /// <summary>
    /// Sets the scene's ambient light once at Start from dayTime: 0 for day, 1 for midday, 2 for
    /// sunset, 3 for night.
    /// </summary>
    [SerializeField] private Color dayColor = new Color(192f, 189f, 182f, 255f);
    [SerializeField] private Color middayColor = new Color(204f, 194f, 175f, 255f);
    [SerializeField] private Color sunsetColor = new Color(157f, 139f, 134f, 255f);
    [SerializeField] private Color nightColor = new Color(46f, 46f, 76f, 255f);

    [SerializeField] private int dayTime;

    #region Core

    void Start()
    {
        // Any other dayTime value leaves the ambient light unchanged.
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
