// Stand-in for UnityEngine.Canvas: the values a canvas is given (nothing is drawn).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public string sortingLayerName { get; set; } = "Default";
    }
}
