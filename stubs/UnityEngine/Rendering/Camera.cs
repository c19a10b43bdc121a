// Stand-in for UnityEngine.Camera and CameraClearFlags (Unity engine rendering), written for this project's callers.
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public float farClipPlane { get; set; } = 1000f;
        public Color backgroundColor { get; set; } = Color.black;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// This is the full screen width here, whereas Unity takes the camera's viewport rect and
        /// target texture into account.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // The view is an orthographic box around transform.position, 2*orthographicSize high.
        Vector3 Half => new Vector3(orthographicSize * pixelWidth / pixelHeight, orthographicSize, 0f);

        /// <summary>
        /// Maps as an unrotated orthographic view whatever the camera's rotation or orthographic
        /// flag, unlike Unity, which applies the camera's rotation and projection.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position, h = Half;
            return new Vector3((p.x - c.x) / (2f * h.x) + 0.5f, (p.y - c.y) / (2f * h.y) + 0.5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position, h = Half;
            return new Vector3(c.x + (v.x - 0.5f) * 2f * h.x, c.y + (v.y - 0.5f) * 2f * h.y, c.z + v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) =>
            ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
    }
}
