// Stand-in for Bones2D's SpriteMesh (a slot's mesh renderer): keeps its sortingOrder only.
using UnityEngine;

namespace Bones2D
{
    public class SpriteMesh : MonoBehaviour
    {
        public int sortingOrder;
    }
}
