// Stand-in for Unity's TrailRenderer (UnityEngine): the trail colours are only kept.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public Color startColor { get; set; } = new Color(1f, 1f, 1f, 1f);
        public Color endColor { get; set; } = new Color(1f, 1f, 1f, 1f);
    }
}
