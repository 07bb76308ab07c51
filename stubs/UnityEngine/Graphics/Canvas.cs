// Stand-in for Unity's Canvas (UnityEngine): nothing is laid out or drawn; the sorting order is kept.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
