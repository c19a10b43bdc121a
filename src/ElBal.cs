/*
 * Drives a patrolling ground enemy through a state machine that runs once per call. groundFirst
 * branches on locMode, on the previous locMode and on the fz value, and the start* helpers set
 * speeds, clip and fz so that the next call lands in the right branch. On the ground the character
 * walks, turns at walls and floor edges, and climbs ladders it finds with raycasts. When it sees
 * the player it plays a find clip, reports to the shared ElBalCQ, then runs and attacks. Derived
 * classes supply parameter and pose resets plus the attack steps preAttack, startAttack,
 * attackAction and endAttack.
 */
using UnityEngine;
using L2Base;
using L2MobTask;
using L2Flag;

/// <summary>
/// 幽閉の城のエルバル(基底クラス）
/// </summary>
public abstract class ElBal : GroundCharacter
{
    /// <summary>
    /// When this is null, several branches skip the find clip or fall back to the live player
    /// position.
    /// </summary>
    [Tooltip("NULLの場合はElbalCQPrefabと言う名前のオブジェクトをシーン内で探す。")]
    public ElBalCQ cqObject =null;

    protected float weaponSpeed = 0;

    protected SpriteStudioContainer bodySS;
    protected float MoveSpeed=0;           //水平移動速度
    protected float LadderSpeed=0;          //上下移動速度
    protected bool ladderCheck;             //梯子チェックフラグ
    /// <summary>
    /// Zero means no ladder is pending. startLadder and startTurn clear it, and runAction may
    /// narrow a 3 down to 1 or 2 so that the chosen ladder leads toward the player.
    /// </summary>
    protected byte ladderFlg=0;                //梯子判定用フラグ
    protected float ladderX=0;                //梯子X座標
    /// <summary>
    /// Counts walking or running calls while no ladder is pending. Ladder scanning only starts
    /// after it passes 180, and startLadder resets it to zero.
    /// </summary>
    protected int actCnt=0;                   //行動カウント
    protected float checkLength=0;            //プレイヤチェック距離
    protected int freezCnt=0;                 //立ち止まり時間
    protected int actionMode=0;              //行動モード 0：巡回　1：復帰　2：補足
    protected GameObject weaponJoint;
    /// <summary>
    /// These are animation indices looked up by name in groundInit. For the directional clips the
    /// code adds 1 to get the right-facing variant, so each right-facing clip must sit directly
    /// after its left one.
    /// </summary>
    protected int deadId = 0;
    protected int turnId = 0;
    protected int ladderId = 0;
    protected int ladderEndId = 0;
    protected int walkId = 0;
    protected int runId = 0;
    protected int findId = 0;
    protected int enterId = 0;
    protected int bombId = 0;
    protected int waitId = 0;

    /// <summary>
    /// Set only by setGateMode. It makes resetActionCharacter revive the character and park it at
    /// fz 255, and it makes ground state 0 run instead of reading the ElBalCQ mode.
    /// </summary>
    protected bool gateMode = false;
    protected ElBalGate gateObj;
    /// <summary>
    /// Set to 120 on each sighting and decremented by runAction. While it is positive, runAction
    /// scans for ladders at once, attacks at floor edges instead of turning, and steers the ladder
    /// choice toward the player.
    /// </summary>
    protected int pltrCnt = 0;
    /// <summary>
    /// Set together with pltrCnt when checkPlayerInSight succeeds. A derived preAttack reads it to
    /// choose a sighted attack, and resetActionCharacter clears it.
    /// </summary>
    protected bool inSight = false;
    /// <summary>
    /// Raised by groundBack on backHit. The next groundFirst starts a turn and clears it at its
    /// end, so the request lasts for one pass.
    /// </summary>
    protected bool forceTurn = false;

    /// <summary>
    /// 各パラメータの初期化
    /// </summary>
    protected abstract void elbalResetParameter();
    /// <summary>
    /// キャラクタの復帰時のリセット
    /// </summary>
    protected abstract void elbalResetCharacter();
    /// <summary>
    /// 初期化
    /// </summary>
    public abstract void elbalInit();
    /// <summary>
    /// 攻撃開始前の実施判定とアニメ再生
    /// </summary>
    /// <param name="turnAct">デフォルト引数　方向転換するか否か(true:転換,false:抜ける)</param>
    protected abstract void preAttack(bool turnAct = true);
    /// <summary>
    /// 攻撃の開始
    /// </summary>
    protected abstract void startAttack();
    /// <summary>
    /// 攻撃（飛び道具の発射等）
    /// </summary>
    protected abstract bool attackAction();
    /// <summary>
    ///  攻撃終了（飛び道具用予備）
    /// </summary>
    protected abstract void endAttack();

    /// <summary>
    /// パラメータをリセット（ready状態にする）
    /// </summary>
    /// <returns>リセットの成功：true 失敗：false</returns>
    protected override bool resetParameter()
    {
        // The derived elbalResetParameter runs only when the base reset succeeds. A false result
        // here makes resetActionCharacter remove the task.
        if (!base.resetParameter())
        {
            return false;
        }
        elbalResetParameter();                  //派生クラス用各パラメータ初期化
        return true;
    }

    /// <summary>
    /// Only records the gate and coordinator. The fz 255 parking happens on the next
    /// resetActionCharacter.
    /// </summary>
    public void setGateMode(ElBalCQ cq,ElBalGate gate)
    {
        gateMode = true;
        cqObject = cq;
        gateObj = gate;
    }

    public void refreshElbal()
    {
        // Does a full reset only when bit 0x02 of eventActiveFlg is set; otherwise the call has no
        // effect.
        if((eventActiveFlg & 0x02) != 0)
        {
            resetActionCharacter(true);
        }
    }

    public bool isElbalWaiting()
    {
        bool rc = false;

        // fz 255 is where resetActionCharacter parks a gate owner, and groundFirst leaves that
        // value untouched, so this stays true until outGate changes fz.
        if(fz == 255)
        {
            rc = true;
        }
        return rc;
    }
    public void outGate()
    {
        // Outside gate mode nothing happens.
        if (gateMode)
        {
            // Starts the entrance: the enter clip plays once from 0.8 scale, and when it ends
            // groundFirst turns the character toward the player and starts walking.
            resetMoveCharacter(true);
            Vector3 scale = bodySS.MyObject.transform.localScale;

            bodySS.setAnimeActive(true);
            bodySS.setAnime(enterId, 1, 0, Speed);
            // fz 128 sends groundFirst to the entrance branch, which grows the scale each call.
            fz = 128;
            // groundFirst sets this offset back to 0 when the entrance clip ends.
            zDrawOffset = 5;
            pltrCnt = 0;
            scale.x = 0.8f;
            scale.y = 0.8f;
            bodySS.MyObject.transform.localScale = scale;
        }
    }

    /// <summary>
    /// キャラクタの再出現設定
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {
        //フラグ類の初期化
        if (total_reset || gateMode)
        {
            // Forcing hp to 1 makes a full reset or a gate owner always come back. In any other
            // case a character with no hp left is removed below.
            nowHp = 1;
        }
        if (nowHp > 0)
        {
            if (resetParameter())
            {
                forceTurn = false;
                // All three values scale with Speed. For example, Speed 1 gives 0.5 walk speed,
                // 0.6 ladder speed and freezCnt 110; Speed 2 gives 1.0, 1.2 and 100.
                MoveSpeed = 0.5f * Speed;               //水平移動速度
                LadderSpeed = 0.6f * Speed;      //上下移動速度
                freezCnt = 120 - (int)(10 * Speed);// 立ち止まり時間

                groundReset();

                //キャラクタアニメの設定
                MoveDirection = InitDirection;
                bodySS.setAnimeActive(true);
                bodySS.setColor(1,0,0,0);
                // Clearing ladderFlg and actCnt restarts the 180-call wait before the next ladder
                // scan.
                ladderFlg = 0;
                actCnt = 0;
                inSight = false;
                //派生クラス用パラメータ初期化呼び出し
                elbalResetCharacter();

                // 関所の主場合は関所出現中にする（死亡時のリセット対策）
                if (gateMode)
                {
                    // Overrides the pose chosen by elbalResetCharacter: the gate owner sits at fz
                    // 255 with its animation off until outGate.
                    fz = 255;
                    recoveryObj.forceReset();
                    bodySS.setAnimeActive(false);
                }
            }
            else
            {
                taskOut();      //リセットに失敗したらタスクを解除
            }
        }
        else
        {
            taskOut();      //リセットに失敗したらタスクを解除
        }
    }
    /// <summary>
    /// 敵キャラクタの初期化
    /// </summary>
    public override void groundInit()
    {
        // Hit box, gravity and sight range are fixed here for every derived class. Speed-based
        // values are set later in resetActionCharacter.
        width = 10;
        height = 12;
        gravity = 0.25f;
        nowHp = 1;
        checkLength = 416;  // width 26 * 16

        pl = sys.getPlayer();

        // A character given no coordinator by the inspector or by setGateMode uses the one found
        // by name in the scene.
        if(cqObject == null)
        {
            cqObject = GameObject.Find("ElBalCQPrefab").GetComponent<ElBalCQ>();
        }

        // Only the first sprite container is driven by this class.
        bodySS = SSContainers[0];   
        bodySS.setAnimeActive(true);

        // Sets an additive color blend. resetActionCharacter restores the same setColor values on
        // each respawn.
        bodySS.startColorBlend();
        bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        bodySS.setColor(1, 0, 0, 0);

        #region　共通アニメ番号の取得

        runId = bodySS.getAnimeIndexNo("runL");                 //走り
        enterId = bodySS.getAnimeIndexNo("enter");              //封印穴からの登場
        findId = bodySS.getAnimeIndexNo("findL");               //発見
        bombId = bodySS.getAnimeIndexNo("bombL");               //爆弾投げ
        deadId = bodySS.getAnimeIndexNo("deadL");               //やられ
        turnId = bodySS.getAnimeIndexNo("turnL");               //ターン
        ladderId = bodySS.getAnimeIndexNo("updown");            //梯子上下
        ladderEndId = bodySS.getAnimeIndexNo("updownEndL");     //上昇終わりの足持ち
        walkId = bodySS.getAnimeIndexNo("walkL");               //歩き
        waitId = bodySS.getAnimeIndexNo("waitL");               //待機

        #endregion
        
        // Derived attacks use this joint's position as the spawn point for projectiles.
        weaponJoint = bodySS.getPartsJointObject("fire");   //武器用ジョイントを取得(攻撃を出す位置）

        actionMode = 0;
        // Runs after bodySS and weaponJoint are set, because derived initialisation looks up clips
        // and creates objects that elbalResetParameter later reads.
        elbalInit();                            //派生クラス固有初期化呼び出し

        // Animation stays off until resetActionCharacter switches it back on.
        bodySS.setAnimeActive(false);
    }

    #region 動作関連
    //歩き出す
    protected void startWalking()
    {
        int animeNo = walkId;
        float speed;

        // Mode 0 walks at MoveSpeed. Any other mode runs at 1.15 times that, so a MoveSpeed of 0.5
        // becomes 0.575.
        if (actionMode == 0)
        {
            animeNo = walkId;
            speed = MoveSpeed;
        }
        else
        {
            animeNo = runId;
            speed = MoveSpeed * 1.15f;
        }
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                hSpeed = -speed;
                break;
            default:
                // The right-facing clip is the next index after the left one.
                animeNo += 1;
                hSpeed = speed;
                break;
        }

        // fz 0 sends the next ground pass into the walk or run branch.
        fz = 0;
        vSpeed = 0;
        bodySS.setAnime(animeNo, 0, 0, Speed);
    }
    //落下スピード設定
    protected void startFalling()
    {
        // All speeds are zeroed. groundFirst restarts walking when locMode returns to GROUND from
        // FALL.
        int animeNo = waitId;   //オブジェクトが消えてるので。。。

        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                break;
            default:
                animeNo += 1;
                break;
        }

        fz = 0;
        vSpeed = 0;
        hSpeed = 0;
        bodySS.setAnime(animeNo, 0, 0, Speed);
    }
    //方向転換
    protected void startTurn()
    {
        // Returning here keeps a turn already in progress, or a ladder descent that also uses fz
        // 1, from being restarted.
        if (fz == 1)    //梯子から
        {
            return;
        }

        int animeNo = turnId;

        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                break;
            default:
                animeNo += 1;
                break;
        }
        // Dropping ladderFlg abandons any ladder chosen before the turn, since its x now lies
        // behind the new direction.
        ladderFlg = 0;
        fz = 1;
        hSpeed = 0;
        vSpeed = 0;
        // The clip plays once. groundFirst state 1 waits for AnimeEndFlag, flips MoveDirection and
        // restarts walking.
        bodySS.setAnime(animeNo, 1, 0, Speed);
    }

    /// <summary>
    /// 梯子座標の実取得
    /// </summary>
    /// <returns>梯子の場所取得フラグ（0:見つからない 1:上の梯子 2:下の梯子 3:両方）</returns>
    protected byte getLadderPosition()
    {
        float upX, downX,sub;
        RaycastHit hit;
        byte rc = 0;

        upX = 0;
        downX = 0;
        // Both rays reach width + 10 (20 with the width set in groundInit) in the facing
        // direction. The first starts at mid height, the second 15 below the position.
        Vector3 myPos = actionPosition;

        myPos.y = myPos.y + height * 0.5f;

        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                if (L2Math.MyRayCastOnTag(ref myPos, 3, out hit, width + 10, "Ladder"))
                {
                    upX = hit.point.x;
                    rc = 0x01;
                }
                myPos.y = actionPosition.y - 15;    //10.15で変更
                if (L2Math.MyRayCastOnTag(ref myPos, 3, out hit, width + 10, "Ladder"))
                {
                    downX = hit.point.x;
                    rc |= 0x02;
                }
                break;
            default:
                if (L2Math.MyRayCastOnTag(ref myPos, 1, out hit, width + 10, "Ladder"))
                {
                    upX = hit.point.x;
                    rc = 0x01;
                }
                myPos.y = actionPosition.y - 15;
                if (L2Math.MyRayCastOnTag(ref myPos, 1, out hit, width + 10, "Ladder"))
                {
                    downX = hit.point.x;
                    rc |= 0x02;
                }
                break;
        }
        #region

        // A hit ends the scan. With no hit, ladderCheck stays set and the scan repeats on the next
        // call.
        if(rc != 0)
        {
            ladderCheck = false;
        }

        switch (rc)
        {
            case 0:
                // Returns before the shift below, so ladderX keeps its previous value.
                return (byte)0;
            case 1:
                ladderX = upX;
                break;
            case 2:
                ladderX = downX;
                break;
            default:
                // When both rays hit, the ladder reached first in the walking direction wins.
                // Facing right with upX 100 and downX 130, sub is 30, so upX is kept, rc becomes 1
                // and ladderX ends up as 105 after the shift.
                sub = downX - upX;

                // Hits less than 1 unit apart count as one ladder. rc stays 3, and startLadder
                // then picks up or down at random.
                if(sub < 1.0 && sub > -1.0)
                {
                    ladderX = upX;
                }
                else if ( sub < 0)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            ladderX = upX;
                            rc = 1;
                            break;
                        default:
                            ladderX = downX;
                            rc = 2;
                            break;
                    }
                }
                else
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.RIGHT:
                            ladderX = upX;
                            rc = 1;
                            break;
                        default:
                            ladderX = downX;
                            rc = 2;
                            break;
                    }
                }
                break;
        }
        ladderX += 5;//梯子に乗るようにずらす
        #endregion
        return rc;      //最後の梯子判定の戻り値が返る
    }

    protected void startLadder()
    {
        // Case 1 climbs up from the current height, and case 2 drops the position by height and
        // climbs down. Case 3 picks one: getRandom(10) results 1, 3, 4, 7 and 8 go up, and any
        // other result goes down.
        switch(ladderFlg){
            case 1:
                actionPosition.x = ladderX;
                vSpeed = LadderSpeed;
                fz = 0;
                break;
            case 2:
                actionPosition.x = ladderX;
                vSpeed = -LadderSpeed;
                actionPosition.y = actionPosition.y - height;
                fz = 1;
                break;
            case 3:
                switch (getRandom(10))
                {
                    case 1:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                        actionPosition.x = ladderX;
                        vSpeed = LadderSpeed;
                        fz = 0;
                        break;
                    default:
                        actionPosition.x = ladderX;
                        vSpeed = -LadderSpeed;
                        actionPosition.y = actionPosition.y - height;
                        fz = 1;
                        break;

                }
                break;
            default:
                actionPosition.x = ladderX;
                break;
        }
        // Resetting actCnt restarts the 180-call wait before the next scan once the character
        // leaves the ladder.
        ladderFlg = 0;
        actCnt = 0;
        hSpeed = 0;
        ladderCheck = false;
        // From here groundFirst's LADDER branch drives the climb, with fz 0 for up and 1 for down.
        locMode = LocationMode.LADDER;
        bodySS.setAnime(ladderId, 0, 0, Speed);
    }

    protected void findAction()
    {
        // Without a coordinator the find clip is skipped and chase mode starts at once.
        if (cqObject != null)
        {
            if (actionMode != 2)    //前回の補足が有効な場合の除外
            {
                int animeNo = findId;
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        break;
                    default:
                        animeNo += 1;
                        break;
                }
                bodySS.setAnime(animeNo, 1, 0, Speed);
                hSpeed = 0;
                vSpeed = 0;
                // fz 5 waits for the clip to end. groundFirst then reports the player to the
                // coordinator and switches to mode 2.
                fz = 5;
            }
        }
        else
        {
            actionMode = 2;
        }
    }

    /// <summary>
    /// 通常歩行状態で最前面で行う処理
    /// </summary>
    protected virtual void walkAction()
    {
        float overY;

        // A pending forced turn takes precedence over everything else in this call.
        if (forceTurn)
        {
            startTurn();
            return;
        }
        //梯子があるか無いかは下向きレイとしていない床があったら
        if (ladderFlg == 0)
        {
            // After 180 walking calls ladderCheck is set. The counter then stops, and
            // getLadderPosition runs on each call until it gets a hit.
            if(actCnt > 180)
            {
                ladderCheck = true;
            }
            else
            {
                actCnt++;
            }
        }

        // When bit 0x02 or 0x08 of limitFlg is set, the overshoot hOver is added back to x before
        // turning.
        if((limitFlg & 0x0a) != 0)
        {
            actionPosition.x += hOver;
            startTurn();
        }else
        { 
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                // Turns when bit 0x08 of collHitFlag is set or a floor edge lies ahead. Sight is
                // checked only when neither applies, so a turn and a sighting cannot both start in
                // one call.
                if((collHitFlag & 0x08) != 0 || checkLeftFloorEdge(ref actionPosition, out overY))
                {
                    startTurn();
                }else if (checkPlayerInSight(checkLength))
                {
                    // A sighting starts the 120-call memory and plays the find clip through
                    // findAction.
                    pltrCnt = 120;
                    inSight = true;
                    findAction();
                }
                break;
            default:    //右
                if ((collHitFlag & 0x04) != 0 || checkRightFloorEdge(ref actionPosition, out overY))
                {
                    startTurn();
                }else if (checkPlayerInSight(checkLength))
                {
                    pltrCnt = 120;
                    inSight = true;
                    findAction();
                }
                break;
        }
            if (ladderFlg == 0 && ladderCheck)
            {
                ladderFlg = getLadderPosition();
            }
            // The ladder is mounted only once x passes ladderX in the walking direction; x is then
            // snapped exactly onto it.
            if (ladderFlg != 0)
            {
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        if (actionPosition.x < ladderX)
                        {
                            actionPosition.x = ladderX;
                            startLadder();
                        }
                        break;
                    default:
                        if (actionPosition.x > ladderX)
                        {
                            actionPosition.x = ladderX;
                            startLadder();
                        }
                        break;
                }
            }
        }
    }
    /// <summary>
    /// 走り状態で最前面で行う処理
    /// </summary>
    protected virtual void runAction()
    {
        float overY,height;
        Vector3 pos;

        if (forceTurn)
        {
            startTurn();
            return;
        }

        // When a coordinator exists, the chase follows its last reported player position rather
        // than the live one.
        if(cqObject != null)
        {
            pos = cqObject.getLastPlayerPosition();
        }
        else
        {
            pos = pl.getPlayerPositon();
        }
        // Ladder scanning is counted only when the target is more than 30 units above or below. On
        // the same level the character just keeps running.
        height = pos.y - actionPosition.y;
        if(pltrCnt > 0)
        {
            pltrCnt--;
        }
        if (height < -30 || height > 30)
        {
            //梯子があるか無いかは下向きレイとしていない床があったら
            if (ladderFlg == 0)
            {
                if (actCnt > 180 || pltrCnt > 0)    //基本待てないが見つけてる時は...
                { 
                    ladderCheck = true;
                }
                else
                {
                    actCnt++;
                }
            }
        }

        if ((limitFlg & 0x0a) != 0)
        {
            actionPosition.x += hOver;
            startTurn();
        }
        else
        {
            switch (MoveDirection)
            {
                case ObjectDirection.LEFT:
                    if ((collHitFlag & 0x08) != 0)  //0x08
                    {
                        startTurn();
                    }
                    else if (checkLeftFloorEdge(ref actionPosition, out overY))
                    {
                        // At a floor edge, a recently seen player makes the character call
                        // preAttack with turning allowed, so the derived class decides between
                        // attacking and turning. Otherwise it simply turns.
                        if (pltrCnt > 0)
                        {
                            preAttack();
                        }
                        else
                        {
                            startTurn();
                        }
                    }
                    else if (checkPlayerInSight(checkLength))
                    {
                        // A fresh sighting stops any ladder scan and asks for an attack without
                        // turning.
                        pltrCnt = 120;
                        ladderCheck = false;//見えてて上下方向が違ったら1024封印の崖で出ただけになるかも。まー良いでしょ
                        inSight = true;
                        preAttack(false);
                    }
                    else
                    {
                        preAttack(false);        //サブウェポン投げ
                    }
                    break;
                default:    //右
                    if ((collHitFlag & 0x04) != 0)
                    {
                        startTurn();
                    }
                    else if (checkRightFloorEdge(ref actionPosition, out overY))
                    {
                        if(pltrCnt > 0)
                        {
                            preAttack();
                        }
                        else
                        {
                            startTurn();
                        }
                    }else if (checkPlayerInSight(checkLength))
                    {
                        pltrCnt = 120;
                        ladderCheck = false;
                        inSight = true;
                        preAttack(false);
                    }
                    else
                    {
                        preAttack(false);        //サブウェポン投げ
                    }
                    break;
            }
            if (ladderFlg == 0 && ladderCheck)
            {
                ladderFlg = getLadderPosition();
            // While the player was seen in the last 120 calls, the found ladder is filtered toward
            // the player. With the player below, only a down ladder is kept (1 becomes 0; 2 and 3
            // become 2). With the player above, only an up ladder is kept (2 becomes 0; 1 and 3
            // become 1).
            if((ladderFlg != 0) && (pltrCnt > 0))
                {
                    if(pos.y < actionPosition.y)
                    {
                        switch (ladderFlg)
                        {
                            case 1:
                                ladderFlg = 0;
                                break;
                            default:
                                ladderFlg = 2;
                                break;
                        }
                    }
                    else
                    {
                        switch (ladderFlg)
                        {
                            case 2:
                                ladderFlg = 0;
                                break;
                            default:
                                ladderFlg = 1;
                                break;
                        }
                    }
                }
            }


            // Uses the same pass-then-snap mount as walkAction.
            if (ladderFlg != 0)
            {
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        if (actionPosition.x < ladderX)
                        {
                            actionPosition.x = ladderX;
                            startLadder();
                        }
                        break;
                    default:
                        if (actionPosition.x > ladderX)
                        {
                            actionPosition.x = ladderX;
                            startLadder();
                        }
                        break;
                }
            }
        }
  
    }

    /// <summary>
    /// 通常攻撃中に最前面に行う処理（共通）
    /// </summary>
    private void attackBase()
    {
        // attackAction returns true while the attack is still under way. False ends it, and fz 4
        // waits for the clip before looking for the player again.
        if (!attackAction())
        {
            endAttack();
            fz = 4;
        }
    }

    /// <summary>
    /// エルバル固有の移動処理を最前面で行う
    /// <para>ＡＳＭでは根(child)に相当</para>
    /// </summary>
    public override bool groundFirst()
    {
        float hit;
        float overY;
        int anime;

        // When bit 0x04 of limitFlg is set and vOver exceeds height, the task is removed and
        // nothing else runs in this call.
        if ((limitFlg & 0x04) == 0x04 && vOver > height)
        {
            forceTurn = false;  //逃げ強制中なら止める
            taskOut();      //役割継続不可能ならおさらば
            return true;
        }

        // Reaching DeadSTANo plays the death clip once and increments fz. Later calls take the
        // early return below while fz stays above DeadSTANo.
        if (fz == DeadSTANo)     //魔道死
        {
            forceTurn = false;  //逃げ強制中なら止める
            taskDead();
            changeEnemyDamageColor();
            // On the ground the character stops in place; anywhere else it is switched to falling.
            if(locMode == LocationMode.GROUND)
            {
                hSpeed = 0;
            }
            else
            {
                locMode = LocationMode.FALL;
            }

            switch (MoveDirection)
            {
                case ObjectDirection.LEFT:
                    anime = deadId;
                    break;
                default:
                    anime = deadId + 1;
                    break;
            }
            bodySS.setAnime(anime, 1, 0, Speed);

            fz++;
            return true;
        }
        if (fz > DeadSTANo)
        {
            return true;
        }

        switch (locMode)
        {
            case LocationMode.GROUND:
                switch (preLocMode)
                {
                    case LocationMode.GROUND:
                        // A forced turn sets fz to 1 here, so the switch below runs the turn
                        // branch in the same call.
                        if (forceTurn)
                        {
                            startTurn();
                        }
                        switch (fz)
                        {
                            case 255:   //ゲートの主として封印時の処理
                                break;
                            case 128:   //ゲートの主として再登場時の処理
                                Vector3 scale = bodySS.MyObject.transform.localScale;

                                if (bodySS.AnimeEndFlag)
                                {
                                    // When the clip ends, the character faces the player, returns
                                    // to normal scale and draw offset, and starts walking.
                                    if (pl.getPlayerPositon().x < actionPosition.x)
                                    {
                                        MoveDirection = ObjectDirection.LEFT;
                                    }
                                    else
                                    {
                                        MoveDirection = ObjectDirection.RIGHT;
                                    }
                                    scale.x = 1;
                                    scale.y = 1;
                                    zDrawOffset = 0;
                                    startWalking();
                                }
                                else
                                {
                                    // The scale grows by 0.01 per call and is clamped at 1, so
                                    // from 0.8 it reaches 1.0 after 20 calls unless the clip ends
                                    // first.
                                    hit = scale.x;
                                    hit = hit + 0.01f;
                                    hit = (hit > 1.0f) ? 1.0f : hit;
                                    scale.x =  hit;
                                    scale.y = hit;

                                }
                                bodySS.MyObject.transform.localScale = scale;
                                break;
                            case 0:             //歩き動作
                                // A gate owner always runs. Other characters take the
                                // coordinator's mode on each call, overwriting actionMode: modes 0
                                // and 1 walk, and any other value runs.
                                if (gateMode)
                                {
                                    runAction();
                                }
                                else
                                {
                                    // エルバルCQから指示が出ている場合
                                    if (cqObject != null)
                                    {
                                        actionMode = cqObject.getElbalMode();
                                    }

                                    //行動モード別に
                                    switch (actionMode)
                                    {
                                        //巡回モード
                                        case 0://普通に歩く
                                            walkAction();
                                        break;
                                        //復帰モード
                                        case 1://歩くがプレイヤーを見つけても鉢合わせは無し

                                            walkAction();
                                            break;
                                        //威嚇モード（EAD)
                                        default://とにかく走る
                                            runAction();
                                            break;
                                    }
                                }
                                break;
                            case 1:             //ターン動作
                                if (bodySS.AnimeEndFlag)
                                {
                                    switch (MoveDirection)
                                    {
                                        case ObjectDirection.LEFT:
                                            MoveDirection = ObjectDirection.RIGHT;
                                            break;
                                        default:
                                            MoveDirection = ObjectDirection.LEFT;
                                            break;
                                    }
                                    startWalking();
                                }
                                break;
                            case 2:             //攻撃用動作
                                // Waits for the current clip before calling startAttack.
                                if (bodySS.AnimeEndFlag)
                                {
                                    startAttack();
                                    fz = 3;
                                }
                                break;
                            //派生クラスのattackAction呼び出し
                            case 3:             //攻撃中動作
                                attackBase();
                                break;
                            //攻撃終了後間の状態取得
                            case 4:             //攻撃終了後
                                // After the attack clip ends, a player still in sight leads to
                                // another attack without turning; otherwise walking resumes.
                                if (bodySS.AnimeEndFlag)
                                {
                                    if (checkPlayerInSight(checkLength))
                                    {
                                        pltrCnt = 120;
                                        inSight = true;
                                        preAttack(false);
                                    }
                                    else
                                    {
                                        startWalking();
                                    }
                                }
                                break;
                            case 5:             //発見後
                                if (bodySS.AnimeEndFlag)
                                {
                                    // Sets the shared mode to 2 with the live player position and
                                    // restarts the coordinator's countdown.
                                    if(cqObject != null)
                                    {
                                        Vector3 plPos = pl.getPlayerPositon();
                                        cqObject.setElbalEmergencyMode(ref plPos);
                                    }
                                    actionMode = 2;
                                    if (checkPlayerInSight(checkLength))
                                    {
                                        pltrCnt = 120;
                                        inSight = true;
                                        preAttack(false);
                                    }
                                    else
                                    {
                                        startWalking();
                                    }
                                }
                                break;
                        }
                        break;
                    // The first ground pass after leaving a ladder does nothing, because the
                    // ladder branch has already started walking.
                    case LocationMode.LADDER:
                        break;
                    // Landing from a fall, or arriving from any other mode, restarts walking.
                    case LocationMode.FALL:
                        startWalking();
                        break;
                    default:
                        startWalking();
                        break;
                }
                break;
            case LocationMode.LADDER:
                switch (fz)
                {
                    case 0:                 //上昇状態
                        // When the roof check hits with overY above minus half the height (-6 with
                        // height 12), the character tries to step off the top. The spot height +
                        // 15 above must be under the view's top limit and free of other
                        // characters; otherwise it reverses and climbs down.
                        if (checkRoof(ref actionPosition, out overY))
                        {
                            if (overY > (-height * 0.5f))
                            {
                                Vector3 pos = actionPosition;
                                pos.y = pos.y + height + 15;
                                if (pos.y < myView.LimitTop
                                    && checkCharacterSpace(ref pos, this, true))
                                {
                                    anime = ladderEndId;
                                    if (MoveDirection == ObjectDirection.RIGHT)
                                    {
                                        anime++;
                                    }
                                    bodySS.setAnime(anime, 1, 0, Speed);
                                    fz = 2;
                                    vSpeed = 0;
                                }
                                else
                                {
                                    fz = 1;
                                    vSpeed = vSpeed * -1;
                                }
                            }
                        }
                        else if ((limitFlg & 0x01) != 0)
                        {
                            actionPosition.y += vOver;
                            fz = 1;
                            vSpeed = vSpeed * -1;
                        }
                        break;
                    case 1:                 //下降状態
                        if (checkFloor(ref actionPosition, out overY))
                        {
                            // On reaching the floor the overlap is added back and walking starts.
                            // In chase mode the character first turns to face the player.
                            if (overY > 0)
                            {
                                actionPosition.y += overY;
                                locMode = LocationMode.GROUND;
                                if(actionMode == 2)
                                {
                                    if (pl.getPlayerPositon().x < actionPosition.x)
                                    {
                                        MoveDirection = ObjectDirection.LEFT;
                                    }
                                    else
                                    {
                                        MoveDirection = ObjectDirection.RIGHT;
                                    }
                                }
                                startWalking();
                            }
                        }
                        else if ((limitFlg & 0x04) != 0)
                        {
                            // The bit 0x04 limit pushes the position back and turns the descent
                            // into a climb.
                            actionPosition.y += vOver;
                            fz = 0;
                            vSpeed = vSpeed * -1;
                        }
                        break;
                    case 2:
                        // Each call lifts the position by a quarter of the height (3 with height
                        // 12) until a floor is found under the new spot. It then snaps by overY
                        // and waits in fz 3 for the end clip.
                        actionPosition.y = actionPosition.y + height * 0.25f;
                        if (checkFloor(ref actionPosition, out overY))
                        {
                            actionPosition.y += overY;
                            fz = 3;
                        }
                        break;
                    case 3:
                        if (bodySS.AnimeEndFlag)
                        {
                            locMode = LocationMode.GROUND;
                            if (actionMode == 2)
                            {
                                if (pl.getPlayerPositon().x < actionPosition.x)
                                {
                                    MoveDirection = ObjectDirection.LEFT;
                                }
                                else
                                {
                                    MoveDirection = ObjectDirection.RIGHT;
                                }
                            }
                            startWalking();
                        }
                        break;
                }
                break;
            case LocationMode.FALL:
                switch (preLocMode)
                {
                    // Only the first falling pass after leaving the ground sets the falling pose.
                    case LocationMode.GROUND:
                        startFalling();
                        break;
                }
                break;
            default:
                // Any other locMode is turned into falling.
                locMode = LocationMode.FALL;
            break;
        }
        forceTurn = false;  //逃げ強制中なら止める
        return true;    //共通処理
    }

    protected bool updatePlayerLastPosition()
    {
        //プレイヤ座標の取得
        RaycastHit hit;
        // Aims a ray from the character toward the player, with 12 added to the vertical offset,
        // and only when the player is on the facing side.
        Vector3 plPos = pl.getPlayerPositon();
        Vector3 mypos = actionPosition;
        Vector3 subv;
        subv.z = 0;
        subv.x = plPos.x - mypos.x;
        subv.y = plPos.y - mypos.y;
        // The position reported to the coordinator is raised by 10.
        plPos.y += 10;
        subv.y += 12;

        float dist = Mathf.Sqrt(subv.x * subv.x + subv.y * subv.y);
        float rarg = Mathf.Atan2(subv.y, subv.x);
        float arg = rarg * Mathf.Rad2Deg;
        Vector3 forw = subv.normalized;

        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                if (subv.x < 0)
                {
                    // A false result from MyRayCast counts as the player being seen: the
                    // coordinator switches to mode 2 with the raised position and the method
                    // returns true. A player behind, or a true ray result, returns false.
                    if (!L2Math.MyRayCast(ref mypos, ref forw, out hit, dist, true))
                    {
                        if(cqObject != null)
                        {
                            cqObject.setElbalEmergencyMode(ref plPos);
                        }
                        return true;
                    }
                }
                break;
            default:    //右
                if (subv.x > 0)
                {
                    if (!L2Math.MyRayCast(ref mypos, ref forw, out hit, dist, true))
                    {
                        if (cqObject != null)
                        {
                            cqObject.setElbalEmergencyMode(ref plPos);
                        }
                        return true;
                    }
                }
                break;
        }
        return false;
    }

    public override bool groundBack()
    {
        // With hp gone and fz below deadSta, fz jumps to deadSta. Otherwise a backHit requests the
        // one-pass forced turn that groundFirst carries out.
        if (nowHp < 1 && fz < deadSta)
        {
            fz = deadSta;
        }
        else if(backHit)
        {
            forceTurn = true;   //逃げる
        }
        return true;
    }

    /// <summary>
    /// 最終処理
    /// </summary>
    public override void Final()
    {   //自分で紐付けた先は解除ボタンで解除
        // Drops the references set in groundInit before the base cleanup.
        bodySS = null;

        weaponJoint = null;
        base.Final();
    }
    #endregion
}
