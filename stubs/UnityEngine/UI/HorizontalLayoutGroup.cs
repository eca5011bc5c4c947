// Stand-in for UnityEngine.UI.HorizontalLayoutGroup: the component only (no layout is computed).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : UIBehaviour
    {
    }
}
