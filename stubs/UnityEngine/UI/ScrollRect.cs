// Stand-in for Unity's ScrollRect (UnityEngine.UI): the normalized scroll positions are kept as
// set (vertical starts at 1, the top; horizontal at 0, the left); content is not moved.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition { get; set; } = 1f;
        public float horizontalNormalizedPosition { get; set; }
    }
}
