// Stand-in for UnityEngine.EventSystems.EventSystem: the current one, and whether the pointer is over UI, as the host sets it.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        // Set by the host or a test: true while the pointer is over a UI object.
        public bool pointerOverGameObject;

        public bool IsPointerOverGameObject() => pointerOverGameObject;

        void OnEnable() => current = this;

        void OnDisable()
        {
            if (current == this) current = null;
        }
    }
}
