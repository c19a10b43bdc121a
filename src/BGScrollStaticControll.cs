/*
 * Animates the camera from its current position to the next view's camera position over a set
 * number of frames. setScroll fixes the start, end, mode and sweep. Each doScrollAction call
 * advances one frame, hands a pixel-snapped point to the camera and returns true. The call that
 * reaches the frame count sets the exact end point and returns false. makeStaticScrollVector must
 * run first, since it gives the end and centre points the camera's z.
 */
using UnityEngine;

public class BGScrollStaticControll : BGAbstractScrollController
{
    private static Vector3 scrollUp;
    private static Vector3 scrollDown;
    private static Vector3 scrollLeft;
    private static Vector3 scrollRight;

    private bool scrolling = false;

    private int nowFrame;
    private int actFrames;
    private float addDelta;

    BGScrollSystem.SCROLL_DIRECTION scr_dir;

    protected Vector3 targetPos;
    protected Vector3 basePos;
    protected Vector3 moveVect;

    protected Vector3 firstPos;
    protected Vector3 finalPos;
    protected Vector3 centerPos;

    private float scrDig;
    private float addDig;
    private float scrHR;
    private float scrVR;

    private int scrMode;
    private float addScrPos;

    public BGScrollStaticControll()
    {
    }

    public void makeStaticScrollVector(float h_vect, float v_vect)
    {

        // These are static, so every instance shares them and each call overwrites them for all.
        scrollUp = new Vector3(0f, v_vect, 0f);
        scrollDown = new Vector3(0f, -v_vect, 0f);
        scrollLeft = new Vector3(-h_vect, 0f, 0f);
        scrollRight = new Vector3(h_vect, 0f, 0f);

        firstPos = new Vector3(0, 0, cntCamera.transform.position.z);
        finalPos = new Vector3(0, 0, cntCamera.transform.position.z);
        centerPos = new Vector3(0, 0, cntCamera.transform.position.z);
    }

    public override bool doScrollAction()
    {
        this.nowFrame++;
        if (this.nowFrame < this.actFrames)
        {
            this.scrDig += this.addDig;
            float r = this.scrDig * 0.017453292f;
            this.moveVect.z = this.centerPos.z;
            switch (this.scrMode)
            {
                // Mode 1 moves x linearly and y along the sine part of the arc, and mode 2 moves y
                // linearly and x along the cosine part. Mode 0 follows a quarter ellipse centred
                // at (final x, start y).
                case 1:
                    this.moveVect.x = this.basePos.x + (this.addScrPos * this.nowFrame);
                    this.moveVect.y = (this.scrVR * Mathf.Sin(r)) + this.centerPos.y;
                    break;
                case 2:
                    this.moveVect.x = (this.scrHR * Mathf.Cos(r)) + this.centerPos.x;
                    this.moveVect.y = this.basePos.y + (this.addScrPos * this.nowFrame);
                    break;
                default:
                    this.moveVect.x = (this.scrHR * Mathf.Cos(r)) + this.centerPos.x;
                    this.moveVect.y = (this.scrVR * Mathf.Sin(r)) + this.centerPos.y;
                    break;
            }
            Vector3 a = BGAbstractScrollController.fixVector3ToPixelPosition(ref this.moveVect);
            this.bgCamera.setTargetPosition(ref a);
            this.scrolling = true;
        }
        else
        {
            // The end point is set without pixel snapping; later calls keep setting it and
            // returning false.
            this.bgCamera.setTargetPosition(ref this.finalPos);
            this.scrolling = false;
        }
        return this.scrolling;
    }

    public void setScroll(ViewProperty currentView, ViewProperty nextView, int moveFrm, Vector3 targetDPos)
    {
        this.basePos = this.cntCamera.transform.position;
        this.finalPos.x = nextView.CameraX;
        this.finalPos.y = nextView.CameraY;

        // When entering a different room that scrolls, the coordinate on the axis whose View index
        // matches comes from targetDPos, clamped to the next view's bounds, instead of from the
        // next view's CameraX or CameraY.
        if (currentView != null && currentView.Room != nextView.Room && nextView.Room.Scrolling)
        {
            if (currentView.ViewX == nextView.ViewX)
            {
                this.finalPos.x = targetDPos.x;
                if (this.finalPos.x < nextView.MinX)
                {
                    this.finalPos.x = nextView.MinX;
                }
                else if (this.finalPos.x > nextView.MaxX)
                {
                    this.finalPos.x = nextView.MaxX;
                }
            }
            else if (currentView.ViewY == nextView.ViewY)
            {
                this.finalPos.y = targetDPos.y;
                if (this.finalPos.y < nextView.MinY)
                {
                    this.finalPos.y = nextView.MinY;
                }
                else if (this.finalPos.y > nextView.MaxY)
                {
                    this.finalPos.y = nextView.MaxY;
                }
            }
        }
        // With one frame, the first doScrollAction goes straight to the end point; with N frames,
        // calls 1 to N-1 interpolate.
        this.actFrames = ((moveFrm > 0) ? moveFrm : 1);
        this.scrHR = this.finalPos.x - this.basePos.x;
        this.scrVR = this.finalPos.y - this.basePos.y;
        this.centerPos.x = this.finalPos.x;
        this.centerPos.y = this.basePos.y;
        this.scrMode = 0;
        this.addScrPos = 0f;
        if (currentView != null)
        {
            if (currentView.ViewX == nextView.ViewX)
            {
                this.scrMode = 2;
                // Per-frame step: start y 0, end y 30 and moveFrm 10 give 3, so frame 4 is at y
                // 12.
                this.addScrPos = (this.finalPos.y - this.basePos.y) / (float)moveFrm;
            }
            else if (currentView.ViewY == nextView.ViewY)
            {
                this.scrMode = 1;
                this.addScrPos = (this.finalPos.x - this.basePos.x) / (float)moveFrm;
            }
        }
        // Picks the start angle so the arc begins at the start point and sweeps 90 degrees toward
        // the end. For example, start (0,0) and end (10,10) sweep from 180 to 90 degrees, so x =
        // 10cos + 10 and y = 10sin each run from 0 to 10.
        if (this.scrVR < 0f)
        {
            this.scrVR *= -1f;
            if (this.scrHR < 0f)
            {
                this.scrHR *= -1f;
                this.scrDig = 0f;
                this.addDig = -90f / (float)this.actFrames;
            }
            else
            {
                this.scrDig = -180f;
                this.addDig = 90f / (float)this.actFrames;
            }
        }
        else if (this.scrHR < 0f)
        {
            this.scrHR *= -1f;
            this.scrDig = 0f;
            this.addDig = 90f / (float)this.actFrames;
        }
        else
        {
            this.scrDig = 180f;
            this.addDig = -90f / (float)this.actFrames;
        }
        this.nowFrame = 0;
    }

    public bool isScrolling()
    {
        // Holds the value from the last doScrollAction and is false before the first call.
        return scrolling;
    }
}
