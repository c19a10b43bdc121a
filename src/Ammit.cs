/*
 * Drives a three-part ground enemy. Head, body and tail sprite rigs are kept jointed together, and
 * a frame-by-frame state machine picks attacks from the player's position. The base class calls
 * groundInit once to wire the rigs, and resetActionCharacter to (re)arm the enemy with
 * difficulty-scaled values. After that, groundFirst runs each frame: it advances the state in fz,
 * fires five-shot volleys or leaps toward the player, handles landing, and re-joints the parts at
 * the end. groundBack pushes the state into the death sequence once hit points drop below 1. The
 * colour hooks tint all three rigs together when hit and fade them out when downed.
 */
using UnityEngine;

using L2MobTask;

/// <summary>
/// Hooks into GroundCharacter through its overridable ground* callbacks, colour callbacks and
/// Final. It keeps its own behaviour state in the inherited fz field and its own posture in stance.
/// </summary>
public class Ammit : GroundCharacter
{
    [Space]
    public float leftLimitX;    //移動限界
    public float rightLimitX;
    [Space]
    public GameObject bulletPrefab;

    /// <summary>
    /// The three rigs come from SSContainers[0], [1] and [2] in groundInit. Head and tail are
    /// parented to the body rig (mainSS), and every colour change is applied to all three so the
    /// parts never show different tints.
    /// </summary>
    private SpriteStudioContainer headSS;
    private SpriteStudioContainer mainSS;
    private SpriteStudioContainer tailSS;

    /// <summary>
    /// Five muzzle joints on the head rig, indexed by bltIndex. The volley state leaves before the
    /// index reaches 5, so it never reads past the end.
    /// </summary>
    private GameObject[] bulletPoint;
    /// <summary>
    /// Joint pairs used by fixAnimePosition. h2b and t2b belong to the head and tail rigs; b2h and
    /// b2t are the matching joints on the body.
    /// </summary>
    private GameObject h2b;
    private GameObject t2b;
    private GameObject b2h;
    private GameObject b2t;

    private int deadId;
    private int downId;
    private int downWaitId;
    private int jumpLId;
    private int jumpRId;
    private int open1LId;
    private int open1RId;
    private int open2LId;
    private int open2RId;
    private int standId;
    private int waitId;

    /// <summary>
    /// Difficulty-scaled values, recomputed in resetParameter from the base/hardest pairs below.
    /// </summary>
    private int bulletPow;
    private float bulletSpd;
    private int bltInterval;

    /// <summary>
    /// count is a frame counter shared by the volley (state 3) and mouth-open hold (state 4); each
    /// state zeroes it on entry. attackCount is the step in the fixed attack pattern and wraps back
    /// to 0 after step 6.
    /// </summary>
    private int count;
    private int attackCount;
    private int bltIndex;
    /// <summary>
    /// 0 means standing (wait/open1 clips), 1 means crouched (downWait/open2 clips). Landing and
    /// the full reset put it back to 0.
    /// </summary>
    private byte stance;

    private int openInterval;

    public int baseBulletPower = 4;
    public int hardestBulletPower = -1;

    public float baseBulletSpeed = 2.5f;
    public float hardestBulletSpeed = -1;

    [Tooltip("攻撃後口をあけているフレーム数です。実質これが攻撃チャンスなので難易度に直結します。")]
    public int baseOpenIntervalFrrame = 60;
    public int hardestOpenIntervalFrame = -1;

    [Tooltip("攻撃時の発射間隔フレームです。")]
    public int baseShotIntervalFrame = 10;
    public int hardestShotIntervalFrame = -1;

    /// <summary>
    /// Re-joints the parts after the rigs have advanced. All three rigs are forced to update first,
    /// so the joint positions read below are current for this frame. Then head and tail copy the
    /// rotation of their body-side joint and are moved so their own joint meets it. It runs at the
    /// end of every groundFirst call, including while airborne or dying.
    /// </summary>
    private void fixAnimePosition()
    {
        headSS.forceUpdate();
        tailSS.forceUpdate();
        mainSS.forceUpdate();
        headSS.MyObject.transform.rotation = b2h.transform.rotation;
        tailSS.MyObject.transform.rotation = b2t.transform.rotation;
        headSS.jointToOtherParts(h2b, b2h);
        tailSS.jointToOtherParts(t2b, b2t);
    }
    /// <summary>
    /// Starts the same clip on head and body. The tail is not included here; it only gets a clip in
    /// resetActionCharacter and during death.
    /// </summary>
    private void setAnime(int animeId, int loop, int stFr, float spd)
    {
        headSS.setAnime(animeId, loop, stFr, spd);
        mainSS.setAnime(animeId, loop, stFr, spd);
    }
    /// <summary>
    /// Body-only variant, used when the head is playing its own mouth clip independently.
    /// </summary>
    private void setBodyAnime(int animeId, int loop, int stFr, float spd)
    {
        mainSS.setAnime(animeId, loop, stFr, spd);
    }
    /// <summary>
    /// Red is set to 1 and green to 0, blue is kept and alpha is kept. The rigs use additive
    /// blending, so this brightens the enemy toward red rather than replacing its colours.
    /// </summary>
    protected override void changeEnemyDamageColor()
    {
        float alpha = mainSS.alpha;
        mainSS.setColor(alpha, 1, 0, mainSS.blue);
        tailSS.setColor(alpha, 1, 0, mainSS.blue);
        headSS.setColor(alpha, 1, 0, mainSS.blue);
    }

    /// <summary>
    /// Fades the hit tint back out by 0.08 per call for red and blue, clamped at 0. From red = 1 it
    /// takes 13 calls: after 12 steps red is 0.04, and the 13th would go negative and clamps to 0.
    /// Once both are 0, flag stays false and no colour is written.
    /// </summary>
    protected override void recoverEnemyDamageColor()
    {
        float red, blue;
        bool flag = false;
        float alpha = mainSS.alpha;
        if (mainSS.red > 0)
        {
            flag = true;
            red = mainSS.red - 0.08f;
            if (red < 0)
            {
                red = 0;
            }
        }
        else
        {
            red = 0;
        }
        if (mainSS.blue > 0)
        {
            flag = true;
            blue = mainSS.blue - 0.08f;
            if (blue < 0)
            {
                blue = 0;
            }
        }
        else
        {
            blue = 0;
        }

        if (flag)
        {
            mainSS.setColor(alpha, red, 0, blue);
            tailSS.setColor(alpha, red, 0, blue);
            headSS.setColor(alpha, red, 0, blue);
        }
    }

    /// <summary>
    /// Fades the downed enemy out by 0.034 alpha per call while red decays by 0.08. From alpha 1
    /// the 30th call gives 1 − 30 × 0.034 = −0.02, which is not above 0, so that call calls taskOut
    /// instead of drawing. Green and blue are forced to 0, so any blue tint vanishes at once.
    /// </summary>
    protected override void enemyDownColorChange()
    {
        float alpha = mainSS.alpha;
        if (alpha > 0)
        {
            alpha -= 0.034f;
            if (alpha > 0)
            {
                float red = mainSS.red;
                if (red > 0)
                {
                    red = mainSS.red - 0.08f;
                    if (red < 0)
                    {
                        red = 0;
                    }
                }

                mainSS.setColor(alpha, red, 0, 0);
                headSS.setColor(alpha, red, 0, 0);
                tailSS.setColor(alpha, red, 0, 0);
            }
            else
            {
                taskOut();
            }
        }
        else
        {
            taskOut();
        }
    }

    //弾を打つ
    private void shotBullet()
    {
        // The firing angle is in radians: π sends the bullet left and 0 sends it right. The sprite
        // name is chosen to match.
        float fDegree;
        string strSprName;

        if(MoveDirection == ObjectDirection.LEFT)
        {
            fDegree = Mathf.PI;
            strSprName = "bulletL";
        }
        else
        {
            fDegree = 0;
            strSprName = "bulletR";
        }

        // Spawns at the current muzzle joint's world position, so the five shots of a volley leave
        // from five different points on the head. bltIndex must be 0 to 4 here.
        StraitEnemyBullet task = Instantiate(bulletPrefab, bulletPoint[bltIndex].transform.position, Quaternion.identity).GetComponent<StraitEnemyBullet>();
        task.initTask();
        task.setBulletParameter(bulletPow, bulletSpd, 1f, fDegree, strSprName, false);
        playSE(46, 1.0f, 1.3f);
    }

    //待機
    private void startWait()
    {
        // Returns the machine to state 0 (attack selection) with a looping idle that fits the
        // current facing and posture. It zeroes count but leaves attackCount alone, so the pattern
        // carries on where it stopped.
        count = 0;

        if (MoveDirection == ObjectDirection.LEFT)
        {
            if(stance == 0)
            {
                setAnime(waitId, 1, 0, Speed);
            }
            else
            {
                setAnime(downWaitId, 1, 0, Speed);
            }
        }
        else
        {
            if (stance == 0)
            {
                setAnime(waitId + 1, 1, 0, Speed);
            }
            else
            {
                setAnime(downWaitId + 1, 1, 0, Speed);
            }
        }
        fz = 0;
    }

    /// <summary>
    /// Does nothing until the body clip has ended, then restarts the idle for the current facing
    /// and posture. The mouth states call it every frame, which keeps the body idling while the
    /// head plays its own clip. Passing true restarts the head's idle as well.
    /// </summary>
    private void setBodyWaitAnime(bool headChange = false)
    {
        if (mainSS.AnimeEndFlag == true)
        {
            if (MoveDirection == ObjectDirection.LEFT)
            {
                if (stance == 0)
                {
                    if (headChange)
                        setAnime(waitId, 1, 0, Speed);
                    else
                        setBodyAnime(waitId, 1, 0, Speed);
                }
                else
                {
                    if (headChange)
                        setAnime(downWaitId, 1, 0, Speed);
                    else
                        setBodyAnime(downWaitId, 1, 0, Speed);
                }
            }
            else
            {
                if (stance == 0)
                {
                    if (headChange)
                        setAnime(waitId + 1, 1, 0, Speed);
                    else
                        setBodyAnime(waitId + 1, 1, 0, Speed);
                }
                else
                {
                    if (headChange)
                        setAnime(downWaitId + 1, 1, 0, Speed);
                    else
                        setBodyAnime(downWaitId + 1, 1, 0, Speed);
                }
            }
        }
    }

    /// <summary>
    /// Runs one frame of behaviour. The state machine only runs while grounded on both this and the
    /// previous frame. A first grounded frame after a jump instead runs the landing branch, and
    /// while airborne only the joints are refreshed.
    /// </summary>
    public override bool groundFirst()
    {
        if (locMode == LocationMode.GROUND)
        {
            if (preLocMode == LocationMode.GROUND)
            {//移動可能
                switch (fz)
                {
                    case 0:     //攻撃行動選択
                        // A new choice is made only after the current body clip finishes, so each
                        // action plays out fully before the next one is picked.
                        if (mainSS.AnimeEndFlag == true)
                        {
                            // Positive disX means the player is to the right. When facing left,
                            // disX > 10 means the player has got behind the enemy, so it leaps at
                            // them instead of firing.
                            float disX = pl.getPlayerPositon().x - actionPosition.x;
                            //攻撃優先度
                            if (MoveDirection == ObjectDirection.LEFT)
                            {
                                if (disX > 10)
                                { //ジャンプ攻撃
                                    // A standing enemy first crouches (state 6), which then leads
                                    // into the same jump. An enemy already crouched jumps at once.
                                    if (stance == 0)
                                    { //しゃがむ、下向の攻撃チャンスが必要
                                        fz = 6;
                                        setAnime(downId, 1, 0, Speed);
                                    }
                                    else
                                    { //しゃがみ中
                                        fz = 7;        //そのままジャンプする
                                        setAnime(jumpLId + 2, 1, 0, Speed);
                                    }
                                }
                                else
                                {
                                    // Fixed seven-step pattern. Steps 0, 1, 3, 4 and 5 fire a
                                    // volley (state 2), step 2 jumps (state 7) and step 6
                                    // crouch-jumps (state 6). The default branch only runs when
                                    // attackCount is 7: it fires one more volley and restarts the
                                    // count at 0, so the cycle is eight actions long.
                                    switch (attackCount)
                                    {
                                        case 0:     //口あける+一斉弾幕
                                            attackCount++;
                                            headSS.setAnime(open1LId + 2, 1, 0, Speed);
                                            setBodyWaitAnime(false);
                                            fz = 2;
                                            break;
                                        // This and the other volley steps that set stance = 1 also
                                        // start the crouch clip on the body. From then on, the
                                        // open2 (crouched) mouth clips are used.
                                        case 1:     //和寄り姿勢+弾幕
                                            attackCount++;
                                            stance = 1;
                                            headSS.setAnime(open2LId + 2, 1, 0, Speed);
                                            setBodyAnime(downId, 1, 0, Speed);
                                            fz = 2;
                                            break;
                                        case 2:     //左ジャンプ
                                            attackCount++;
                                            fz = 7;        //そのままジャンプする
                                            setAnime(jumpLId + 2, 1, 0, Speed);
                                            break;
                                        case 3:     //屈伸+弾幕
                                            attackCount++;
                                            stance = 1;
                                            headSS.setAnime(open2LId + 2, 1, 0, Speed);
                                            setBodyAnime(downId, 1, 0, Speed);
                                            fz = 2;
                                            break;
                                        case 4:     //姿勢リセット+口斜め上向き+弾幕
                                            attackCount++;
                                            if (stance == 0)
                                            {
                                                stance = 1;
                                                setBodyAnime(downId, 1, 0, Speed);
                                            }
                                            headSS.setAnime(open2LId + 2, 1, 0, Speed);
                                            setBodyWaitAnime(false);
                                            fz = 2;
                                            break;
                                        case 5:     //姿勢正し+口上向き、弾幕
                                            attackCount++;
                                            stance = 0;
                                            headSS.setAnime(open1LId + 2, 1, 0, Speed);
                                            setBodyAnime(standId, 1, 0, Speed);
                                            fz = 2;
                                            break;
                                        case 6:     //下段
                                            attackCount++;
                                            fz = 6;
                                            setAnime(downId, 1, 0, Speed);
                                            break;
                                        default:     //リセット
                                            attackCount = 0;
                                            headSS.setAnime(open1LId + 2, 1, 0, Speed);
                                            setBodyWaitAnime(false);
                                            fz = 2;
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // Mirror of the left-facing branch. Here disX < -10 means the
                                // player is behind to the left, and every body clip uses its
                                // right-facing index (+1).
                                if (disX < -10)
                                { //ジャンプ攻撃
                                    if (stance == 0)
                                    { //しゃがむ、下向の攻撃チャンスが必要
                                        fz = 6;
                                        setAnime(downId+1, 1, 0, Speed);
                                    }
                                    else
                                    { //しゃがみ中
                                        fz = 7;        //そのままジャンプする
                                        setAnime(jumpRId + 2, 1, 0, Speed);
                                    }
                                }
                                else
                                {
                                    switch (attackCount)
                                    {
                                        case 0:     //口あける+一斉弾幕
                                            attackCount++;
                                            headSS.setAnime(open1RId + 2, 1, 0, Speed);
                                            setBodyWaitAnime(false);
                                            fz = 2;
                                            break;
                                        case 1:     //和寄り姿勢+弾幕
                                            attackCount++;
                                            stance = 1;
                                            headSS.setAnime(open2RId + 2, 1, 0, Speed);
                                            setBodyAnime(downId+1, 1, 0, Speed);
                                            fz = 2;
                                            break;
                                        case 2:     //右ジャンプ
                                            attackCount++;
                                            fz = 7;        //そのままジャンプする
                                            setAnime(jumpRId + 2, 1, 0, Speed);
                                            break;
                                        case 3:     //屈伸+弾幕
                                            attackCount++;
                                            stance = 1;
                                            headSS.setAnime(open2RId + 2, 1, 0, Speed);
                                            setBodyAnime(downId + 1, 1, 0, Speed);
                                            fz = 2;
                                            break;
                                        case 4:     //姿勢リセット+口斜め上向き+弾幕
                                            attackCount++;
                                            if (stance == 0)
                                            {
                                                stance = 1;
                                                setBodyAnime(downId+1, 1, 0, Speed);
                                            }
                                            headSS.setAnime(open2RId + 2, 1, 0, Speed);
                                            setBodyWaitAnime(false);
                                            fz = 2;
                                            break;
                                        case 5:     //姿勢正し+口上向き、弾幕
                                            attackCount++;
                                            stance = 0;
                                            headSS.setAnime(open1RId + 2, 1, 0, Speed);
                                            setBodyAnime(standId+1, 1, 0, Speed);
                                            fz = 2;
                                            break;
                                        case 6:     //下段
                                            attackCount++;
                                            fz = 6;
                                            setAnime(downId+1, 1, 0, Speed);
                                            break;
                                        default:     //リセット
                                            attackCount = 0;
                                            headSS.setAnime(open1RId + 2, 1, 0, Speed);
                                            setBodyWaitAnime(false);
                                            fz = 2;
                                            break;
                                    }
                                }
                            }
                            // Every volley choice shares this one sound cue, played when the mouth
                            // starts to open.
                            if (fz == 2)
                            {
                                playSE(285, 1.0f, 0.6f);
                            }
                        }
                        break;
                    case 1:  //待機
                        if (mainSS.AnimeEndFlag == true)
                        {
                            startWait();
                        }
                        break;
                    case 2:  //口を開く
                        // Waits for the head's opening clip (the +2 variant) to finish, then holds
                        // the open pose for the current posture. It also starts the volley with
                        // bltIndex reset to the first muzzle.
                        setBodyWaitAnime();
                        if (headSS.AnimeEndFlag == true)
                        {
                            count = 0;
                            if (MoveDirection == ObjectDirection.LEFT)
                            {
                                if (stance == 0)
                                {
                                    headSS.setAnime(open1LId, 0, 0, Speed);
                                }
                                else
                                {
                                    headSS.setAnime(open2LId, 0, 0, Speed);
                                }
                            }
                            else
                            {
                                if (stance == 0)
                                {
                                    headSS.setAnime(open1RId, 0, 0, Speed);
                                }
                                else
                                {
                                    headSS.setAnime(open2RId, 0, 0, Speed);
                                }
                            }
                            fz = 3;
                            bltIndex = 0;
                        }
                        break;
                    case 3:     //弾(5発)
                        // A shot fires when count goes past bltInterval, so shots are bltInterval
                        // + 1 frames apart. With bltInterval 10, shots land on frames 11, 22, 33,
                        // 44 and 55. After the fifth shot bltIndex becomes 5 and the state moves
                        // to 4.
                        count++;
                        if (count > bltInterval)
                        {
                            count = 0;
                            shotBullet();
                            bltIndex++;
                            if (bltIndex > 4)
                            {
                                fz = 4;
                            }
                        }
                        break;
                    case 4:  //口を緩める
                        setBodyWaitAnime();
                        // The mouth stays open for openInterval + 1 frames after the last shot.
                        // Then the closing clip (the +1 variant) starts and fz++ moves on to state
                        // 5.
                        count++;
                        if (count > openInterval)
                        {
                            count = 0;
                            if (MoveDirection == ObjectDirection.LEFT)
                            {
                                if (stance == 0)
                                {
                                    headSS.setAnime(open1LId + 1, 1, 0, Speed);
                                }
                                else
                                {
                                    headSS.setAnime(open2LId + 1, 1, 0, Speed);
                                }
                            }
                            else
                            {
                                if (stance == 0)
                                {
                                    headSS.setAnime(open1RId + 1, 1, 0, Speed);
                                }
                                else
                                {
                                    headSS.setAnime(open2RId + 1, 1, 0, Speed);
                                }
                            }
                            fz++;
                        }
                        break;
                    case 5:  //口を閉じて待機
                        setBodyWaitAnime();
                        // Once the head's closing clip ends, the head is put back into its idle
                        // for the current posture. State 1 then waits for the body clip before
                        // going back to attack selection.
                        if (headSS.AnimeEndFlag == true)
                        {
                            if (MoveDirection == ObjectDirection.LEFT)
                            {
                                if (stance == 0)
                                {
                                    headSS.setAnime(waitId, 0, 0, Speed);
                                }
                                else
                                {
                                    headSS.setAnime(downWaitId, 0, 0, Speed);
                                }
                            }
                            else
                            {
                                if (stance == 0)
                                {
                                    headSS.setAnime(waitId+1, 0, 0, Speed);
                                }
                                else
                                {
                                    headSS.setAnime(downWaitId+1, 0, 0, Speed);
                                }
                            }
                            fz = 1;
                        }
                        break;
                    case 6:     //下段攻撃
                        // After the crouch clip, stance is set to 1 so later idles and mouth clips
                        // use the crouched set. Then the jump wind-up clip (the +2 variant)
                        // starts.
                        if (mainSS.AnimeEndFlag == true)
                        {
                            fz++;
                            stance = 1;
                            if (MoveDirection == ObjectDirection.LEFT)
                            {
                                setAnime(jumpLId + 2, 1, 0, Speed);
                            }
                            else
                            {
                                setAnime(jumpRId + 2, 1, 0, Speed);
                            }
                        }
                        break;
                    case 7:     //跳躍
                        // Take-off happens once the wind-up clip ends. Switching locMode to JUMP
                        // means groundFirst skips the state machine until the landing branch runs.
                        // fz is set back to 0 now, so selection resumes right after the landing
                        // sequence.
                        if (mainSS.AnimeEndFlag == true)
                        {
                            if (MoveDirection == ObjectDirection.LEFT)
                            {
                                setAnime(jumpLId, 0, 0, Speed);
                            }
                            else
                            {
                                setAnime(jumpRId, 0, 0, Speed);
                            }
                            //ジャンプ開始
                            locMode = LocationMode.JUMP;
                            playSE(160, 1.0f, 0.5f);
                            playSE(157, 0.7f, 0.7f);
                            vSpeed = 5f;
                            // Airtime is taken as twice the whole number of frames to reach the
                            // peak. With vSpeed 5 and gravity 0.125 that is round(40) × 2 = 80
                            // frames. hSpeed spreads the gap to the player's current x over those
                            // frames: a player 40 units to the left gives −40 / 80 = −0.5 per
                            // frame. dist is a float, so the division keeps its fraction.
                            int t = Mathf.RoundToInt(vSpeed / gravity) * 2;
                            float dist = pl.getPlayerPositon().x - actionPosition.x;
                            hSpeed = dist / t;
                            fz = 0;
                        }
                        break;
                    case 8:
                        break;
                    // Entered as a state number (1024) through fz. On one frame it tints the rigs
                    // red, moves to 1025 and starts the dead clip on all three rigs with
                    // setCompletionAnime.
                    case 1024:   //被弾
                        fz++;
                        changeEnemyDamageColor();
                        if (MoveDirection == ObjectDirection.LEFT)
                        {
                            mainSS.setCompletionAnime(deadId, 0, 30);
                            headSS.setCompletionAnime(deadId, 0, 30);
                            tailSS.setCompletionAnime(deadId, 0, 30);
                        }
                        else
                        {
                            mainSS.setCompletionAnime(deadId + 1, 0, 30);
                            headSS.setCompletionAnime(deadId + 1, 0, 30);
                            tailSS.setCompletionAnime(deadId + 1, 0, 30);
                        }
                        break;
                    case 1025:  //死亡モーション中
                        // When the body's dead clip finishes, it plays the defeat sound, starts
                        // the dead clip again, and calls taskDeadNoFlag. It then moves fz to 1026,
                        // which no case handles, so later frames only re-joint the parts.
                        if (mainSS.AnimeEndFlag == true)
                        {
                            playSE(286, 1.0f, 0.6f);
                            if (MoveDirection == ObjectDirection.LEFT)
                            {
                                setAnime(deadId, 1, 0, 1f);
                            }
                            else
                            {
                                setAnime(deadId + 1, 1, 0, 1f);
                            }
                            taskDeadNoFlag();
                            fz++;
                        }
                        break;
                }
            }
            else
            {//着地
                // Runs on the first grounded frame after a jump. It plays the landing effects,
                // zeroes both speeds so the enemy stops where it landed, and stands it back up
                // with stance = 0. It then goes to state 1 so the landing clip finishes before the
                // idle resumes.
                landingParticle.Play();
                if (MoveDirection == ObjectDirection.LEFT)
                {
                    setAnime(jumpLId + 1, 1, 0, Speed);
                }
                else
                {
                    setAnime(jumpRId + 1, 1, 0, Speed);
                }
                fz = 1;
                stance = 0;
                playSE(159, 1.0f, 0.8f);
                setScreenShakeOrder(0, 2.4f, 0.7f);
                vSpeed = 0;
                hSpeed = 0;
            }
        }
        fixAnimePosition();
        return true;
    }


    public override bool groundBack()
    {
        // Checked after the frame's movement. The first time hit points fall below 1 while fz is
        // below deadSta, the machine jumps to deadSta. States at or above it are never pulled
        // back.
        if (fz < deadSta && nowHp < 1)
        {
            fz = deadSta;
        }
        return true;
    }

    public override void groundInit()
    {
        // Hit box is 10 by 10. Gravity 0.125 also sets the jump timing computed in state 7.
        width = 10f;
        height = 10f;
        gravity = 0.125f;
        headSS = SSContainers[0];
        headSS.initSSData();
        // Each rig uses additive blending with colour (1, 0, 0, 0): full alpha and no tint added.
        // Animation stays inactive until resetActionCharacter turns it on.
        headSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        headSS.setColor(1f, 0f, 0f, 0f);
        headSS.setAnimeActive(false);
        mainSS = SSContainers[1];
        mainSS.initSSData();
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1f, 0f, 0f, 0f);
        mainSS.setAnimeActive(false);
        tailSS = SSContainers[2];
        tailSS.initSSData();
        tailSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        tailSS.setColor(1f, 0f, 0f, 0f);
        tailSS.setAnimeActive(false);

        // Head and tail follow the body rig, which is why fixAnimePosition only has to rotate them
        // and line up their joints.
        headSS.setTargetRoot(mainSS);
        tailSS.setTargetRoot(mainSS);

        h2b = headSS.getPartsJointObject("joint_head");
        b2h = mainSS.getPartsJointObject("joint_head");
        t2b = tailSS.getPartsJointObject("joint_tail");
        b2t = mainSS.getPartsJointObject("joint_tail");

        // The five joint names map in order to bulletPoint[0..4], which is the firing order within
        // a volley.
        bulletPoint = new GameObject[5];
        bulletPoint[0] = headSS.getPartsJointObject("joint1");
        bulletPoint[1] = headSS.getPartsJointObject("joint2");
        bulletPoint[2] = headSS.getPartsJointObject("joint3");
        bulletPoint[3] = headSS.getPartsJointObject("joint4");
        bulletPoint[4] = headSS.getPartsJointObject("joint5");

        deadId = mainSS.getAnimeIndexNo("deadL");
        downId = mainSS.getAnimeIndexNo("downL");
        downWaitId = mainSS.getAnimeIndexNo("downWaitL");
        jumpLId = mainSS.getAnimeIndexNo("jumpL");
        jumpRId = mainSS.getAnimeIndexNo("jumpR");
        open1LId = mainSS.getAnimeIndexNo("open1L");
        open1RId = mainSS.getAnimeIndexNo("open1R");
        open2LId = mainSS.getAnimeIndexNo("open2L");
        open2RId = mainSS.getAnimeIndexNo("open2R");
        standId = mainSS.getAnimeIndexNo("standL");
        waitId = mainSS.getAnimeIndexNo("waitL");

        // One hit point, so any damage that takes it below 1 sends groundBack into the death
        // sequence.
        pl = sys.getPlayer();
        nowHp = 1;
    }

    protected override bool resetParameter()
    {
        // The scaled values are only recomputed when the base reset succeeds. A false result goes
        // up to resetActionCharacter, which then removes the enemy.
        if(base.resetParameter())
        {
            // Each value is worked out by getLevelModValue from its base and hardest field. This
            // includes the bullet power and speed passed to each shot, the mouth-open hold time,
            // and the gap between shots.
            bulletPow = getLevelModValue(baseBulletPower, hardestBulletPower);
            bulletSpd = getLevelModValue(baseBulletSpeed, hardestBulletSpeed);
            openInterval = getLevelModValue(baseOpenIntervalFrrame, hardestOpenIntervalFrame);
            bltInterval = getLevelModValue(baseShotIntervalFrame, hardestShotIntervalFrame);

            return true;
        }

        return false;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        //被弾色の設定などを行う

        if (total_reset)
        {
            // A full reset gives back the single hit point. A partial reset keeps the current hit
            // points, so an enemy already at 0 is removed rather than revived.
            nowHp = 1;
        }
        if (nowHp > 0)
        {
            if (resetParameter())
            {
                groundReset();
                // Puts the rigs back in their initial look, with additive blend and no tint, and
                // switches animation on. This clears any leftover hit tint or fade from before.
                mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
                headSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
                tailSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
                mainSS.setColor(1f, 0f, 0f, 0f);
                headSS.setColor(1f, 0f, 0f, 0f);
                tailSS.setColor(1f, 0f, 0f, 0f);
                mainSS.setAnimeActive(true);
                headSS.setAnimeActive(true);
                tailSS.setAnimeActive(true);

                if (MoveDirection == ObjectDirection.LEFT)
                {
                    // The tail gets its idle clip only here, with the same loop argument the held
                    // poses use. The tail is not touched again until the death states.
                    tailSS.setAnime(waitId, 0, 0, Speed);
                }
                else
                {
                    tailSS.setAnime(waitId + 1, 0, 0, Speed);
                }
                // Clears the frame counter, restarts the attack pattern from step 0 and stands the
                // enemy up before startWait puts it into selection state 0.
                count = 0;
                attackCount = 0;
                stance = 0;
                startWait();
            }
            else
            {
                taskOut();
            }
        }
        else
        {
            taskOut();
        }
    }

    public override void Final()
    {
        // Drops the colour-blend setup on each rig before releasing the references. The rigs,
        // joints and muzzle points must not be used after this; base.Final runs last.
        mainSS.destroyColorBlend();
        mainSS = null;
        headSS.destroyColorBlend();
        headSS = null;
        tailSS.destroyColorBlend();
        tailSS = null;

        h2b = null;
        b2h = null;
        t2b = null;
        b2t = null;

        bulletPoint[0] = null;
        bulletPoint[1] = null;
        bulletPoint[2] = null;
        bulletPoint[3] = null;
        bulletPoint[4] = null;
        bulletPoint = null;

        base.Final();
    }
}
