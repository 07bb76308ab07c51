// Stand-in for Unity's Rigidbody2D and Collision2D (UnityEngine): the body's values are kept as set
// (no simulation); a Collision2D is what the host passes to OnCollisionEnter2D/Exit2D.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }
}
