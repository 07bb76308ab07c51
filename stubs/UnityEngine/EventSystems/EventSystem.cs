// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the game only switches it off and on
// (`enabled`) to block input; no events are dispatched from here.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
    }
}
