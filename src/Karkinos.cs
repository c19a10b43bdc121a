/*
 * Drives a boss enemy made of seven sprite containers (body, two arms, face, eye, front and back
 * legs) that are animated together and snapped back onto the body each frame. groundInit binds the
 * containers, animation indices and joint objects and sets the ground height. resetActionCharacter
 * then applies level-scaled attack values and puts every part into its wait animation. Each frame
 * groundFirst aims the eye, advances the fz attack state machine (punches, jump, eye laser, and a
 * death fade from 1024 on), advances the leg state that handles stepping and hard-mode bubbles,
 * and ends with fixAnimePosition; groundBack moves fz to deadSta once hit points drop below 1.
 */
using UnityEngine;
using L2MobTask;
using L2Base;

public class Karkinos : GroundCharacter
{
    /// <summary>
    /// Each base/hardest pair below goes through getLevelModValue in resetParameter, and the result
    /// is stored in the matching private field (armPow, bubblePow and so on); play reads only those
    /// private copies.
    /// </summary>
    public int baseArmPower = 64;
    public int hardestArmPower = -1;

    public int baseBubblePower = 4;
    public int hardestBubblePower = -1;

    /// <summary>
    /// Hard mode is on when this is at or below nowGameLevel, checked at each reset. It adds a
    /// side-step check before every attack choice, a longer attack cycle and bubble volleys.
    /// </summary>
    public int hardModeLevel;
    /// <summary>
    /// Frame count of the cooldown before each bubble volley; baseMaxBubbles is the volley size.
    /// </summary>
    public int baseBubbleIntervalFrame = 240;
    public int hardestBubbleIntervalFrame = -1;
    public int baseMaxBubbles = 30;
    public int hardestMaxBubbles = -1;


    public int baseLaserPower = 16;
    public int hardestLaserPower = -1;
    public float baseLaserSpeed = 5f;
    public float hardestLaserSpeed = -1f;
    public int baseLaserInterval = 45;
    public int hardestLaserInterval = -1;

    /// <summary>
    /// Frames the eye holds its firing pose in fz 5, with lasers still firing.
    /// </summary>
    public int baseEyeWaitFrame = 120;
    public int hardestEyeWaitFrame = -1;

    public GameObject bubblePrefab;
    public GameObject laserPrefab;

    /// <summary>
    /// Level-scaled values copied from the public pairs by resetParameter.
    /// </summary>
    int armPow;
    int bubblePow;
    int bubbleInterval;
    int maxBubbles;
    int laserPow;
    float laserSpd;
    int laserInterval;
    int eyeFrame;

    /// <summary>
    /// laserCount paces laser shots, bubbleCount the bubble cooldown and spacing, bubbles the shots
    /// in the current volley, and eyeCount the frames left in the eye pose.
    /// </summary>
    int laserCount;
    int bubbleCount;
    int bubbles;
    int eyeCount;

    /// <summary>
    /// Taken from SSContainers[0] to [6] in groundInit; all but the back leg are rooted on mainSS.
    /// </summary>
    SpriteStudioContainer mainSS;
    SpriteStudioContainer armLSS;
    SpriteStudioContainer armRSS;
    SpriteStudioContainer faceSS;
    SpriteStudioContainer eyeSS;
    SpriteStudioContainer legFSS;
    SpriteStudioContainer legBSS;

    /// <summary>
    /// eyeJoint comes from the face and is both the laser muzzle and the point the eye sprite is
    /// moved to each frame; the two bubble joints on the body are the bubble spawn points.
    /// </summary>
    GameObject eyeJoint;
    GameObject leftBubbleJoint;
    GameObject rightBubbleJoint;

    /// <summary>
    /// f2b is read from faceSS and b2f from mainSS, both under "joint_face"; fixAnimePosition
    /// passes each part's own joint together with the body's matching joint to jointToOtherParts.
    /// </summary>
    GameObject f2b;
    GameObject b2f;

    /// <summary>
    /// Both legs attach to the single body joint b2l.
    /// </summary>
    GameObject lf2b;
    GameObject lb2b;
    GameObject b2l;

    GameObject al2b;
    GameObject ar2b;
    GameObject b2al;
    GameObject b2ar;


    /// <summary>
    /// Horizontal band relative to actionPosition: 0 middle, 1 the negative-x side, 2 the
    /// positive-x side; checkSideMove changes it one band per step.
    /// </summary>
    byte position = 0;
    /// <summary>
    /// Index into the attack sequence in attackAction: 0 to 4 in normal mode, 0 to 10 in hard mode.
    /// </summary>
    byte attackSta = 0;

    /// <summary>
    /// Horizontal speed while walking, set in resetActionCharacter so that one play of the walk
    /// animation covers 20 units.
    /// </summary>
    float walkSpd;

    /// <summary>
    /// Animation indices looked up by name on mainSS; the same indices are then passed to every
    /// container.
    /// </summary>
    int waitId;
    int walkId;
    int jumpId;
    int eyeId;
    int attackLId;
    int attackRId;
    int attackCLId;
    int attackCRId;
    int deadId;
    /// <summary>
    /// finalAlpha falls by 0.016 per frame in fz 1026 and becomes the camera colour's alpha.
    /// </summary>
    float finalAlpha = 1;
    float finalColor = 0f;
    bool hardMode;

    /// <summary>
    /// 0 idle, 1 walking toward negative x, 2 walking toward positive x, 100 frozen during the jump
    /// and death, when the leg switch does nothing and no bubbles fire.
    /// </summary>
    int legSta = 0;
    /// <summary>
    /// 0 leaves the eye angle as it is, 1 tracks the player, 2 follows the eye joint's own rotation
    /// during death.
    /// </summary>
    byte eyeSta = 0;
    /// <summary>
    /// Current eye angle in degrees, eased toward its target by eyeRotate and reused as the laser
    /// direction.
    /// </summary>
    float nowEyeDeg;

    /// <summary>
    /// Only the body and both arms; legs and face get their own setAnime calls where they must
    /// change.
    /// </summary>
    void setBodyAnime(int id, int loop, int frame, float Spd)
    {
        mainSS.setAnime(id, loop, frame, Spd);
        armLSS.setAnime(id, loop, frame, Spd);
        armRSS.setAnime(id, loop, frame, Spd);
    }
    /// <summary>
    /// Each part is force-updated first so the joint objects hold this frame's pose, then each part
    /// is snapped onto the body's matching joint. The eye is placed last because eyeJoint comes
    /// from the face, which is only placed a few lines above.
    /// </summary>
    void fixAnimePosition()
    {
        mainSS.forceUpdate();
        armLSS.forceUpdate();
        armRSS.forceUpdate();
        faceSS.forceUpdate();
        legFSS.forceUpdate();
        legBSS.forceUpdate();

        //joint fix
        faceSS.jointToOtherParts(f2b, b2f);
        legFSS.jointToOtherParts(lf2b, b2l);
        legBSS.jointToOtherParts(lb2b, b2l);

        armLSS.jointToOtherParts(al2b, b2al);
        armRSS.jointToOtherParts(ar2b, b2ar);

        eyeSS.MyObject.transform.position = eyeJoint.transform.position;
    }
    /// <summary>
    /// Colours are passed as alpha, red, green, blue, matching the mainSS.alpha, red and blue
    /// reads. Under the additive blending set at reset, red 1 tints every part red; the current
    /// blue is kept so a running no-damage tint is not cut off.
    /// </summary>
    protected override void changeEnemyDamageColor()
    {
        float al = mainSS.alpha;
        float bl = mainSS.blue;

        mainSS.setColor(al, 1f, 0f, bl);
        eyeSS.setColor(al, 1f, 0f, bl);

        armLSS.setColor(al, 1f, 0f, bl);
        armRSS.setColor(al, 1f, 0f, bl);

        faceSS.setColor(al, 1f, 0f, bl);
        legFSS.setColor(al, 1f, 0f, bl);
        legBSS.setColor(al, 1f, 0f, bl);


    }
    /// <summary>
    /// Same as the damage tint but on the blue channel, keeping the current red.
    /// </summary>
    protected override void changeEnemyNoDamageColor()
    {
        float al = mainSS.alpha;
        float gr = mainSS.red;

        mainSS.setColor(al, gr, 0f, 1f);
        eyeSS.setColor(al, gr, 0f, 1f);

        armLSS.setColor(al, gr, 0f, 1f);
        armRSS.setColor(al, gr, 0f, 1f);

        faceSS.setColor(al, gr, 0f, 1f);
        legFSS.setColor(al, gr, 0f, 1f);
        legBSS.setColor(al, gr, 0f, 1f);
    }
    /// <summary>
    /// Fades red and blue by 0.08 per call toward 0 and writes colours only while at least one was
    /// still above 0. From full red that takes 13 calls: 12 leave 0.04 and the 13th clamps to 0.
    /// Green is forced to 0.
    /// </summary>
    protected override void recoverEnemyDamageColor()
    {
        float gr;
        float bl;
        bool check = false;

        float al = mainSS.alpha;
        gr = mainSS.red;
        bl = mainSS.blue;

        if (gr > 0f)
        {
            check = true;
            gr -= 0.08f;
            if (gr < 0f)
            {
                gr = 0f;
            }
        }
        else
        {
            gr = 0f;
        }
        if (bl > 0f)
        {
            check = true;
            bl -= 0.08f;
            if (bl < 0f)
            {
                bl = 0f;
            }
        }
        else
        {
            bl = 0f;
        }
        if (check)
        {
            mainSS.setColor(al, gr, 0f, bl);
            eyeSS.setColor(al, gr, 0f, bl);

            armLSS.setColor(al, gr, 0f, bl);
            armRSS.setColor(al, gr, 0f, bl);

            faceSS.setColor(al, gr, 0f, bl);
            legFSS.setColor(al, gr, 0f, bl);
            legBSS.setColor(al, gr, 0f, bl);
        }

    }

    /// <summary>
    /// Compares the player's x with actionPosition. From the middle band a gap over 55 either way
    /// starts a step outward; from a side band only a gap over 55 back toward the middle starts a
    /// step back, so position moves at most one band per call. Example: in band 0 with the player
    /// 60 units right, position becomes 2 and legSta 2, hSpeed is +walkSpd and the legs play
    /// walkId+1.
    /// </summary>
    bool checkSideMove()
    {
        float x = pl.getPlayerPositon().x - actionPosition.x;
        switch (position)
        {
            case 0:
                if (x > 55)
                {
                    position = 2;
                    legSta = 2;
                }
                else if (x < -55)
                {
                    position = 1;
                    legSta = 1;
                }
                break;
            case 1:
                if (x > 55)
                {
                    position = 0;
                    legSta = 2;
                }
                break;
            default:
                if (x < -55)
                {
                    position = 0;
                    legSta = 1;
                }
                break;
        }

        // With legSta 0 no step starts and false is returned. A step changes only the legs'
        // animation; the caller sets the body's.
        switch (legSta)
        {
            case 0:
                hSpeed = 0f;
                break;
            case 1:
                hSpeed = -walkSpd;
                legFSS.setAnime(walkId, 1, 0, Speed);
                legBSS.setAnime(walkId, 1, 0, Speed);
                return true;

            default:
                hSpeed = walkSpd;
                legFSS.setAnime(walkId + 1, 1, 0, Speed);
                legBSS.setAnime(walkId + 1, 1, 0, Speed);
                return true;

        }
        return false;
    }
    /// <summary>
    /// LR 0 faces negative x, any other value positive x. A player less than 110 units away on that
    /// side, or on the other side, gets the close punch (fz 1); farther away gets the long punch
    /// (fz 2). Example: LR 0 with the player 150 units left gives x = -150, so attackLId+1 plays
    /// and fz is 2. The +1 index is the lead-in; fz 1 or 2 then plays the base index.
    /// </summary>
    void punchAction(byte LR)
    {

        float x = pl.getPlayerPositon().x - actionPosition.x;
        switch (LR)
        {
            case 0:
                MoveDirection = ObjectDirection.LEFT;
                if (x > -110)
                {
                    setBodyAnime(attackCLId + 1, 1, 0, Speed);
                    fz = 1;
                }
                else
                {
                    setBodyAnime(attackLId + 1, 1, 0, Speed);
                    fz = 2;
                }
                break;

            default:
                MoveDirection = ObjectDirection.RIGHT;
                if (x < 110)
                {
                    setBodyAnime(attackCRId + 1, 1, 0, Speed);
                    fz = 1;
                }
                else
                {
                    setBodyAnime(attackRId + 1, 1, 0, Speed);
                    fz = 2;
                }
                break;
        }
        // Any walk in progress is cancelled so the punch starts from standing.
        legSta = 0;
        hSpeed = 0f;
    }
    /// <summary>
    /// legSta 100 keeps the leg switch from resetting the legs to wait and pauses bubbles for the
    /// whole jump. laserCount is cleared so the fz 0 laser timer restarts after landing.
    /// </summary>
    void jumpAction()
    {
        setBodyAnime(jumpId + 1, 1, 0, Speed);
        legFSS.setAnime(jumpId + 1, 1, 0, Speed);
        legBSS.setAnime(jumpId + 1, 1, 0, Speed);
        laserCount = 0;
        legSta = 100;//don't done anything;
        hSpeed = 0f;
        fz = 7;

    }
    /// <summary>
    /// Starts the eye-laser sequence: the face plays eyeId+1 and fz 4 waits for it to end before
    /// the firing pose.
    /// </summary>
    void laserAction()
    {
        laserCount = 0;
        legSta = 0;
        hSpeed = 0f;
        setBodyAnime(waitId, 1, 0, Speed);
        faceSS.setAnime(eyeId + 1, 1, 0, Speed);

        playSE(78, 0.7f, 1.5f);
        playSE(124, 0.8f, 0.8f);

        fz = 4;

    }
    /// <summary>
    /// Normal mode loops right punch, left punch, jump, laser, then at step 4 either steps or
    /// punches right and goes on from the left punch. Hard mode tries a side step on every call
    /// and, only when none starts, runs an 11-step cycle: right, left, jump, laser, left, right,
    /// right, left, jump, laser, jump.
    /// </summary>
    void attackAction()
    {
        if (hardMode)
        {
            // attackSta is left unchanged while stepping, so the same attack is picked on a later
            // call; the body plays waitId+1 during the step.
            if (checkSideMove())
            {
                setBodyAnime(waitId + 1, 1, 0, Speed);

            }
            else
            {
                switch (attackSta)
                {
                    case 0:
                        attackSta++;
                        punchAction(1);
                        break;
                    case 1:
                        attackSta++;
                        punchAction(0);
                        break;
                    case 2:
                        attackSta++;
                        jumpAction();
                        break;
                    case 3:
                        attackSta++;
                        laserAction();
                        break;
                    case 4:
                        attackSta++;
                        punchAction(0);
                        break;
                    case 5:
                        attackSta++;
                        punchAction(1);
                        break;
                    case 6:
                        attackSta++;
                        punchAction(1);
                        break;
                    case 7:
                        attackSta++;
                        punchAction(0);
                        break;
                    case 8:
                        attackSta++;
                        jumpAction();
                        break;
                    case 9:
                        attackSta++;
                        laserAction();
                        break;
                    case 10:
                        attackSta = 0;
                        jumpAction();
                        break;
                }
            }
        }
        else
        {
            switch (attackSta)
            {
                case 0:
                    attackSta++;
                    punchAction(1);
                    break;
                case 1:
                    attackSta++;
                    punchAction(0);
                    break;
                case 2:
                    attackSta++;
                    jumpAction();
                    break;
                case 3:
                    attackSta++;
                    laserAction();
                    break;
                case 4:

                    // Normal mode steps only here, once per cycle. After a step attackSta 0
                    // restarts the cycle with a right punch; otherwise the right punch happens now
                    // and attackSta 1 makes the left punch come next.
                    if (checkSideMove())
                    {
                        setBodyAnime(waitId, 1, 0, Speed);
                        attackSta = 0;

                    }
                    else
                    {
                        punchAction(1);
                        attackSta = 1;
                    }

                    break;


            }
        }
    }

    /// <summary>
    /// Turns the eye by at most 2 degrees per frame the shorter way round. The difference is
    /// wrapped into -180..180 first: from 170 toward -175 the raw -345 becomes +15, so the eye
    /// moves to 172 instead of swinging back. Within 2 degrees it snaps to the target. nowEyeDeg
    /// itself is never wrapped.
    /// </summary>
    void eyeRotate(float targetDeg)
    {

        float dis = (targetDeg - nowEyeDeg);
        dis = dis > 180f ? dis - 360f : dis < -180f ? dis + 360f : dis;

        if (dis > 2f)
        {
            nowEyeDeg += 2f;
        }
        else if (dis < -2f)
        {
            nowEyeDeg -= 2f;
        }
        else
        {
            nowEyeDeg = targetDeg;
        }

        eyeSS.MyObject.transform.rotation = Quaternion.AngleAxis(nowEyeDeg, Vector3.forward);
    }
    /// <summary>
    /// Fires one straight bullet from eyeJoint along nowEyeDeg in radians, so shots follow the
    /// eased eye angle rather than the exact player direction; initTask runs before
    /// setBulletParameter.
    /// </summary>
    void shotLaser()
    {
        GameObject bulletGameObject = GameObject.Instantiate(laserPrefab, eyeJoint.transform.position, Quaternion.identity);
        StraitEnemyBullet bullet = bulletGameObject.GetComponent<StraitEnemyBullet>();
        bullet.initTask();

        bullet.setBulletParameter(laserPow, laserSpd, 1f, nowEyeDeg * Mathf.Deg2Rad, "laser", true);
        playSE(128, 1f, 0.9f);
    }

    /// <summary>
    /// Until bubbleCount reaches bubbleInterval nothing fires. After that a bubble spawns on each
    /// frame where bubbleCount is a multiple of 6, until maxBubbles have fired and both counters
    /// reset. Example with 240 and 30: shots at frames 240, 246 … 414, then the cooldown restarts.
    /// Called only from the leg switch, so legSta 100 pauses it.
    /// </summary>
    void bubbleAction()
    {
        if (!hardMode)
        {
            return;
        }

        bubbleCount++;
        if (bubbleCount < bubbleInterval)
        {
            bubbles = 0;
        }
        else if (bubbleCount % 6 == 0)
        {
            // Even counts spawn on the left joint, odd ones on the right. The third values, 150 -
            // 3.2r and 30 + 3.2r with r from getRandom(20), mirror each other about 90.
            if (bubbles % 2 == 0)
            {
                GameObject bulletGameObject = GameObject.Instantiate(bubblePrefab, leftBubbleJoint.transform.position, Quaternion.identity);
                HomingEnemyBullet bullet = bulletGameObject.GetComponent<HomingEnemyBullet>();
                bullet.initTask();
                bullet.setBulletParameter(bubblePow, 1f, 150f - 3.2f * getRandom(20), "awa");
            }
            else
            {
                GameObject bulletGameObject = GameObject.Instantiate(bubblePrefab, rightBubbleJoint.transform.position, Quaternion.identity);
                HomingEnemyBullet bullet = bulletGameObject.GetComponent<HomingEnemyBullet>();
                bullet.initTask();
                bullet.setBulletParameter(bubblePow, 1f, 30f + 3.2f * getRandom(20), "awa");
            }
            playSE(52, 1f, 1.7f);
            bubbles++;
            if (bubbles >= maxBubbles)
            {
                bubbles = 0;
                bubbleCount = 0;
            }

        }
    }

    /// <summary>
    /// Set when the jump proper starts and cleared once the landing effect has fired in fz 8.
    /// </summary>
    bool efxCheck = false;
    public override bool groundFirst()
    {

        // Eye aim runs before the state machine, so a laser fired this frame uses the updated
        // angle.
        switch (eyeSta)
        {
            case 0:
                //waitng attack
                break;
            // Aims 10 units above the player. Downward angles are pushed to near-horizontal:
            // between -90 and -5 degrees becomes -5, between -175 and -90 becomes -175, and
            // anything from -5 up or below -175 is kept. Example: a player down-right at -45
            // degrees gives -5, down-left at -120 gives -175.
            case 1:
                {
                    Vector3 tp = pl.getPlayerPositon();
                    tp.y += 10f;
                    Vector3 ep = eyeJoint.transform.position;

                    float rad = Mathf.Atan2(tp.y - ep.y, tp.x - ep.x);
                    if (rad < 0f && rad < -5f * Mathf.Deg2Rad)
                    {

                        if (rad < -90f * Mathf.Deg2Rad)
                        {

                            if (rad > -175f * Mathf.Deg2Rad)
                            {
                                rad = -175f * Mathf.Deg2Rad;
                            }

                        }
                        else
                        {
                            rad = -5f * Mathf.Deg2Rad;

                        }

                    }

                    float rot = rad * Mathf.Rad2Deg;
                    eyeRotate(rot);

                    break;
                }
            // During death the eye follows the eye joint's rotation plus 90 instead of the player.
            default:
                {
                    float rot = eyeJoint.transform.rotation.eulerAngles.z + 90f;

                    eyeRotate(rot);
                    break;
                }
        }

        // fz is the attack state: 0 idle, 1 to 3 punch, 4 to 6 eye laser, 7 and 8 jump, 1024 to
        // 1026 death.
        switch (fz)
        {
            // When the body's animation ends with the legs idle, the next attack is chosen; while
            // still walking the body just replays wait. While the animation plays, a laser fires
            // every laserInterval+1 frames, because the counter must exceed the interval: 45 fires
            // on the 46th frame.
            case 0:
                if (mainSS.AnimeEndFlag)
                {
                    if (legSta == 0)
                    {
                        hSpeed = 0f;
                        attackAction();
                    }
                    else
                    {
                        setBodyAnime(waitId, 1, 0, Speed);
                    }
                    eyeSta = 1;
                }
                else
                {
                    laserCount++;
                    if (laserCount > laserInterval)
                    {
                        shotLaser();
                        laserCount = 0;
                    }
                }
                break;
            // Lead-in done: plays the close strike and gives only the striking arm an override
            // power of armPow; fz 3 removes it from both arms.
            case 1:
                if (mainSS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            setBodyAnime(attackCLId, 1, 0, Speed);
                            armLSS.setOverRidePower(armPow, armPow);
                            break;
                        default:
                            setBodyAnime(attackCRId, 1, 0, Speed);
                            armRSS.setOverRidePower(armPow, armPow);
                            break;
                    }
                    fz = 3;
                }

                break;
            // Same as fz 1, with the long strike.
            case 2:
                if (mainSS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            setBodyAnime(attackLId, 1, 0, Speed);
                            armLSS.setOverRidePower(armPow, armPow);
                            break;
                        default:
                            setBodyAnime(attackRId, 1, 0, Speed);
                            armRSS.setOverRidePower(armPow, armPow);
                            break;
                    }

                    fz = 3;
                }
                break;

            // Both overrides are removed before idle, so armPow applies only while the strike
            // animation plays.
            case 3:
                if (mainSS.AnimeEndFlag)
                {
                    armLSS.deleteOverRidePower();
                    armRSS.deleteOverRidePower();
                    setBodyAnime(waitId, 1, 0, Speed);
                    fz = 0;

                }
                break;
            // The body settles to wait while the face plays its lead-in. When the face ends it
            // holds eyeId+2 for eyeFrame frames, with laserCount cleared.
            case 4:
                if (mainSS.AnimeEndFlag)
                {
                    setBodyAnime(waitId, 1, 0, Speed);
                }
                if (faceSS.AnimeEndFlag)
                {
                    faceSS.setAnime(eyeId + 2, 0, 0, Speed);
                    eyeCount = eyeFrame;
                    laserCount = 0;
                    fz++;
                }
                break;
            // Lasers fire on the same laserInterval+1 cadence as fz 0. Example: eyeFrame 120 and
            // laserInterval 45 give shots on the 46th and 92nd frames before eyeCount reaches 0,
            // fz 6 starts and the face plays eyeId.
            case 5:
                if (mainSS.AnimeEndFlag)
                {
                    setBodyAnime(waitId, 1, 0, Speed);

                }
                eyeCount--;
                if (eyeCount < 1)
                {
                    fz++;
                    faceSS.setAnime(eyeId, 1, 0, Speed);
                    playSE(78, 0.7f, 1.2f);
                    playSE(124, 0.8f, 0.8f);

                }
                laserCount++;
                if (laserCount > laserInterval)
                {
                    laserCount = 0;
                    shotLaser();
                }
                break;
            // Once the face's closing animation ends it goes back to wait, and fz 0 resumes the
            // idle laser timer.
            case 6:
                if (mainSS.AnimeEndFlag)
                {
                    setBodyAnime(waitId, 1, 0, Speed);

                }
                if (faceSS.AnimeEndFlag)
                {

                    faceSS.setAnime(waitId, 0, 0, Speed);
                    fz = 0;

                }
                break;
            // After the lead-in (jumpId+1) the jump proper plays on body and legs, both arms get
            // armPow, and efxCheck arms the landing effect.
            case 7:
                if (mainSS.AnimeEndFlag)
                {
                    setBodyAnime(jumpId, 1, 0, Speed);
                    legFSS.setAnime(jumpId, 1, 0, Speed);
                    legBSS.setAnime(jumpId, 1, 0, Speed);
                    armRSS.setOverRidePower(armPow, armPow);
                    armLSS.setOverRidePower(armPow, armPow);
                    efxCheck = true;
                    playSE(157, 1f, 0.75f);
                    fz++;
                }
                break;
            case 8:
                if (mainSS.AnimeEndFlag)
                {
                    armRSS.deleteOverRidePower();
                    armLSS.deleteOverRidePower();
                    legSta = 0;
                    hSpeed = 0f;
                    // Moves straight to the next attack with no idle step in between; a walk
                    // picked here goes on in the idle state.
                    fz = 0;
                    attackAction();
                }
                else
                {
                    // The first frame where body anime flag 5 is non-zero plays the sound and a
                    // vertical shake; clearing efxCheck stops repeats.
                    if (efxCheck)
                    {
                        if (mainSS.getAnimeFlag(5) != 0)
                        {
                            efxCheck = false;
                            playSE(159, 1f, 0.8f);
                            setYShakeOrder(-10f, 0.7f);
                        }
                    }
                }
                break;

            // Death start: the eye follows its joint, the legs freeze, the parts turn red, and
            // every part except the eye blends into the dead animation over 30 frames. fz++ makes
            // the following frames wait for that blend.
            case 1024:
                fz++;
                eyeSta = 2;

                legSta = 100;
                hSpeed = 0f;
                changeEnemyDamageColor();
                mainSS.setCompletionAnime(deadId, 0, 30, 1f);
                armLSS.setCompletionAnime(deadId, 0, 30, 1f);
                armRSS.setCompletionAnime(deadId, 0, 30, 1f);
                faceSS.setCompletionAnime(deadId, 0, 30, 1f);
                legFSS.setCompletionAnime(deadId, 0, 30, 1f);
                legBSS.setCompletionAnime(deadId, 0, 30, 1f);

                break;
            // After the blend every part, the eye included, switches to DEC blending with no
            // colour, plays the dead animation, and the eye stops turning.
            case 1025:
                if (mainSS.AnimeEndFlag)
                {
                    eyeSta = 0;
                    mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    armLSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    armRSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    faceSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);

                    legFSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    legBSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);

                    eyeSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);




                    mainSS.setColor(1f, 0f, 0f, 0f);
                    armLSS.setColor(1f, 0f, 0f, 0f);
                    armRSS.setColor(1f, 0f, 0f, 0f);
                    faceSS.setColor(1f, 0f, 0f, 0f);
                    legFSS.setColor(1f, 0f, 0f, 0f);
                    legBSS.setColor(1f, 0f, 0f, 0f);
                    eyeSS.setColor(1f, 0f, 0f, 0f);




                    mainSS.setAnime(deadId, 1, 0, 1f);
                    armLSS.setAnime(deadId, 1, 0, 1f);
                    armRSS.setAnime(deadId, 1, 0, 1f);
                    faceSS.setAnime(deadId, 1, 0, 1f);
                    legFSS.setAnime(deadId, 1, 0, 1f);
                    legBSS.setAnime(deadId, 1, 0, 1f);

                    finalAlpha = 1f;
                    finalColor = 0f;
                    fz++;

                }
                break;
            // Each frame finalAlpha drops 0.016, and red rises 0.016 (clamped at 1) on every part
            // while the camera colour takes finalAlpha as alpha. finalAlpha goes below 0 on the
            // 63rd frame (63 × 0.016 = 1.008); then the camera is switched off and the task ends.
            case 1026:
                finalAlpha -= 0.016f;
                if (finalAlpha < 0f)
                {
                    getL2Core().ScrollSystem.setSpriteStudioCameraActive(false);
                    taskDead();
                    taskOut();
                }
                else
                {
                    float gr = mainSS.red;
                    gr += 0.016f;
                    if (gr > 1f)
                    {
                        gr = 1f;
                    }
                    mainSS.setColor(1f, gr, 0f, 0f);
                    armLSS.setColor(1f, gr, 0f, 0f);
                    armRSS.setColor(1f, gr, 0f, 0f);
                    faceSS.setColor(1f, gr, 0f, 0f);
                    legFSS.setColor(1f, gr, 0f, 0f);
                    legBSS.setColor(1f, gr, 0f, 0f);
                    eyeSS.setColor(1f, gr, 0f, 0f);
                    getL2Core().ScrollSystem.getSSCameraControll().setColor(finalAlpha, 1f, 1f, 1f);
                }
                break;

        }

        // In 0 the legs are kept on wait, re-set whenever their animation ends or another one is
        // playing. In 100 nothing runs. Any other value is a single walk cycle that returns to
        // idle when the front leg's animation ends.
        switch (legSta)
        {
            case 0:
                if (legFSS.AnimeEndFlag || legFSS.CurrentAnimeIndex != waitId)
                {
                    legFSS.setAnime(waitId, 1, 0, Speed);
                    legBSS.setAnime(waitId, 1, 0, Speed);

                }
                bubbleAction();
                break;

            case 100:

                break;
            default:
                if (legFSS.AnimeEndFlag)
                {

                    hSpeed = 0f;
                    legSta = 0;
                    legFSS.setAnime(waitId, 1, 0, Speed);
                    legBSS.setAnime(waitId, 1, 0, Speed);

                }
                bubbleAction();
                break;

        }

        // Parts are re-jointed after every animation change of this frame.
        fixAnimePosition();
        return true;
    }
    /// <summary>
    /// The fz &lt; deadSta test makes the switch happen once, so the death states are not
    /// restarted.
    /// </summary>
    public override bool groundBack()
    {
        if (fz < deadSta && nowHp < 1)
        {
            fz = deadSta;
        }
        return true;
    }
    /// <summary>
    /// Sets a 10 by 10 size and gravity, then binds the seven containers in order, each left with
    /// additive blending, no tint and animation off until resetActionCharacter turns it on.
    /// </summary>
    public override void groundInit()
    {
        width = 10f;
        height = 10f;
        gravity = 0.125f;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1f, 0f, 0f, 0f);
        mainSS.setAnimeActive(false);

        armLSS = SSContainers[1];
        armLSS.initSSData();
        armLSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        armLSS.setColor(1f, 0f, 0f, 0f);
        armLSS.setAnimeActive(false);

        armRSS = SSContainers[2];
        armRSS.initSSData();
        armRSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        armRSS.setColor(1f, 0f, 0f, 0f);
        armRSS.setAnimeActive(false);


        faceSS = SSContainers[3];
        faceSS.initSSData();
        faceSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        faceSS.setColor(1f, 0f, 0f, 0f);
        faceSS.setAnimeActive(false);

        eyeSS = SSContainers[4];
        eyeSS.initSSData();
        eyeSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        eyeSS.setColor(1f, 0f, 0f, 0f);
        eyeSS.setAnimeActive(false);

        legFSS = SSContainers[5];
        legFSS.initSSData();
        legFSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        legFSS.setColor(1f, 0f, 0f, 0f);
        legFSS.setAnimeActive(false);

        legBSS = SSContainers[6];
        legBSS.initSSData();
        legBSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        legBSS.setColor(1f, 0f, 0f, 0f);
        legBSS.setAnimeActive(false);

        // The back leg is not rooted; its object is placed at the body's position, 1.5 farther
        // along z.
        armLSS.setTargetRoot(mainSS);
        armRSS.setTargetRoot(mainSS);
        faceSS.setTargetRoot(mainSS);
        eyeSS.setTargetRoot(mainSS);
        legFSS.setTargetRoot(mainSS);

        Vector3 bodyPos = mainSS.MyObject.transform.position;
        bodyPos.z += 1.5f;

        legBSS.MyObject.transform.position = bodyPos;

        // walkId comes from "walkL", and walkId+1 is used for the other direction; every +1 and +2
        // index elsewhere relies on this same ordering of the animation list.
        attackCLId = mainSS.getAnimeIndexNo("attackCL");
        attackCRId = mainSS.getAnimeIndexNo("attackCR");

        attackLId = mainSS.getAnimeIndexNo("attackL");
        attackRId = mainSS.getAnimeIndexNo("attackR");

        eyeId = mainSS.getAnimeIndexNo("eyeEnd");
        jumpId = mainSS.getAnimeIndexNo("jump");

        waitId = mainSS.getAnimeIndexNo("wait");
        walkId = mainSS.getAnimeIndexNo("walkL");

        deadId = mainSS.getAnimeIndexNo("dead");

        eyeJoint = faceSS.getPartsJointObject("joint_eye");
        b2f = mainSS.getPartsJointObject("joint_face");
        f2b = faceSS.getPartsJointObject("joint_face");

        b2l = mainSS.getPartsJointObject("joint_leg");
        lf2b = legFSS.getPartsJointObject("joint_leg");
        lb2b = legBSS.getPartsJointObject("joint_leg");

        al2b = armLSS.getPartsJointObject("joint_armL");
        b2al = mainSS.getPartsJointObject("joint_armL");

        ar2b = armRSS.getPartsJointObject("joint_armR");
        b2ar = mainSS.getPartsJointObject("joint_armR");

        leftBubbleJoint = mainSS.getPartsJointObject("joint_awaL");
        rightBubbleJoint = mainSS.getPartsJointObject("joint_awaR");

        // When the ray cast from the spawn point hits within 400 units, the start and action
        // heights are set 208 above the hit point; on a miss they stay unchanged.
        RaycastHit hit;
        Vector3 pos = transform.position;
        if (L2Math.MyRayCast(ref pos, 2, out hit, 400f, true))
        {
            startPosition.y = hit.point.y + 208f;
            actionPosition.y = startPosition.y;
        }
        pl = sys.getPlayer();
        renderCheckSkip = true;
        nowHp = 1;
    }
    /// <summary>
    /// The level-scaled values are recomputed only when the base reset succeeds; returning false
    /// makes resetActionCharacter drop the task.
    /// </summary>
    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            armPow = getLevelModValue(baseArmPower, hardestArmPower);
            bubbleInterval = getLevelModValue(baseBubbleIntervalFrame, hardestBubbleIntervalFrame);
            bubblePow = getLevelModValue(baseBubblePower, hardestBubblePower);
            maxBubbles = getLevelModValue(baseMaxBubbles, hardestMaxBubbles);
            laserPow = getLevelModValue(baseLaserPower, hardestLaserPower);
            laserSpd = getLevelModValue(baseLaserSpeed, hardestLaserSpeed);
            laserInterval = getLevelModValue(baseLaserInterval, hardestLaserInterval);
            eyeFrame = getLevelModValue(baseEyeWaitFrame, hardestEyeWaitFrame);

            return true;
        }
        return false;
    }
    /// <summary>
    /// A boss with nowHp below 1 is removed unless total_reset revives it. Otherwise the reset
    /// restarts the state machine, attack cycle, band and eye, re-enables every part with additive
    /// blending and no tint, and clears both arm overrides.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            nowHp = 1;
        }

        if (nowHp > 0)
        {
            if (resetParameter())
            {
                fz = 0;
                position = 0;
                attackSta = 0;

                eyeSta = 0;

                hSpeed = 0f;
                vSpeed = 0f;

                mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
                mainSS.setColor(1f, 0f, 0f, 0f);
                mainSS.setAnimeActive(true);

                armLSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
                armLSS.setColor(1f, 0f, 0f, 0f);
                armLSS.setAnimeActive(true);
                armLSS.deleteOverRidePower();

                armRSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
                armRSS.setColor(1f, 0f, 0f, 0f);
                armRSS.setAnimeActive(true);
                armRSS.deleteOverRidePower();

                faceSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
                faceSS.setColor(1f, 0f, 0f, 0f);
                faceSS.setAnimeActive(true);

                eyeSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
                eyeSS.setColor(1f, 0f, 0f, 0f);
                eyeSS.setAnimeActive(true);

                legFSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
                legFSS.setColor(1f, 0f, 0f, 0f);
                legFSS.setAnimeActive(true);

                legBSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
                legBSS.setColor(1f, 0f, 0f, 0f);
                legBSS.setAnimeActive(true);

                preLocMode = locMode = LocationMode.AIR_FREE;
                setBodyAnime(waitId, 1, 0, Speed);
                legFSS.setAnime(waitId, 1, 0, Speed);
                legBSS.setAnime(waitId, 1, 0, Speed);
                eyeSS.setAnime(waitId, 0, 0, Speed);
                nowEyeDeg = 90f;

                eyeSS.MyObject.transform.rotation = Quaternion.AngleAxis(nowEyeDeg, Vector3.forward);

                // Hard mode is decided again at each reset.
                hardMode = hardModeLevel <= nowGameLevel;

                // One walk-animation play then covers 20 units: a 40-frame walk at Speed 1 gives
                // 0.5 per frame.
                int frame = Mathf.RoundToInt(legFSS.getFrameCountInAnimation(walkId) / Speed);

                walkSpd = 20f / (float)frame;

                legSta = 0;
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
    /// <summary>
    /// Releases each container's colour blend and drops the cached containers and joints before the
    /// base class does its own cleanup.
    /// </summary>
    public override void Final()
    {
        mainSS.destroyColorBlend();
        mainSS = null;
        legFSS.destroyColorBlend();
        legFSS = null;
        legBSS.destroyColorBlend();
        legBSS = null;
        eyeSS.destroyColorBlend();
        eyeSS = null;
        faceSS.destroyColorBlend();
        faceSS = null;
        armLSS.destroyColorBlend();
        armLSS = null;
        armRSS.destroyColorBlend();
        armRSS = null;



        eyeJoint = null;
        f2b = null;
        b2f = null;

        lf2b = null;
        lb2b = null;
        b2l = null;

        al2b = null;
        b2al = null;
        ar2b = null;
        b2ar = null;
        leftBubbleJoint = null;
        rightBubbleJoint = null;

        base.Final();
    }
}
