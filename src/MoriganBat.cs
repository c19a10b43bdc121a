/*
 * Flies a bat projectile that homes on the player. setBatParameter aims it at a given point, and
 * while fz is 0, groundFirst turns its heading toward the player by at most 0.08 radians per call.
 * A hit in groundBack, or a reset, calls setFinishFlag, which stops it, zeroes weaponAttackPower
 * and sets fz to deadSta. groundFirst then ends the task once and waits for particles to drain
 * before parking at fz 255. fz 255, also set by groundInit, is a value in which groundFirst does
 * nothing.
 */
using UnityEngine;

/// <summary>モリガン攻撃：ボス兼用コウモリ</summary>
public class MoriganBat : L2MobTask.GroundCharacter
{
    //#メンバー変数#ここから#----------------------------------------------------------------------
    L2MobTask.SpriteStudioContainer mainSS;
    bool finishFlag;
    L2MobTask.GroundCharacter gc;
    int animeId;
    float moveSpd;
    /// <summary>
    /// Current heading in radians, within -pi..pi after each turn step.
    /// </summary>
    float moveRad;
    bool crushed;
    int bmrCount;
    //#メンバー変数#ここまで#----------------------------------------------------------------------

    /// <summary>コンストラクタから呼ばれるので必ず必要なメソッド</summary>
    public override void groundInit()
    {
        gravity = 0.25f;
        // 255 keeps groundFirst idle until setBatParameter sets fz to 0.
        fz = 255;
        width = 8f;
        height = 8f;
        setCenterHeightMode( L2MobTask.HitPoint.CenterHeightMode.LOCATION_CENTER );
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.startColorBlend();
        mainSS.setColorBlendMode( L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
        mainSS.setColor( 1f, 0f, 0f, 0f );
        animeId = mainSS.getAnimeIndexNo( "bullet_Morrigan" );
    }

    public void setParent( L2MobTask.GroundCharacter go )
    {
        gc = go;
    }

    public void setBatParameter( ref Vector3 setPos, float spd, int pow )
    {
        eventActiveFlg = 0;
        finishFlag = false;
        Speed = spd;
        weaponAttackPower = bodyAttackPower = pow;
        locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.DONOTHING;
        nowHp = 1;
        mainSS.setAnimeActive( true );
        mainSS.setColor( 1f, 0f, 0f, 0f );
        Vector3 targetPos = setPos;
        mainSS.setAnime( animeId, 0, 0, Speed );
        if( targetPos.x > actionPosition.x ) { MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT; }
        else { MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT; }
        float distX = targetPos.x - actionPosition.x;
        float distY = targetPos.y - actionPosition.y;
        float rad = Mathf.Atan2( distY, distX );
        float dist = Mathf.Sqrt( distX * distX + distY * distY );
        // Example: spd 2 with the target 30 away in x and 40 in y gives rad about 0.927, hSpeed
        // 1.2 and vSpeed 1.6.
        hSpeed = spd * Mathf.Cos( rad );
        vSpeed = spd * Mathf.Sin( rad );
        moveRad = rad;
        moveSpd = spd;
        bmrCount = Mathf.RoundToInt( dist / spd );
        fz = 0;
        zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
        // setRad reads the player through pl, which is assigned here.
        pl = sys.getPlayer();
    }

    protected void setFinishFlag()
    {
        // Acts only once per launch; setBatParameter clears finishFlag again.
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

    void setRad()
    {
        float rad;
        Vector3 tPos = pl.getPlayerPositon();
        // Aims 12 above the player's position.
        rad = Mathf.Atan2( tPos.y + 12f - actionPosition.y, tPos.x - actionPosition.x );
        // Turns 0.08 radians toward the target angle, or snaps to it when within 0.08, then wraps
        // the heading by one 2*pi step. Example: heading 0 and target 0.3 give 0.08, 0.16, 0.24,
        // then 0.3 on the fourth call.
        float distRad = rad - moveRad;
        if( distRad < 0 )
        {
            if( distRad < -0.08f )
            {
                moveRad -= 0.08f;
                if( moveRad < -Mathf.PI ) { moveRad += L2Global.PI2; }
            }
            else { moveRad = rad; }
        }
        else if( distRad > 0 )
        {
            if( distRad > 0.08f )
            {
                moveRad += 0.08f;
                if( moveRad > Mathf.PI ) { moveRad -= L2Global.PI2; }
            }
            else { moveRad = rad; }
        }
        // Speed stays constant while homing; only the direction changes.
        hSpeed = Speed * Mathf.Cos( moveRad );
        vSpeed = Speed * Mathf.Sin( moveRad );
    }

    /// <summary>何もない時の先頭制御</summary>
    /// <returns><copydoc cref="L2MobTask.GroundCharacter.groundFirst" /></returns>
    public override bool groundFirst()
    {
        if( finishFlag == true )
        {
            // The fz check makes taskDead and the hit color run once.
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
            // When no particles remain, the animation is hidden and fz parks at 255.
            if( countPtcl < 1 ) { fz = 255; mainSS.setAnimeActive( false ); return true; }
            return true;
        }

        switch( fz )
        {
            case 0:
                setRad();
                break;
        }
        return true;
    }

    /// <summary>何かあった時のの先頭制御</summary>
    /// <returns><copydoc cref="L2MobTask.GroundCharacter.groundBack" /></returns>
    public override bool groundBack()
    {
        // Any hit finishes the bat and marks it crushed, which adds the damage color when it ends.
        if( somethingHit )
        {
            setFinishFlag();
            crushed = true;
        }
        return true;
    }
}
