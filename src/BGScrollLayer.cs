/*
 * Positions a background layer from absolute camera coordinates for parallax and switches its
 * attached cameras on and off.
 */
using UnityEngine;

public class BGScrollLayer : MonoBehaviour
{
    public float xSpeed = 0;
    public float ySpeed = 0;
    public float xOffset = 0;
    public float yOffset = 0;

    public int materialNo = 0;
    public Camera myCamera = null;
    public Camera extCamera = null;
    public virtual void ScrollLayer(float xAbs, float yAbs)
    {
        Vector3 pos = this.transform.position;

        // The layer follows (1 - speed) of the camera coordinate: xAbs 100, xSpeed 0.25 and
        // xOffset 0 give x 75; z is unchanged.
        pos.x = (xAbs - (xAbs * xSpeed)) + xOffset;
        pos.y = (yAbs - (yAbs * ySpeed)) + yOffset;

        this.transform.position = pos;
    }

    public void setCameraOff()
    {
        if (extCamera != null)
            extCamera.enabled = false;
        if(myCamera != null)
            myCamera.enabled = false;
    }
    public void setExtCameraActive(bool active)
    {
        // Clears the render texture only when the enabled state actually changes.
        if (extCamera != null && extCamera.enabled != active)
        {
            Graphics.SetRenderTarget(extCamera.targetTexture);
            GL.Clear(true, true, Color.clear);
            extCamera.enabled = active;
        }
    }
    public bool isExtCameraActive()
    {
        if (extCamera != null)
            return extCamera.enabled;
        else
            return false;
    }

}
