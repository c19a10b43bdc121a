/*
 * Runs a small enemy spawned by GlasyaLabolas. startMini picks a starting behaviour and starts a
 * timer animation on a second sprite, and groundFirst then steps fz through walking (1), jump
 * preparation (2), airborne (0), landed waiting (3) and the switch and explosion steps (4 to 6).
 * The jump cycle runs 3, then 2, then 0, and back to 3 on landing. When the timer animation ends,
 * timerCheck moves any walking or waiting state to the switch animation. After that, the third
 * sprite plays the explosion with expPow as attack power. Death from HP uses steps 1024 and 1025,
 * which fade the main sprite out.
 */
using UnityEngine;

/// <summary>
/// ボス：ラボラスの出すミニラボラスのタスクです。
/// </summary>
public class MiniLabolas : L2MobTask.GroundCharacter
{
    /// <summary>startMiniのmode値</summary>
    public enum ACTION_MODE
    {
        APPEAR_TOWARD = 2, // 魔法陣から出て落下する(startMiniのdefault)
    }

    //#メンバー変数#ここから#----------------------------------------------------------------------
    GlasyaLabolas parent;
    L2MobTask.SpriteStudioContainer mainSS;
    L2MobTask.SpriteStudioContainer timerSS;
    L2MobTask.SpriteStudioContainer bombSS;
    bool deleteFlag;

    /// <summary>
    /// Mode passed to startMini. During jump preparation, mode 2 leaps straight up and every other
    /// mode leaps forward at walkSpd.
    /// </summary>
    byte actionMode;
    /// <summary>
    /// Attack power applied when the explosion starts, replacing the contact power.
    /// </summary>
    int expPow;
    int walkId;
    int switchId;
    int jumpPreId;
    int jumpEndId;
    int fallId;
    int deadId;
    int bombId;
    /// <summary>
    /// Calls counted in landed state 3; a new jump starts once this exceeds jumpInterval.
    /// </summary>
    int count;
    int jumpInterval;
    /// <summary>
    /// Latched true by groundFirst when the timer animation ends; startMini clears it.
    /// </summary>
    bool timerEnd;
    /// <summary>
    /// Horizontal speed for walking and forward jumps, set by startMini to -0.5 times Speed.
    /// </summary>
    float walkSpd;
    //#メンバー変数#ここまで#----------------------------------------------------------------------

    /// <summary>敵がダメージを受けて弱っていく色変更です。</summary>
    protected override void enemyDownColorChange()
    {
        // Each call lowers alpha by 0.034 and green and blue by 0.08, not below 0, with red at 0.
        // The task is taken out when alpha would reach 0 or less. From alpha 1 that happens on the
        // 30th call, but step 1025 returns false earlier, once alpha reads below 0.016 after the
        // 29th call (about 0.014).
        float alpha = mainSS.alpha;
        if( alpha > 0f )
        {
            alpha -= 0.034f;
            if( alpha > 0f )
            {
                float green = mainSS.green;
                if( green > 0 )
                {
                    green = mainSS.green - 0.08f;
                    if( green < 0f ) { green = 0f; }
                }
                mainSS.setColor( alpha, 0f, green, green );
            }
            else { taskOut(); }
        }
        else { taskOut(); }
    }

    /// <summary>ダメージ時に点滅する色変更です。</summary>
    protected override void changeEnemyDamageColor()
    {
        // Keeps alpha and sets green and blue to 1 with red at 0.
        float alpha = mainSS.alpha;
        mainSS.setColor( alpha, 0f, 1f, 1f );
    }

    /// <summary>ダメージ点滅色を前の状態に重ねていきます。</summary>
    protected override void recoverEnemyDamageColor()
    {
        // Lowers red and blue by 0.08 per call, clamped at 0, and writes blue's value to both
        // green and blue. Nothing is written once both are 0. From blue 1, it reaches 0 on the
        // 13th call.
        L2MobTask.SpriteStudioContainer ss = SSContainers[0];
        bool change = false;
        float alpha = ss.alpha;
        float r = ss.red;
        float b = ss.blue;
        if( r > 0f ) { change = true; r -= 0.08f; if( r < 0f ) { r = 0f; } }
        else { r = 0f; }
        if( b > 0f ) { change = true; b -= 0.08f; if( b < 0f ) { b = 0f; } }
        else { b = 0f; }
        if( change ) { ss.setColor( alpha, r, b, b ); }
    }

    public void startMini( GlasyaLabolas p, byte mode, int power, int explodePow, int hp, float spd )
    {
        parent = p;
        actionMode = mode;
        maxHp = hp;
        nowHp = hp;
        Speed = spd;
        walkSpd = -0.5f * Speed;
        BaseAttackPower = weaponAttackPower = power;
        expPow = explodePow;
        timerEnd = false;
        // Example with Speed 2: walkSpd is -1, and jumpInterval is 5 in mode 0, 2 in mode 1
        // (RoundToInt rounds 2.5 to the even 2), and 15 otherwise.
        switch( mode )
        {
            case 0: // 主人公から遠ざかる方向へ逃げて行く
                locMode = L2MobTask.MoveCharacterBase.LocationMode.GROUND;
                mainSS.setAnimeActive( true );
                mainSS.setAnime( walkId, 0, 0, Speed );
                hSpeed = walkSpd;
                vSpeed = 0f;
                fz = 1;
                jumpInterval = Mathf.RoundToInt( 10f / Speed );
                break;
            case 1: // 道の所を突然ジャンプ開始
                locMode = L2MobTask.MoveCharacterBase.LocationMode.GROUND;
                mainSS.setAnimeActive( true );
                mainSS.setAnime( jumpPreId, 1, 0, Speed );
                hSpeed = 0f;
                vSpeed = 0f;
                fz = 2;
                jumpInterval = Mathf.RoundToInt( 5f / Speed );
                break;
            // Any other mode starts in FALL with no speed and leaves fz unchanged. The landing
            // branch of groundFirst sets fz to 3 when it first reaches the ground.
            default: // 天井になんかくっついてる
                locMode = L2MobTask.MoveCharacterBase.LocationMode.FALL;
                mainSS.setAnimeActive( true );
                mainSS.setAnime( fallId, 0, 0, Speed );
                hSpeed = 0f;
                vSpeed = 0f;
                jumpInterval = Mathf.RoundToInt( 30f / Speed );
                break;
        }
        playSE( 254, 1f, 1f );
        // The timer runs on the second sprite, and groundFirst latches timerEnd when this
        // animation reports its end.
        timerSS.setAnimeActive( true );
        timerSS.setAnime( 0, 1, 0, 1f );
        zDrawOffset = -0.5f;
    }

    /// <summary>何かあった時のの先頭制御</summary>
    /// <returns><copydoc cref='L2MobTask.CharacterGroundMoveTask.groundBack()' /></returns>
    public override bool groundBack()
    {
        // HP below 1 sends any live state to DeadSTANo once, playing its sound.
        if( ( fz < DeadSTANo ) && ( nowHp < 1 ) )
        {
            fz = DeadSTANo;
            playSE( 255, 1f, 1f );
        }
        return true;
    }

    bool timerCheck()
    {
        // Once the timer has ended, switches to state 4 and stops horizontal movement. It returns
        // false so the caller skips its own transition.
        if( timerEnd )
        {
            fz = 4;
            mainSS.setAnime( switchId, 1, 0, 1f );
            hSpeed = 0f;
            playSE( 253, 1f, 1f );
            return false;
        }
        return true;
    }

    /// <summary>何もない時の先頭制御</summary>
    /// <returns><copydoc cref='L2MobTask.CharacterGroundMoveTask.groundFirst()' /></returns>
    public override bool groundFirst()
    {
        // After resetActionCharacter, groundFirst returns false on every call.
        if( deleteFlag == true ) { return false; }
        switch( fz )
        {
            // The death steps run before the timer and ground checks, so they proceed even in the
            // air.
            case 1024: // Dead宣言発動時
                changeEnemyDamageColor();
                mainSS.setAnime( deadId, 1, 0, Speed );
                timerSS.setAnimeActive( false );
                bombSS.setAnimeActive( false );
                hSpeed = 0f;
                fz++; // Dead処理その１に移行
                return true;
            case 1025: // Dead処理その１
                enemyDownColorChange();
                if( mainSS.alpha < 0.016f ) { return false; }
                return true;
        }
        if( timerEnd == false && timerSS.AnimeEndFlag == true ) { timerEnd = true; }
        // States run only while on the ground after a previous grounded frame. On the first
        // landing frame, where preLocMode is not GROUND, the landing branch below runs instead.
        if( locMode == L2MobTask.MoveCharacterBase.LocationMode.GROUND )
        {
            if( preLocMode == L2MobTask.MoveCharacterBase.LocationMode.GROUND )
            {
                switch( fz )
                {
                    case 0: // 走る
                        break;
                    case 1: // 走り中
                        timerCheck();
                        break;
                    case 2: // ジャンプ準備
                        // Leaps only while the timer is still running and the preparation
                        // animation has finished. State 0 then waits in the air until the landing
                        // branch sets state 3.
                        if( timerCheck() == true && mainSS.AnimeEndFlag == true )
                        {
                            mainSS.setAnime( fallId, 0, 0, Speed );
                            locMode = L2MobTask.MoveCharacterBase.LocationMode.JUMP;
                            switch( actionMode )
                            {
                                case 2:
                                    vSpeed = 4f;
                                    break;
                                default:
                                    hSpeed = walkSpd;
                                    vSpeed = 3f;
                                    break;
                            }
                            if( jumpParticle != null ) { jumpParticle.Play(); }
                            playSE( 160, 1f, 1f );
                            fz = 0;
                        }
                        break;
                    case 3:
                        if( timerCheck() == true )
                        {
                            // With jumpInterval 5, jump preparation starts on the 6th call.
                            count++;
                            if( count > jumpInterval ) { count = 0; mainSS.setAnime( jumpPreId, 1, 0, Speed ); fz = 2; }
                        }
                        break;
                    case 4:
                        // After the switch animation ends, the main and timer sprites are hidden
                        // and the explosion plays, with expPow as attack power.
                        if( mainSS.AnimeEndFlag == true )
                        {
                            mainSS.setAnimeActive( false );
                            timerSS.setAnimeActive( false );
                            bombSS.setAnimeActive( true );
                            bombSS.setAnime( bombId, 1, 0, 1f );
                            playSE( 85, 1f, 0.9f );
                            playSE( 123, 0.6f, 0.6f );
                            weaponAttackPower = BaseAttackPower = expPow;
                            fz++;
                        }
                        break;
                    case 5:
                        if( bombSS.AnimeEndFlag == true ) { fz++; }
                        break;
                    case 6:
                        // Stops any playing particle systems and returns false once their total
                        // count is zero.
                        int finCheck = 0;
                        for( int i = 0 ; i < ptclCnt ; i++ )
                        {
                            if( mcParticles[i].isPlaying ) { mcParticles[i].Stop(); }
                            finCheck += mcParticles[i].particleCount;
                        }
                        if( finCheck < 1 ) { return false; }
                        break;
                }
            }
            else // 着地
            {
                // Landing stops movement, shows the landing animation and restarts the jump
                // counter.
                hSpeed = 0f;
                vSpeed = 0f;
                mainSS.setAnime( jumpEndId, 0, 0, Speed );
                count = 0;
                fz = 3;
            }
        }
        return true;
    }

    /// <summary>コンストラクタから呼ばれるので必ず必要なメソッド</summary>
    public override void groundInit()
    {
        width = 14f;
        height = 16f;
        gravity = 0.25f;
        mainSS = SSContainers[0];
        timerSS = SSContainers[1];
        bombSS = SSContainers[2];
        // Only mainSS gets a color blend. The color overrides and Final act on mainSS alone.
        mainSS.initSSData();
        mainSS.startColorBlend();
        mainSS.setColorBlendMode( L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
        mainSS.setColor( 1f, 0f, 0f, 0f );
        mainSS.setAnimeActive( false );
        timerSS.initSSData();
        timerSS.setAnimeActive( false );
        bombSS.initSSData();
        bombSS.setAnimeActive( false );
        // Animation indices are looked up once here by name; startMini and groundFirst use only
        // these cached fields.
        bombId = bombSS.getAnimeIndexNo( "bomb" );
        walkId = mainSS.getAnimeIndexNo( "walk" );
        switchId = mainSS.getAnimeIndexNo( "switch" );
        jumpPreId = mainSS.getAnimeIndexNo( "jumpPre" );
        jumpEndId = mainSS.getAnimeIndexNo( "jumpEnd" );
        fallId = mainSS.getAnimeIndexNo( "fall" );
        deadId = mainSS.getAnimeIndexNo( "dead" );
        resetParameter();
    }

    /// <summary>行動を一切しないように戻します</summary>
    /// <param name="total_reset">全リセットフラグ</param>
    public override void resetActionCharacter( bool total_reset )
    {
        // Sets deleteFlag, which makes groundFirst return false, then stops, clears and
        // deactivates all particle systems.
        deleteFlag = true;
        for( int index = 0 ; index < ptclCnt ; index++ )
        {
            mcParticles[index].Stop( true );
            mcParticles[index].Clear( true );
            particlesActiveFlg[index].forceSetActiveFlag( false );
            particlesActiveFlg[index].setActiveFalse();
        }
    }

    /// <summary>終了処理</summary>
    public override void Final()
    {
        mainSS.destroyColorBlend();
        mainSS = null;
        timerSS = null;
        bombSS = null;
        base.Final();
    }
}
