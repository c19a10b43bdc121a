/*
 * Drives a ground enemy that wanders, idles, collapses into a vulnerable heap and gets back up,
 * with optional sword or thrown-projectile attacks chosen by attackMode. groundInit and
 * resetActionCharacter prepare the sprite containers and the starting state. Each frame,
 * groundFirst advances a state machine keyed by the integer fz, MoveCharacterHitCallBack tallies
 * incoming hits, ActionCharacterBack applies damage and spawns hit effects, and groundBack forces
 * the next state. The shared flag canCrush, rebuilt in groundFirst, decides whether damage lowers
 * hp; damage taken while it is false instead forces a collapse through fz 7.
 */
using UnityEngine;
using L2MobTask;
using L2Hit;

/// <summary>
/// スケルトン
/// </summary>
public class Skelton :GroundCharacter {
	/// <summary>
	/// 行動モード
	/// </summary>
	public enum ActionMode{
        /// <summary>
        /// STAND makes a reset start the character walking; DOWN, or any other value, makes it
        /// start lying down.
        /// </summary>
        STAND=0,	//寝てない
        DOWN=1,		//寝てる
    }
    /// <summary>
    /// None leaves SuperMode false, so the character never attacks. groundInit maps each other
    /// value to a sight distance and to either sword or projectile behaviour.
    /// </summary>
    public enum AttackMode
    {
		None=0,
        Sword,
        ThrowStraight,
        Throw,
    }

    /// <summary>
	/// 行動形態
	/// </summary>
    public ActionMode Mode;
    [Space]
    public AttackMode attackMode;
	/// <summary>
	/// チェックが入っていると香水が無いと撃破出来なくなります。undeadModeの時はGuardEffectも必要になるので注意。
	/// </summary>
    [Tooltip("チェックが入っていると香水が無いと撃破出来なくなります。undeadModeの時はGuardEffectも必要になるので注意。")]
    public bool undeadMode;
    /// <summary>
    /// Instantiated at the joint object when a throw releases. It must carry a SkeltonBornScript
    /// component, because that component is fetched and configured right after instantiation.
    /// </summary>
    public GameObject bornPrefab;
	/// <summary>
	/// 剣のデフォルト攻撃力
	/// </summary>
    public int baseSwordPower=1;
	/// <summary>
	/// 投擲物のデフォルト攻撃力
	/// </summary>
    public int baseBornPower=1;
	/// <summary>
	/// 投擲物のデフォルト横方向移動上
	/// </summary>
    [Tooltip("横方向移動実数値です。倍率ではないので注意。")]
    public float baseBornXSpeed=2.5f;
    /// <summary>
    /// These are passed with the matching base values to getLevelModValue in resetParameter, which
    /// yields the sword power, projectile power and projectile speed actually used.
    /// </summary>
    public int hardestSwordPower = -1;
    public int hardestBornPower = -1;
    public float hardestBornXSpeed = -1;

    //変数
	/// <summary>
	/// 剣の攻撃力
	/// </summary>
    private int swordPower;
	/// <summary>
	/// 投擲物の攻撃力
	/// </summary>
    private int bornPower;
	/// <summary>
	/// 投擲物の飛んでくる速度
	/// </summary>
    private float bornSpeed;

    //アニメ番号
    private int anm_awakeL, anm_awakeR;//起き
    private int anm_breakL, anm_breakR;//砕け散り
    private int anm_downL, anm_downR;//寝てる
    private int anm_turnL, anm_turnR;//回れ右
    private int anm_waitL, anm_waitR;//直立
    private int anm_walkL, anm_walkR;//歩行
    private int anm_fallL, anm_fallR;//落下
    /// <summary>
    /// Looked up only when SuperMode is set. The indices come from mySS and are reused for the
    /// shield and sword containers by setAnime.
    /// </summary>
    private int anm_attackL, anm_attackR;
    private int anm_throwL, anm_throwR;

    /// <summary>
    /// The body container is always SSContainers[0]. shieldSS and swordSS are assigned only in
    /// sword mode, so every use of them is guarded by swordMode.
    /// </summary>
    private SpriteStudioContainer mySS;
    private SpriteStudioContainer shieldSS;
    private SpriteStudioContainer swordSS;

    /// <summary>
    /// Follows a body part and gives the spawn point for projectiles in the throw state.
    /// </summary>
    private GameObject joint; //投げる(体のフレーム部分につく)

    /// <summary>
    /// In the waiting and lying states it counts frames. While walking it is decremented only when
    /// AnimeEndFlag is set, so there it counts animation ends rather than frames.
    /// </summary>
    private int actionCounter;
	/// <summary>
	/// 歩く速度
	/// </summary>
    private float walkSpeed;

    /// <summary>
    /// True only while the character is down, waking, collapsing, landing or falling. groundFirst
    /// clears it each frame and those states set it again. When true, damage lowers nowHp; when
    /// false, damage only forces a collapse.
    /// </summary>
    private bool canCrush;

    /// <summary>
	/// 停止時間バックアップ
	/// </summary>
    protected int hitStopBack;

    /// <summary>
    /// Sampled from the Perfume item count on every reset. With undeadMode off it makes any
    /// damaging hit fatal. With undeadMode on, hits on a crushable character count as damage only
    /// if it is set.
    /// </summary>
    protected bool perfumeOn;

    /// <summary>
    /// Handed to each spawned projectile. Only ThrowStraight sets it.
    /// </summary>
    private bool straight;
    /// <summary>
    /// Set for every attackMode except None. It gates the attack animation lookups and every
    /// player-in-sight check.
    /// </summary>
    private bool SuperMode;
    private bool swordMode;
    /// <summary>
    /// The range passed to checkPlayerInSight: 70 for Sword, 400 for ThrowStraight, 120 for Throw.
    /// </summary>
    private float distance;

    /// <summary>
    /// 初期化
    /// </summary>
	public override void groundInit(){
		height = 15;
		width = 20;
		gravity = 0.25f;
		envCheck = true;
		// Runs before the attack mode flags are set, so the level-adjusted powers are ready before
		// initSkelton.
		resetParameter();

		mySS = SSContainers[0];
        // With AttackMode.None no case matches, so SuperMode, swordMode and straight keep their
        // default false and distance stays 0.
        switch (attackMode)
        {
            case AttackMode.Sword:
                SuperMode = true;
                swordMode = true;
                distance = 70f;
                break;
            case AttackMode.ThrowStraight:
                SuperMode = true;
                swordMode = false;
                straight = true;
                distance = 400;
                break;
            case AttackMode.Throw:
                SuperMode = true;
                swordMode = false;
                straight = false;
                distance = 120;
                break;
        }
        if (swordMode)
        {
            // Sword mode expects the shield at SSContainers[1] and the sword at SSContainers[2].
            shieldSS = SSContainers[1];
            swordSS = SSContainers[2];
        }
		
		preLocMode = LocationMode.GROUND;
        // Keeps the configured hit-stop length. Walking and waking set HitStopFrames to 0, while
        // lying down or finishing a collapse restores it from here. Hit stop therefore only lasts
        // while the character is down.
        hitStopBack = HitStopFrames;
        initSkelton();
        nowHp = 1;
    }

    /// <summary>
	/// リセットアクションキャラクター
	/// </summary>
	/// <param name="total_reset">Total_reset.</param>
	public override void resetActionCharacter(bool total_reset){
        // A total reset revives the character with one hit point. Otherwise a character already at
        // zero hp is removed instead of being reset.
        if (total_reset)
        {
            nowHp = 1;
        }
        if (nowHp <= 0)
        {
            taskOut();
            return;
        }
        // When the base parameter setup returns false, the character is marked dead and removed.
        if(!resetParameter())
        {
            nowHp = 0;
            taskOut();
            return;
        }

        perfumeOn = sys.getItemNum("Perfume") > 0;
        canCrush = false;
		walkSpeed = 0.5f * Speed;
        mySS.setAnimeActive(true);
        // Returns the blend colour to the value initSkelton sets, undoing any tint left from the
        // previous life.
        mySS.setColor(1f, 0f, 0f, 0f);
        if (swordMode)
        {
            shieldSS.setAnimeActive(true);
            shieldSS.setColor(1f, 0f, 0f, 0f);

            swordSS.setAnimeActive(true);
            swordSS.setColor(1f, 0f, 0f, 0f);
        }
        else if (SSContainers.Length > 1)
        {
            // Outside sword mode, the extra containers are switched off if present, so only the
            // body animates.
            SSContainers[1].setAnimeActive(false);
            SSContainers[2].setAnimeActive(false);
        }
        preLocMode = LocationMode.GROUND;
        MoveDirection = InitDirection;
        groundReset();
        hSpeed = 0;
        vSpeed = 0;
        switch (Mode) {
            case ActionMode.STAND:
                // For example, getRandom(8) returning 3 gives 5*(2+3)=25. startWalking leaves the
                // counter alone, so this becomes the number of walk animation ends before the
                // first random decision.
                actionCounter = 5 * (2 + getRandom(8));
                startWalking();
                break;
            case ActionMode.DOWN:
            default:
                startSleeping();
                break;
        }
    }

	/// <summary>
	/// Extends the base reset. The three level-adjusted attack values are recomputed only when the
	/// base succeeds. A false result makes resetActionCharacter kill the character.
	/// </summary>
	protected override bool resetParameter(){
		if(base.resetParameter()){
            bornPower = getLevelModValue(baseBornPower, hardestBornPower);
            bornSpeed = getLevelModValue(baseBornXSpeed, hardestBornXSpeed);
            swordPower = getLevelModValue(baseSwordPower, hardestSwordPower);

            return true;
		}
		return false;
	}

    /// <summary>
    /// 初期化
    /// </summary>
    private void initSkelton() {
        transform.position = startPosition;
        mySS.initSSData();
        // Each animation index is resolved by name once and cached for the start methods.
        anm_awakeL = mySS.getAnimeIndexNo("awakeL");
        anm_awakeR = mySS.getAnimeIndexNo("awakeR");
        anm_breakL = mySS.getAnimeIndexNo("breakL");
        anm_breakR = mySS.getAnimeIndexNo("breakR");
        anm_downL = mySS.getAnimeIndexNo("downL_loop");
        anm_downR = mySS.getAnimeIndexNo("downR_loop");
        anm_turnL = mySS.getAnimeIndexNo("turnL");
        anm_turnR = mySS.getAnimeIndexNo("turnR");
        anm_waitL = mySS.getAnimeIndexNo("waitL");
        anm_waitR = mySS.getAnimeIndexNo("waitR");
        anm_walkL = mySS.getAnimeIndexNo("walkL_loop");
        anm_walkR = mySS.getAnimeIndexNo("walkR_loop");
        anm_fallL = mySS.getAnimeIndexNo("fallL");
        anm_fallR = mySS.getAnimeIndexNo("fallR");
        // Turns on additive colour blending so that later setColor calls tint the body.
        mySS.startColorBlend();
        mySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mySS.setColor(1f, 0f, 0f, 0f);
        if (SuperMode)
        {
            anm_attackL = mySS.getAnimeIndexNo("attackL");
            anm_attackR = mySS.getAnimeIndexNo("attackR");
            anm_throwL = mySS.getAnimeIndexNo("throwL");
            anm_throwR = mySS.getAnimeIndexNo("throwR");
            joint = mySS.getPartsJointObject("joint");
            pl = sys.getPlayer();
            if (swordMode)
            {
                shieldSS.initSSData();
                shieldSS.startColorBlend();
                shieldSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
                shieldSS.setColor(1f, 0f, 0f, 0f);

                swordSS.initSSData();
                swordSS.startColorBlend();
                swordSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
                swordSS.setColor(1f, 0f, 0f, 0f);

                // Ties the shield and sword containers to the body container so they follow it.
                shieldSS.setTargetRoot(mySS);
                swordSS.setTargetRoot(mySS);
            }
        }
    }

    /// <summary>
    /// SSアニメーション用メゾット
    /// </summary>
    /// <param name="animeId">アニメーションID</param>
    /// <param name="lp">ループ用フラグ</param>
    /// <param name="spd">動作速度</param>
    private void setAnime(int animeId, int lp = 0, float spd = 1f) {
        // The indices were read from mySS only. In sword mode, the shield and sword containers
        // must therefore hold matching animations at the same index numbers.
        mySS.setAnime(animeId, lp, 0, spd);
        if (swordMode)
        {
            shieldSS.setAnime(animeId, lp, 0, spd);
            swordSS.setAnime(animeId, lp, 0, spd);
        }
    }

    /// <summary>
    /// 歩くモードに移行
    /// </summary>
    private void startWalking() {
        // Walking disables hit stop. The loop flag makes the walk animation repeat while hSpeed
        // carries the body at walkSpeed in the facing direction.
        HitStopFrames = 0;
        switch (MoveDirection) {
			case ObjectDirection.LEFT:
				setAnime(anm_walkL,1,Speed);
				hSpeed = -1f*walkSpeed;
				break;
			default:
				setAnime(anm_walkR,1,Speed);
                hSpeed = walkSpeed;
                break;
		}
        fz = 1;
    }

    /// <summary>
    /// 待機モードに移行
    /// </summary>
    private void startWaiting() {
        switch (MoveDirection) {
			case ObjectDirection.LEFT:
				setAnime(anm_waitL,0,Speed);
				break;
			default:
				setAnime(anm_waitR,0,Speed);
				break;
		}
		// This state leaves hSpeed alone, so each caller stops the character first. The counter is
		// in frames: getRandom(10) returning 2 gives 30*3=90 frames before the next random choice.
		actionCounter = 30 * (1 + getRandom(10));
		fz = 0;
    }

    /// <summary>
    /// ダウンモードに移行
    /// </summary>
    private void startSleeping() {
        hSpeed = 0;
        // Restores the hit stop that walking and waking turned off.
        HitStopFrames = hitStopBack;
        switch (MoveDirection) {
			case ObjectDirection.LEFT:
				//左向き
				setAnime(anm_downL,0);
				break;
			default:
				setAnime(anm_downR,0);
				break;
		}
        // For example, 30*(2+3)=90. Case 3 wakes the character once the counter drops below zero,
        // which takes 91 frames.
        actionCounter = 30 * (2 + getRandom(5));

        fz = 3;
    }

    /// <summary>
    /// 砕け散るモードに移行
    /// </summary>
    private void startCrush() {
        // Becomes crushable at once, before groundFirst reaches the collapse state.
        canCrush = true;
        hSpeed = 0;
        int anim = 0;
        switch (MoveDirection) {
            case ObjectDirection.LEFT:
                anim = anm_breakL;
                break;
            default:
                anim = anm_breakR;
                break;
        }
        playSE(22);
        // The collapse state waits for AnimeEndFlag and then moves to lying down.
        setAnime(anim, 1);

        fz = 6;
    }

    /// <summary>
    /// 回れ右モードに移行
    /// </summary>
    private void startTurn() {
        // Plays the turn animation for the old facing and then flips MoveDirection. The walk that
        // starts when the turn ends therefore heads the other way.
        int anim = 0;
        switch (MoveDirection) {
			case ObjectDirection.LEFT:
				anim = anm_turnL;
                hSpeed = 0;
				MoveDirection = ObjectDirection.RIGHT;
				break;
			default:
                anim = anm_turnR;
                hSpeed = 0;
				MoveDirection = ObjectDirection.LEFT;
                break;
		}
        setAnime(anim,1,Speed);

		fz = 2;
    }

    /// <summary>
    /// 起き上がるモードに移行
    /// </summary>
    private void startAwake() {
        HitStopFrames = 0;
        switch (MoveDirection) {
			case ObjectDirection.LEFT:
				setAnime(anm_awakeL,1);
                break;
			default:
                setAnime(anm_awakeR,1);
                break;
		}
        // Case 4 ends on the animation end, not on this counter. The counter then carries into the
        // walk that follows and limits how many walk animation ends occur before a random
        // decision.
        actionCounter = 5 * (2 + getRandom(8));

        fz = 4;
    }

    private void startAttack() {
        if (swordMode)
        {
            startSword();
        }
        else
        {
            startThrow();
        }
    }

    private void startSword()
    {
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                setAnime(anm_attackL, 1, Speed);
                break;
            default:
                setAnime(anm_attackR, 1, Speed);
                break;
        }
        hSpeed = 0;
        vSpeed = 0;
        // fz 100 is also entered after a throw releases its projectile, so the rest of the throw
        // plays out under the same rule.
        fz = 100;
    }
    private void startThrow()
    {
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                setAnime(anm_throwL, 1, Speed);
                break;
            default:
                setAnime(anm_throwR, 1, Speed);
                break;
        }
        hSpeed = 0;
        vSpeed = 0;
        // Case 101 spawns the projectile when the throw animation raises its flag.
        fz = 101;
    }

	/// <summary>
	/// グラウンド初動
	/// </summary>
	public override bool groundFirst(){
        float floorEdge;
        switch (fz) {
            // Death setup: the character stops if it is grounded, or keeps falling if it is
            // airborne, and the damage colour and animation are frozen.
            case DeadSTANo:
                taskDead();
                if (locMode == LocationMode.GROUND)
                {
                    hSpeed = 0;
                }
                else
                {
                    locMode = LocationMode.FALL;
                }
				changeEnemyDamageColor();
				mySS.stopAnime();
                // Moving past DeadSTANo makes the death setup run only once. Later frames return
                // at the check below.
                fz++;
                return true;
            default:
                if (fz > DeadSTANo)
                {
                    return true;
                }
                break;
        }
        // Once it sinks below the lower limit by more than its own height, the character is
        // removed outright.
        if ((limitFlg & V_LIMIT_DOWN) == V_LIMIT_DOWN && vOver > height) {
			taskOut();
			return true;
		}
        if ((limitFlg & V_LIMIT_UP) == V_LIMIT_UP) {
			actionPosition.y += vOver;
		}
        
        // Rebuilt every frame. Only the down, waking, collapse, landing and falling branches set
        // it again.
        canCrush = false;
        switch (locMode) {
			case LocationMode.GROUND:
				vSpeed = 0;
				switch (preLocMode) {
					case LocationMode.GROUND:
						switch (fz) {
                            case 100://剣攻撃中ならアニメ終了まで何もしない
                                if (mySS.AnimeEndFlag)
                                {
                                    // A new attack starts at once if the player is still in range,
                                    // so a skeleton facing the player attacks back to back.
                                    if (SuperMode && checkPlayerInSight(distance))
                                    {
                                        //立ち+プレイヤー見える
                                        startAttack();
                                    }
                                    else
                                    {
                                        startWaiting();
                                    }
                                }
                                break;
                            case 101://投擲攻撃中ならアニメ終了まで何もしない
                                // A nonzero getAnimeFlag(0) is the release cue. Switching fz to
                                // 100 makes the spawn happen once and lets the throw animation
                                // finish.
                                if (mySS.getAnimeFlag(0) != 0)
                                {
                                    GameObject g = Instantiate(bornPrefab, joint.transform.position, Quaternion.identity);
                                    SkeltonBornScript s=g.GetComponent<SkeltonBornScript>();
                                    // initTask runs before setBornParameter. The projectile
                                    // receives the current facing, the level-adjusted power and
                                    // speed, and the straight flag.
                                    s.initTask();
                                    s.setBornParameter(MoveDirection, bornPower, bornSpeed, straight);
                                    fz = 100;
                                }
                                break;
							case 0://立ち
                                if (SuperMode && checkPlayerInSight(distance))
                                {
                                    //立ち+プレイヤー見える
                                    startAttack();
                                }
                                else
                                {
                                    actionCounter--;
                                    if (actionCounter < 0)
                                    {
                                        // Results 1, 3 and 9 walk. Results 5 and 7 attack in Throw
                                        // mode whether or not the player is seen, and walk
                                        // otherwise. Result 2 starts a voluntary collapse, and
                                        // anything else turns.
                                        switch (getRandom(10))
                                        {
                                            case 1:
                                            case 3:
                                            case 9:
                                                startWalking();
                                                break;
                                            case 5:
                                            case 7:
                                                if (attackMode == AttackMode.Throw)
                                                {
                                                    startAttack();
                                                }
                                                else {
                                                    startWalking();
                                                }
                                                break;
                                            case 2:
                                                startCrush();
                                                break;
                                            default:
                                                startTurn();
                                                break;
                                        }
                                    }
                                }
                                break;
							case 1://歩き
                                // A left or right limit hit is pushed back by hOver before
                                // turning, so the body does not stay past the boundary.
                                if ((limitFlg & (byte)(V_LIMIT_LEFT | V_LIMIT_RIGHT)) != 0)
                                {
                                    //左右どっちかに当たった
                                    actionPosition.x += hOver;
                                    startTurn();
                                }
                                else
                                {
                                    if (SuperMode && checkPlayerInSight(distance))
                                    {
                                        //歩き+プレイヤー見える
                                        startAttack();
                                    }
                                    else
                                    {
                                        if (mySS.AnimeEndFlag)
                                        {
                                            //アニメ終了した。
                                            actionCounter--;
                                            if (actionCounter < 0)
                                            {
                                                hSpeed = 0;
                                                // Results 1 and any unlisted value turn. Results 3
                                                // and 5 attack in Throw mode and wait otherwise.
                                                // Results 7 and 9 wait, and result 2 collapses.
                                                // hSpeed is zeroed first because startWaiting does
                                                // not do it.
                                                switch (getRandom(10))
                                                {
                                                    case 1:
                                                        startTurn();
                                                        break;
                                                    case 3:
                                                    case 5:
                                                        if (attackMode == AttackMode.Throw)
                                                        {
                                                            startAttack();
                                                        }
                                                        else {
                                                            startWaiting();
                                                        }
                                                        break;
                                                    case 7:
                                                    case 9:
                                                        startWaiting();
                                                        break;
                                                    case 2:
                                                         startCrush();
                                                        break;
                                                    default:
                                                        startTurn();
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                //アニメ終了して残りが一歩以下(制限フラグが0になっていたらの意味)
                                                switch (MoveDirection)
                                                {
                                                    case ObjectDirection.LEFT:
                                                        // If the next step is clear, startWalking restarts
                                                        // the walk loop in the same direction. If a wall or
                                                        // a floor edge lies ahead, the character turns.
                                                        if ((collHitFlag & COL_LEFT_WALL) != 0 || checkLeftFloorEdge(ref actionPosition, out floorEdge))
                                                        {
                                                            //左向いてるのに左に当たった判定
                                                            //もしくは行った先が足場が無い場合
                                                            startTurn();
                                                        }
                                                        else
                                                        {
                                                            startWalking();
                                                        }
                                                        break;
                                                    default:
                                                        if ((collHitFlag & COL_RIGHT_WALL) != 0 || checkRightFloorEdge(ref actionPosition, out floorEdge))
                                                        {
                                                            //右向いてるのに右に当たった判定
                                                            //もしくは行った先が足場が無い場合
                                                            startTurn();
                                                        }
                                                        else
                                                        {
                                                            startWalking();
                                                        }
                                                        break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            //歩き中
                                            switch (MoveDirection)
                                            {
                                                case ObjectDirection.LEFT:
                                                    // The same wall and edge check also runs mid-step,
                                                    // so the character turns as soon as an obstacle
                                                    // appears rather than at the end of the cycle.
                                                    if ((collHitFlag & COL_LEFT_WALL) != 0 || checkLeftFloorEdge(ref actionPosition, out floorEdge))
                                                    {
                                                        //左向いてるのに左に当たった判定
                                                        //もしくは行った先が足場が無い場合
                                                        startTurn();
                                                    }
                                                    break;
                                                default:
                                                    if ((collHitFlag & COL_RIGHT_WALL) != 0 || checkRightFloorEdge(ref actionPosition, out floorEdge))
                                                    {
                                                        //右向いてるのに右に当たった判定
                                                        //もしくは行った先が足場が無い場合
                                                        startTurn();
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                }
								break;
							case 2://回れ右（アニメ残）
								if (mySS.AnimeEndFlag) {
									startWalking();
								}
								break;
							// Lying down is crushable and lasts until the counter goes below zero.
							case 3://ダウン中
                                canCrush = true;
                                actionCounter--;
                                if (actionCounter < 0)
                                {
                                    startAwake();
                                }
								break;
							case 4://起き上がり中
                                canCrush = true;
                                if (mySS.AnimeEndFlag)
                                {
                                    startWalking();
                                }
								break;
                            // The landing frame itself goes through the preLocMode FALL branch
                            // below, which forces a collapse, so this case has nothing to do.
                            case 5://落下中に地面　持たせる
                                break;
                            case 6://砕け散り中
                                // When the collapse ends, the character goes straight to lying
                                // down without calling startSleeping. No down animation is set,
                                // but hit stop and a new frame counter are restored the same way.
                                canCrush = true;
                                if (mySS.AnimeEndFlag)
                                {
                                    HitStopFrames = hitStopBack;
                                    actionCounter = 30 * (2 + getRandom(5));

                                    fz = 3;
                                }
                                break;
                            // Reached when groundBack saw damage on a non-crushable character,
                            // which turns the hit into a collapse.
                            case 7://砕け散り発動
                                canCrush = true;
                                startCrush();
                                break;
						}
						break;
					case LocationMode.FALL:
                        // Every landing after a fall breaks the character apart.
                        fz = 6;
                        canCrush = true;
                        startCrush();
                        break;
				}
				break;
			case LocationMode.FALL:
                // Fall speed grows by 0.25 each frame and is capped at -20.
                vSpeed -= 0.25f;
                if (vSpeed < -20)
                {
                    vSpeed = -20;
                }
                canCrush = true;
				switch (preLocMode) {
					case LocationMode.GROUND:
                        // On the first airborne frame the character switches to the fall animation
                        // and fz 5.
                        fz = 5;
                        switch (MoveDirection)
                        {
                            case ObjectDirection.LEFT:
                                //左向き
                                setAnime(anm_fallL,1);
                                break;
                            default:
                                setAnime(anm_fallR,1);
                                break;
                        }
						break;
					case LocationMode.FALL:
						break;
				}
				break;
		}
		return true;
	}

	/// <summary>
	/// Called once for each contact. It classifies the contact, adds to the running totals, and
	/// appends the raw data to hitresList, which ActionCharacterBack later walks to spawn effects.
	/// </summary>
	public override bool MoveCharacterHitCallBack(ref HITRET data){
		switch (data.tac) {
			case L2HITTACTICS.ATTAKER:
				// A contact flagged with the SUB_WEAPON element counts as a shield clash. Any
				// other contact counts as an ordinary hit landed by this character.
				if ((data.element & HITELEMENT.SUB_WEAPON) != (uint)HITELEMENT.NONE) {
					//相手が盾攻撃
					totalShield++;
					//盾の打ち合い音
					hitElmList[hitResCount] = HitResponseType.SHIELD;
				} else {
					totalHit++;
					//攻撃ヒットの通常ダメージ
					hitElmList[hitResCount] = HitResponseType.HIT;
				}
				break;
			case L2HITTACTICS.DEFENDER:
                // In undeadMode, a crushable character takes damage only when perfume is held, and
                // is guarded otherwise. Hits while standing always count as damage so that
                // groundBack can force a collapse.
                if (undeadMode)
                {
                    if (canCrush)
                    {
                        if (perfumeOn)
                        {
                            totalDmg += data.dmg;
                            hitElmList[hitResCount] = HitResponseType.DAMAGE;
                        }
                        else
                        {
                            hitElmList[hitResCount] = HitResponseType.GUARD;
                            totalGuard += data.dmg;
                        }
                    }
                    else
                    {
                        // ActionCharacterBack will not lower hp for this hit because canCrush is
                        // false. The damage total is still what triggers the collapse.
                        totalDmg += data.dmg;
						hitElmList[hitResCount] = HitResponseType.DAMAGE;
                    }
                }
                else
                {
                    totalDmg += data.dmg;
                    hitElmList[hitResCount] = HitResponseType.DAMAGE;
                }
				break;
			case L2HITTACTICS.SHIELDING:
				hitElmList[hitResCount] = HitResponseType.GUARD;
				totalGuard += data.dmg;
				break;
		}
        // The entry is stored at the same index as its response type, so both lists stay aligned
        // for the effect loop.
        hitresList[hitResCount] = data;
        hitResCount++;
        somethingHit = true;
        return true;
	}

	public override bool ActionCharacterBack(){
		// While the event wait flag is set, damage and effects are skipped entirely, including the
		// groundBack call.
		if ((eventActiveFlg & EVENT_FLG_WAIT) != 0) {
			return true;
		}
        SpriteStudioContainer ss = SSContainers[0];
        bool stun = false;
        if (nowHp > 0)
        {
            if (totalDmg > 0)
            {
                // A set system stop flag marks the hit as a stun, which lets the damage through
                // even when the character is not crushable.
                if (sys.checkSysFlag((L2Base.SYSTEMFLAG)systemStopFlg) != 0)
                {
                    stun = true;	//スタンさせられないはずならダメージ受け付けない
                    //スター状態などの即死対策
                }
                // Without undeadMode, perfume makes any damage fatal in any state.
                if (!undeadMode)
                {
                    if (perfumeOn)
                    {
                        nowHp = 0;
                    }
                }
                // Example without undeadMode or perfume: a standing character at 1 hp takes a
                // 2-damage hit. canCrush and stun are false, so hp stays 1 and groundBack queues
                // fz 7. A second 2-damage hit while it lies down brings hp to -1, which is clamped
                // to 0.
                if (canCrush || stun)
                {
                    nowHp -= totalDmg;
                    if (!stun)
                    {
                        changeEnemyDamageColor();
                    }
                }
                //nowHPが0以下になったか
                if (nowHp < 1)
                {
                    nowHp = 0;
                }
                else
                {
                    // A survivor gets hit stop. This is 0 except while the character is down.
                    setHitStop(HitStopFrames);
                }
            }
            else
            {
                recoverEnemyDamageColor();
            }

            AbstractEffectBase s;
            GameObject nextEffect, go;
            Vector2 hitPos;
            Vector3 vec;
            bool onlyOne = true;

            // Only DAMAGE and GUARD entries spawn effects. HIT and SHIELD entries, recorded when
            // this character is the attacker, produce none here.
            for (int i = 0; i < hitResCount; i++)
            {
                switch (hitElmList[i])
                {
                    case HitResponseType.DAMAGE:
                        if (nowHp < 1)
                        {
                            if (onlyOne)
                            {
                                // When the character dies, the first damaging hit shows the crush
                                // effect and any further hits that frame show the normal hit
                                // effect.
                                nextEffect = CrushEffect;
                                onlyOne = false;
                            }
                            else
                            {
                                nextEffect = HitEffect;
                            }
                        }
                        else
                        {
                            nextEffect = HitEffect;
                        }
                        break;
                    case HitResponseType.GUARD:
                        nextEffect = GuardEffect;
                        break;
                    default:
                        nextEffect = null;
                        break;
                }
                if (nextEffect != null)
                {
                    go = hitresList[i].go;
                    getHitPosition(ref hitresList[i].Opphit, ref hitresList[i].Myrect, out hitPos);
                    vec.x = hitPos.x;
                    vec.y = hitPos.y;
                    // Placed 0.1 in front of the character along z, plus any draw offset, so the
                    // effect draws over the body.
                    vec.z = actionPosition.z - 0.1f;
                    if (zDrawOffset != 0)
                    {
                        vec.z += zDrawOffset;
                    }
                    //GameObjectの生成とエフェクトの向き付け
                    GameObject end = Instantiate(nextEffect, vec, Quaternion.identity);
                    s = end.GetComponent<AbstractEffectBase>();
                    if (s != null)
                    {
                        // The effect faces right when the hit point lies right of this character's
                        // rectangle centre, and left otherwise.
                        if (vec.x > hitresList[i].Myrect.center.x)
                        {
                            s.setEffectParameter(ObjectDirection.RIGHT, unstoppable);
                        }
                        else
                        {
                            s.setEffectParameter(ObjectDirection.LEFT, unstoppable);
                        }
                    }
                }
            }
        }
        return groundBack();
	}

	public override bool groundBack(){
        // Dead characters enter deadSta once. Otherwise, damage on a non-crushable character
        // queues fz 7, which starts a collapse on the next groundFirst even in the middle of an
        // attack.
        if (nowHp < 1 && fz < deadSta)
        {
            fz = deadSta;
        }
        else if (totalDmg > 0 && !canCrush)
        {
            fz = 7;
        }
		return true;
	}
    public override void Final()
    {
        // Tears down the colour blending set up in initSkelton. The shield and sword containers
        // are touched only in sword mode, because only then were they assigned.
        mySS.destroyColorBlend();
        mySS = null;
        if (swordMode)
        {
            shieldSS.destroyColorBlend();
            shieldSS = null;
            swordSS.destroyColorBlend();
            swordSS = null;
        }
        base.Final();
    }
}
