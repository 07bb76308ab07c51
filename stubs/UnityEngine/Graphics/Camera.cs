// Stand-in for Unity's Camera (UnityEngine): orthographic projection maths between world and screen
// (pixels, origin bottom-left) from the camera's position and rotation; Render draws nothing into targetTexture.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Test hook: how many times Render ran.
        internal int renderCount;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                    foreach (Camera c in go.GetComponents<Camera>()) if (c.enabled) return c;
                return null;
            }
        }

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture { get; set; }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        public void Render() { renderCount++; }

        // World units per pixel: the view is 2 * orthographicSize high.
        float UnitsPerPixel { get { return pixelHeight == 0 ? 0f : 2f * orthographicSize / pixelHeight; } }

        // z of the result is the distance in front of the camera, along its view (its local +z).
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float k = UnitsPerPixel == 0f ? 0f : 1f / UnitsPerPixel;
            return new Vector3(p.x * k + pixelWidth / 2f, p.y * k + pixelHeight / 2f, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float k = UnitsPerPixel;
            Vector3 p = new Vector3((position.x - pixelWidth / 2f) * k, (position.y - pixelHeight / 2f) * k, position.z);
            return transform.position + transform.rotation * p;
        }
    }
}
