// Stand-in for UnityEngine.RectTransform: a UI transform; anchoredPosition is taken as the local x and y (anchors at the parent's pivot).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPos;
            set => localPos = new Vector3(value.x, value.y, localPos.z);
        }

        public Vector2 sizeDelta { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    }
}
