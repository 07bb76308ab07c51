// Stand-in for Unity's CanvasGroup (UnityEngine): alpha and the interactable/raycast switches, kept.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
