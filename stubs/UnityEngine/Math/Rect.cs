// Stand-in for Unity's Rect (UnityEngine): x, y, width, height with min/max/size views and Contains.
namespace UnityEngine
{
    public struct Rect
    {
        float m_X;
        float m_Y;
        float m_Width;
        float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_X = x;
            m_Y = y;
            m_Width = width;
            m_Height = height;
        }

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y)
        {
        }

        public static Rect zero => new Rect(0f, 0f, 0f, 0f);

        public float x { get => m_X; set => m_X = value; }
        public float y { get => m_Y; set => m_Y = value; }
        public float width { get => m_Width; set => m_Width = value; }
        public float height { get => m_Height; set => m_Height = value; }
        public Vector2 size { get => new Vector2(m_Width, m_Height); set { m_Width = value.x; m_Height = value.y; } }

        // As Unity: min is (x, y) and max is (x + width, y + height), even for a negative size.
        public Vector2 min => new Vector2(m_X, m_Y);
        public Vector2 max => new Vector2(m_X + m_Width, m_Y + m_Height);

        // Left and bottom edges inclusive, right and top exclusive; z ignored; a negative size contains nothing.
        public bool Contains(Vector3 p) => p.x >= m_X && p.x < m_X + m_Width && p.y >= m_Y && p.y < m_Y + m_Height;

        public bool Equals(Rect o) => m_X == o.m_X && m_Y == o.m_Y && m_Width == o.m_Width && m_Height == o.m_Height;
    }
}
