/*
 * Turns a requested offset into a camera target, clamped to the current view's bounds and limited
 * to 7 units per axis per call. On doScrollAction it snaps that target with the base class's pixel
 * fix and passes x and y to the camera, always returning true. doScrollAction uses whatever target
 * setTargetVector or setNowPosition last stored.
 */
using UnityEngine;

public class BGScrollDynamicControll : BGAbstractScrollController
{
    private Vector3 targetPos;
    private Vector3 moveVect;

    private float _negLimH;
    private float _negLimV;
    /// <summary>
    /// The negative limits are derived from these in the constructor, so changing these later does
    /// not affect them.
    /// </summary>
    private float _limitHScrollSize = 7f;
    private float _limitVScrollSize = 7f;

    public BGScrollDynamicControll()
    {
        targetPos = new Vector3();
        moveVect = new Vector3();
        _negLimH = -1 * _limitHScrollSize;
        _negLimV = -1 * _limitVScrollSize;
    }

    public override bool doScrollAction()
    {
        Vector3 a = BGAbstractScrollController.fixVector3ToPixelPosition(ref this.targetPos);
        this.bgCamera.setTargetPosition(a.x, a.y);
        return true;
    }

    public void setNowPosition(Vector3 currentCameraPos)
    {
        targetPos = currentCameraPos;
    }

    public void setTargetVector(ViewProperty currentView, Vector3 target)
    {
        Vector3 currentCameraPos = this.cntCamera.transform.position;

        // The offset is scaled first: if ScreenToScrollSize were 2, an offset of (3, 0, 0) would
        // become (6, 0, 0).
        int ss = BGAbstractScrollController.ScreenToScrollSize;
        target.x *= ss;
        target.y *= ss;
        target.z *= ss;

        targetPos = currentCameraPos + target;

        // Returns before any clamping, leaving moveVect as the previous call set it.
        if (targetPos.Equals(currentCameraPos))
            return;

        // 移動量制限
        if (target.x != 0)
        {
            if (currentView.MinX > this.targetPos.x)
            {
                this.targetPos.x = currentView.MinX;
            }
            else if (currentView.MaxX < this.targetPos.x)
            {
                this.targetPos.x = currentView.MaxX;
            }
            moveVect.x = this.targetPos.x - currentCameraPos.x;

            if (moveVect.x > 0f)
            {
                if (moveVect.x > _limitHScrollSize)
                {
                    moveVect.x = _limitHScrollSize;
                    this.targetPos.x = currentCameraPos.x + moveVect.x;
                }
            }
            else if (moveVect.x < _negLimH)
            {
                moveVect.x = _negLimH;
                this.targetPos.x = currentCameraPos.x + moveVect.x;
            }
        }
        else
        {
            // A zero offset leaves this axis at the camera's own coordinate, unclamped.
            moveVect.x = 0f;
        }
        if (target.y != 0)
        {
            if (currentView.MinY > this.targetPos.y)
            {
                this.targetPos.y = currentView.MinY;
            }
            else if (currentView.MaxY < this.targetPos.y)
            {
                this.targetPos.y = currentView.MaxY;
            }
            moveVect.y = this.targetPos.y - currentCameraPos.y;

            if (moveVect.y > 0f)
            {
                if (moveVect.y > _limitVScrollSize)
                {
                    moveVect.y = _limitVScrollSize;
                    this.targetPos.y = currentCameraPos.y + moveVect.y;
                }
            }
            else if (moveVect.y < _negLimV)
            {
                moveVect.y = _negLimV;
                this.targetPos.y = currentCameraPos.y + moveVect.y;
            }
        }
        else
        {
            moveVect.y = 0f;
        }
    }
}
