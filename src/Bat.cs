/*
 * Drives a bat enemy as a state machine held in fz: hanging and waiting (0), taking off (1),
 * settling after a landing (2), flying (3) and an idle state (4), with the states from DeadSTANo
 * onward used for death. resetActionCharacter relies on groundInit having filled mySS and the
 * counter reload values, and places the bat either flying on a random heading or hanging at a
 * surface found by a ray. groundFirst then advances one frame per call, first clamping the bat
 * inside the view and reflecting its heading at the edges. groundBack pushes a bat with no HP into
 * the death state, and Hit removes its attack power while the player's scripture is on.
 */
using UnityEngine;
using L2Base;
using L2MobTask;

public class Bat : GroundCharacter
{
    /// <summary>
    /// Read only by resetActionCharacter: FLY starts the bat already flying on a random heading,
    /// STAY tries to hang it from a surface first.
    /// </summary>
    public BAT_STATUS initMode;
    [TooltipAttribute("チェックを外すと魔除けの書が無効になります。")]
    public bool batScripture                = true; // 敵として参戦した時に退魔の書を無効にする機能を無効にする

    public enum BAT_STATUS
    {
        STAY,
        FLY
    }

    // 効果音番号(羽ばたき)。番号はコードから決まらないため未使用の番号
    enum seEnemy
    {
        FLY = 314,
        FLINGING = 315
    }

    /// <summary>
    /// Set in resetActionCharacter to Speed * 1.12; it is the length of the per-frame velocity
    /// built by makeFlySpeed.
    /// </summary>
    private float walkSpeed;
    private float rad;
    /// <summary>
    /// Heading in degrees, normalised into 0..360; the headings chosen at start and the ±30/±60
    /// turns and reflections all keep it a multiple of 30.
    /// </summary>
    private int   deg;
    private float fly_x;
    private float fly_y;

    private SpriteStudioContainer mySS;       //! スプライトスタジオデータ

    /// <summary>
    /// Meaning depends on fz: frames left to hang in state 0, frames elapsed in state 1, frames
    /// left until the next turn in state 3.
    /// </summary>
    private int actionCounter;
    private int waitCounter;
    private int changeCounter;
    /// <summary>
    /// Counts flying frames down from flyingCounter; the landing ray is only tried once it reaches
    /// 1.
    /// </summary>
    private int totalCounter;
    private int flyingCounter;

    private int anm_wait;       // 待機
    private int anm_landing;    // 着床
    private int anm_leaving;    // 離床
    private int anm_fly;        // Ｌ飛び方向
    private int anm_dead;       // ＬＲ戦死
    private float animeSpd;     // アニメスピード
    /// <summary>
    /// Captured in resetActionCharacter so Hit can restore the attack power after zeroing it.
    /// </summary>
    private int atkBackUp;      //! 攻撃力バックアップ
    public override void groundInit()
    {
        height = 30;
        width  = 20;
        gravity = 0.25f;
        vSpeed  = 0f;
        hSpeed  = 0f;
        actionCounter = 0;
        // Example with Speed 2: changeCounter 240, waitCounter 150, flyingCounter 1800; a Speed of
        // 5 or more makes the first two zero or negative, so the bat turns or leaves its perch on
        // every frame.
        changeCounter = (int)((5f - Speed) * 80f);
        waitCounter   = (int)((5f - Speed) * 50f);
        flyingCounter = (int)((1f + Speed) * 600f);

        // Keeps the animation from running slower than normal speed.
        if(Speed < 1f){
            animeSpd = 1f;
        }else{
            animeSpd = Speed;
        }
        nowHp = 1;
        preLocMode = MoveCharacterBase.LocationMode.FLY;
        locMode = preLocMode;

        fz = 0;
        // Hit reads the player through pl, so it must be set before the first hit.
        pl = sys.getPlayer();
        initMySSStatus();
    }

    //! スプライトスタジオ関連の初期化
    private void initMySSStatus()
    {
		mySS = SSContainers[0];
		mySS.initSSData();

        // LR左右向き
        // アニメーション番号
        anm_dead    = mySS.getAnimeIndexNo("deadL");
        // anm_fly + 1 and anm_dead + 1 are used elsewhere, so the animation stored right after
        // each of these two is the one played for the other direction.
        anm_fly     = mySS.getAnimeIndexNo("flyL_loop");
        anm_landing = mySS.getAnimeIndexNo("f2stay");
        anm_leaving = mySS.getAnimeIndexNo("fly_loop");
        anm_wait    = mySS.getAnimeIndexNo("stay_loop");

        mySS.startNormalColorBlendEnemy();
        backUpStartPositon = startPosition;

        // Stays hidden until resetActionCharacter turns the animation on.
        mySS.setAnimeActive(false);
    }

    /// <summary>
    /// Clears the velocity so take-off starts from rest; callers in groundFirst zero actionCounter
    /// because state 1 counts up from it.
    /// </summary>
    private void startFlying()
    {
        fly_x = fly_y = 0f;
        fz = 1;
        actionPosition.y -= 10f;
        zDrawOffset = getFrontZOffset();
        mySS.setAnime(anm_leaving, 0, 0, animeSpd);
    }

    private void startWait()
    {
        fz = 2;
    }

    private void makeFlySpeed()
    {
        // Example: deg 150 with walkSpeed 2.24 gives fly_x ≈ -1.94 and fly_y = 1.12.
        rad = Mathf.PI * deg / 180;
        fly_x = walkSpeed * Mathf.Cos(rad);
        fly_y = walkSpeed * Mathf.Sin(rad);

        // 90 and 270 have no horizontal motion and use the take-off loop; 120 to 240 move toward
        // -x and use anm_fly; every other heading, including 360, uses anm_fly + 1.
        switch(deg)
        {
            case 90:
            case 270:
                // 上下移動
                mySS.setAnime(anm_leaving, 0, 0, animeSpd);
                break;

            case 120:
            case 150:
            case 180:
            case 210:
            case 240:
                // 上下移動
                mySS.setAnime(anm_fly, 0, 0, animeSpd);
                break;

            default:
                // Ｌ上下移動
                mySS.setAnime(anm_fly + 1, 0, 0, animeSpd);
                break;
        }

    }

    public override void  Hit()
    {
        // 退魔の書が有効な間は攻撃力を無くす
        if(batScripture)
        {
            if(pl.isScriptureOn()){
                bodyAttackPower = weaponAttackPower = 0;
            }else{
                bodyAttackPower = weaponAttackPower = atkBackUp;
            }
        }
        base.Hit();
    }
    //==================================================================
    //! 行動キャラクター初期化
    //! @return  なし
    //==================================================================
    public override void resetActionCharacter(bool total_reset)
    {
        if(total_reset) {
            nowHp = 1;
        }

        if(nowHp > 0){
            // A failed parameter reset removes the task instead of spawning the bat.
            if(!resetParameter()){
                taskOut();
                return;
            }

            atkBackUp = bodyAttackPower;
            //========================================
            mySS.setAnimeActive(true);
            
            // カットイン時はその色を解除
            mySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
            mySS.setColor(1f,0f,0f,0f);

            //========================================
            actionPosition = startPosition;
            preLocMode = MoveCharacterBase.LocationMode.FLY;
            locMode = preLocMode;

            deg = 0;
            fz = 0;
            MoveDirection = InitDirection;
            walkSpeed = Speed*1.12f;
            hSpeed = vSpeed = 0f;
            
            switch( initMode )
            {
                case BAT_STATUS.FLY:
                    switch( MoveDirection ){
                        case ObjectDirection.LEFT:
                            // Each listed pair is a 2 in 10 chance; draws 3 and 7 fall to the
                            // default. All five left headings lie between 120 and 240, so the bat
                            // moves toward -x.
                            switch(getRandom(10)){
                                case 0: case 2:
                                    deg = 240;
                                    break;
                                case 5: case 9:
                                    deg = 210;
                                    break;
                                case 1: case 4:
                                    deg = 180;
                                    break;
                                case 6: case 8:
                                    deg = 150;
                                    break;
                                default:
                                    deg = 120;
                                    break;
                            }
                            mySS.setAnime(anm_fly, 0, 0, animeSpd);   //上下移動
                            break;
                        default:
                            switch(getRandom(10)){
                                case 0: case 2:
                                    deg = 300;
                                    break;
                                case 5: case 9:
                                    deg = 330;
                                    break;
                                case 1: case 4:
                                    deg = 0;
                                    break;
                                case 6: case 8:
                                    deg = 30;
                                    break;
                                default:
                                    deg = 60;
                                    break;
                            }
                            mySS.setAnime(anm_fly + 1, 0, 0, animeSpd);   //Ｌ上下移動
                            break;
                    }
                    makeFlySpeed();

                    // Full turn interval before the first heading change, and fz 3 skips the
                    // take-off phase.
                    actionCounter = changeCounter;
                    zDrawOffset = getFrontZOffset();
                    fz = 3;
                    break;

                case BAT_STATUS.STAY:
                    actionPosition = startPosition;
                    actionPosition.y -= 5;
                    // The ray is limited to the distance from the bat to the view's top limit.
                    float defy = myView.LimitTop - actionPosition.y;
                    RaycastHit hit;

                    if( L2Math.MyRayCast( ref actionPosition, 0, out hit, defy, true ) ){
                        // Hangs 14 units from the hit point, the same offset used when a flying
                        // bat lands.
                        actionPosition.y = hit.point.y - 14;
                        mySS.setAnime(anm_wait, 0, 0, animeSpd);       //待機
                        actionCounter   = waitCounter;
                        zDrawOffset     = 0f;
                        fz              = 0;

                    }else{
                        // No surface within range, so the bat takes off instead of hanging in the
                        // air.
                        startFlying();
                    }
                    break;
            }
        }else{
            taskOut();
        }
    }
    //==================================================================
    //! 行動キャラクター通常時
    //! @return  なし
    //==================================================================
    public override bool groundFirst()
    {
        int se_no;
        float defy;
		Vector3 chk;

        if(fz == DeadSTANo) {
            taskDead();
            changeEnemyDamageColor();
            // Moving past DeadSTANo sends every later call to the early return below, leaving the
            // death animation to play alone.
            fz++;	//次へ
            locMode = LocationMode.THREWFALL;
            switch( MoveDirection )
            {
                case ObjectDirection.LEFT:
                    mySS.setAnime(anm_dead, 1, 0, 1f);		//左右共通
                    break;
                default:
                    mySS.setAnime(anm_dead+1, 1, 0, 1f);	//左右共通たれかた
                    break;
            }
            return true;
        
        }else if(fz > DeadSTANo) {
            return true;
        }
        // chk is a working copy for surface probes, so actionPosition only changes when a probe
        // succeeds.
        chk.x = actionPosition.x;
        chk.y = actionPosition.y;
        chk.z = actionPosition.z;

        float w = width/2;
        float h = height/2;
        // Bits set below: 0 top, 1 right, 2 bottom, 3 left; state 3 reads the left and right bits
        // to bounce.
        limitFlg = 0;
        if((actionPosition.x - w) < myView.LimitLeft){
            actionPosition.x = myView.LimitLeft + w;
            limitFlg |= (int)(1<<3);
        }else if((actionPosition.x + w) > myView.LimitRight){
            actionPosition.x = myView.LimitRight - w;
            limitFlg |= (int)(1<<1);
        }
        
        if((actionPosition.y - h) < myView.LimitBottom){
            actionPosition.y = myView.LimitBottom + h + 0.1f;
            limitFlg |= (int)(1<<2);
            // Vertical reflection, e.g. 60 becomes 300 and 150 becomes 210; it runs in every
            // state, not just while flying.
            deg = 360 - deg;
            deg = (deg < 0) ? (deg + 360) : ((deg > 360) ? (deg - 360) : deg);
            fly_y *= -1f;

        }else if((actionPosition.y + h) > myView.LimitTop){
            actionPosition.y = myView.LimitTop - h - 0.1f;
            limitFlg |= (int)(1<<0);
            deg = 360 - deg;
            deg = (deg < 0) ? (deg + 360) : ((deg > 360) ? (deg - 360) : deg);
            fly_y *= -1f;
        }

        
		switch(fz)
		{
			case 0:
                // Post-decrement, so the bat leaves once the counter drops below zero; draws 2 and
                // 6 (2 in 10) delay it by 10 more frames instead.
                if(actionCounter-- < 0){
					switch(getRandom(10)){
                        case 2: case 6:
                            actionCounter += 10;
                            break;
                        default:
                            startFlying();
                            actionCounter = 0;
                            break;
                    }
                }else{
					// Probes 2 units off the current position; losing the surface makes the bat
					// take off.
					chk.y -= 2;
                    if(!checkRoof(ref chk, out defy)){
                        startFlying();
                        actionCounter = 0;
                    }else{
						// While hanging the bat follows a moving surface by adding the offset
						// returned by moveFloorFix.
						collHitFlag |= COL_FLOOR;
						Vector3 floordef;
						moveFloorFix(ref actionPosition, out floordef);
						backUpLastHit();
						actionPosition.x += floordef.x;
						actionPosition.y += floordef.y;
					}
                }
                break;
            // =======================
            // 離床
            case 1:
                // Take-off accelerates by -0.025 per frame and caps at -1, reached after 40
                // frames.
                fly_y -= 0.025f;
                if(fly_y < -1f) fly_y = -1f;
                actionPosition.y += fly_y;

                // Post-increment from 0 means the bat switches to free flight on the 62nd frame.
                if(actionCounter++ > 60){
                    actionCounter = changeCounter;
                    totalCounter = flyingCounter;
                    // Takes the draw modulo 12 times 30, giving a heading that is a multiple of 30
                    // between 0 and 330.
                    deg = getRandom(36) % 12 * 30;
                    makeFlySpeed();
                    if(batScripture){
                        se_no = getL2Core().seManager.playSE ( gameObject, (int)seEnemy.FLY,   0.7f, 1.25f );
                        getL2Core().seManager.releaseGameObjectFromPlayer( se_no );
                    }
                    fz = 3;
                }
                break;

            // =======================
            //着床チェック
            case 2:
                chk.y -= 2;
                // The bat gives up landing and takes off if the surface disappears or is rotated;
                // small gaps under 2 units are closed by snapping.
                if(!checkRoof(ref chk, out defy)){
                    startFlying();
                    actionCounter = 0;
                }else{
                    if(lastRayHit.transform.rotation.eulerAngles.z != 0f){
                        startFlying();
                        actionCounter = 0;
                    }else if(defy>-2f && defy<2f){
                        actionPosition.y += defy;
                    }
                }
                // Only once the landing animation ends does the bat start hanging with a fresh
                // wait count.
                if(mySS.AnimeEndFlag)
                {
                    fz = 0;
                    actionCounter = waitCounter;
                    mySS.setAnime(anm_wait, 0, 0, 1f);       //待機
                    zDrawOffset = 0;
                }
                break;

            // =======================
            // 飛行中
            case 3:
                actionPosition.x += fly_x;
                actionPosition.y += fly_y;

                if(batScripture)
                {
                    // The flapping sound plays only on frames where the draw equals 72.
                    int r = getRandom(180);
                    if(r == 72){
                        se_no = getL2Core().seManager.playSE ( gameObject, (int)seEnemy.FLINGING, 0.7f, 1f );
                        getL2Core().seManager.releaseGameObjectFromPlayer( se_no );
                    }

                    // 着陸判定
                    if(totalCounter > 1)
                    {
                        totalCounter--;
                    }else{
                        Vector3 bkvec = actionPosition;
                        RaycastHit hit;
                        // Looks for a surface within 5 units; only unrotated surfaces with room
                        // for the bat's body are accepted.
                        if(L2Math.MyRayCast(ref actionPosition, 0, out hit, 5f, true)){
                            if(hit.transform.rotation.eulerAngles.z == 0f){
                                bkvec.y = hit.point.y - height;
                                chk = bkvec;
                                chk.y += 5f;
                                if(checkCharacterSpace(ref bkvec, this, true)) {
                                    actionPosition.y = hit.point.y - 14;
                                    fz = 2;
                                    mySS.setAnime(anm_landing, 1, 0, 1f);     //ひっくり返り着床
                                    fly_x = fly_y = 0f;
                                    // Leaves the switch, so a bat that has just landed skips the
                                    // turn and bounce logic below.
                                    break;
                                }
                            }
                        }
                    }
                }

                if(actionCounter-- < 1)
                {
                    // Draws 0/4 and 2/7 turn by 60 one way or the other, 3/9 and 5/8 by 30, and 1
                    // and 6 keep the heading.
                    switch(getRandom(10)){
                        case 0: case 4:
                            deg -= 60;
                            break;
                        case 2: case 7:
                            deg += 60;
                            break;
                        case 3: case 9:
                            deg -= 30;
                            break;
                        case 5: case 8:
                            deg += 30;
                            break;
                        default:
                            break;
                    }
                    // A single pass is enough because a turn moves deg at most 60 outside 0..360.
                    deg = (deg < 0) ? (deg + 360) : ((deg > 360) ? (deg - 360) : deg);
                    makeFlySpeed();
                    if(batScripture){
                        se_no = getL2Core().seManager.playSE ( gameObject, (int)seEnemy.FLY,   0.7f, 1.25f );
                        getL2Core().seManager.releaseGameObjectFromPlayer( se_no );
                    }
                    actionCounter = changeCounter;
                }else{
                    // Horizontal bounces are skipped on frames where a random turn happens, and
                    // only flip a bat still moving into the wall.
                    if((limitFlg & (int)(1<<3)) == (int)(1<<3)){
                        if(fly_x < 0f){
                            fly_x *= -1;
                            // Mirrors the heading horizontally, e.g. 150 becomes 30 and 210
                            // becomes 330; at the right wall 30 becomes 150 and 0 becomes 180.
                            deg = (deg <= 180) ? 180 - deg : 540 - deg;
                            deg = (deg < 0) ? (deg + 360) : ((deg > 360) ? (deg - 360) : deg);
                            mySS.setAnime(anm_fly + 1, 0, 0, animeSpd);       //Ｌ上下移動
                        }
                    }else if((limitFlg & (int)(1<<1)) == (int)(1<<1)){
                        if(fly_x > 0f){
                            fly_x *= -1;
                            deg = (deg <= 180) ? 180 - deg : 540 - deg;
                            deg = (deg < 0) ? (deg + 360) : ((deg > 360) ? (deg - 360) : deg);
                            mySS.setAnime(anm_fly, 0, 0, animeSpd);       //上下移動
                        }
                    }
                }
                break;

            // =======================
            // 着陸済み
            case 4:
                break;
        }
        return true;
    }
    //==================================================================
    //! 行動キャラクター裏
    //! @return  なし
    //==================================================================
    public override bool groundBack()
    {
		// Only moves fz forward, so a bat already in or past the death state is left alone.
		if(nowHp < 1 && fz < deadSta){
			fz = deadSta;
		}

        return true;
	}
	//==================================================================
    //! 行動キャラクター後始末
    //! @return  なし
    //==================================================================
    public override void Final()
	{
		// Drops the container reference before the base cleanup runs.
		mySS = null;
		base.Final();
	}
}
