/*
 * Throws a spinning boomerang. setBoomerangParameter sends it in a straight line toward a point 60
 * closer in x than the target and counts the outward calls in bmrCount. groundFirst counts these
 * down in state 0, steers back to the thrower's GameObject in state 1 until it is caught or the
 * thrower dies, and in state 2 flies on until a limit flag is set. Every live call adds addDeg to
 * the rotation. Catching, a shield block, a killing hit or a reset all call setFinishFlag.
 * groundFirst then ends the task once, drains particles and parks at fz 255.
 */
using UnityEngine;

/// <summary>ネメイン攻撃：ブーメラン</summary>
public class NemainBullet : L2MobTask.GroundCharacter
{
    //#メンバー変数#ここから#----------------------------------------------------------------------
    L2MobTask.SpriteStudioContainer mainSS;
    bool finishFlag;
    L2MobTask.GroundCharacter gc;
    /// <summary>
    /// Transform used as both the return target and the catch point; set from the parent in
    /// setParent.
    /// </summary>
    GameObject returnObj;
    int animeId;
    float nowDeg;
    /// <summary>
    /// Spin step in degrees per call: -50 when thrown right and 50 when thrown left.
    /// </summary>
    float addDeg;
    float targetX;
    float moveSpd;
    float moveRad;
    bool crushed;
    /// <summary>
    /// Calls left on the outward leg: the distance divided by speed, rounded.
    /// </summary>
    int bmrCount;
    //#メンバー変数#ここまで#----------------------------------------------------------------------

    /// <summary>コンストラクタから呼ばれるので必ず必要なメソッド</summary>
    public override void groundInit()
    {
        gravity = 0.25f;
        fz = 255;
        width = 8f;
        height = 8f;
        setCenterHeightMode( L2MobTask.HitPoint.CenterHeightMode.LOCATION_CENTER );
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.startColorBlend();
        mainSS.setColorBlendMode( L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
        mainSS.setColor( 1f, 0f, 0f, 0f );
        animeId = mainSS.getAnimeIndexNo( "bullet_Nemain" );
    }

    public void setParent( L2MobTask.GroundCharacter go )
    {
        gc = go;
        returnObj = go.gameObject;
    }

    public void setBoomerangParameter( ref Vector3 setPos, float spd, int pow )
    {
        eventActiveFlg = 0;
        finishFlag = false;
        Speed = spd;
        weaponAttackPower = bodyAttackPower = pow;
        locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.DONOTHING;
        nowHp = 1;
        mainSS.setAnimeActive( true );
        mainSS.setColor( 1f, 0f, 0f, 0f );
        nowDeg = 0f;
        Vector3 targetPos = setPos;
        mainSS.setAnime( animeId, 0, 0, Speed );
        if( targetPos.x > actionPosition.x )
        {
            targetX = setPos.x - 60f;
            targetPos.x = targetX;
            addDeg = -50f;
            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
        }
        else
        {
            targetX = setPos.x + 60f;
            targetPos.x = targetX;
            addDeg = 50f;
            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
        }
        // Example: thrown from x 0 at a target at x 160 on the same height gives targetX 100 and
        // rad 0, so hSpeed equals spd; with spd 4, bmrCount is 25.
        float distX = targetPos.x - actionPosition.x;
        float distY = targetPos.y - actionPosition.y;
        float rad = Mathf.Atan2( distY, distX );
        float dist = Mathf.Sqrt( distX * distX + distY * distY );
        hSpeed = spd * Mathf.Cos( rad );
        vSpeed = spd * Mathf.Sin( rad );
        moveRad = rad;
        moveSpd = spd;
        bmrCount = Mathf.RoundToInt( dist / spd );
        fz = 0;
        zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
    }

    protected void setFinishFlag()
    {
        if( finishFlag == false )
        {
            hSpeed = 0f;
            vSpeed = 0f;
            weaponAttackPower = 0;
            fz = deadSta;
            for( int i = 0 ; i < ptclCnt ; i++ ) { mcParticles[i].Stop( true ); }
            finishFlag = true;
        }
    }

    bool checkBoomerangCatch()
    {
        // If the thrower has under 1 HP, the boomerang stops homing and goes to state 2.
        if( gc.NowHitPoint < 1 )
        {
            fz = 2;
            return false;
        }
        float distX = actionPosition.x - returnObj.transform.position.x;
        float distY = actionPosition.y - returnObj.transform.position.y;
        // Caught when within one Speed of the thrower, compared as squares. With Speed 4 that
        // means closer than 4 units.
        if( distX * distX + distY * distY < Speed * Speed )
        {
            setFinishFlag();
            return true;
        }
        return false;
    }

    /// <summary>行動を一切しないように戻します</summary>
    /// <param name="total_reset">全リセットフラグ</param>
    public override void resetActionCharacter( bool total_reset )
    {
        setFinishFlag();
        // fz 255 replaces deadSta, so after a reset groundFirst skips taskDead and only drains
        // particles.
        fz = 255;
        mainSS.setAnimeActive( false );
    }

    void setReturnRad()
    {
        float rad = Mathf.Atan2( returnObj.transform.position.y - actionPosition.y, returnObj.transform.position.x - actionPosition.x );
        // Turns up to 0.5 radians per call toward the thrower, snapping to the target angle when
        // closer. One 2*pi wrap keeps the heading within -pi..pi.
        float distRad = rad - moveRad;
        if( distRad < 0 )
        {
            if( distRad < -0.5f )
            {
                moveRad -= 0.5f;
                if( moveRad < -Mathf.PI ) { moveRad += L2Global.PI2; }
            }
            else { moveRad = rad; }
        }
        else if( distRad > 0 )
        {
            if( distRad > 0.5f )
            {
                moveRad += 0.5f;
                if( moveRad > Mathf.PI ) { moveRad -= L2Global.PI2; }
            }
            else { moveRad = rad; }
        }
        hSpeed = Speed * Mathf.Cos( moveRad );
        vSpeed = Speed * Mathf.Sin( moveRad );
    }

    /// <summary>何もない時の先頭制御</summary>
    /// <returns><copydoc cref="L2MobTask.GroundCharacter.groundFirst" /></returns>
    public override bool groundFirst()
    {
        if( finishFlag == true )
        {
            // Runs once: the increment leaves deadSta, then particles drain and fz parks at 255
            // with the sprite hidden.
            if( ( fz == deadSta ) )
            {
                fz++;
                taskDead();
                if( crushed ) { changeEnemyDamageColor(); }
            }
            int countPtcl = 0;
            for( int i = 0 ; i < ptclCnt ; i++ )
            {
                if( mcParticles[i].isPlaying ) { mcParticles[i].Stop(); }
                countPtcl += mcParticles[i].particleCount;
            }
            if( countPtcl < 1 ) { fz = 255; mainSS.setAnimeActive( false ); return true; }
            return true;
        }

        switch( fz )
        {
            case 0:
                // The outward leg ends when the count drops below 1; a starting count of 0 or less
                // ends it after one call.
                bmrCount--;
                if( bmrCount < 1 ) { fz = 1; }
                break;
            case 1:
                if( checkBoomerangCatch() == false )
                {
                    setReturnRad();
                }
                break;
            case 2:
                // State 2 has no steering and finishes once any limit flag is set.
                if( limitFlg != 0 ) { setFinishFlag(); }
                break;
        }
        // The spin wraps only on the side its direction can cross: -50 steps when thrown right
        // wrap below 0, and 50 steps when thrown left wrap above 360.
        nowDeg += addDeg;
        switch( MoveDirection )
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
                if( nowDeg < 0 ) { nowDeg += 360f; }
                break;
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                if( nowDeg > 360f ) { nowDeg -= 360f; }
                break;
        }
        gameObject.transform.rotation = Quaternion.AngleAxis( nowDeg, Vector3.back );
        return true;
    }

    /// <summary>何かあった時のの先頭制御</summary>
    /// <returns><copydoc cref="L2MobTask.GroundCharacter.groundBack" /></returns>
    public override bool groundBack()
    {
        if( somethingHit )
        {
            // A shield block finishes the boomerang without the crushed color and turns the spin
            // into a small opposite step (-50 becomes 0.5). A hit without a shield finishes it
            // only if HP drops below 1.
            if( totalShield > 0 )
            {
                setFinishFlag();
                addDeg *= -0.01f;
                crushed = false;
            }
            else if( totalDmg > 0 && nowHp < 1 )
            {
                setFinishFlag();
                crushed = true;
            }
        }
        return true;
    }
}
