/*
 * Makes a block that the player can push sideways. It slides off a ledge when it loses support,
 * falls and lands under gravity, and can be locked in place. groundBack reads the player's push
 * action and steps the fz state from idle (0) through winding up (1) to moving (2). groundFirst
 * detects lost support and starts a slip (3), ends a slip, or handles a landing. Both set
 * attackDir, which Hit turns into a thin rectangle on the block's leading edge. Terrain probes are
 * box casts sized from width and height, which groundInit fills in, and the block's own colliders
 * are switched off around each probe and move.
 */
using UnityEngine;
using L2Base;
using L2Flag;
using L2MobTask;
using mapDataControl;

/// <summary>
/// 押す為のオブジェクトに付けるスクリプトです。
/// </summary>
public class PushObjectScript : GroundCharacter
{
    //---------------------------------プロパティ
    [Tooltip("このフラグがONだと初期位置がFinished Positionになります。")]
    public L2FlagBoxParent[] finishFlag;
    /// <summary>
    /// Used through finishedPositionFix, which resetStartPosition and groundInit derive from this
    /// value.
    /// </summary>
    [Tooltip("Finish FlagがONの状態でリセットされた場合の初期位置です。\n設定はグローバル座標です。Unityのインスペクタ上の座標はローカル座標なので注意してください。")]
    public Vector3 finishedPosition;
    [Tooltip("このチェックがONだと、Finish FlagがONの状態でリセットされた場合、このブロックを押しても動かなくなります。")]
    public bool finishLock = false;
    [Space]
    [Tooltip("このオブジェクトを押した時の速度です。")]
    public float baseMoveSpeed = 0.5f;
    [Tooltip("このオブジェクトが滑り落ちる時の横移動速度です。")]
    public float baseSlipMoveSpeed = 1.0f;
    [Space]
    [Tooltip("これにチェックが入っているとグローブが無いと押せません。")]
    public bool glove = true;
    [Space]
    [Tooltip("このオブジェクトの地形接触判定用矩形サイズです。押す為のコライダーと地形接触判定が別の場合に設定して下さい。未設定の場合はコライダーの大きさで判定します。")]
    public Vector2 ColSize;

    //------------------------------
    protected int pushCount = 0;
    /// <summary>
    /// The first child BoxCollider; when ColSize is left at zero, its size supplies width and
    /// height.
    /// </summary>
    protected BoxCollider myCol;
    protected MeshCollider myMesh;
    /// <summary>
    /// Every child collider, switched as a group by setMeshEnabled.
    /// </summary>
    protected BoxCollider[] allBoxes;
    protected MeshCollider[] allMeshed;
    /// <summary>
    /// Half extents for the wall box casts: half the width, half the height and 1 in z.
    /// </summary>
    protected Vector3 myBox;
    /// <summary>
    /// Same as myBox but 0.25 narrower in x, used by the roof and floor casts.
    /// </summary>
    protected Vector3 myBoxUD;
    protected bool locked;
    /// <summary>
    /// finishedPosition with y negated when the stage is flipped; resetActionCharacter places the
    /// block here.
    /// </summary>
    protected Vector3 finishedPositionFix;
    protected Rect atkRect;
    /// <summary>
    /// Box for checkSlip: a quarter of the width in x, 1 in y and 1 in z.
    /// </summary>
    protected Vector3 slipCheckVect;
    /// <summary>
    /// X position at the last push sound; another sound plays once the block has moved more than 12
    /// units from it.
    /// </summary>
    protected float pushSoundX = 0;
    /// <summary>
    /// Edge that Hit strikes with: 0 up, 1 right, 2 down, 3 left, and -1 for none, which makes Hit
    /// register nothing.
    /// </summary>
    protected int attackDir = -1;

    /// <summary>
    /// このオブジェクトを押せないようにします。
    /// </summary>
    public void lockObject()
    {
        // groundBack treats a locked block as not pushable, and resetActionCharacter clears the
        // flag only on a total reset.
        locked = true;
        // Setting preLocMode as well as locMode means groundBack takes its off-ground branch,
        // which clears fz and pushCount, and the next groundFirst does not take its
        // left-the-ground branch.
        this.preLocMode = this.locMode = LocationMode.GONE;
    }

    /// <summary>
    /// このオブジェクトの地形判定用メッシュのActiveを制御します。
    /// </summary>
    /// <param name="flg"></param>
    protected void setMeshEnabled(bool flg)
    {
        // The arrays are null until groundInit fills them, so calls before that do nothing.
        if (allBoxes != null)
        {
            int max = allBoxes.Length;
            for (int i = 0; i < max; ++i)
            {
                allBoxes[i].enabled = flg;
            }
        }
        if (allMeshed != null)
        {
            int max = allMeshed.Length;
            for (int i = 0; i < max; ++i)
            {
                allMeshed[i].enabled = flg;
            }
        }
    }

    /// <summary>
    /// 体当たり判定をセットします。
    /// </summary>
    public override void Hit()
    {
        // Clears the hit tallies before a new hitbox is built.
        this.totalDmg = 0;
        this.totalHit = 0;
        this.totalGuard = 0;
        this.totalShield = 0;
        this.hitResCount = 0;

        Vector2 hitCen = new Vector2();
        hitCen.x = 0;
        hitCen.y = 0;
        // centerHeightMode sets where actionPosition lies on the block: with 0 it is the bottom
        // (the top edge is y + height), with 1 it is the middle, and otherwise the top. For
        // example, right-edge hit, mode 0, position (100, 50) and a 32 by 32 block give hitCen
        // (116, 66).
        switch (attackDir)
        {
            case 0: // up
                hitCen.x = actionPosition.x;
                switch(centerHeightMode){
                    case 0:
                        hitCen.y = actionPosition.y + height;
                        break;
                    case 1:
                        hitCen.y = actionPosition.y + (height * 0.5f);
                        break;
                    default:
                        hitCen.y = actionPosition.y;
                        break;
                }
                // The strip is 10 units thick across the edge and spans the full width or height
                // along it.
                atkRect.center = hitCen;
                atkRect.width = this.width;
                atkRect.height = 10.0f;
                break;
            case 1: // right
                hitCen.x = actionPosition.x + (width * 0.5f);
                switch (centerHeightMode)
                {
                    case 0:
                        hitCen.y = actionPosition.y + (height * 0.5f);
                        break;
                    case 1:
                        hitCen.y = actionPosition.y;
                        break;
                    default:
                        hitCen.y = actionPosition.y - (height * 0.5f);
                        break;
                }
                atkRect.center = hitCen;
                atkRect.width = 10.0f;
                atkRect.height = this.height;
                break;
            case 2: // down
                hitCen.x = actionPosition.x;
                switch (centerHeightMode)
                {
                    case 0:
                        hitCen.y = actionPosition.y;
                        break;
                    case 1:
                        hitCen.y = actionPosition.y - (height * 0.5f);
                        break;
                    default:
                        hitCen.y = actionPosition.y - height;
                        break;
                }
                atkRect.center = hitCen;
                atkRect.width = this.width;
                atkRect.height = 10.0f;
                break;
            case 3: // left
                hitCen.x = actionPosition.x - (width * 0.5f);
                switch (centerHeightMode)
                {
                    case 0:
                        hitCen.y = actionPosition.y + (height * 0.5f);
                        break;
                    case 1:
                        hitCen.y = actionPosition.y;
                        break;
                    default:
                        hitCen.y = actionPosition.y - (height * 0.5f);
                        break;
                }
                atkRect.center = hitCen;
                atkRect.width = 10.0f;
                atkRect.height = this.height;
                break;
            // attackDir is -1, so nothing moved this frame and no hitbox is sent.
            default:
                return;
        }

        // The weapon id is taken from sys before the rectangle is handed over by reference.
        hitbox.weapon_id = sys.getWeaponID();
        hitbox.hit = atkRect;
        sys.setHitData(ref this.hitbox);
    }

    /// <summary>
    /// この足場を操作する処理です。GroundCharacterを継承した時に追加してください。
    /// </summary>
    public override bool groundBack()
    {
        // The position before any move is kept so that the delta applied to the player can be
        // taken at the end.
        Vector3 basePos = this.actionPosition;
        Vector2 moveV = new Vector2();
        moveV.x = 0;
        moveV.y = 0;

        // Colliders are off for the whole method so that the wall casts cannot hit this block;
        // every return path turns them back on.
        setMeshEnabled(false);

        float result;

        Vector3 storePos = this.actionPosition;
        // Cleared so that only a push step made in this call sets a hit direction again.
        this.attackDir = -1;

        // In mode 0 the wall checks work from a point raised by centerHeightValue; the same offset
        // is removed before storing at the end.
        if (0 == centerHeightMode)
        {
            storePos.y += centerHeightValue;
        }

        if (LocationMode.GROUND == this.locMode)
        {

            // Pushing is refused while sliding (fz 3), while locked, or while any system flag in
            // systemStopFlg is raised.
            if (3 == fz ||
                locked ||
                0 != sys.getSysFlag((SYSTEMFLAG)systemStopFlg))
            {
                // システム制御中or滑落中orロック中なら押せない。
                setMeshEnabled(true);
                // Even when refused, a push aimed at this block or one of its children counts
                // frames. After 30 frames the player is told it cannot push; pushing something
                // else, or not pushing, resets the count.
                if (sys.isActionEvent(PLAYERACTION.push))
                {
                    Transform targetObject = sys.getPlayerPushObject();
                    if (targetObject.IsChildOf(this.transform) ||
                        targetObject == this.transform)
                    {
                        // 自身に対してのpush判定だった
                        if (this.pushCount < 30)
                        {
                            this.pushCount += 1;
                        }
                        else
                        {
                            pl.setCantPushFlag();
                        }
                    }
                    else
                    {
                        pushCount = 0;
                    }
                }
                else
                {
                    pushCount = 0;
                }
                // Returns without moving, leaving actionPosition as it was.
                return true;
            }

            // 押したかチェック
            if (sys.isActionEvent(PLAYERACTION.push))
            {
                Transform targetObject = sys.getPlayerPushObject();
                if (targetObject.IsChildOf(this.transform) ||
                    targetObject == this.transform)
                {
                    // 自分に対してのpush動作
                    PLAYEREVENT pe = sys.getPlayerEvent();
                    // If the push flips direction, MoveDirection, pushCount and fz all restart, so
                    // the wind-up has to be done again. Pushing the same way moves idle (0) to 1
                    // but leaves 2 and 3 alone. With neither key bit set, fz keeps its value.
                    if (0 != (pe.actionKeys & ((int)PLAYERACTIONKEYS.pushL)))
                    {
                        // 左を押している
                        if (ObjectDirection.RIGHT == this.MoveDirection)
                        {
                            // 右に移動処理中だったのでリセット
                            this.MoveDirection = ObjectDirection.LEFT;
                            this.pushCount = 0;
                            this.fz = 1;
                        }
                        else
                        {
                            if (2 != this.fz && 3 != this.fz)
                            {
                                // 左に移動処理中
                                this.fz = 1;
                            }
                        }
                    }
                    else if (0 != (pe.actionKeys & ((int)PLAYERACTIONKEYS.pushR)))
                    {
                        // 右を押している
                        if (ObjectDirection.LEFT == this.MoveDirection)
                        {
                            // 左に移動処理中だったのでリセット
                            this.MoveDirection = ObjectDirection.RIGHT;
                            this.pushCount = 0;
                            this.fz = 1;
                        }
                        else
                        {
                            if (2 != this.fz && 3 != this.fz)
                            {
                                // 右に移動処理中
                                this.fz = 1;
                            }
                        }
                    }
                    switch (this.fz)
                    {
                        case 0: // 待機
                            break;

                        case 1: // 動かそうとしている状態で押した時の処理
                            this.pushCount += 1;
                            // With the Glove item the wind-up takes 16 frames instead of 31,
                            // because the count must exceed 15 or 30.
                            if (sys.isEquipItem("Glove"))
                            {
                                // グローブ装備状態は高速化
                                if (this.pushCount > 15)
                                {
                                    // 15フレーム同方向に押していたら
                                    if (getWeight(0) >= this.Weight * 2)
                                    {
                                        // 重すぎて動かせない
                                        pl.setCantPushFlag();
                                    }
                                    else
                                    {
                                        this.fz = 2; // 移動開始
                                        playSE(41, 1f, 1f);
                                        // Sets the starting point for the distance-based push
                                        // sound.
                                        pushSoundX = storePos.x;
                                    }
                                }
                            }
                            else
                            {
                                if (this.pushCount > 30)
                                {
                                    // 30フレーム同方向に押していたら
                                    if (getWeight(0) >= this.Weight * 2)
                                    {
                                        // 重すぎて動かせない
                                        pl.setCantPushFlag();
                                    }
                                    else
                                    {
                                        this.fz = 2; // 移動開始
                                        playSE(41, 1f, 1f);
                                        pushSoundX = storePos.x;
                                    }
                                }
                            }
                            break;

                        case 2: // 押してる最中
                            // Case 1 does not test the glove field, so a block that needs a glove
                            // still winds up, but without the item every fz 2 frame tells the
                            // player it cannot push.
                            if (glove && ! sys.isEquipItem("Glove"))
                            {
                                // グローブが無くて押せない
                                pl.setCantPushFlag();
                            }
                            else
                            {
                                moveV.y = 0;
                                switch (this.MoveDirection)
                                {
                                    case ObjectDirection.LEFT:
                                        // Steps first and probes afterwards. Passing -speed as the
                                        // distance makes the cast start at the pre-step x, because
                                        // checkLeftWall subtracts the distance.
                                        storePos.x -= this.baseMoveSpeed;
                                        if (checkLeftWall(ref storePos, -this.baseMoveSpeed, out result, true))
                                        {
                                            // A positive result means the wall is inside the
                                            // stepped left edge, so the block is pushed back by
                                            // that amount. For example, with speed 0.5 and a wall
                                            // 0.3 inside, the net move is 0.2 and the player is
                                            // told it cannot push.
                                            if (result > 0)
                                            {
                                                storePos.x += result;
                                                pl.setCantPushFlag();
                                            }
                                        }
                                        else
                                        {
                                            // Only free moves with no wall found play the
                                            // repeating sound, once more than 12 units have been
                                            // covered since the last one.
                                            if (pushSoundX - storePos.x > 12.0f)
                                            {
                                                playSE(41, 1f, 1f);
                                                pushSoundX = storePos.x;
                                            }
                                        }
                                        break;
                                    default:
                                        storePos.x += this.baseMoveSpeed;
                                        // Mirror of the left case. A negative result means overlap
                                        // on the right, and adding it pulls the block back.
                                        if (checkRightWall(ref storePos, this.baseMoveSpeed, out result, true))
                                        {
                                            if (result < 0)
                                            {
                                                storePos.x += result;
                                                pl.setCantPushFlag();
                                            }
                                        }
                                        else
                                        {
                                            if (storePos.x - pushSoundX > 12.0f)
                                            {
                                                playSE(41, 1f, 1f);
                                                pushSoundX = storePos.x;
                                            }
                                        }
                                        break;
                                }
                                // The player is moved by the same x delta the block made this
                                // frame, so the two move together.
                                moveV.x = storePos.x - basePos.x;
                                pl.movePlayer(moveV);

                                // Records the moving edge for Hit; with no net movement attackDir
                                // stays -1.
                                if (moveV.x < 0.0f)
                                {
                                    attackDir = 3;
                                }
                                else
                                {
                                    if (moveV.x > 0.0f)
                                    {
                                        attackDir = 1;
                                    }
                                }
                            }
                            break;

                        case 3: // 滑落中    // 特に処理無し(指定移動処理で適切に移動してもらう)
                            break;
                    }
                }
            }
            else
            {
                // 押してない
                this.fz = 0;
                this.pushCount = 0;
            }
        }
        else
        {
            // Off the ground every push state is dropped, including a slide.
            this.fz = 0;
            this.pushCount = 0;
        }

        if (0 == centerHeightMode)
        {
            storePos.y -= centerHeightValue;
        }
        // Only this assignment commits the move; storePos already includes any wall pushback.
        this.actionPosition = storePos;
        setMeshEnabled(true);
        return true;
    }

    /// <summary>
    /// 初回起動時に呼ばれる継承先特殊処理です。GroundCharacter継承クラスのみ。
    /// </summary>
    public override bool ActionCharacterFarst()
    {
        // Colliders are switched off before the base first-run step, and this override does not
        // switch them back on.
        setMeshEnabled(false);
        bool res = base.ActionCharacterFarst();
        return res;
    }

    /// <summary>
    /// 接地制御時に呼ばれる継承先特殊処理です。GroundCharacter継承クラスのみ。
    /// </summary>
    public override bool groundFirst()
    {
        RaycastHit rh;
        // Past an edge in the limited direction by more than its own height or width, the block
        // removes itself with taskOut and skips all ground handling.
        if (viewTaskFlag)
        {
            if ((this.limitFlg & V_LIMIT_UP) != 0)   // 上画面外なら削除
            {
                if (vOver > height)
                {
                    setMeshEnabled(false);
                    taskOut();
                    return true;
                }
            }
            else  if ((this.limitFlg & V_LIMIT_DOWN) != 0)   // 下画面外なら削除
            {
                if (vOver < -height)
                {
                    setMeshEnabled(false);
                    taskOut();
                    return true;
                }
            }

            if ((this.limitFlg & V_LIMIT_RIGHT) != 0)
            {
                if (hOver > width)
                {
                    setMeshEnabled(false);
                    taskOut();
                    return true;
                }
            }
            else if ((this.limitFlg & V_LIMIT_LEFT) != 0)
            {
                if (hOver < -width)
                {
                    setMeshEnabled(false);
                    taskOut();
                    return true;
                }
            }
        }

        // Ground handling only applies when the block was on the ground in the previous and the
        // current state.
        if (LocationMode.GROUND == this.preLocMode)
        {
            if (LocationMode.GROUND == this.locMode)
            {
                if (3 != fz)
                {
                    // 地面に乗っかっている
                    // 乗っているオブジェクトが床に接していない場合は横に転がり始める。
                    float searchOfs = 2.0f;

                    Vector3 baseEndPos = actionPosition;
                    baseEndPos.y += searchOfs;
                    // With no support under the middle, a probe at the right edge is tried first.
                    // If it finds nothing, the block slides right; otherwise a probe at a quarter
                    // width left of centre is tried, and if that finds nothing it slides left.
                    // When both find terrain, nothing starts. For example, width 32 probes at x+16
                    // and x-8.
                    if (!checkSlip()) // このオブジェクトを支える地形があるかチェック
                    {
                        // このオブジェクトを支えられる地形が無い
                        baseEndPos.x += this.width * 0.5f;
                        if (!L2Math.MyRayCast(ref baseEndPos, 2, out rh, 5.0f, true))
                        {
                            // 横の足場ナシ
                            MoveDirection = ObjectDirection.RIGHT;
                            // The slide speed is set directly in hSpeed and pushCount is cleared,
                            // so the push logic starts from scratch after the slide.
                            hSpeed = baseSlipMoveSpeed;
                            pushCount = 0;
                            if (null != turnParticle)
                            {
                                turnParticle.Play();
                            }
                            fz = 3; // 滑落移動状態に設定
                        }
                        else
                        {
                            // 横に地形発見。
                            baseEndPos.x = actionPosition.x - width * 0.25f;
                            if (!L2Math.MyRayCast(ref baseEndPos, 2, out rh, 5.0f, true))
                            {
                                // 横の足場ナシ
                                MoveDirection = ObjectDirection.LEFT;
                                hSpeed = -baseSlipMoveSpeed;
                                pushCount = 0;
                                if (null != turnParticle)
                                {
                                    turnParticle.Play();
                                }
                                fz = 3; // 滑落移動状態に設定
                            }
                        }
                    }
                }
                else
                {
                    // While sliding, a block that finds ground beneath its centre goes back to
                    // idle.
                    Vector3 baseEndPos = actionPosition;
                    baseEndPos.y += 2;
                    if (L2Math.MyRayCast(ref baseEndPos, 2, out rh, 5.0f, true))
                    {
                        // 下に地形を発見した！
                        hSpeed = 0;
                        pushCount = 0;
                        fz = 0;
                    }
                    else
                    {
                        switch (MoveDirection)
                        {
                            // A left slide stops when the COL_RIGHT_WALL bit is set in
                            // collHitFlag, and the default direction stops on COL_LEFT_WALL, each
                            // with the same sound.
                            case ObjectDirection.LEFT:
                                if ((this.collHitFlag & COL_RIGHT_WALL) != 0)
                                {
                                    fz = 0;
                                    hSpeed = 0;
                                    playSE(17, 0.8f, 1.0f);
                                }
                                break;
                            default:
                                if ((this.collHitFlag & COL_LEFT_WALL) != 0)
                                {
                                    fz = 0;
                                    hSpeed = 0;
                                    playSE(17, 0.8f, 1.0f);
                                }
                                break;
                        }
                    }
                }
            }
            else
            {
                // 足場から離れた
                hSpeed = 0;
                vSpeed = 0;
            }

            // A sliding block strikes with its moving edge; with zero hSpeed attackDir is left as
            // it was.
            if (hSpeed > 0)
            {
                this.attackDir = 1;
            }
            else if (hSpeed < 0)
            {
                this.attackDir = 3;
            }
        }
        else
        {
            // 空中にいる
            if (LocationMode.GROUND == this.locMode)
            {
                // 着地した
                vSpeed = 0;
                hSpeed = 0;
                if (null != landingParticle)
                {
                    landingParticle.Play();
                }
                playSE(17, 1.0f, 1.0f);
                fz = 0;
            }

            // A falling block hits downward (2); a rising one hits upward (0).
            if (vSpeed < 0)
            {
                this.attackDir = 2;
            }
            else if (vSpeed > 0)
            {
                this.attackDir = 0;
            }
        }
        // Colliders are switched back on here, having been switched off only on the taskOut paths
        // above.
        setMeshEnabled(true);
        return true;
    }

    /// <summary>
    /// オブジェクトの開始位置情報をセットアップします。
    /// </summary>
    /// <param name="flip">上下反転ならTrue</param>
    public override void resetStartPosition(bool flip)
    {
        // Must run before the base call, because resetActionCharacter reads finishedPositionFix.
        finishedPositionFix = finishedPosition;
        if(flip){
            finishedPositionFix.y = finishedPosition.y * -1;
        }
        base.resetStartPosition(flip);
    }

    /// <summary>
    /// リセットスタート位置にアクターが戻された時に呼ばれます。
    /// </summary>
    /// <param name="total_reset">true=total,false=inGame</param>
    public override void resetActionCharacter(bool total_reset)
    {
        // When the finish flags hold, the block goes to finishedPositionFix whatever the reset
        // type. An in-game reset with the flags unmet leaves the position untouched.
        if( finishFlag.Length > 0 && sys.checkStartFlag(finishFlag))
        {
            // 固定フラグがオンになっている
            locMode = LocationMode.GROUND;
            actionPosition.x = finishedPositionFix.x;
            actionPosition.y = finishedPositionFix.y;
            actionPosition.z = finishedPositionFix.z;

            // The transform gets a pixel-snapped copy, while actionPosition keeps the exact value.
            Vector3 storePos = BGAbstractScrollController.fixVector3ToPixelPosition(ref actionPosition);
            this.transform.position = storePos;
            // With finishLock the block is locked at the finished position; otherwise it stays
            // pushable.
            if(finishLock){
                lockObject();
            }
        }
        else if (total_reset)
        {
            // 全体リセット
            locked = false; // ロック解除
            // groundReset runs with the colliders off, like the other ground probes.
            setMeshEnabled(false);
            groundReset();
            setMeshEnabled(true);
        }
        // Cleared for every kind of reset.
        attackDir = -1;
        pushCount = 0;
        fz = 0;
    }

    /// <summary>
    /// オブジェクトの横幅から天井判定(センタリズム処理あり)
    /// </summary>
    /// <param name="basePos">判定基準位置</param>
    /// <param name="result">判定距離(-なら上にめり込んでる)</param>
    /// <returns>Trueなら天井オブジェクト発見</returns>
    protected override bool checkRoof(ref Vector3 basePos, out float result)
    {
        // Same probe with no distance offset.
        return checkRoof(ref basePos, 0f, out result);
    }

    /// <summary>
    /// オブジェクトの横幅から天井判定
    /// </summary>
    /// <param name="basePos">判定基準位置</param>
    /// <param name="distance">静止判定距離</param>
    /// <param name="result">判定距離(-なら上にめり込んでる)</param>
    /// <returns>Trueなら天井オブジェクト発見</returns>
    protected override bool checkRoof(ref Vector3 basePos, float distance, out float result)
    {
        setMeshEnabled(false);
        result = 0;
        Vector3 startPos = basePos;
        Vector3 endPos;
        // The cast starts at basePos.y - distance and reaches height + 1 + |distance| upward.
        // result is the hit y minus the top (basePos.y + height). For example, height 32, base 0
        // and a hit at 30 give -2.
        float baseY = startPos.y + height;
        float tmpDistance = height + 1; // 自分の幅
        tmpDistance += Mathf.Abs(distance);
        startPos.y -= distance;
        endPos = startPos;
        endPos.y += tmpDistance;
        if (L2Math.MyBoxCast(ref startPos, ref endPos, ref myBoxUD, out lastRayHit, true, (uint)BGMeshController.MESHATTRIBUTEFLAG.BLOCK))
        {
            result = lastRayHit.point.y - baseY;
            setMeshEnabled(true);
            return true;
        }
        setMeshEnabled(true);
        return false;
    }

    /// <summary>
    /// オブジェクトの横幅から床判定(センタリズム処理あり)
    /// </summary>
    /// <param name="basePos">判定基準位置</param>
    /// <param name="result">判定距離(-なら上にめり込んでる)</param>
    /// <returns>Trueなら床オブジェクト発見</returns>
    protected override bool checkFloor(ref Vector3 basePos, out float result)
    {
        // Same probe with no distance offset.
        return checkFloor(ref basePos,0f, out result);
    }

    /// <summary>
    /// オブジェクトの横幅から床判定
    /// </summary>
    /// <param name="basePos">判定基準位置</param>
    /// <param name="distance">静止判定距離</param>
    /// <param name="result">判定距離(-なら上にめり込んでる)</param>
    /// <returns>Trueなら床オブジェクト発見</returns>
    protected override bool checkFloor(ref Vector3 basePos, float distance, out float result)
    {
        setMeshEnabled(false);
        result = 0;
        Vector3 startPos = basePos;
        Vector3 endPos;
        // The cast starts at mid-height (basePos.y + height/2 - distance) and runs down height/2 +
        // |distance| + 10. result is the hit y minus basePos.y. For example, height 32, base 100
        // and a hit at 98 give -2, which moves the block down onto the floor.
        float tmpDistance = height * 0.5f; // 自分の幅
        tmpDistance += Mathf.Abs(distance);
        float baseY = startPos.y;
        startPos.y -= distance;
        startPos.y += height * 0.5f;
        endPos = startPos;
        endPos.y -= (tmpDistance + 10);
        if (L2Math.MyBoxCast(ref startPos, ref endPos, ref myBoxUD, out lastRayHit, true, (uint)BGMeshController.MESHATTRIBUTEFLAG.BLOCK))
        {
            result = lastRayHit.point.y - baseY;
            setMeshEnabled(true);
            return true;
        }
        setMeshEnabled(true);
        return false;
    }

    /// <summary>
    /// オブジェクトの横幅から右壁判定(センタリズム処理あり)
    /// </summary>
    /// <param name="basePos">判定基準位置</param>
    /// <param name="result">判定距離(-なら右にめり込んでる)</param>
    /// <param name="groundCheck">この判定より下にPlayer用接触判定があったら付近の壁コリジョンのみ判定する等、BGMapDataControllerで特殊処理があるならTrue</param>
    /// <returns>Trueなら壁オブジェクト発見</returns>
    protected override bool checkRightWall(ref Vector3 basePos, out float result, bool groundCheck = true)
    {
        // The override's own groundCheck argument is not forwarded; true is passed.
        return checkRightWall(ref basePos, 0f, out result, true);
    }

    /// <summary>
    /// オブジェクトの横幅から右壁判定
    /// </summary>
    /// <param name="basePos">判定基準位置</param>
    /// <param name="distance">静止判定距離</param>
    /// <param name="result">判定距離(-なら右にめり込んでる)</param>
    /// <param name="groundCheck">この判定より下にPlayer用接触判定があったら付近の壁コリジョンのみ判定する等、BGMapDataControllerで特殊処理があるならTrue</param>
    /// <returns>Trueなら壁オブジェクト発見</returns>
    protected override bool checkRightWall(ref Vector3 basePos, float distance, out float result, bool groundCheck = true)
    {
        result = 0;
        setMeshEnabled(false);
        Vector3 startPos = basePos;
        Vector3 endPos;
        // The cast starts at mid-height and at basePos.x - distance, and extends width/2 +
        // |distance| + 1 to the right. result is the hit x minus the right edge (basePos.x +
        // width/2). For example, width 32, base 0 and a hit at 15.5 give -0.5.
        float tmpDistance = width * 0.5f; // 自分の幅
        float baseX = startPos.x + tmpDistance;
        tmpDistance += Mathf.Abs(distance);
        startPos.y += height * 0.5f;
        startPos.x -= distance;
        endPos = startPos;
        endPos.x += (tmpDistance + 1);
        if (L2Math.MyBoxCast(ref startPos, ref endPos, ref myBox, out lastRayHit, true, (uint)BGMeshController.MESHATTRIBUTEFLAG.BLOCK))
        {
            result = lastRayHit.point.x - baseX;
            setMeshEnabled(true);
            return true;
        }
        setMeshEnabled(true);
        return false;
    }

    /// <summary>
    /// オブジェクトの横幅から左壁判定(センタリズム処理あり)
    /// </summary>
    /// <param name="basePos">判定基準位置</param>
    /// <param name="result">判定距離(-なら右にめり込んでる)</param>
    /// <param name="groundCheck">この判定より下にPlayer用接触判定があったら付近の壁コリジョンのみ判定する等、BGMapDataControllerで特殊処理があるならTrue</param>
    /// <returns>Trueなら壁オブジェクト発見</returns>
    protected override bool checkLeftWall(ref Vector3 basePos, out float result, bool groundCheck = true)
    {
        // The override's own groundCheck argument is not forwarded; true is passed.
        return checkLeftWall(ref basePos, 0f, out result, true);
    }

    /// <summary>
    /// オブジェクトの横幅から左壁判定
    /// </summary>
    /// <param name="basePos">判定基準位置</param>
    /// <param name="distance">静止判定距離</param>
    /// <param name="result">判定距離(-なら右にめり込んでる)</param>
    /// <param name="groundCheck">この判定より下にPlayer用接触判定があったら付近の壁コリジョンのみ判定する等、BGMapDataControllerで特殊処理があるならTrue</param>
    /// <returns>Trueなら壁オブジェクト発見</returns>
    protected override bool checkLeftWall(ref Vector3 basePos,float distance, out float result, bool groundCheck = true)
    {
        result = 0;
        setMeshEnabled(false);
        Vector3 startPos = basePos;
        Vector3 endPos;
        // Mirror of checkRightWall: result is the hit x minus the left edge, so a positive value
        // means the wall lies inside the block.
        float tmpDistance = width * 0.5f; // 自分の幅
        float baseX = startPos.x - tmpDistance;
        tmpDistance += Mathf.Abs(distance);
        startPos.y += height * 0.5f;
        startPos.x -= distance;
        endPos = startPos;
        endPos.x -= (tmpDistance + 1);
        if (L2Math.MyBoxCast(ref startPos, ref endPos, ref myBox, out lastRayHit, true, (uint)BGMeshController.MESHATTRIBUTEFLAG.BLOCK))
        {
            result = lastRayHit.point.x - baseX;
            setMeshEnabled(true);
            return true;
        }
        setMeshEnabled(true);
        return false;
    }

    /// <summary>
    /// グラウンド型コンポーネントを初期化します
    /// </summary>
    public override void groundInit()
    {
        // The stop flags are the system flags that block pushing in groundBack. unstoppable leaves
        // SLOWMODE out, so slow mode does not stop pushing.
        if(unstoppable){
            systemStopFlg = (uint)(SYSTEMFLAG.FALT | SYSTEMFLAG.DEAD | SYSTEMFLAG.GRABSHIELD);
        }
        else
        {
            systemStopFlg = (uint)(SYSTEMFLAG.FALT | SYSTEMFLAG.DEAD | SYSTEMFLAG.GRABSHIELD | SYSTEMFLAG.SLOWMODE);
        }
        
        pl = sys.getPlayer();
        this.envCheck = true; // 接触情報を取るフラグ
        ObjectVFlip = false;
        gravity = 0.25f;
        myCol = this.GetComponentInChildren<BoxCollider>();
        myMesh = this.GetComponentInChildren<MeshCollider>();
        allBoxes = this.GetComponentsInChildren<BoxCollider>();
        allMeshed = this.GetComponentsInChildren<MeshCollider>();
        this.grDoubleCheck = true;
        // If ColSize is zero in either axis, the first child BoxCollider's size gives width and
        // height; BoxCollider.size is in local units.
        if (ColSize.x == 0 || ColSize.y == 0)
        {
            Vector3 BoxSize = myCol.size;
            width = BoxSize.x;
            height = BoxSize.y;
        }
        else
        {
            width = ColSize.x;
            height = ColSize.y;
        }
        this.atkRect = new Rect();

        // For example, width 32 and height 16 give myBox (16, 8, 1) and myBoxUD (15.75, 8, 1).
        myBox.x = width * 0.5f;
        myBox.y = height * 0.5f;
        myBox.z = 1;
        myBoxUD = myBox;
        myBoxUD.x -= 0.25f;

        setMeshEnabled(false);
        Vector3 basePos = transform.position;
        float result;
        // The start position is dropped onto the floor found below the transform; a negative
        // result lowers it by that gap.
        if (checkFloor(ref basePos, out result))
        {
            basePos.y += result;
        }
        // The support box is half as wide as the wall box, so checkSlip finds support only under
        // the middle of the block.
        slipCheckVect.z = 1;
        slipCheckVect.x = width * 0.25f;

        slipCheckVect.y = 1f;

        // The start position is stored twice, as startPosition and backUpStartPositon.
        this.backUpStartPositon = this.startPosition = basePos;
        this.finishedPositionFix = finishedPosition;

        // A fresh init always starts unlocked.
        this.locked = false;

        // The hitbox fields are fixed here, and Hit later fills in only the weapon id and the
        // rectangle.
        this.hitbox.go = this.gameObject;
        this.hitbox.dmg = 56000;
        this.hitbox.element = L2Hit.HITELEMENT.ATK_NORMAL;
        this.hitbox.flag = L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.PLAYER | L2Hit.HITELEMENT.MAIN_WEAPON;
        setMeshEnabled(true);
    }

    /// <summary>
    /// 横滑落状態チェック
    /// </summary>
    /// <returns>trueならこのオブジェクトを支える地形あり</returns>
    protected bool checkSlip()
    {
        // The cast runs from 2 above actionPosition down to 3 below it, so terrain within that
        // band counts as support.
        RaycastHit rh;
        Vector3 baseEndPos = actionPosition;
        baseEndPos.y += 2.0f;
        Vector3 localEndPos = baseEndPos;
        localEndPos.y -= 5.0f;

        if (L2Math.MyBoxCast(ref baseEndPos, ref localEndPos, ref slipCheckVect, out rh, true, (uint)BGMeshController.MESHATTRIBUTEFLAG.BLOCK))
        {
            // このオブジェクトを支える地形発見
            return true;
        }
        return false;
    }

}
