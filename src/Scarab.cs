/*
 * Drives a small ground enemy that walks and turns at walls and ledges. When it meets a ledge with
 * the player below, it spawns a linked ScarabSoul object and later pushes along with it. makeSoul
 * creates the soul and hands it this instance; releaseScarab, soulDead, setTraceMode and
 * setScarabPosFromSoul are public entry points that change the scarab's state from outside.
 * groundFirst is a per-tick state machine on fz, and groundBack moves it to the dead state when
 * its own hit points or the boss's run out. wakeUp starts a scarab directly with a soul attached.
 */
using UnityEngine;

public class Scarab : AbstractAtenEnemyBase
{
    public GameObject soulPrefab;
    L2MobTask.SpriteStudioContainer mainSS = null;

    int startId = 0;
    int walkId = 0;
    int turnId = 0;
    int upId = 0;
    int pushId = 0;
    int downId = 0;
    int rollId = 0;
    int deadId = 0;

    /// <summary>
    /// Linked soul, set by makeSoul and cleared on release, on soulDead or when the scarab leaves
    /// the ground. State 4 and the airborne handling of states 3 and 4 dereference it.
    /// </summary>
    ScarabSoul soul = null;
    float walkSpeed = 0;
    float pushSpeed = 0;
    /// <summary>
    /// Set at a floor edge when the player is more than 16 units below. Once set, the next blocked
    /// front, or walking more than 40 units back from edge_x, enters soul mode.
    /// </summary>
    bool edgeFind = false;
    /// <summary>
    /// Cleared whenever a soul is made; setTraceMode sets it, and state 3 waits for it before
    /// pushing.
    /// </summary>
    bool traceActive = false;
    /// <summary>
    /// x position where the last floor edge was met during walking.
    /// </summary>
    float edge_x = 0;

    // =========================================================
    // 外部参照関数群
    // =========================================================

    // 復活プロセス用初期化解除
    public void releaseScarab()
    {
        // Releases the soul, if one is linked, before playing the release animation, because
        // setReleaseAnime drops the soul reference.
        if (soul != null)
        {
            soul.releaseSoul();
        }
        setReleaseAnime();
    }


    // 直に殺された場合の例外対応
    public void soulDead()
    {
        // Handles the soul ending on its own side. The release animation plays only if the scarab
        // is not already dying, and the link is dropped either way; with no linked soul nothing
        // happens.
        if (soul != null)
        {
            if (fz < deadSta)
            {
                setReleaseAnime();
            }
            soul = null;
        }
    }

    // チェイスモード移行
    public void setTraceMode()
    {
        traceActive = true;
    }


    // ---------------------------------------------------------

    // 魂解放
    private void setReleaseAnime()
    {
        // Plays the down animation for the current facing, then flips MoveDirection so the walk
        // started from state 5 goes the opposite way. It also unlinks the soul and stops all
        // movement.
        switch (MoveDirection)
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                mainSS.setAnime(downId, 1, 0, Speed);
                MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
                break;
            default:
                mainSS.setAnime(downId + 1, 1, 0, Speed);
                MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
                break;
        }
        soul = null;
        hSpeed = 0;
        vSpeed = 0;
        fz = 5;
    }

    // ソウルの位置から自身の位置を作成
    public void setScarabPosFromSoul(ref Vector3 pos)
    {
        // Uses the facing after the push flip. A soul made at x + 18 while facing left is pushed
        // while facing right, so the scarab is placed at soul.x - 18, matching makeSoul's offset.
        switch (MoveDirection)
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                actionPosition.x = pos.x + 18;
                break;
            default:
                actionPosition.x = pos.x - 18;
                break;
        }
        setReleaseAnime();
    }

    // 移動開始
    private void startWalking()
    {
        // Starts state 1 with the walk animation for the facing (walkId or walkId + 1) and a
        // signed walkSpeed.
        switch (MoveDirection)
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                mainSS.setAnime(walkId, 0, 0, Speed);
                hSpeed = -walkSpeed;
                break;
            default:
                mainSS.setAnime(walkId + 1, 0, 0, Speed);
                hSpeed = walkSpeed;
                break;
        }
        vSpeed = 0;
        fz = 1;
    }

    private void makeSoul()
    {
        // The soul spawns 18 units behind the facing: at x + 18 when facing left, at x - 18 when
        // facing right.
        Vector3 soulPos = actionPosition;
        switch (MoveDirection)
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                soulPos.x += 18;
                break;
            default:
                soulPos.x -= 18;
                break;
        }

        // Edge tracking and the trace flag restart with each new soul; setScarabe then links the
        // soul back to this scarab with the current facing.
        edgeFind = false;
        traceActive = false;
        GameObject ss_soul = Instantiate(soulPrefab, soulPos, Quaternion.identity);
        soul = ss_soul.GetComponent<ScarabSoul>();
        soul.initTask();
        soul.setScarabe(this, MoveDirection);
    }

    // 魂とのリンクモードへ移行する
    private void setSoulMode()
    {
        // Enters state 3: stops, plays the up animation, creates the soul and plays a sound, then
        // waits for setTraceMode.
        switch (MoveDirection)
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                mainSS.setAnime(upId, 1, 0, Speed);
                break;
            default:
                mainSS.setAnime(upId + 1, 1, 0, Speed);
                break;
        }
        hSpeed = 0;
        makeSoul();
        playSE( 236,0.8f,1.3f );
        fz = 3;
    }

    /// <summary>
    /// Returns true when no floor is found ahead. The ray starts height above basePos and 10 units
    /// forward, and is cast for height + 0.5 (10.5 with the groundInit height). On a hit, result
    /// holds the hit's y relative to basePos and false is returned; callers here discard result.
    /// </summary>
    private bool checkFloorEdge( ref Vector3 basePos , out float result )
    {
        result = 0;
        RaycastHit hit;
        Vector3 targetPos = basePos;
        float my_y = targetPos.y;
        targetPos.y += height;
        switch (MoveDirection)
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                targetPos.x -= 10;
                break;
            default:
                targetPos.x += 10;
                break;
        }

        if (L2Base.L2Math.MyRayCast(ref targetPos, 2 , out hit, height + 0.5f, true ))
        {
            result = hit.point.y - my_y;
            return false;
        }
        return true;

    }


    public override bool groundFirst()
    {

        // 画面外take outのみです
        if ((limitFlg & V_LIMIT_DOWN) != 0 && vOver < -height)
        {
            // The scarab is removed once vOver falls below minus its height while the bottom limit
            // flag is set.
            taskOut();
            return true;
        }

        // Runs once on entering the death state and advances fz past DeadSTANo, so later calls
        // return at the next check.
        if (fz == DeadSTANo)
        {
            changeEnemyDamageColor();
            switch (MoveDirection)
            {
                case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                    mainSS.setAnime(deadId, 1);
                    break;
                default:
                    mainSS.setAnime(deadId + 1, 1);
                    break;
            }
            taskDead();
            fz++;
            return true;
        }

        if (fz > DeadSTANo)
        {
            return true;
        }

        // プレイヤー
        switch (locMode)
        {
            case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
                switch (preLocMode)
                {
                    case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
                        switch (fz)
                        {
                            // State 0 is the start animation from wakeUp. When it ends, a linked
                            // soul sends the scarab to state 3; otherwise it walks.
                            case 0:
                                if (mainSS.AnimeEndFlag)
                                {
                                    if (soul != null)
                                    {
                                        fz = 3;
                                    }
                                    else
                                    {
                                        startWalking();
                                    }
                                }
                                break;
                            case 1:
                                // State 1, walking. A side view limit, the direction's collHitFlag
                                // bit (8 for left, 4 for right) or a missing floor ahead blocks
                                // the front. If blocked with edgeFind set, soul mode starts; if
                                // blocked without it, the scarab turns. A floor edge also records
                                // edge_x and sets edgeFind when the player is more than 16 units
                                // below.
                                bool fallingOn = false;
                                bool modeOn = false;

                                float amari;

                                switch (MoveDirection)
                                {
                                    case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                        // 壁
                                        if ((limitFlg & V_LIMIT_LEFT) != 0)
                                        {
                                            if (edgeFind)
                                            {
                                                modeOn = true;
                                            }
                                            else
                                            {
                                                fallingOn = true;
                                            }
                                        }
                                        else if ((collHitFlag & 8) != 0 )
                                        {
                                            if (edgeFind)
                                            {
                                                modeOn = true;
                                            }
                                            else
                                            {
                                                fallingOn = true;
                                            }
                                        }
                                        else if (checkFloorEdge(ref actionPosition, out _))
                                        {
                                            if (edgeFind)
                                            {
                                                modeOn = true;
                                            }
                                            else
                                            {
                                                fallingOn = true;
                                                if (pl.getPlayerPositon().y + 16f < actionPosition.y)
                                                {
                                                    edgeFind = true;
                                                }
                                                edge_x = actionPosition.x;
                                            }
                                        }
                                        break;
                                    default:
                                        // 壁
                                        if ((limitFlg & V_LIMIT_RIGHT) != 0)
                                        {
                                            if (edgeFind)
                                            {
                                                modeOn = true;
                                            }
                                            else
                                            {
                                                fallingOn = true;
                                            }
                                        }
                                        else if ((collHitFlag & 4) != 0)
                                        {
                                            if (edgeFind)
                                            {
                                                modeOn = true;
                                            }
                                            else
                                            {
                                                fallingOn = true;
                                            }
                                        }
                                        else if (checkFloorEdge(ref actionPosition, out _))
                                        {
                                            if (edgeFind)
                                            {
                                                modeOn = true;
                                            }
                                            else
                                            {
                                                fallingOn = true;
                                                if (pl.getPlayerPositon().y + 16f < actionPosition.y)
                                                {
                                                    edgeFind = true;
                                                }
                                                edge_x = actionPosition.x;
                                            }
                                        }
                                        break;
                                }

                                if (modeOn)
                                {
                                    setSoulMode();
                                }
                                else if (fallingOn)
                                {
                                    switch (MoveDirection)
                                    {
                                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                            mainSS.setAnime(turnId, 1, 0, Speed);
                                            break;
                                        default:
                                            mainSS.setAnime(turnId + 1, 1, 0, Speed);
                                            break;
                                    }
                                    hSpeed = 0;
                                    fz = 2;
                                }
                                else if (edgeFind)
                                {
                                    // After edgeFind, walking 40 units back from edge_x starts
                                    // soul mode. With an edge at x = 200 met while facing right,
                                    // the scarab turns left and enters soul mode once x drops
                                    // below 160.
                                    amari = actionPosition.x - edge_x;
                                    switch (MoveDirection)
                                    {
                                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                            if (amari < -40f)
                                            {
                                                setSoulMode();
                                            }
                                            break;
                                        default:
                                            if (amari > 40f)
                                            {
                                                setSoulMode();
                                            }
                                            break;
                                    }
                                }
                                break;
                            case 2:
                                // State 2: the direction flips only when the turn animation ends.
                                if (mainSS.AnimeEndFlag)
                                {
                                    switch (MoveDirection)
                                    {
                                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
                                            break;
                                        default:
                                            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
                                            break;
                                    }
                                    startWalking();
                                }
                                break;
                            case 3:
                                // State 3 waits for setTraceMode. The push animation chosen is the
                                // one for the new facing (pushId + 1 when turning from left to
                                // right), so the scarab moves toward the soul side at pushSpeed.
                                if (traceActive)
                                {
                                    switch (MoveDirection)
                                    {
                                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                            mainSS.setAnime(pushId + 1, 0, 0, Speed);
                                            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
                                            hSpeed = pushSpeed;
                                            break;
                                        default:
                                            mainSS.setAnime(pushId, 0, 0, Speed);
                                            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
                                            hSpeed = -pushSpeed;
                                            break;
                                    }
                                    fz = 4;
                                }
                                break;
                            case 4:
                                // State 4: each tick the scarab's position is passed to
                                // soul.setSoulPosition.
                                soul.setSoulPosition( ref actionPosition );
                                break;
                            case 5:
                                // State 5: after the release animation, walking resumes in the
                                // direction set by setReleaseAnime.
                                if (mainSS.AnimeEndFlag)
                                {
                                    startWalking();
                                }
                                break;
                        }
                        break;
                    default:
                        // Landing from a fall plays the landing particles and restarts walking,
                        // whatever state was active.
                        landingParticle.Play();
                        startWalking();
                        break;
                }
                break;
            default:
                // Leaving the ground releases a soul in state 3 or 4, with state 4 also reversing
                // the push flip. The soul link and speeds are always cleared.
                switch (preLocMode)
                {
                    case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
                        switch (fz)
                        {
                            case 3:
                                soul.releaseSoul();
                                break;
                            case 4:
                                soul.releaseSoul();
                                switch (MoveDirection)
                                {
                                    case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                        MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
                                        break;
                                    default:
                                        MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
                                        break;
                                }
                                break;
                        }
                        soul = null;
                        vSpeed = 0;
                        hSpeed = 0;
                        break;
                }
                break;
        }
        return true;
    }


    // ツールの挿入位置を間違えない
    public override bool groundBack()
    {
        // Death is applied only from states before deadSta. Hit points below 1, or in boss mode
        // the boss's hit points below 1, force deadSta, and boss death also triggers
        // pressDeathEffect. A linked soul is then released through releaseScarab.
        if ( fz < deadSta)
        {
            if (nowHp < 1)
            {
                fz = deadSta;
                if (soul != null)
                {
                    releaseScarab();
                }
            }
            else if ( bossMode )
            {
                if (boss != null && boss.NowHitPoint < 1)
                {
                    fz = deadSta;
                    pressDeathEffect();
                    if (soul != null)
                    {
                        releaseScarab();
                    }
                }
            }
        }

        return true;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        // In boss mode, a reset removes the scarab instead of restarting it.
        if (bossMode)
        {
            taskOut();
            return;
        }

        if (total_reset )
        {
            nowHp = 1;
        }

        // 必ず分岐前に実行(条件分岐の後に実行)
        if (nowHp > 0)
        {

            // パラメーターセット
            if (resetParameter())
            {
                mainSS.setColor(1f, 0f, 0f, 0f);
                mainSS.setAnimeActive(true);
                groundReset();

                // Speeds scale with Speed: at Speed 1 walking is 0.25 and pushing 0.18; at Speed 2
                // they are 0.5 and 0.36.
                walkSpeed = 0.25f * Speed;
                pushSpeed = 0.18f * Speed;

                traceActive = false;
                edgeFind = false;
                startWalking();
            }
            else
            {
                // 敵データがLevelNoではなかった場合、タスクアウト
                taskOut();
            }
        }
        else
        {
            // 終了中or終了済み
            taskOut();
        }

    }

    public override void groundInit()
    {
        width = 14;
        height = 10;

        gravity = 0.25f;

        // The first container is initialised and switched to additive color blending once.
        // Right-facing animations are addressed as the left index + 1 throughout, so each right
        // animation must follow its left one in the sprite data.
        mainSS = SSContainers[0];
        mainSS.initSSData();

        mainSS.startColorBlend();
        mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);

        startId = mainSS.getAnimeIndexNo("startL");
        walkId = mainSS.getAnimeIndexNo("walkL");
        turnId = mainSS.getAnimeIndexNo("turnL");
        upId = mainSS.getAnimeIndexNo("upL");
        downId = mainSS.getAnimeIndexNo("downL");
        pushId = mainSS.getAnimeIndexNo("pushL");
        rollId = mainSS.getAnimeIndexNo("rollL");
        deadId = mainSS.getAnimeIndexNo("deadL");

        nowHp = 1;
        pl = sys.getPlayer();
        // The scarab starts with waiting set; wakeUp clears it when the scarab is activated.
        waiting = true;
    }

    public override void Final()
    {

        // Blending is torn down while mainSS is still referenced; the references are then cleared
        // before the base cleanup.
        mainSS.destroyColorBlend();
        mainSS = null;
        soul = null;
        pl = null;
        base.Final();
    }

    public override void wakeUp(ref Vector3 pos, L2MobTask.MoveCharacterBase.ObjectDirection dir )
    {
        // Places the scarab at pos, faces it away from dir and zeroes eventActiveFlg.
        transform.position = pos;
        startPosition = actionPosition = pos;
        switch (dir)
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                InitDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
                break;
            default:
                InitDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
                break;
        }
        eventActiveFlg = 0;

        // パラメーターセット
        if (resetParameter())
        {
            mainSS.setColor(1f, 0f, 0f, 0f);
            mainSS.setAnimeActive(true);
            groundReset();

            walkSpeed = 0.25f * Speed;
            pushSpeed = 0.18f * Speed;

            traceActive = false;
            waiting = false;
            // Unlike resetActionCharacter, the start animation plays at speed 1 rather than Speed,
            // and fz is set to 0. A soul is made at once, so state 0 leads straight to state 3
            // when the animation ends.
            switch (MoveDirection)
            {
                case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                    mainSS.setAnime(startId, 1, 0, 1f);
                    break;
                default:
                    mainSS.setAnime(startId + 1, 1, 0, 1f);
                    break;
            }
            hSpeed = 0;
            vSpeed = 0;
            fz = 0;
            makeSoul();
        }
        else
        {
            // 敵データがLevelNoではなかった場合、タスクアウト
            taskOut();
        }
    }
}
