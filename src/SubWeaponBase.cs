/*
 * Moves a player sub-weapon projectile one frame at a time and keeps it alive only as long as it,
 * or its particles, still need to be shown. ActionCharacterFarst applies hSpeed and vSpeed to
 * actionPosition, flags the screen limits, corrects against walls, floors and roofs according to
 * preLocMode, commits the result and then calls groundFirst. groundFirst hands control to the
 * subclass's subWeaponFirst until the weapon leaves the view. After that, setFinisehdFlag hides
 * the sprite, and the object stays only while its particle systems still hold live particles.
 * groundInit registers the weapon with the player through setSubWeapon, and Final unregisters it
 * through deleteSubWeapon with the same buffId. weaponRotate and gravityAdder share gravityRad and
 * gravityChange, so gravity turns with the weapon.
 */
using UnityEngine;
using L2MobTask;
using L2Base;

/// <summary>
/// Subclasses supply SubWeaponInit, subWeaponFirst and subWeaponBack; movement, collision
/// correction, particle draining and player registration are handled here.
/// </summary>
public abstract class SubWeaponBase : GroundCharacter {
    // 全てのサブウェぽの初期化処理（Init()時に実行）
    public abstract void SubWeaponInit(ref Vector3 jointPos, int subLevel);
    // 更新処理（前進）
    public abstract bool subWeaponFirst();
    // 更新処理（後進）
    public abstract bool subWeaponBack();

    public GameObject wallHitParticlePrefab;                    // 対象にバウンドした際のパーティクルプレハブ
    public GameObject waterParticlePrefab;                      // 水面パーティクル用プレハブ
    public GameObject magmaParticlePrefab;                      // マグマパーティクル用プレハブ
    public GameObject landingParticlePrefab;                    // 接地した際のパーティクルプレハブ

    protected SpriteStudioContainer     mainSS;                 // メインで使用するSpriteStudio
    protected Light                     pLight;
    /// <summary>
    /// initPosCheck clears this and then sets bits: 0x10 when the vertical ray hits, 0x04 when the
    /// box cast hits while moving left or in any non-right direction, and 0x08 when it hits while
    /// moving right.
    /// </summary>
    protected byte                      preHitFlg;              // 発射時の最終確認処理時のフラグ
    /// <summary>
    /// Set in groundInit to mcParticles.Length, or 0 when mcParticles is null; it bounds the
    /// particle loops in groundFirst and setFinisehdFlag.
    /// </summary>
    protected int                       prCount;                // パーティクルの数
    /// <summary>
    /// Accumulated in whole degrees by weaponRotate, wrapped once toward 0..360, and applied as the
    /// sprite's rotation about Vector3.back.
    /// </summary>
    protected int                       ga;                     // 回転角度
    protected int                       gb;
    /// <summary>
    /// Set only by setFinisehdFlag; once true, Hit does nothing and groundFirst only counts the
    /// particles that remain.
    /// </summary>
    protected bool                      finished;               // 終了フラグ（パーティクルのみ残っている状態）
    /// <summary>
    /// Set by resetActionCharacter; from then on groundFirst returns false at once.
    /// </summary>
    protected bool                      scrollFinish;           // スクロールによる完全離脱済みフラグ
    protected bool                      explodeFlg;             // 爆破フラグ
    protected bool                      explosive;              // 爆発属性フラグ
    /// <summary>
    /// False after groundInit; weaponRotate sets it, which switches gravityAdder from a straight
    /// downward pull to a pull split along gravityRad.
    /// </summary>
    protected bool                      gravityChange;          // 向きが変わるか否か
    /// <summary>
    /// In radians and kept within about -π..π by weaponRotate; -π/2 gives the same pull as the
    /// unrotated case.
    /// </summary>
    protected float                     gravityRad;             // 初期重力の角度
    protected float                     efxDeg;                 // （一部で使用するエフェクト）の回転角度
    protected int                       buffId;                 // プレイヤー側バフパラメータのID
    /// <summary>
    /// When set, initPosCheck also calls L2Math.addVoidTagName("BarrierWall") before its ray cast
    /// and its box cast.
    /// </summary>
    protected bool                      metalWeapon;            // 金属製武器（壁に当ると画面の外までバウンドする処理を入れる為のフラグ）
    protected ParticleSystem            wallHitParticle;        // 対象にバウンドした際のパーティクル

    //===============================================================================
    //     以下は、プレイヤーのサブウェポン切り替え対応をする為の基本処理
    //===============================================================================
    // 爆発状態確認
    public bool isExplosion() {
        return explodeFlg;
    }

    // 爆発するかどうか
    public bool isExplosive() {
        return explosive;
    }

    // 更新処理（後進）
    public override bool groundBack() {
        if( subWeaponBack() ) { return true; }      // まだ処理対象がある場合処理をしない
        // Reached only after subWeaponBack returns false; the method returns true in both
        // branches.
        setFinisehdFlag();                          // プレイヤー側の保持データを消去する
        return true;
    }
    //===============================================================================

    // 動作基本処理
    public override bool ActionCharacterFarst() {
        // mx and my track the displacement actually applied this frame, corrections included, and
        // are what the follow-up wall checks receive. The corrections are chosen from preLocMode,
        // the mode recorded at the end of the previous frame, while landing or falling writes the
        // new mode into locMode.
        float mx, my, fix;
        Vector3 pPos;
        // The edge and center offsets are added before any check and removed again before the
        // commit. Collision therefore works on the offset point, while actionPosition keeps the
        // display position.
        Vector3 newPos = actionPosition;

        // 位置調整をする
        if( edgeWidthMode          ) { newPos.x += edgeWidthValue; }
        if( centerHeightMode != 0  ) { newPos.y += centerHeightValue; }

        float mWallX, mWallY;
        // With envCheck and an envset, both speeds are scaled for this frame only. For example,
        // hSpeed 4 with speedRatio 0.5 moves 2; hSpeed itself is not changed.
        if( envCheck ) {
            if( envset != null ) {
                mWallX = hSpeed * envset.speedRatio;
                mWallY = vSpeed * envset.speedRatio;
            }
            else {
                mWallX = hSpeed;
                mWallY = vSpeed;
            }
        }
        else           {
            mWallX = hSpeed;
            mWallY = vSpeed;
        }

        newPos.x += mWallX;                                             // X軸に横スピードを加算
        newPos.y += mWallY;                                             // Y軸に縦スピードを加算
        mx         = mWallX;                                            // スピード数値を反映したX軸の調査数値
        my         = mWallY;                                            // スピード数値を反映したY軸の調査数値

        // collHitFlag bits written below: 4 for a right wall, 8 for a left wall, 16 for a roof and
        // 32 for a floor.
        collHitFlag = 0;                                                // 押し出し判定時の当たり判定のフラグ
        limitFlg    = 0;                                                // 画面端の参照フラグ
        hOver       = 0;                                                // 補正時に画面外にはみ出たX軸修正数値
        vOver       = 0;                                                // 補正時に画面外にはみ出たY軸修正数値

        // 見えなくなった場合は場合は消えてしまうので、画面端参照が見えるところまで完全に出た場合消すようにする。
        float plrx = width/2.0f;
        // limitFlg bits: 2 for right, 8 for left, 1 for top, 4 for bottom. hOver and vOver hold
        // the signed distance back inside. Example: LimitRight 100, width 8, newPos.x 98 gives
        // 98+4=102 > 100, so hOver = -2.
        if( newPos.x + plrx >myView.LimitRight ) {
            limitFlg |= 2;
            hOver = myView.LimitRight - (newPos.x + plrx);
        }
        else if( newPos.x + (-plrx) < myView.LimitLeft ) {
            limitFlg |= 8;
            hOver = myView.LimitLeft - (newPos.x + (-plrx));
        }

        // Vertically the box spans from newPos.y up to newPos.y plus the full height, not half of
        // it.
        plrx = (float)height;
        if( newPos.y + plrx >myView.LimitTop        ) {
            limitFlg |= 1;
            vOver = myView.LimitTop - (newPos.y + plrx);
        }
        else if( newPos.y < myView.LimitBottom      ) {
            limitFlg |= 4;
            vOver = myView.LimitBottom - (newPos.y);
        }
        // The right check accepts only a negative fix and the left check only a positive one. Both
        // shift newPos.x and mx, so the left check sees the movement already cut by the right
        // check.
        switch ((LocationMode)preLocMode) {
            case LocationMode.LADDER:                   // 梯子移動中
            case LocationMode.STEP  :                   // 飛行ブースター使用中
            case LocationMode.EXFALL:                   // 設定座標移動中
            case LocationMode.FLY   :                   // 飛行中
                break;                                  // 壁補正処理をしない
            default                 :
                L2Math.addVoidTagName( "BarrierWall" );
                if( checkRightWall(ref newPos, mx, out fix, true) ) {
                    if( fix < 0 ) {
                        collHitFlag |= 4;
                        newPos.x += fix;
                        mx += fix;
                    }
                }
                L2Math.addVoidTagName( "BarrierWall" );
                if( checkLeftWall(ref newPos, mx, out fix, true) ) {
                    if( fix > 0 ) {
                        collHitFlag |= 8;
                        newPos.x += fix;
                        mx += fix;
                    }
                }
                break;
        }

        // Floor handling by the previous frame's mode; each branch either snaps to a floor,
        // rechecks walls, or changes locMode for the next frame.
        switch ((LocationMode)preLocMode) {
            case LocationMode.AIR   :                                               // 空中で漂ってる場合
                L2Math.addVoidTagName( "BarrierWall" );
                if( checkFloorGR(ref newPos, my, out fix) ) {
                    // A fix at or above maxYFix is not taken as landing: only the probe pPos and
                    // my take the fix, and the walls are rechecked from that raised probe. A
                    // smaller fix above 5 is applied to newPos.y, but the mode stays AIR.
                    if( fix >= maxYFix ) {
                        pPos = newPos;
                        pPos.y += fix;
                        my += fix;
                        // 補正時の横移動も現在の場所から判定
                        L2Math.addVoidTagName( "BarrierWall" );
                        if( checkRightWall(ref pPos, mx, out fix, true) ) {
                            if( fix < 0 ) {
                                collHitFlag |= 4;
                                mx += fix;
                                newPos.x += fix;
                            }
                        }
                        L2Math.addVoidTagName( "BarrierWall" );
                        if( checkLeftWall(ref pPos, mx, out fix, true) ) {
                            if( fix > 0 ) {
                                collHitFlag |= 8;
                                newPos.x += fix;
                                mx += fix;
                            }
                        }
                    }
                    else  if( fix > 5.0f       ) {
                        collHitFlag |= 32;
                        newPos.y += fix;
                        my += fix;
                    }
                }
                break;
            // On ground, any floor correction redirects the horizontal step along the slope,
            // keeping its length. With dx = newPos.x - actionPosition.x = 3 and fix = 3, the angle
            // is 45°, so the offset becomes about (2.12, 2.12) plus wpos from moveFloorFix. With
            // dx = -3, the angle is 135° and the offset is about (-2.12, 2.12).
            case LocationMode.GROUND:                                               // 接地
                L2Math.addVoidTagName( "BarrierWall" );
                if( checkFloorGR(ref newPos, my, out fix ) ) {
                    collHitFlag |= 32;
                    Vector3 wpos;
                    moveFloorFix(ref newPos, out wpos);
                    backUpLastHit();
                    if( fix != 0 ) {
                        float harf = newPos.x - actionPosition.x;
                        float angle = Mathf.Atan2( fix , harf );
                        float oldx, oldy;
                        harf = (harf < 0) ? -harf : harf;
                        oldx = newPos.x;
                        oldy = newPos.y;
                        newPos.x = actionPosition.x + harf * Mathf.Cos( angle ) + wpos.x;
                        newPos.y = actionPosition.y + harf * Mathf.Sin( angle ) + wpos.y;
                        mx += newPos.x - oldx;
                        my += newPos.y - oldy;
                        L2Math.addVoidTagName( "BarrierWall" );
                        // A second floor check after sliding; when it finds nothing, or when the
                        // first check fails, the weapon starts falling next frame.
                        if( checkFloor(ref newPos, out fix)) {
                            newPos.y += fix;
                            my += fix;
                        }
                        else { locMode = LocationMode.FALL; }
                    }
                }
                else                                                        {
                    locMode = LocationMode.FALL;
                }
                break;
            case LocationMode.EXFALL:                                               // 有効指定した物体座標へ移動中
                // gravityAdder changes vSpeed after newPos was already computed, so the new speed
                // only shows in the next frame's movement.
                gravityAdder();

                L2Math.addVoidTagName( "BarrierWall" );
                // Lands only when the fix is positive and below maxYFix and checkCharacterSpace
                // accepts the raised position; otherwise the position is left uncorrected.
                if( checkFloorGR(ref newPos, my, out fix) && fix > 0 && fix < maxYFix ) {
                    pPos = newPos;
                    pPos.y += fix;
                    my += fix;
                    if(checkCharacterSpace(ref pPos, this, true)) {
                        collHitFlag |= 32;
                        newPos.y = pPos.y;
                        locMode = LocationMode.GROUND;
                    }
                }
                break;
            // Thrown-off motion gets gravity but no floor check at all.
            case LocationMode.THREWFALL:                                            // ダメージを受けた際に舞う際の移動
                gravityAdder();
                break;
            case LocationMode.JUMP:
            case LocationMode.FALL:                                                 // 通常の重力による落下
                gravityAdder();
                // A large fix (at or above maxYFix) only rechecks the walls from the raised probe;
                // a smaller positive fix lands the weapon and switches it to GROUND.
                if( checkFloorGR(ref newPos, my, out fix) && fix > 0 ) {
                    if( fix >= maxYFix ) {
                        pPos = newPos;
                        pPos.y += fix;
                        my += fix;
                        // 補正時の横移動も現在の場所から判定
                        L2Math.addVoidTagName( "BarrierWall" );
                        if( checkRightWall(ref pPos, mx, out fix, true) ) {
                            if( fix < 0 ) {
                                collHitFlag |= (byte)4;
                                newPos.x += fix;
                                mx += fix;
                            }
                        }
                        L2Math.addVoidTagName( "BarrierWall" );
                        if( checkLeftWall(ref pPos, mx, out fix, true) ) {
                            if( fix > 0 ) {
                                collHitFlag |= (byte)8;
                                mx          += fix;
                                newPos.x    += fix;
                            }
                        }
                    }
                    else                                         {
                        collHitFlag     |= (byte)32;
                        newPos.y        += fix;
                        my              += fix;
                        locMode = LocationMode.GROUND;
                    }
                }
                break;
            default:
                break;
        }

        // The roof flag 16 is set whenever a negative fix is found, but the position is pushed
        // down only if locMode, possibly just changed above, is JUMP, FALL or AIR.
        switch ((LocationMode)preLocMode) {
            case LocationMode.EXFALL:
            case LocationMode.FLY   :                                               // （飛行中・設定座標移動中は天井処理を行わない）
                break;
            default                 :

                L2Math.addVoidTagName( "BarrierWall" );
                if( checkRoof(ref newPos, my, out fix) && fix < 0 ) {
                    collHitFlag |= (byte)16;
                    switch ((LocationMode)locMode) {
                        case (LocationMode.JUMP ):
                        case (LocationMode.FALL ):
                        case (LocationMode.AIR  ):
                            newPos.y += fix;
                            my += fix;
                            break;
                    }
                }
                break;
        }

        if( envCheck ) {
            envMode = getEnvMode(ref newPos, envHeight);
        }

        // 位置調整設定をしていた場合表示位置に戻す
        if( edgeWidthMode          ) { newPos.x -= edgeWidthValue; }
        if( centerHeightMode != 0  ) { newPos.y -= centerHeightValue; }

        actionPosition = newPos;

        // During hitstop the position is stored, but the transform is not updated and groundFirst
        // is not called.
        if( hitstopFlg ) { return true; }
        // スクロール中はステータス調整を行わない
        if( eventActiveFlg != (byte)0) {
            if( (eventActiveFlg & ((byte)2|(byte)8)) != 0 ) {               // 画面外に出た場合のみ
                preLocMode = locMode;
                if( limitFlg!=0 ) {                                         // 画面外にでた場合削除する
                    taskOut();
                }
                else {
                    if( vSpeed != 0.0f ) { vSpeed += ((-1.0f)-vSpeed)* 0.125f; }
                    if( hSpeed != 0.0f ) { hSpeed += (  0.0f -hSpeed)* 0.125f; }
                    enemyDownColorChange();
                }
            }
            Vector3 newPosition = BGAbstractScrollController.fixVector3ToPixelPosition(ref actionPosition);
            newPosition.z += zDrawOffset; // 描画順のオフセットを加算する
            transform.position = newPosition;
            return true;
        }

        // The pre* values are recorded only when groundFirst returns true; on false they keep last
        // frame's values and false is returned.
        if( groundFirst() ) {
            preLocMode = locMode;
            preEnvMode = envMode;
            preActionPosition = actionPosition;
            return true;
        }
        return false;
    }
    //---------------------------------------------------------------------------

    // 壁に当たった際の処理
    protected void setWallHitEffect() {
        // No-op when no wallHitParticlePrefab was set; otherwise the one shared system is moved to
        // the current position and restarted.
        if( wallHitParticle == null ) { return; }
        wallHitParticle.transform.position = actionPosition;
        wallHitParticle.Play();
    }

    // パーティクル処理
    public override bool groundFirst() {
        // Return order: an active event keeps the task, scrollFinish ends it, finished drains
        // particles, and otherwise the subclass decides.
        if( eventActiveFlg != (byte)0                   )        { return true; }
        if( scrollFinish                                )       { return false; }       // 完全終了している場合パーティクルを増やすことができない為処理しない
        if( finished ) {
            // While finished and still in view, every system is stopped again each frame and its
            // live particles are summed. The task continues only while that sum is at least 1.
            // With prCount 0 it ends at once, whatever the water, magma or wall systems still
            // hold.
            if( currentView.isInViewRoom( actionPosition.x , actionPosition.y ) ) {    // 画面に表示されている場合
                if( prCount == 0 ) { return false; }
                int count = 0;
                for( int i = 0; i < prCount; i++ ) { mcParticles[i].Stop(); count += mcParticles[i].particleCount; }
                if( waterParticle != null ) { waterParticle.Stop(); count += waterParticle.particleCount; }                    // 水面の処理があった場合一緒に処理を行う
                if( magmaParticle != null ) { magmaParticle.Stop(); count += magmaParticle.particleCount; }                    // マグマの処理があった場合一緒に処理を行う
                if( wallHitParticle != null ) { wallHitParticle.Stop(); count += wallHitParticle.particleCount; }               // 壁の処理があった場合一緒に処理を行う
                if( count < 1 ) { return false; }
                return true;
            }
            return false;
        }
        if( subWeaponFirst() ) {
            // When the subclass wants to continue but the weapon has left the view, the weapon is
            // finished yet still returns true, so its particles can drain in later frames.
            if( currentView.isInViewRoom( actionPosition.x , actionPosition.y ) ) { return true; }
            setFinisehdFlag();
            return true;
        }
        return false;
    }

    // 初期化処理
    public override void groundInit() {
        metalWeapon                 = false;
        // A fixed bit set assigned as is; nothing else in the code here reads it.
        systemStopFlg               = 0x0011801Cu;
        pl                          = sys.getPlayer();
        mainSS                      = SSContainers[0];
        mainSS.initSSData();
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor( 1.0f, 0f, 0f, 0f );

        // The returned id is kept for Final, which passes it back to deleteSubWeapon together with
        // this object.
        buffId                      = pl.setSubWeapon(this);
        GameObject go               = mainSS.getParts("colliderMain");
        // Example: colliderMain localScale.x 8 gives width 16, and ActionCharacterFarst then tests
        // width/2 = 8 on each side of the center.
        width                       = go.transform.localScale.x * 2.0f;     // width,heightは半分のサイズを想定してように <- 1024/64だと32と想定して考えていたのでちょうど半分想定にします。
        height                      = go.transform.localScale.y * 2.0f;
        nowHp                       = 1;
        // ptclControll is set only when mcParticles exists; prCount stays 0 otherwise, so the
        // particle loops do nothing.
        if( mcParticles != null ) { prCount = mcParticles.Length; ptclControll = true; }
        else                      { prCount = 0; }
        gravityChange               = false;
        gravityRad                  = -(float)(Mathf.PI/2.0f);              // 初期重力の向きは真下です
        efxDeg                      = 0.0f;                                 // （一部で使用するエフェクト）の回転角度
        setCenterHeightMode(1);

        // Created unparented at the spawn position, so it stays where it was placed; Final
        // destroys it.
        if( wallHitParticlePrefab != null ) { wallHitParticle = ((GameObject)Instantiate(wallHitParticlePrefab, gameObject.transform.position, Quaternion.identity)).GetComponent<ParticleSystem>(); }

        // 地面設置時パーティクル生成
        if( landingParticlePrefab != null  ) {
            characterEfxType = CharacterEffectType.MINI;
            // The landing system is parented to this object at local zero. The water and magma
            // systems are created unparented, and only when a landing prefab exists.
            landingParticle = ((GameObject)Instantiate(landingParticlePrefab,transform)).GetComponent<ParticleSystem>();
            landingParticle.transform.localPosition = Vector3.zero;

            // 水面エフェクトのインスタンス作成し
            if( waterParticlePrefab != null ) { waterParticle = ((GameObject)Instantiate(waterParticlePrefab, gameObject.transform.position, Quaternion.identity)).GetComponent<ParticleSystem>(); }
            // マグマエフェクトのインスタンス作成し
            if( magmaParticlePrefab != null ) { magmaParticle = ((GameObject)Instantiate(magmaParticlePrefab, gameObject.transform.position, Quaternion.identity)).GetComponent<ParticleSystem>(); }
        }
        // プレイヤーが左の場合左方向にだす
        if( (sys.getPlayerEvent().actionEvent & 0x8000 ) == 0 ) { MoveDirection = ObjectDirection.RIGHT; } else { MoveDirection = ObjectDirection.LEFT;    }
    }

    // 重力移動量の調整処理
    protected void gravityAdder() {
        // With gravityRad = -π/2 the split gives my = -gravity and mx ≈ 0, matching the plain
        // branch. After a rotation, both speeds are floored at terminalVelocity.
        if( gravityChange ) {           // 角度が変わるのでsin,cosを取り出し調整する
            float my = gravity * Mathf.Sin(gravityRad);             // 縦振り分け数値
            float mx = gravity * Mathf.Cos(gravityRad);             // 横振り分け数値

            vSpeed += my;                                           // 縦移動量に添加
            if( vSpeed < terminalVelocity ) { vSpeed = terminalVelocity; }  // 最低落下速度以下は修正

            hSpeed += mx;                                           // 横移動量に添加
            if( hSpeed < terminalVelocity ) { hSpeed = terminalVelocity; }  // 最低落下速度以下は修正
        }
        else                      {     // 角度が変わらないので、下方向に指定重力分移動重力移動量を足す　
            // Example: gravity 0.5 and vSpeed 1 give vSpeed 0.5; the floor at terminalVelocity
            // applies after the subtraction.
            vSpeed -= gravity;
            if( vSpeed < terminalVelocity ) { vSpeed = terminalVelocity; }  // 最低落下速度以下は修正
        }
    }

    // 位置移動処理
    public virtual void weaponScrollMove( float mx, float my ) {
        // Both the previous and the current positions shift by the same amount, so a scroll adds
        // no apparent movement between frames; the transform is snapped to pixels with
        // zDrawOffset.
        preActionPosition.x = preActionPosition.x + mx;
        preActionPosition.y = preActionPosition.y + my;

        actionPosition.x    = actionPosition.x + mx;
        actionPosition.y    = actionPosition.y + my;

        Vector3 newPosition = BGAbstractScrollController.fixVector3ToPixelPosition(ref actionPosition);
        newPosition.z += zDrawOffset; // 描画順のオフセットを加算する
        transform.position = newPosition;
    }

    // キーによる移動参照後の回転処理
    public virtual void weaponRotate( float rotateRad ) {
        // rotateRad is in radians. The sprite, the first ptclCnt particle systems, actionPosition
        // (about the coordinate origin), efxDeg, gravityRad and the velocity vector are all turned
        // by the same angle.
        float mWalkDeg = rotateRad * Mathf.Rad2Deg;                                               // 方向角度床参照

        ga += Mathf.RoundToInt( rotateRad * Mathf.Rad2Deg );                                      // キャラクター位置を決める為の角度設定
        // Only one wrap is applied, so a step is assumed to move ga by less than 360 degrees.
        ga         =  ( ga  < 0 ) ? ga  + 360 : (ga  > 360 ) ? ga  - 360 : ga ;                   // 0-360の間になるように調整
        mainSS.MyObject.transform.localRotation = Quaternion.AngleAxis((float)ga, (Vector3.back));              // 指定角度に回転
        for( int i=0;i<ptclCnt;i++ ) { rotateParticle( ref mcParticles[i], rotateRad ); }

        Vector3 rPos;                                                                             // キャラクターの位置を回転する為のベクトル
        getRotatedPosition(ref actionPosition, rotateRad, out rPos );                             // 回転後のベクトルを取得する（中心点からのベクトルが戻る）
        actionPosition.x = rPos.x;                                                                // キャラクターの位置決め
        actionPosition.y = rPos.y;                                                                // キャラクターの位置決め

        efxDeg += mWalkDeg;
        efxDeg = ( efxDeg > 180.0f ) ? efxDeg - 360.0f : (efxDeg < -180.0f ) ? efxDeg + 360.0f : efxDeg;

        gravityRad += rotateRad;
        gravityRad = ( gravityRad > Mathf.PI ) ? gravityRad - Mathf.PI * 2 : (gravityRad < -Mathf.PI ) ? gravityRad + Mathf.PI * 2 : gravityRad;
        // From now on gravityAdder splits gravity along the rotated gravityRad.
        gravityChange = true;

        // The speed's magnitude is kept and only its direction turns. Example: hSpeed 2, vSpeed 0
        // and rotateRad π/2 give hSpeed ≈ 0 and vSpeed 2.
        float mySpeed = Mathf.Sqrt( hSpeed*hSpeed + vSpeed*vSpeed );
        float myRad = Mathf.Atan2( vSpeed, hSpeed ) + rotateRad;
        vSpeed = mySpeed * Mathf.Sin( myRad );
        hSpeed = mySpeed * Mathf.Cos( myRad );
    }

    // 回転を指定した場合の、ベクトルを回転した際の参照数値
    protected void getRotatedPosition( ref Vector3 basePos, float moveRad, out Vector3 resPos ) {
        // Converts to polar form about (0,0), adds moveRad and converts back; z is copied.
        // Example: (10,0) with π/2 gives about (0,10). A zero vector stays zero.
        float pRad = Mathf.Atan2( basePos.y, basePos.x );
        float ver = Mathf.Sqrt( basePos.x * basePos.x + basePos.y * basePos.y );
        float resRad = pRad + moveRad;
        resPos.x = ver * Mathf.Cos(resRad);
        resPos.y = ver * Mathf.Sin(resRad);
        resPos.z = basePos.z;

    }
    // 全体を隠す
    public override void resetActionCharacter(bool total_reset) {
        // total_reset is not read. Particles are stopped and cleared, not just stopped, and
        // scrollFinish makes groundFirst end the task on its next call.
        if( pLight != null ) { pLight.enabled = false; }
        mainSS.stopAnime();
        mainSS.setForceHide( true );
        for( int i = 0; i < ptclCnt; i++ ) {
            mcParticles[i].Stop(true);
            mcParticles[i].Clear(true);
            particlesActiveFlg[i].forceSetActiveFlag(false);
            particlesActiveFlg[i].setActiveFalse();
        }

        scrollFinish = true;
    }

    // ヒット処理
    public override void Hit() {
        // Once finished, the hidden weapon whose particles are still draining skips base.Hit
        // entirely.
        if( finished ) {
            return;
        }
        
        base.Hit();
    }

    // 終了処理
    public override void Final() {
        // The wall-hit system was created unparented in groundInit, so it is destroyed explicitly
        // here and the reference cleared.
        if( wallHitParticle != null ) {
            Destroy(wallHitParticle.gameObject);
            wallHitParticle = null;
        }

        mainSS = null;
        pLight = null;
        myView.removeEventFromView( this );
        // Unregisters with the same buffId returned by setSubWeapon in groundInit; skipped when pl
        // is null.
        if( pl != null ) pl.deleteSubWeapon(buffId,this);
        base.Final();
    }

    protected void setFinisehdFlag() {
        // Zeroing the speeds and gravity stops all further movement, and zeroing both attack
        // powers removes the damage. Particles are stopped but not cleared, so live ones can
        // finish while groundFirst counts them.
        vSpeed = 0.0f; hSpeed = 0.0f; gravity = 0.0f;
        bodyAttackPower = weaponAttackPower = 0;
        if( pLight != null ) { pLight.enabled = false; }
        mainSS.stopAnime();
        mainSS.setForceHide( true );
        for( int i = 0; i < prCount; i++ ) { mcParticles[i].Stop(); }
        finished = true;
    }

    public bool isMetalWeapon() { return metalWeapon; }

    // 壁の向こうに上に居ないか確認する
    protected void initPosCheck() {
        // The ray starts at the weapon's x at the player's height and covers the distance up to
        // the weapon's y; a hit sets 0x10.
        preHitFlg = 0;
        RaycastHit		mHit;
        Vector3 sPos = sys.getPlayer().gameObject.transform.position;
        Vector3 basePos  = actionPosition; basePos.y = sPos.y;
        float distance = actionPosition.y - sPos.y;
        if( metalWeapon ) { L2Math.addVoidTagName( "BarrierWall" ); }
        if( L2Math.MyRayCast( ref basePos, 0, out mHit, distance, true ) ) { preHitFlg |= 0x10; }

        // 壁に補正される状態で発射された場合の処理
        Vector3 harf;
        harf.x = width*0.5f;
        harf.y = height*0.5f;
        harf.z = 1.0f;

        Vector3 center = actionPosition;
        Vector3 origin = actionPosition;
        if( metalWeapon ) { L2Math.addVoidTagName( "BarrierWall" ); }
        // The box has the weapon's half size and is centered 20 units toward the move direction,
        // using mask 8192u. A hit puts actionPosition.x 0.1 to the left of the hit point when
        // moving left, or in any non-right direction, and 0.1 to the right of it when moving
        // right.
        switch ( (ObjectDirection)MoveDirection ) {
            case (ObjectDirection.LEFT):
            default:
                center.x -= 20.0f;
                if( L2Math.MyBoxCast( ref center, ref origin, ref harf, out mHit, true, 8192u ) ) {
                    actionPosition.x = mHit.point.x - 0.1f;
                    preHitFlg |= 0x04;
                }
                break;
            case (ObjectDirection.RIGHT):
                center.x += 20.0f;
                if( L2Math.MyBoxCast( ref center, ref origin, ref harf, out mHit, true, 8192u ) ) {
                    actionPosition.x = mHit.point.x + 0.1f;
                    preHitFlg |= 0x08;
                }
                break;
        }

        if( envCheck ) {
            // Both envMode and preEnvMode are set, so the first frame starts with no environment
            // change.
            preEnvMode = envMode = getEnvMode(ref actionPosition, height*0.5f);
        }
    }
}
