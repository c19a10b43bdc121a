/*
 * Runs one Tog enemy owned by a TogBase. initTog stores the owner and the level-scaled power,
 * speed and HP; togStart then either enters flying attack mode or sets fz 1 and plays a start clip
 * at the owner's position. groundFirst is a state machine over fz, actSta and the change from
 * preLocMode to locMode, covering the drop from the owner, landing, hopping jumps, turns at walls
 * and attacks. groundBack moves to deadSta when HP is gone and otherwise turns attackMode on at
 * the first hit. The paths here that end the Tog call resetActionCharacter and then
 * togBase.togFinishCall.
 */
using System;
using L2MobTask;
using UnityEngine;
using Random = UnityEngine.Random;

//------------------------------------------------------------------------------
// Tog.cs
//      トーグ、テスカトリカポカの五階にいる敵牽制タスク
// Ver0.01 2016/07/26
//------------------------------------------------------------------------------

public class Tog : GroundCharacter
{
	/// <summary>
	/// Owner from initTog; its transform anchors the start, and its togFinishCall is called
	/// whenever this Tog ends.
	/// </summary>
	private TogBase togBase;                //このトーグの管理しているもの。
	private int togPower;                   //Atack値
	private int togHp;                      //Hp値
	private SpriteStudioContainer mainSS;   //SSコンテナ


	/// <summary>
	/// Indices of the left-facing clips found in groundInit; the clip for the other direction is
	/// played as id + 1.
	/// </summary>
	private int waitId;             //アニメID
	private int jumpUpId;           //アニメID
	private int jumpDownId;         //アニメID
	private int landingId;          //アニメID
	private int turnId;             //アニメID
	private int startId;            //アニメID
	private int attackId;           //アニメID
	private int flyId;              //アニメID
	private int deadId;             //アニメID
	
	/// <summary>
	/// Values used: 0 for waiting or moving, 1 for the falling half of a jump or the flying attack,
	/// 2 for turning.
	/// </summary>
	private int actSta;                                             //基本動作の状態
	/// <summary>
	/// Frame counter for the ground-start attack, which times out after 120 frames.
	/// </summary>
	private int actCnt;                                             //基本動作のカウント

	/// <summary>
	/// Set on a survived hit in groundBack and always in flying mode; cleared when a ground-start
	/// attack times out.
	/// </summary>
	private bool attackMode = false;                                //トーグの行動で、攻撃までやるか。
	private bool flyingMode = false;                                //トーグが空を飛行するか

	/// <summary>
	/// Horizontal jump speed, a quarter of Speed, e.g. Speed 2 gives 0.5.
	/// </summary>
	private float walkSpd;                                          //激速度

	/// <summary>
	/// Raised during a jump by a limit correction or a wall contact on the moving side; the next
	/// finished clip on the ground then turns instead of jumping.
	/// </summary>
	private bool turnFlg = false;                                   //ターンするかチェックフラグ。

    public void initTog(TogBase togBaseObj,bool flying)
    {
        togBase = togBaseObj;
        // Each stat comes from getLevelModValue with its base and hardest value; Speed also serves
        // as the animation speed in every setAnime call except the dead clip.
        togPower = getLevelModValue(BaseAttackPower,HardestAttackPower);
        Speed = getLevelModValue(BaseSpeed,HardestSpeed);
        togHp = getLevelModValue(BaseHp,HardestHp);
        flyingMode = flying;
        walkSpd = 0.25f * Speed;
    }

    public void togStart(ObjectDirection dir)
    {
        MoveDirection = dir;     
        //各種リセット
        eventActiveFlg &= unchecked((byte)~EVENT_FLG_WAIT);
        resetParameter();       //色をもとにもどす
        nowHp = togHp;

        //タスク自体の初期化
        farstSkip = false;       //snowの影響で、アクションが起こされないのを防ぐ

        // A flying Tog goes straight to attack mode with gravity 0.0125 and the front-z draw
        // offset; its position and fz are not set here.
        if(flyingMode)
        {
            locMode = LocationMode.FLY;
            zDrawOffset = getL2Core().ScrollSystem.FrontZ - actionPosition.z;
            gravity = 0.0125f;
            attackMode = true;
        }
        else
        {
            attackMode = false;
            int sAnm = startId;
            switch (dir)
            {
                //左に出てくるアニメは+0にする
                case ObjectDirection.LEFT:
                    break;
                default:
                    sAnm += 1;
                    break;
            }

            // Position, start position and its backup all take the owner's transform; fz 1 then
            // makes groundFirst keep following that transform until the start clip ends.
            backUpStartPositon = startPosition = actionPosition = togBase.transform.position;
            mainSS.setAnimeActive(true);
            mainSS.setAnime(sAnm, 1, 0, Speed);
            fz = 1;
            hSpeed = 0;
            vSpeed = 0;
            gravity = 0.0125f;           //降りていくときの重力値
            locMode = LocationMode.FLY;
        }
    }

    /// <summary>
    /// 動いていないときに墜落するアニメを再生
    /// </summary>
    private void startFall()
    {
        // The wait clip plays during the fall, and both counters are cleared for the states after
        // landing.
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(waitId, 0, 0, Speed);
                break;
            default:
                mainSS.setAnime(waitId + 1, 0, 0, Speed);
                break;
        }
        actSta = 0;
        actCnt = 0;
        locMode = LocationMode.FALL;
    }

    /// <summary>
    /// ジャンプを開始する。
    /// </summary>
    private void startJump()
    {
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(jumpUpId, 1, 0, Speed);
                hSpeed = -walkSpd;
                break;
            default:
                mainSS.setAnime(jumpUpId + 1, 1, 0, Speed);
                hSpeed = walkSpd;
                break;
        }

        // zDrawOffset 0 drops the front-z offset used while flying; the jump starts with vSpeed 3
        // under gravity 0.25 and hSpeed walkSpd toward MoveDirection.
        locMode = LocationMode.JUMP;
        zDrawOffset = 0;
        actSta = 0;
        actCnt = 0;
        gravity = 0.25f;
        vSpeed = 3f;
    }

    /// <summary>
    /// ターンして方向を変更する。
    /// </summary>
    private void startTurn()
    {
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(turnId, 1, 0, Speed);
                break;
            default:
                mainSS.setAnime(turnId + 1, 1, 0, Speed);
                break;
        }
        // Stopping and setting actSta 2 makes groundFirst call turnAction every frame until the
        // turn clip ends.
        hSpeed = 0;
        vSpeed = 0;
        turnFlg = false;
        actSta = 2;
    }

    public override bool groundBack()
    {
        // Only hits while fz is below deadSta count: HP under 1 moves fz to deadSta, and otherwise
        // the first hit turns attackMode on; after that, only HP under 1 changes anything.
        if(somethingHit)
        {
            if(fz < deadSta)
            {
                if(nowHp < 1)
                {
                    fz = deadSta;
                }
                else if(!attackMode)
                {
                    attackMode = true;
                }
            }
        }
        return true;
    }

    private void startAttack()
    {
        // Every attack switches to FLY with gravity 0.0125 and the front-z offset; a flying Tog
        // takes actSta 1, the fixed vSpeed exit, while a ground Tog restarts the 120-frame count
        // with no horizontal speed.
        gravity = 0.0125f;
        locMode = LocationMode.FLY;
        zDrawOffset = getL2Core().ScrollSystem.FrontZ - actionPosition.z;
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(attackId, 1, 0, Speed);
                break;
            default:
                mainSS.setAnime(attackId + 1, 1, 0, Speed);
                break;
        }
        if(flyingMode)
        {
            actSta = 1;
        }
        else
        {
            actSta = 0;
            actCnt = 0;
            hSpeed = 0;
        }

    }

    protected override void enemyDownColorChange()
    {
        base.enemyDownColorChange();
        // After the base color change, event flag bit value 2 ends this Tog through reset and
        // togFinishCall.
        if((eventActiveFlg & 2) != 0)
        {
            resetActionCharacter(true);
            togBase.togFinishCall();
        }
    }

    private void turnAction()
    {
        int addNum = 0;
        // turnFlg is cleared on every call. Once the turn clip ends the direction flips: a
        // grounded Tog jumps at once, and otherwise the wait clip offset by addNum plays and
        // actSta returns to 0.
        turnFlg = false;
        if(mainSS.AnimeEndFlag)
        {
            switch (MoveDirection)
            {
                case ObjectDirection.LEFT:
                    MoveDirection = ObjectDirection.RIGHT;
                    break;
                default:
                    MoveDirection = ObjectDirection.LEFT;
                    addNum += 1;
                    break;
            }
            switch(locMode)
            {
                case LocationMode.GROUND:
                    startJump();
                    break;
                default:
                    mainSS.setAnime(waitId+addNum, 0, 0, Speed);
                    actSta = 0;
                    break;
            }
        }

    }

    /// <summary>
    /// ふわっと着地する。
    /// </summary>
    private void startLanding()
    {
        // Landing sets GROUND, gravity 0.25, zero speed and actSta 0, so the grounded logic in
        // groundFirst waits for this clip before acting; playSE(36, 0.5, 1) plays on each landing.
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(landingId, 1, 0, Speed);
                break;
            default:
                mainSS.setAnime(landingId + 1, 1, 0, Speed);
                break;
        }
        locMode = LocationMode.GROUND;
        gravity = 0.25f;
        hSpeed = 0f;
        vSpeed = 0f;
        actSta = 0;
		playSE(36, 0.5f, 1f);

    }

    public override bool groundFirst()
    {
        // 座標が指定した範囲外に出ていないかのチェック
        if ((limitFlg & 4) != 0)
        {
            // With bit 4 set and vOver above height, the Tog ends and reports to its owner;
            // without bit 4, bit 1 moves y back by vOver.
            if (vOver > height)
            {
                taskOut();
                resetActionCharacter(true);
                togBase.togFinishCall();
                return true;
            }
        }
        else
        {
            //画面内に留まるようにする。
            if ((limitFlg & 1) != 0)
            {
                //下
                actionPosition.y -= vOver;
            }

        }

        // fz 0x0400 plays the dead clip at speed 1 and calls taskDead and changeEnemyDamageColor
        // once, and then fz 0x0401 only idles; both return before the movement states.
        switch ((int)fz)
        {
            case 0x0400:
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        mainSS.setAnime(deadId, 1, 0, 1f);
                        break;
                    default:
                        mainSS.setAnime(deadId + 1, 1, 0, 1f);
                        break;
                }
                taskDead();
                changeEnemyDamageColor();
                fz++;
                return true;
            case 0x0401:
                return true;

        }
        // fz 0 does nothing, which isTogWaiting reports; fz 1 follows the owner until an attack
        // starts or the start clip ends, and fz 2 holds the main behavior.
        switch (fz)
        {
            case 0:
                break;
            case 1://呼び出し時の動き
                actionPosition = togBase.transform.position;
                if (attackMode)
                {
                    startAttack();
                    fz = 2;
                }
                else  if (mainSS.AnimeEndFlag)
                {
                    //降りるときのアニメ中
                    startFall();
                    fz = 2;
                    actSta = 0;

                }
                break;
            case 2:
                //降りているときのアニメ中

                RaycastHit hit;
                switch (preLocMode)
                {
                    // After a timed-out attack the Tog is in THREWFALL: a ray of length height + 5
                    // is cast from height above it. If the hit is above actionPosition.y and
                    // checkCharacterSpace accepts the spot, the Tog is placed on the hit and
                    // lands. For example, with y 100, hit 104 and height 30, the spot tested is
                    // 119 and the Tog lands at 104.
                    case LocationMode.THREWFALL:
                        Vector3 pos = actionPosition;
                        pos.y += height;
                        if(L2Base.L2Math.MyRayCast(ref pos,2,out hit,height + 5f, true))
                        {
                            Vector3 terZ = hit.point;
                            float xo = terZ.y - actionPosition.y;
                            if(xo > 0)
                            {
                                pos = actionPosition;
                                pos.y += xo;
                                pos.y += height * 0.5f;
                                if(checkCharacterSpace(ref pos, this, true))
                                {
                                    actionPosition = pos;
                                    actionPosition.y -= height * 0.5f;
                                    startLanding();
                                }
                            }
                        }
                        break;
                    case LocationMode.FLY:
                        switch (locMode)
                        {
                            case LocationMode.FLY:
                                // When the current clip ends, the fly clip for the facing side
                                // replaces it.
                                if (mainSS.AnimeEndFlag)
                                {
                                    switch (MoveDirection)
                                    {
                                        case ObjectDirection.LEFT:
                                            mainSS.setAnime(flyId, 1, 0, Speed);
                                            break;
                                        default:
                                            mainSS.setAnime(flyId + 1, 1, 0, Speed);
                                            break;

                                    }
                                }
                                switch (actSta)
                                {
                                    // Ground-start attack: vSpeed grows by gravity each frame up
                                    // to 1, e.g. from 0 at 0.0125 it reaches 1 after 80 frames. On
                                    // the 121st frame attackMode is dropped, the wait clip plays
                                    // and the mode becomes THREWFALL.
                                    case 0:
                                        vSpeed += gravity;
                                        if (vSpeed > 1f)
                                        {
                                            vSpeed = 1f;
                                        }
                                        if ((limitFlg & 1) != 0)
                                        {
                                            //下
                                            actionPosition.y += vOver;
                                        }
                                        actCnt++;
                                        if (actCnt > 120)
                                        {
                                            switch (MoveDirection)
                                            {
                                                case ObjectDirection.LEFT:
                                                    mainSS.setAnime(waitId, 0, 0, Speed);
                                                    break;
                                                default:
                                                    mainSS.setAnime(waitId + 1, 0, 0, Speed);

                                                    break;
                                            }
                                            attackMode = false;
                                            actCnt = 0;
                                            locMode = LocationMode.THREWFALL;
                                        }
                                        break;
                                    default:
                                        // Flying attack: vSpeed is held at -3 every frame, and the
                                        // Tog ends once limitFlg bit 1 is set.
                                        vSpeed = -3f;
                                        if ((limitFlg & 1) != 0)
                                        {
                                            taskOut();
                                            resetActionCharacter(true);
                                            togBase.togFinishCall();
                                        }
                                        break;
                                }
                                break;
                            default:
                                //着地中

                                break;

                        }
                        break;
                    case LocationMode.JUMP:
                        switch (locMode)
                        {
                            case LocationMode.GROUND:
                                startLanding();
                                break;
                            default:
                                // Airborne in a jump, limitFlg bit 8 when facing LEFT, or bit 2
                                // otherwise, adds hOver to x and asks for a turn, as does a wall
                                // contact on that side.
                                switch (MoveDirection)
                                {
                                    case ObjectDirection.LEFT:
                                        if ((limitFlg & 8) != 0)
                                        {
                                            //シャフト移動による補正
                                            actionPosition.x += hOver;
                                            turnFlg = true;
                                        }
                                        if ((collHitFlag & COL_LEFT_WALL) != 0)
                                        {
                                            //何かにヒットした!
                                            turnFlg = true;
                                        }
                                        break;
                                    default:
                                        if ((limitFlg & 2) != 0)
                                        {
                                            //シャフト移動による補正
                                            actionPosition.x += hOver;
                                            turnFlg = true;
                                        }
                                        if ((collHitFlag & COL_RIGHT_WALL) != 0)
                                        {
                                            //何かにヒットした!
                                            turnFlg = true;
                                        }
                                        break;
                                }
                                switch (actSta)
                                {
                                    case 0:
                                        // The rising clip gives way to the falling clip once
                                        // vSpeed drops below 1; actSta 1 keeps this from
                                        // repeating.
                                        if (vSpeed < 1f)
                                        {
                                            actSta = 1;
                                            switch (MoveDirection)
                                            {
                                                case ObjectDirection.LEFT:
                                                    mainSS.setAnime(jumpDownId, 0, 0, Speed);
                                                    break;
                                                default:
                                                    mainSS.setAnime(jumpDownId + 1, 0, 0, Speed);
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            //ジャンプして上昇中
                                        }
                                        break;
                                    case 1:
                                        //ジャンプして下に降りる
                                        break;
                                }
                                break;
                        }
                        break;
                    case LocationMode.GROUND:
                        switch (locMode)
                        {
                            case LocationMode.GROUND:
                                // Grounded in actSta 0, each time the current clip ends the Tog
                                // attacks, turns or jumps, in that order of priority; actSta 2
                                // hands over to turnAction.
                                switch (actSta)
                                {
                                    case 0:
                                        //待機中や移動中
                                        if (mainSS.AnimeEndFlag)
                                        {
                                            //待機の間の間隔あける為にアニメ利用
                                            if (attackMode)
                                            {
                                                startAttack();
                                            }
                                            else if (turnFlg)
                                            {
                                                startTurn();

                                            }
                                            else
                                            {
                                                startJump();
                                            }
                                        }
                                        break;
                                    case 2:
                                        //ターン中
                                        turnAction();
                                        break;
                                }
                                break;
                            case LocationMode.FLY:
                                //ばいばい



                                break;
							// Leaving the ground into any mode but FLY switches to FALL from rest.
							default:
								locMode = LocationMode.FALL;
								vSpeed = 0;
								hSpeed = 0;
								break;
                        }
                        break;
                    default:
                        // From other modes, touching ground lands. In the air, actSta 0 waits for
                        // the clip to end, 2 turns, and any other value attacks if attackMode is
                        // set.
                        switch (locMode)
                        {
                            case LocationMode.GROUND:
                                startLanding();
                                break;
                            default:
                                switch (actSta)
                                {
                                    case 0:
                                        //待機中や移動中
                                        if (mainSS.AnimeEndFlag)
                                        {
                                            //待機の間の間隔あける為にアニメ利用
                                            if (attackMode)
                                            {
                                                startAttack();
                                            }
                                            else
                                            {
                                                startJump();
                                            }
                                        }
                                        break;
                                    case 2:
                                        //ターン中
                                        turnAction();
                                        break;
                                    default:
                                        if (attackMode)
                                        {
                                            startAttack();
                                        }
                                        break;
                                }
                                break;
                        }
                        break;

                }
                break;
        }
        return true;
    }

    public override void groundInit()
    {
        // Fixed box of 20 by 30 and terminal velocity -2; the clip ids are resolved by name here,
        // so togStart must run after groundInit.
        width = 20f;
        height = 30f;
        terminalVelocity = -2f;

        mainSS = SSContainers[0];
        mainSS.initSSData();
        waitId = mainSS.getAnimeIndexNo("waitL");
        jumpUpId = mainSS.getAnimeIndexNo("jumoUpL");
        jumpDownId = mainSS.getAnimeIndexNo("jumoDownL");
        landingId = mainSS.getAnimeIndexNo("jumoEndL");
        turnId = mainSS.getAnimeIndexNo("turnL");
        startId = mainSS.getAnimeIndexNo("startL");
        attackId = mainSS.getAnimeIndexNo("attackL");
        flyId = mainSS.getAnimeIndexNo("flyL");
        deadId = mainSS.getAnimeIndexNo("deadL");
		//色彩効果
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);

    }

    public override void resetActionCharacter(bool total_reset)
    {
        // Returns to fz 0, the value isTogWaiting checks, in FLY with gravity 0.25 and no speed;
        // 253 and 247 clear the flag bits of value 2 and 8, and the wait bit is cleared as well.
        fz = 0;
        actSta = 0;
        gravity = 0.25f;
        locMode = LocationMode.FLY;
        eventActiveFlg &= 253;         //ダメージ中フラグ解除
        eventActiveFlg &= 247;
        eventActiveFlg &= unchecked((byte)~EVENT_FLG_WAIT);
        hSpeed = 0;
        vSpeed = 0;
        // Color is reset to 1, 0, 0, 0 and the animation turned off; togStart turns the animation
        // back on only on the ground-start path.
        mainSS.setColor(1f, 0f, 0f, 0f);
        mainSS.setAnimeActive(false);
    }

    public bool isTogWaiting()
    {
        return (fz == 0);
    }

	public override void Final()
	{
		// Drops the reference to mainSS before the base cleanup.
		mainSS = null;
		base.Final();
	}

}
