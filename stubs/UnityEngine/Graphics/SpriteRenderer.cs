// Stand-in for Unity's SpriteRenderer (UnityEngine): the sprite and tint colour it would draw.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }
}
