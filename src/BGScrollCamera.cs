/*
 * Stores a target position for a camera and applies it on request. Applying it moves the camera
 * there and moves its registered sub cameras to the same x and y. It then calls onCameraTranslate
 * if x or y differ from the last values sent. setTargetPosition only stores; Farst and
 * forceJumpToTargetPosition apply. forceStart registers with the scene's L2System once, and Init
 * records the start position unless one is already fixed.
 */
using System.Collections.Generic;
using UnityEngine;
using L2Task;
using L2Base;

[ExecuteInEditMode]
public class BGScrollCamera : L2TaskSystemBase
{
    /// <summary>
    /// Last x and y sent to onCameraTranslate.
    /// </summary>
    private float oldX = 0;
    private float oldY = 0;

    public delegate void BGScrollDelegate(float xPos, float yPos);
    public BGScrollDelegate onCameraTranslate;

    private Camera baseCamera;
    private Vector3 targetPosition;

    private bool posSetFlg = false;
    private bool startFlg = false;

    private float renderHeight;
    private float renderWidth;

    private List<GameObject> cameraList;
    private int subCams;
    /// <summary>
    /// Reparents the camera to this object's parent and caches the count that bounds
    /// moveSubCamera's loop.
    /// </summary>
    public void setSubCamera(Camera cam)
    {
        if (cameraList == null)
        {
            cameraList = new List<GameObject>();
        }
        cam.gameObject.transform.SetParent(transform.parent);
        cameraList.Add(cam.gameObject);
        subCams = cameraList.Count;
    }

    public override void pause(int level)
    {
       
    }
    public void forceStart()
    {
        if (startFlg == true)
            return;
        this.startFlg = true;
        this.sys = GameObject.Find("GameSystem").GetComponent<L2System>();
        this.sys.setSceneTask(this, (int)ENTRY_TASKNUM.WEAPON, true);
    }

    public override void Init()
    {
        if (posSetFlg == false)
        {
            oldX = this.transform.position.x;
            oldY = this.transform.position.y;
            targetPosition = transform.position;
            posSetFlg = true;
        }
        baseCamera = GetComponent<Camera>();

        // 解像度固定の都合上、画面サイズを補正
        renderWidth = (float)baseCamera.pixelWidth * 0.25f;
        renderHeight = (float)baseCamera.pixelHeight * 0.25f;
    }

    /// <summary>
    /// Copies only x and y, so each sub camera keeps its own z.
    /// </summary>
    private void moveSubCamera(ref Vector3 pos)
    {
        Vector3 cam;
        for (int i = 0; i < subCams; i++)
        {
            cam = cameraList[i].transform.position;
            cam.x = pos.x;
            cam.y = pos.y;
            cameraList[i].transform.position = cam;
        }
    }

    public override bool Farst()
    {
        transform.position = targetPosition;
        this.moveSubCamera(ref targetPosition);
        this.updateScrollCamera();
        return true;
    }

    public override void Hit()
    {
        
    }

    public override bool Back()
    {
        return true;
    }
    public override void Final()
    {
        if (cameraList != null)
        {
            cameraList.Clear();
            cameraList = null;
        }
    }

    public Camera BaseCamera { get { return baseCamera; } }

    /// <summary>
    /// Measures distance from the target, not the transform, inclusively per axis: with renderWidth
    /// 320 and w 16, an object 336 units away in x passes and one 337 away fails.
    /// </summary>
    public bool isInCameraRange(ref Vector3 objPos, float h, float w)
    {
        float normalW = this.renderWidth + w;
        float normalH = this.renderHeight + h;

        float x = (targetPosition.x > objPos.x) ? targetPosition.x - objPos.x : (objPos.x - targetPosition.x);
        if (x > normalW)
        {
            return false;
        }
        float y = (targetPosition.y > objPos.y) ? targetPosition.y - objPos.y : (objPos.y - targetPosition.y);
        if (y > normalH)
        {
            return false;
        }
        return true;
    }

    public void updateScrollCamera()
    {
        // Exact float comparison, so repeated calls with an unchanged target notify nobody.
        if (oldX != targetPosition.x || oldY != targetPosition.y)
        {
            oldX = targetPosition.x;
            oldY = targetPosition.y;

            if (onCameraTranslate != null)
            {
                onCameraTranslate(oldX, oldY);
            }
        }
    }

    public void updateScrollCameraOnManual()
    {
        // Adopts the transform's current position as the target so listeners learn of a move made
        // elsewhere; sub cameras are not moved here.
        Vector3 v = this.transform.position;
        setTargetPosition(ref v);
        this.updateScrollCamera();
    }

    public void forceJumpToTargetPosition()
    {
        // Overwriting the cached values makes updateScrollCamera see a change, so listeners are
        // notified even if the target did not move.
        oldX = -65535;
        oldY = -65535;
        posSetFlg = true;
        transform.position = targetPosition;
        this.moveSubCamera(ref targetPosition);
        this.updateScrollCamera();
    }

    public void setTargetPosition(ref Vector3 newVec)
    {
        this.targetPosition = newVec;
    }

    public void setTargetPosition(float x, float y)
    {
        // Keeps the camera's current z.
        this.setTargetPosition(x, y, transform.position.z);
    }

    public void setTargetPosition(float x, float y, float z)
    {
        this.targetPosition.Set(x, y, z);
    }
}
