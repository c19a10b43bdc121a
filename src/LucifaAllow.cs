/*
 * Drives an arrow that orbits a Lucifer. Its position is recomputed from the parent's action
 * position plus a polar offset of nowDist at angle nowRad, and its sprite is rotated to the same
 * angle. Call setParent first, then setArrowParameter, and move the arrow with rotateAction. The
 * public stopTask and hideSpriteStudio overrides do nothing, so only arrowStopTask,
 * arrowHideSpriteStudio and hideArrow reach the base behaviour. When the parent's HP falls below
 * 1, groundBack moves fz to DeadSTANo, and the 1024 and 1025 steps of groundFirst disarm the
 * arrow, fade its color and end it once its particles are gone.
 */
using UnityEngine;

/// <summary>
/// ルーチェのアロータスクです。
/// ルーチェと一緒に回転移動します。
/// </summary>
public class LucifaAllow : L2MobTask.GroundCharacter
{
    L2MobTask.SpriteStudioContainer mainSS;
    /// <summary>
    /// Current angle in radians, kept within -pi to pi by rotateAction.
    /// </summary>
    float nowRad;
    /// <summary>
    /// Distance from the parent's action position. setArrowParameter starts it at 10.
    /// </summary>
    float nowDist;
    Lucifer parent;
    int animeId;

    /// <summary>敵がダメージを受けて弱っていく色変更です。</summary>
    protected override void enemyDownColorChange()
    {
    }

    /// <summary>ダメージ時に点滅する色変更です。</summary>
    protected override void changeEnemyDamageColor()
    {
    }

    /// <summary>攻撃や無敵状態時に点滅する色変更です。</summary>
    protected override void changeEnemyNoDamageColor()
    {
    }

    /// <summary>ダメージ点滅色を前の状態に重ねていきます。</summary>
    protected override void recoverEnemyDamageColor()
    {
    }

    /// <summary>
    /// Must run before setArrowParameter, because setPosition reads the parent's action position on
    /// every rotateAction.
    /// </summary>
    public void setParent( Lucifer luc )
    {
        parent = luc;
        startPosition = parent.getActionPosition();
    }

    /// <summary>
    /// Hides the arrow immediately: the animation is turned off, particles are stopped and cleared,
    /// and the task is taken out and stopped through the base stopTask.
    /// </summary>
    public void hideArrow()
    {
        mainSS.setAnimeActive( false );
        for( int i = 0 ; i < ptclCnt ; i++ )
        {
            mcParticles[i].Stop( true );
            mcParticles[i].Clear( true );
        }
        taskOut();
        arrowStopTask( true );
    }

    /// <summary>
    /// Ignores outside stop requests. arrowStopTask is the path to the base stopTask.
    /// </summary>
    public override void stopTask( bool stop )
    {

    }

    public void arrowStopTask( bool stop )
    {
        base.stopTask( stop );
    }

    /// <summary>
    /// Ignores outside hide requests. arrowHideSpriteStudio calls the base version.
    /// </summary>
    public override void hideSpriteStudio()
    {
    }

    public void arrowHideSpriteStudio()
    {
        base.hideSpriteStudio();
    }

    public override void skipFirst()
    {
        base.skipFirst();
    }

    /// <summary>
    /// 矢のパラメータをセットします
    /// </summary>
    /// <param name="pow">攻撃力</param>
    /// <param name="iniRad">初期角度(ラジアン)</param>
    public void setArrowParameter( int pow, float iniRad )
    {
        eventActiveFlg = 0;
        fz = 0;
        bodyAttackPower = weaponAttackPower = pow;
        Speed = 1f;
        nowRad = iniRad;
        nowDist = 10f;
        hSpeed = 0f;
        vSpeed = 0f;
        // Restores the starting color that step 1025 of groundFirst fades from, by raising the
        // last three setColor values together.
        mainSS.setColorBlendMode( L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
        mainSS.setColor( 1f, 0f, 0f, 0f );
        mainSS.setAnimeActive( true );
        mainSS.setAnime( animeId, 0, 0, 1f );
        locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.DONOTHING;
        mainSS.MyObject.transform.rotation = Quaternion.AngleAxis( nowRad * Mathf.Rad2Deg, Vector3.forward );
        // A zero step applies the initial angle and places the arrow at nowDist from the parent.
        rotateAction( 0f, 0f );
        // Sets the drawn depth 0.1 beyond frontZPosition relative to actionPosition.z. The
        // transform is then snapped to a pixel position, keeping the original z.
        zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z + 0.1f;
        Vector3 basePos = BGAbstractScrollController.fixVector3ToPixelPosition( ref actionPosition );
        basePos.z = actionPosition.z;
        this.transform.position = basePos;
    }

    /// <summary>角度と距離を加算して更新(Ｘ方向はDirectionで制御）</summary>
    /// <param name="addRad">加算する角度(ラジアン単位)</param>
    /// <param name="addDist">加算する距離</param>
    public void rotateAction( float addRad, float addDist )
    {
        nowDist += addDist;
        nowRad += addRad;
        // Wraps the angle back into -pi..pi with a single 2*pi step, so steps must stay under
        // 2*pi. Example: 3.0 plus 0.3 gives 3.3, which is above pi and becomes about -2.98.
        nowRad = ( nowRad < -Mathf.PI ) ? ( nowRad += ( L2Global.PI2 ) ) : ( ( nowRad > Mathf.PI ) ? ( nowRad -= ( L2Global.PI2 ) ) : nowRad );
        mainSS.MyObject.transform.rotation = Quaternion.AngleAxis( nowRad * Mathf.Rad2Deg, Vector3.forward );
        setPosition();
    }

    private void setPosition()
    {
        // Only x and y follow the parent. Example: nowDist 10 and nowRad pi/2 give the parent's x
        // and the parent's y plus 10.
        Vector3 basePos = parent.getActionPosition();
        actionPosition.x = basePos.x + ( nowDist * Mathf.Cos( nowRad ) );
        actionPosition.y = basePos.y + ( nowDist * Mathf.Sin( nowRad ) );
    }

    public override bool groundBack()
    {
        // The arrow dies with its parent. Once the parent's HP is below 1, fz jumps to DeadSTANo
        // unless it is already at or past it.
        if( ( fz < DeadSTANo ) && ( parent.NowHitPoint < 1 ) )
        {
            fz = DeadSTANo;
        }
        return true;
    }

    public override bool groundFirst()
    {
        switch( fz )
        {
            case 1024:
                // Stops particles, removes all attack power and HP, and switches to THREWFALL with
                // no speed before moving on to 1025.
                for( int i = 0 ; i < ptclCnt ; i++ )
                {
                    mcParticles[i].Stop( true );
                }
                bodyAttackPower = weaponAttackPower = 0;
                nowHp = 0;
                fz++;
                hSpeed = 0f;
                vSpeed = 0f;
                locMode = L2MobTask.MoveCharacterBase.LocationMode.THREWFALL;
                break;
            case 1025:
                // Raises the color by 0.016 per call. Starting from 0 this exceeds 1 on the 63rd
                // call; the sprite is then hidden, and the task ends once no particles remain.
                float tmpCol = mainSS.red;
                tmpCol += 0.016f;
                if( tmpCol > 1f )
                {
                    mainSS.setAnimeActive( false );
                    int countPtcl = 0;
                    for( int i = 0; i < ptclCnt; i++ )
                    {
                        if( mcParticles[i].isPlaying )
                        {
                            mcParticles[i].Stop( true );
                        }
                        countPtcl += mcParticles[i].particleCount;
                    }
                    if( countPtcl < 1 )
                    {
                        taskDead();
                        taskOut();
                        arrowStopTask( true );
                    }
                }
                else
                {
                    mainSS.setColor( 1f, tmpCol, tmpCol, tmpCol );
                }
                break;
            default:
                // While alive, a new attack id is taken on every call.
                hitWeaponId = mainSS.getNewAttackId();
                break;
        }
        return true;
    }

    public override void groundInit()
    {
        width = 10f;
        height = 10f;
        gravity = 0.125f;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.setColorBlendMode( L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
        mainSS.setColor( 1f, 0f, 0f, 0f );
        animeId = mainSS.getAnimeIndexNo( "arrow" );
        mainSS.setAnime( animeId, 0, 0, 1f );
        mainSS.setAnimeActive( false );
        locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.DONOTHING;
        // HP starts at 1 so the arrow counts as alive; step 1024 sets it to 0.
        nowHp = 1;
    }

    public override void resetActionCharacter( bool total_reset )
    {
        // Resetting only stops movement; the angle, distance and parent stay as they are.
        locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.DONOTHING;
    }

    public override void Final()
    {
        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
    }
}
