// Stand-in for UnityEngine.Mesh, Material, Shader, Texture, RenderTexture, Sprite and Font (Unity engine assets), written for this project's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object { }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class RenderTexture : Texture { }

    public class Sprite : Object { }

    public class Font : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        internal Renderer owner;

        public Material() { }
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            shader = source.shader;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

        public void SetColor(string name, Color value) => props[name] = value;
        public void SetTexture(string name, Texture value) => props[name] = value;

        public void CopyPropertiesFromMaterial(Material mat)
        {
            props.Clear();
            foreach (var kv in mat.props) props[kv.Key] = kv.Value;
            mainTextureOffset = mat.mainTextureOffset;
            mainTextureScale = mat.mainTextureScale;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public int vertexCount => vertices.Length;

        public void SetColors(List<Color> inColors) => colors = inColors.ToArray();

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
            colors = new Color[0];
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which recomputes the mesh's bounding box from
        /// its vertices.
        /// </summary>
        public void RecalculateBounds() { }
        /// <summary>
        /// Does nothing here, unlike Unity, which derives vertex normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
    }
}
