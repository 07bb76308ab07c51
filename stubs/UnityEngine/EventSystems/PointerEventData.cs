// Stand-in for Unity's BaseEventData and PointerEventData (UnityEngine.EventSystems): the event a
// pointer handler receives; a test builds one to click like a player.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public bool dragging { get; set; }
    }
}
