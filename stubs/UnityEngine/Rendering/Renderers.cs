// Stand-in for UnityEngine.Renderer, SpriteRenderer, MeshRenderer, MeshFilter, TextMesh, Light and WindZone (Unity engine rendering components), written for this project's callers.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[1];

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;

        // Reading material(s) gives this renderer its own copies, made once; empty slots get a fresh material.
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++)
                    if (shared[i] == null || shared[i].owner != this)
                        shared[i] = new Material(shared[i]) { owner = this };
                return shared;
            }
            set { shared = value ?? new Material[0]; }
        }

        public Material material
        {
            get { if (shared.Length == 0) shared = new Material[1]; return materials[0]; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; if (value != null) value.owner = this; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            get { return sharedMesh ?? (sharedMesh = new Mesh()); }
            set { sharedMesh = value; }
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class WindZone : Component { }
}
