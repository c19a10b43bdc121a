/*
 * Places a rectangular trigger area against a floor, roof or wall and passes its rectangle to the
 * hit system each frame. initAreaCheck copies the inspector size and arms the hitbox, then calls
 * fitArea. fitArea casts a ray from the object toward the chosen surface and snaps the transform,
 * start and action positions onto it. Each frame Farst refreshes actionPosition and the view test.
 * Hit then builds a rectangle anchored on that surface and passes it to
 * setHitContainerToTaskSystem, which subclasses override. A loop flip swaps floor and roof
 * anchoring through nowAreaFitPosition and snaps the object again.
 */
using L2Base;
using L2Flag;
using L2MobTask;
using UnityEngine;

public abstract class AreaCheckBase : MoveCharacterBase {
    /// <summary>
    /// Chooses which surface the area is anchored to. The anchored edge sits on the object's
    /// position and the box extends away from it; for example, FLOOR puts the bottom edge on the
    /// position and the box reaches up by the height.
    /// </summary>
    public enum AreaFitPosition : int {
        FIX = 0,
        ROOF,
        FLOOR,
        RIGHT_WALL,//←壁
        LEFT_WALL,//→壁
    }

    /// <summary>
    /// Inspector size in world units. initAreaCheck copies it into the lowercase width and height,
    /// which fitArea and the hit rectangles read.
    /// </summary>
    public float Width;
    public float Height;
    public AreaFitPosition FitPosition;
    protected Vector3 checkDir;
    protected float dist;
    protected float adjVal;
    /// <summary>
    /// Set by ActionCharacterFarst from the current scroll view and cleared by Hit, so the
    /// rectangle is sent at most once per in-view check.
    /// </summary>
    protected bool isInView;
    /// <summary>
    /// Anchor point used by Hit. Farst fills it from the scroll controller's conversion of
    /// actionPosition, while refreshHitArea overwrites it with the raw actionPosition.
    /// </summary>
    protected Vector3 hitPos;
    protected Rect hitRect;
    /// <summary>
    /// Anchoring in effect right now. It equals FitPosition except after a flip, when FLOOR and
    /// ROOF are exchanged.
    /// </summary>
    protected AreaFitPosition nowAreaFitPosition;

    protected AreaCheckBase() {
    }

    public void initAreaCheck() {
        fz = 0;
        // Farst does nothing while any of these system flags is raised.
        systemStopFlg = (uint)(SYSTEMFLAG.FADE | SYSTEMFLAG.PLAYER_MOVE | SYSTEMFLAG.SEQUENCE_EVENT | SYSTEMFLAG.BG_EVENT);
        hitRect = new Rect();
        hitbox.go = gameObject;
        isInView = false;
        // These copies must happen before fitArea below, because fitArea measures with the
        // lowercase fields.
        width = Width;
        height = Height;
        hitbox.element = L2Hit.HITELEMENT.ATK_NORMAL;
        hitbox.flag = (uint)(L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.ENEMY);

        nowAreaFitPosition = FitPosition;
        fitArea();
    }

    /// <summary>
    /// Editor preview that draws the box centred half a size away from the position, toward the
    /// inside of the area. It uses FitPosition, not the flipped anchoring.
    /// </summary>
    private void OnDrawGizmos() {
        Vector3 pos = transform.position;
        Gizmos.color = Color.yellow;
        switch (FitPosition) {
            case AreaFitPosition.FIX:
                break;
            case AreaFitPosition.FLOOR:
                pos.y += this.Height * 0.5f;
                break;
            case AreaFitPosition.LEFT_WALL:
                pos.x += this.Width * 0.5f;
                break;
            case AreaFitPosition.RIGHT_WALL:
                pos.x -= this.Width * 0.5f;
                break;
            case AreaFitPosition.ROOF:
                pos.y -= this.Height * 0.5f;
                break;
            default:
                break;
        }
        Gizmos.DrawWireCube(pos, new Vector3(this.width, this.height, 1f));
    }

    protected void showDebugHit(int colorNum, ref Rect targetRect) {
    }

    /// <summary>
    /// Casts a ray from half a size inside the box toward the surface, over the size plus 20 units,
    /// and snaps the coordinate to the hit point truncated to an integer. Example for FLOOR with
    /// height 40 at y 100: the ray starts at y 120 and reaches 60 units down. A hit at y 85.7 gives
    /// y 85; with no hit, y becomes 100 - 60 - 20 = 20.
    /// </summary>
    private void fitArea() {
        Vector3 newPos = transform.position;
        switch (nowAreaFitPosition) {
            case AreaFitPosition.FIX:
                break;
            case AreaFitPosition.FLOOR:
                this.checkDir = Vector3.down;
                this.dist = this.height + 20f;
                this.adjVal = this.height * 0.5f;
                float basePos = newPos.y;
                newPos.y += adjVal;
                RaycastHit hitInfo;
                if (L2Base.L2Math.MyRayCast(ref newPos, ref this.checkDir, out hitInfo, this.dist, true)) {
                    newPos.y = (int)hitInfo.point.y;
                } else {
                    //ヒットしなかったら半分から注視
                    newPos.y = (int)(basePos - dist - adjVal);
                }
                break;
            case AreaFitPosition.ROOF:
                this.checkDir = Vector3.up;
                this.dist = this.height + 20f;
                this.adjVal = this.height * 0.5f;
                basePos = newPos.y;
                newPos.y -= adjVal;
                if (L2Base.L2Math.MyRayCast(ref newPos, ref this.checkDir, out hitInfo, this.dist, true)) {
                    newPos.y = (int)hitInfo.point.y;
                } else {
                    //ヒットしなかったら半分から注視
                    newPos.y = (int)(basePos + dist + adjVal);
                }
                break;
            case AreaFitPosition.LEFT_WALL:
                //右壁
                this.checkDir = Vector3.left;
                this.dist = this.width + 20f;
                this.adjVal = this.width * 0.5f;
                basePos = newPos.x;
                newPos.x += adjVal;
                if (L2Base.L2Math.MyRayCast(ref newPos, ref this.checkDir, out hitInfo, this.dist, true)) {
                    newPos.x = (int)hitInfo.point.x;
                } else {
                    //ヒットしなかったら半分から注視
                    newPos.x = (int)(basePos - dist - adjVal);
                }
                break;
            case AreaFitPosition.RIGHT_WALL:
                //左壁
                this.checkDir = Vector3.right;
                this.dist = this.width + 20f;
                this.adjVal = this.width * 0.5f;
                basePos = newPos.x;
                newPos.x -= adjVal;
                if (L2Base.L2Math.MyRayCast(ref newPos, ref this.checkDir, out hitInfo, this.dist, true)) {
                    newPos.x = (int)hitInfo.point.x;
                } else {
                    //ヒットしなかったら半分から注視
                    newPos.x = (int)(basePos + dist + adjVal);
                }
                break;
            default:
                break;
        }
        // The snapped position becomes the start, backup start and action position, so resets
        // return to the surface rather than to where the object was placed.
        this.transform.position = newPos;
        backUpStartPositon = startPosition = this.transform.position;
        actionPosition = startPosition;
    }

    /// <summary>
    /// Snaps again first, so the base reset sees start positions that are already on the surface.
    /// </summary>
    public override void resetMoveCharacter(bool total_reset) {
        fitArea();
        base.resetMoveCharacter(total_reset);
    }

    /// <summary>
    /// 1ループフリップした時
    /// 反転したのであれば天井と床さんがひっくり返るので注視しなおす
    /// </summary>
    /// <param name="flip"></param>
    public override void resetStartPosition(bool flip) {
        // The base reset runs first; fitArea afterwards overwrites the start positions with the
        // newly snapped ones.
        base.resetStartPosition(flip);
        if (flip) {
            // Only FLOOR and ROOF swap; FIX and wall anchoring keep their current value.
            switch (FitPosition) {
                case AreaFitPosition.FLOOR:
                    //床さんだったので天井に設定
                    nowAreaFitPosition = AreaFitPosition.ROOF;
                    break;
                case AreaFitPosition.ROOF:
                    //天井さんだったので床に設定
                    nowAreaFitPosition = AreaFitPosition.FLOOR;
                    break;
                default:
                    break;
            }
        } else {
            nowAreaFitPosition = FitPosition;
        }
        fitArea();
    }

    /// <summary>
    /// Builds the anchored rectangle from actionPosition, in the same layout Hit uses, for
    /// subclasses that test containment themselves. xMin must be set before xMax: the Rect xMin
    /// setter keeps the old xMax, and the later xMax assignment restores the full width.
    /// </summary>
    protected void refreshHitArea(ref Rect hitArea) {
        hitPos = actionPosition;

        switch (nowAreaFitPosition) {
            case AreaFitPosition.FIX:
                hitArea.xMin = hitPos.x - width * 0.5f;
                hitArea.yMin = hitPos.y - height * 0.5f;
                break;
            case AreaFitPosition.FLOOR:
                hitArea.xMin = hitPos.x - width * 0.5f;
                hitArea.yMin = hitPos.y;
                break;
            case AreaFitPosition.ROOF:
                hitArea.xMin = hitPos.x - width * 0.5f;
                // With ROOF the position is the top edge, so the box hangs down by the full
                // height; for example, y 200 with height 40 gives 160 to 200.
                hitArea.yMin = hitPos.y - height;
                break;
            // With LEFT_WALL the left edge sits on the position and the box extends right; with
            // RIGHT_WALL the right edge sits on it and the box extends left.
            case AreaFitPosition.LEFT_WALL:
                hitArea.xMin = hitPos.x;
                hitArea.yMin = hitPos.y - height * 0.5f;
                break;
            case AreaFitPosition.RIGHT_WALL:
                hitArea.xMin = hitPos.x - width;
                hitArea.yMin = hitPos.y - height * 0.5f;
                break;
            default:
                break;
        }
        hitArea.xMax = hitArea.xMin + width;
        hitArea.yMax = hitArea.yMin + height;
    }

    /// <summary>
    /// Per-frame entry. It returns true without doing anything until the BG scroller is
    /// initialised, or while a stop flag is set. Otherwise it clears somethingHit, runs
    /// ActionCharacterFarst, then restores the transform to the position captured before that call.
    /// A false from ActionCharacterFarst is returned as false and skips the restore.
    /// </summary>
    public override bool Farst() {
        if (!getL2Core().isBGScrollerInited()) {
            //初期化されてない時は何もしない
            return true;
        }
        if ((sys.checkSysFlag((SYSTEMFLAG)systemStopFlg)) != 0) {
            return true;
        }
        somethingHit = false;

        // フリップ座標を見越してずらす
        Vector3 flipOffset = transform.position;
        flipOffset.z -= zDrawOffset;

        //その後フリップベース座標で描画位置をセットする
        if (ActionCharacterFarst()) {
            hitPos = BGAbstractScrollController.fixVector3ToPixelPosition(ref this.actionPosition);
            flipOffset.z += zDrawOffset;
            transform.position = flipOffset;
            return true;
        }

        return false;
    }

    public override bool ActionCharacterFarst() {
        actionPosition = this.transform.position;
        isInView = getL2Core().ScrollSystem.getCurrentView().isInView(actionPosition.x, actionPosition.y);
        return true;
    }

    /// <summary>
    /// The counters are cleared on every call, so the tallies from the hit callbacks cover one
    /// frame. Clearing isInView means a fresh ActionCharacterFarst is needed before the rectangle
    /// is sent again.
    /// </summary>
    public override void Hit() {
        totalDmg = 0;
        totalHit = 0;
        hitResCount = 0;
        if (isInView) {
            isInView = false;
            hitRect.xMin = 0f;
            hitRect.yMin = 0f;

            switch (nowAreaFitPosition) {
                case AreaFitPosition.FIX:
                    hitRect.xMin = hitPos.x - width * 0.5f;
                    hitRect.yMin = hitPos.y - height * 0.5f;
                    break;
                case AreaFitPosition.FLOOR:
                    hitRect.xMin = hitPos.x - width * 0.5f;
                    hitRect.yMin = hitPos.y;
                    break;
                case AreaFitPosition.ROOF:
                    hitRect.xMin = hitPos.x - width * 0.5f;
                    hitRect.yMin = hitPos.y - height;
                    break;
                case AreaFitPosition.LEFT_WALL:
                    hitRect.xMin = hitPos.x;
                    hitRect.yMin = hitPos.y - height * 0.5f;
                    break;
                case AreaFitPosition.RIGHT_WALL:
                    hitRect.xMin = hitPos.x - width;
                    hitRect.yMin = hitPos.y - height * 0.5f;
                    break;
                default:
                    break;
            }

            hitRect.xMax = hitRect.xMin + width;
            hitRect.yMax = hitRect.yMin + height;

            // Sent with hit flag 0 and no sprite container; each subclass decides what reaches the
            // hit system.
            setHitContainerToTaskSystem(hitRect, 0, null);
        }
    }

    /// <summary>
    /// Empty override: this class never writes actionPosition back to the transform, because its
    /// position comes from fitArea.
    /// </summary>
    protected override void setActionPositionToTransformPosition() {
        //nothing to do
    }
}
