// Stand-in for Bones2D's SpriteFrame (a slot's frame renderer): keeps its sortingOrder only.
using UnityEngine;

namespace Bones2D
{
    public class SpriteFrame : MonoBehaviour
    {
        public int sortingOrder;
    }
}
