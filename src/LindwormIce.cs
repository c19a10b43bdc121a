/*
 * Runs one ice attack object tied to a Lindworm. setBulletParameter places it and plays the start
 * animation. groundFirst then steps a state machine in fz: starting, looping, a THREWFALL movement
 * with an optional horizontal slide, and finally landing and expiring after a fixed count.
 * groundBack turns any hit into the deadSta step, where groundFirst shows a crush effect and ends
 * the task. Finishing always goes through setFinishFlag; after that, groundFirst only waits for
 * particles to drain and then returns false. setBulletParameter must run before groundFirst or
 * resetActionCharacter, because both use mainSS and lindworm.
 */
using UnityEngine;

public class LindwormIce : LindwormAttackBase
{
    /// <summary>
    /// Set by setFinishFlag and cleared only in groundInit. While it is true, groundFirst only
    /// drains particles and groundBack ignores hits.
    /// </summary>
    bool finishFlag;
    L2MobTask.SpriteStudioContainer mainSS;
    Lindworm lindworm;
    /// <summary>
    /// Y level that ends the THREWFALL phase in state 2. setBulletParameter sets it to
    /// myView.LimitBottom plus 80.
    /// </summary>
    float bottomY;
    /// <summary>
    /// Counts calls in state 3. Because the test is greater than 240, the task ends on the 241st
    /// call.
    /// </summary>
    int finishCount;

    /// <summary>初期化</summary>
    public override void groundInit()
    {
        finishFlag = false;
        height = 32f;
        width = 24f;
        Weight = 200;
        gravity = 0.25f;
        setCenterHeightMode( L2MobTask.HitPoint.CenterHeightMode.LOCATION_CENTER );
        finishCount = 0;
        resetParameter();
    }

    /// <summary>攻撃パラメータセット</summary>
    /// <param name="direction">向き</param>
    /// <param name="pos">出現位置</param>
    /// <param name="atk">攻撃力</param>
    /// <param name="spd">タスク速度</param>
    /// <param name="parent">所有クラス</param>
    public override void setBulletParameter( L2MobTask.MoveCharacterBase.ObjectDirection direction, Vector3 pos, int atk, float spd, Lindworm parent )
    {
        MoveDirection = direction;
        weaponAttackPower = bodyAttackPower = atk;
        Speed = spd;
        lindworm = parent;
        hSpeed = 0f;
        vSpeed = 0f;
        locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.DONOTHING;
        bottomY = myView.LimitBottom + 80f;
        // Sets the drawn depth 0.1 below frontZPosition. Example: with frontZPosition 5 and z 10
        // the offset is -5.1, so z plus offset is 4.9.
        zDrawOffset = getL2Core().ScrollSystem.frontZPosition - base.transform.position.z - 0.1f;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.startColorBlend();
        mainSS.setColorBlendMode( L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
        mainSS.setColor( 1f, 0f, 0f, 0f );
        mainSS.setAnimeActive( true );
        // State 0 of groundFirst waits for AnimeEndFlag of this start animation before switching
        // to the looping ice animation.
        mainSS.setAnime( mainSS.getAnimeIndexNo( "iceStart" ), 1, 0, Speed );
        fz = 0;
    }

    public override void resetActionCharacter( bool total_reset )
    {
        // Any reset finishes the attack, so a reset in the middle of the attack leaves only the
        // particle drain in groundFirst.
        setFinishFlag();
    }

    /// <summary>
    /// Hides the sprite, then stops, clears and deactivates every particle system. It reads mainSS,
    /// so setBulletParameter must have run first.
    /// </summary>
    void setFinishFlag()
    {
        finishFlag = true;
        mainSS.setAnimeActive( false );
        for( int i = 0 ; i < ptclCnt ; i++ )
        {
            mcParticles[i].Stop( true );
            mcParticles[i].Clear( true );
            particlesActiveFlg[i].forceSetActiveFlag( false );
            particlesActiveFlg[i].setActiveFalse();
        }
    }

    /// <summary>何もない時の先頭制御</summary>
    /// <returns><copydoc cref='L2MobTask.CharacterGroundMoveTask.groundBack()' /></returns>
    public override bool groundFirst()
    {
        // groundBack sets fz to deadSta on a hit, and the increment makes this block run once. The
        // crush effect is shown only if HP is still above zero, and HP is then zeroed.
        if( fz == deadSta )
        {
            fz++;
            setFinishFlag();
            if( nowHp > 0 )
            {
                setCrushEffect();
                nowHp = 0;
            }
            taskDead();
        }

        // Particles are stopped without clearing and their live counts are summed. False is
        // returned only when none remain.
        if( finishFlag )
        {
            int ptclCount = 0;
            for( int i = 0 ; i < ptclCnt ; i++ )
            {
                if( mcParticles[i].isPlaying ) { mcParticles[i].Stop(); }
                ptclCount += mcParticles[i].particleCount;
            }
            if( ptclCount < 1 ) { return false; }
            return true;
        }

        // The horizontal limit bits 8 and 2 are checked only for the current direction of hSpeed,
        // and the object finishes once the overrun passes 16 or -16. Bit 4 with a vertical overrun
        // past 20 finishes it regardless of direction.
        if( hSpeed < 0f && ( limitFlg & 8 ) != 0 )
        {
            if( hOver > 16f ) { setFinishFlag(); }
        }
        else if( hSpeed > 0f && ( limitFlg & 2 ) != 0 )
        {
            if( hOver < -16f ) { setFinishFlag(); }
        }
        if( ( limitFlg & 4 ) != 0 )
        {
            if( vOver > 20f ) { setFinishFlag(); }
        }

        switch( fz )
        {
            case 0: // ループの準備開始前(地面から生える)
                // If Lindworm has already lost its HP while the start animation plays, the task
                // ends at once instead of looping.
                if( mainSS.AnimeEndFlag == true ) { fz = 1; mainSS.setAnime( mainSS.getAnimeIndexNo( "ice" ), 0 ); } //準備動作終了
                else if( lindworm.NowHitPoint < 1 ) { taskDead(); return true; }
                break;
            case 1: // 準備のループ
                // When Lindworm dies, the object drops with no horizontal speed. When Lindworm's
                // state number passes 4, it drops and may slide toward the player.
                if( lindworm.NowHitPoint < 1 )
                {
                    locMode = L2MobTask.MoveCharacterBase.LocationMode.THREWFALL;
                    hSpeed = 0f;
                    vSpeed = 0f;
                    fz = 2;
                    break;
                }
                else if( lindworm.getNowSta() > 4 )
                {
                    locMode = L2MobTask.MoveCharacterBase.LocationMode.THREWFALL;
                    Vector3 setPosition = sys.getPlayer().gameObject.transform.position;

                    switch( MoveDirection )
                    {
                        // Facing right, there is no slide if the player is further right.
                        // Otherwise hSpeed is 1.15 times Speed times the cosine of the angle to
                        // the player, which is zero or negative. Example: Speed 2 with the player
                        // level and to the left gives rad = pi and hSpeed = -2.3.
                        case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
                            if( setPosition.x > actionPosition.x )
                            {
                                hSpeed = 0f;
                            }
                            else
                            {
                                float rad = Mathf.Atan2( setPosition.y - actionPosition.y, setPosition.x - actionPosition.x );
                                hSpeed = Speed * 1.15f * Mathf.Cos( rad );
                            }
                            break;
                        // Facing left mirrors this: no slide if the player is further left,
                        // otherwise a zero or positive hSpeed toward the player.
                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                            if( setPosition.x < actionPosition.x )
                            {
                                hSpeed = 0f;
                            }
                            else
                            {
                                float rad = Mathf.Atan2( setPosition.y - actionPosition.y, setPosition.x - actionPosition.x );
                                hSpeed = Speed * 1.15f * Mathf.Cos( rad );
                            }
                            break;
                    }
                    playSE( 51, 1f, 1f );
                    fz = 2;
                }
                break;

            case 2:
                // THREWFALL lasts until actionPosition.y is below bottomY, then switches to FALL.
                // This method never sets GROUND itself, so state 3 begins only when locMode
                // becomes GROUND from outside it.
                switch( locMode )
                {
                    case L2MobTask.MoveCharacterBase.LocationMode.THREWFALL:
                        if( actionPosition.y < bottomY )
                        {
                            locMode = L2MobTask.MoveCharacterBase.LocationMode.FALL;
                        }
                        break;
                    case L2MobTask.MoveCharacterBase.LocationMode.FALL:
                        break;
                    case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
                        fz = 3;
                        hSpeed = 0f;
                        vSpeed = 0f;
                        break;
                }
                break;

            case 3:
                finishCount++;
                if( finishCount > 240 )
                {
                    fz = 4;
                    taskDead();
                }
                break;
        }
        return true;
    }

    /// <summary>何かあった時のの先頭制御</summary>
    /// <returns><copydoc cref='L2MobTask.CharacterGroundMoveTask.groundBack()' /></returns>
    public override bool groundBack()
    {
        // Hits are ignored once finished. Otherwise any hit moves a state below deadSta to deadSta
        // for groundFirst to handle.
        if( finishFlag ) { return true; }
        if( somethingHit && ( fz < deadSta ) ) { fz = deadSta; }
        return true;
    }

    public override void Final()
    {
        // mainSS is assigned only in setBulletParameter, hence the null check before destroying
        // its color blend.
        if( mainSS != null ) { mainSS.destroyColorBlend(); mainSS = null; }
        base.Final();
    }
}
