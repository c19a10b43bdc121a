/*
 * Tints the camera image: each frame OnRenderImage copies mixColor into the material's _Color and
 * blits the source frame through that material to the output, so the setters take effect from the
 * next rendered frame.
 */
using UnityEngine;

public class CameraColorChangeEffect : MonoBehaviour {
    [SerializeField]
    Material m_Material;

    [SerializeField]
    RenderTexture destTexture;
    public Color mixColor;


    public void setClearColor() {
        mixColor.a = 0.0f;
        mixColor.r = 0.0f;
        mixColor.g = 0.0f;
        mixColor.b = 0.0f;
    }


    public void setColor( Color newColor ) {
        mixColor = newColor;
    }

    /// <summary>
    /// Arguments come alpha first, unlike the r, g, b, a order of the Color constructor.
    /// </summary>
    public void setColor(float a, float r, float g, float b ) {
        mixColor.a = a;
        mixColor.r = r;
        mixColor.g = g;
        mixColor.b = b;
    }

    private void OnRenderImage(RenderTexture src, RenderTexture dest) {

        m_Material.SetColor("_Color", mixColor);

        // The tinted result goes to dest, the camera output.
        Graphics.Blit(src, dest, m_Material);
    }
}
