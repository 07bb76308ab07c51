// Stand-in for Unity's Physics2D and RaycastHit2D (UnityEngine): point and ray queries against the
// shapes of every enabled Collider2D on an active object whose layer is in the mask. Results come in
// the order the objects were created; a ray returns the nearest hit (an origin inside a shape hits
// it at distance 0, so a zero direction picks what lies under the point).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Physics2D
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
                if (c.isActiveAndEnabled && ((1 << c.gameObject.layer) & layerMask) != 0) yield return c;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Collider2D c in Colliders(layerMask))
                if (c.Contains(point)) hits.Add(c);
            return hits.ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            float length = direction.magnitude;
            Vector2 d = length > 0f ? direction / length : Vector2.zero;
            RaycastHit2D hit = new RaycastHit2D();
            float best = float.PositiveInfinity;
            foreach (Collider2D c in Colliders(layerMask))
            {
                float t = length > 0f ? c.Cast(origin, d) : c.Contains(origin) ? 0f : -1f;
                if (t >= 0f && t <= distance && t < best)
                {
                    best = t;
                    hit = new RaycastHit2D { collider = c, point = origin + d * t };
                }
            }
            return hit;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }
}
