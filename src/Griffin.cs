/*
 * Runs a four-part sprite enemy (head, body, arm, wing) that stands on the ground or stays in the
 * air, breathes fire volleys from the head, throws fans of thunder from the arm, and switches
 * between ground and air. groundInit binds the containers, joints and animation indices, and
 * resetActionCharacter sets the level-dependent values and the idle state. groundFirst then
 * advances one step per call: first the head's fire sub-state (frSta), then the arm's thunder
 * sub-state (thSta), then the main state fz, then the location mode. The attacks run on their own
 * parts while body and wing keep their wait loop, and a stance change waits until both attacks are
 * idle. groundBack moves fz to DeadSTANo once hp falls below 1, and states 1024 to 1026 play the
 * death blend and fade before the task ends.
 */
using L2MobTask;
using UnityEngine;

public class Griffin : GroundCharacter
{
    public Griffin()
    {
    }

    /// <summary>
    /// Game level at or above which resetActionCharacter turns on hard mode. Hard mode adds a third
    /// fire bullet and a fifth thunder bolt, and it lets the enemy start the other attack when the
    /// chosen one is already running.
    /// </summary>
    [Space(30)]
    public int hardModeDifficulty;
    [Space(10)]
    public GameObject firePrefab;

    /// <summary>
    /// Base values are passed with the matching hardest* values to getLevelModValue in
    /// resetParameter. The results firePow, fireSpd and thunderPow are what the shots actually use.
    /// </summary>
    public int baseFirePower = 8;
    public int hardestFirePower = -1;
    public float baseFireSpeed = 2f;
    public float hardestFireSpeed = -1f;

    public GameObject thunderPrefab;

    public int baseThunderPower = 16;
    public int hardestThunderPower = -1;

    /// <summary>
    /// Bound to SSContainers[0..3] in groundInit. Head, arm and wing take the body as their root
    /// and are pinned back onto it after every update.
    /// </summary>
    private SpriteStudioContainer headSS;
    private SpriteStudioContainer bodySS;
    private SpriteStudioContainer armSS;
    private SpriteStudioContainer wingSS;
    /// <summary>
    /// a2b, h2b and w2b come from the arm, head and wing containers, and b2a, b2h and b2w come from
    /// the body. Each pair shares one joint name and is passed to jointToOtherParts as part side
    /// first, then body side.
    /// </summary>
    private GameObject a2b;
    private GameObject b2a;
    private GameObject h2b;
    private GameObject b2h;
    private GameObject w2b;
    private GameObject b2w;
    /// <summary>
    /// Shot origins: fire leaves from the head's mouth joint and thunder from the arm's hand joint.
    /// </summary>
    private GameObject mouthJoint;
    private GameObject handJoint;

    /// <summary>
    /// Animation indices are looked up by name on the body container only and then passed to all
    /// four parts.
    /// </summary>
    private int deadId;

    private int waitId;

    private int attackFirePreId;
    private int attackFireId;

    private int attackArmPreId;
    private int attackArmWaitId;
    private int attackArmEndId;

    private int jumpPreId;
    private int jumpId;
    private int jumpEndId;
    private int jumpWaitId;

    private int firePow;
    private float fireSpd;

    private int thunderPow;
    /// <summary>
    /// Bolts fired in the current thunder volley. It picks the angle in shotThunder, and the volley
    /// ends once it passes 3 (4 in hard mode).
    /// </summary>
    private int thunderCount;

    private int cnt;
    private bool hardMode;

    /// <summary>
    /// Step counters for the arm's thunder attack and the head's fire attack. A value of 0 means
    /// idle, and any other value is a step advanced in groundFirst.
    /// </summary>
    private int thSta;
    private int frSta;

    /// <summary>
    /// Set when a stance change was requested while an attack was still running. fz state 0 retries
    /// changeStance the next time the body animation ends.
    /// </summary>
    private bool orderStanceChange;

    /// <summary>
    /// Tints all four parts fully red while keeping the body's current alpha and blue, with green
    /// cleared. Under the ADD blend mode from groundInit, this adds red to the sprites. The body's
    /// values stand for every part because each color call writes the same values to all four.
    /// </summary>
    override protected void changeEnemyDamageColor()
    {
        float r, b;

        r = this.bodySS.alpha;
        b = this.bodySS.blue;

        this.headSS.setColor(r, 1.0f, 0f, b);
        this.bodySS.setColor(r, 1.0f, 0f, b);
        this.armSS.setColor(r, 1.0f, 0f, b);
        this.wingSS.setColor(r, 1.0f, 0f, b);
    }

    override protected void recoverEnemyDamageColor()
    {
        // Once the death fade in state 1026 has begun, color is set only there, so this recovery
        // must not overwrite it.
        if (this.fz > 1025)
        {
            return;
        }

        float r, g, b;

        bool flag = false;

        r = this.bodySS.alpha;

        g = this.bodySS.red;
        // Red and blue each drop by 0.08 per call, down to 0. From full red that takes 13 calls:
        // after 12 calls 0.04 remains, and the 13th clamps to 0.
        if (g > 0f) { flag = true; g -= 0.08f; if (g < 0f) { g = 0f; } } else { g = 0f; }
        b = this.bodySS.blue;
        if (b > 0f) { flag = true; b -= 0.08f; if (b < 0f) { b = 0f; } } else { b = 0f; }
        // Writes color only while some channel was still above 0, so a fully recovered enemy gets
        // no further color calls.
        if (flag)
        {
            this.headSS.setColor(r, g, 0f, b);
            this.bodySS.setColor(r, g, 0f, b);
            this.armSS.setColor(r, g, 0f, b);
            this.wingSS.setColor(r, g, 0f, b);
        }
    }

    /// <summary>
    /// Fades alpha by 0.034 and red by 0.08 per call, with green and blue cleared. The task ends
    /// once alpha would reach 0: from alpha 1 that is the 30th call, since 29 calls leave 0.014.
    /// </summary>
    override protected void enemyDownColorChange()
    {
        float r = this.bodySS.alpha;
        if (r > 0)
        {
            r -= 0.034f;
            if (r > 0)
            {
                float g = this.bodySS.red;
                if (g > 0)
                {
                    g -= 0.08f;
                    if (g < 0)
                    {
                        g = 0f;
                    }
                }
                this.headSS.setColor(r, g, 0, 0);
                this.bodySS.setColor(r, g, 0, 0);
                this.armSS.setColor(r, g, 0, 0);
                this.wingSS.setColor(r, g, 0, 0);
            }
            else
            {
                this.taskOut();
            }
        }
        else
        {
            this.taskOut();
        }
    }

    /// <summary>
    /// Starts the same animation index on all four parts so they stay in step. This relies on every
    /// part having its animations at the same indices as the body.
    /// </summary>
    private void setAnime(int id, int loop, int start, float spd)
    {
        this.headSS.setAnime(id, loop, start, spd);
        this.bodySS.setAnime(id, loop, start, spd);
        this.armSS.setAnime(id, loop, start, spd);
        this.wingSS.setAnime(id, loop, start, spd);
    }

    /// <summary>
    /// The body is forced to update before any joint is applied, so head, arm and wing are pinned
    /// to the body's pose for this call.
    /// </summary>
    private void fixAnimeParts()
    {
        this.bodySS.forceUpdate();
        this.headSS.forceUpdate();
        this.armSS.forceUpdate();
        this.wingSS.forceUpdate();
        this.headSS.jointToOtherParts(this.h2b, this.b2h);
        this.armSS.jointToOtherParts(this.a2b, this.b2a);
        this.wingSS.jointToOtherParts(this.w2b, this.b2w);
    }

    /// <summary>
    /// Spawns a fire volley from the mouth joint with the level-set power and speed: two bullets,
    /// plus a third in hard mode. The third and fourth arguments differ per bullet and between
    /// ground and air. The fourth is offset from the view's LimitBottom, by 120, 85 and 65 on the
    /// ground and by 144, 96 and 48 otherwise.
    /// </summary>
    private void shotFire()
    {
        this.playSE(46, 1f, 1f);
        GriffinFire bullet;
        switch (this.locMode)
        {
            case MoveCharacterBase.LocationMode.GROUND:
                bullet = Object.Instantiate(this.firePrefab, this.mouthJoint.transform.position, Quaternion.identity).GetComponent<GriffinFire>();
                // Each new bullet gets initTask before setBulletParameter, and every shot below
                // keeps that order.
                bullet.initTask();
                bullet.setBulletParameter(this.firePow, this.fireSpd, -134f, this.myView.LimitBottom + 120f);
                bullet = Object.Instantiate(this.firePrefab, this.mouthJoint.transform.position, Quaternion.identity).GetComponent<GriffinFire>();
                bullet.initTask();
                bullet.setBulletParameter(this.firePow, this.fireSpd, -116f, this.myView.LimitBottom + 85f);
                if (this.hardMode)
                {
                    bullet = Object.Instantiate(this.firePrefab, this.mouthJoint.transform.position, Quaternion.identity).GetComponent<GriffinFire>();
                    bullet.initTask();
                    bullet.setBulletParameter(this.firePow, this.fireSpd, -102f, this.myView.LimitBottom + 65f);
                }
                break;
            default:
                bullet = Object.Instantiate(this.firePrefab, this.mouthJoint.transform.position, Quaternion.identity).GetComponent<GriffinFire>();
                bullet.initTask();
                bullet.setBulletParameter(this.firePow, this.fireSpd, -134f, this.myView.LimitBottom + 144f);
                bullet = Object.Instantiate(this.firePrefab, this.mouthJoint.transform.position, Quaternion.identity).GetComponent<GriffinFire>();
                bullet.initTask();
                bullet.setBulletParameter(this.firePow, this.fireSpd, -116f, this.myView.LimitBottom + 96f);
                if (this.hardMode)
                {
                    bullet = Object.Instantiate(this.firePrefab, this.mouthJoint.transform.position, Quaternion.identity).GetComponent<GriffinFire>();
                    bullet.initTask();
                    bullet.setBulletParameter(this.firePow, this.fireSpd, -102f, this.myView.LimitBottom + 48f);
                }
                break;
        }
    }

    /// <summary>
    /// Fires one bolt from the hand joint per call. The angle steps by 23 degrees per shot (-105,
    /// -128, -151) and stays at -174 from the fourth shot on. It is converted to radians for
    /// setTargetPoint.
    /// </summary>
    private void shotThunder()
    {
        float angle;
        EnemyThunder etm = Object.Instantiate(this.thunderPrefab, this.handJoint.transform.position, Quaternion.identity).GetComponent<EnemyThunder>();
        etm.initTask();
        switch (thunderCount)
        {
            case 0:
                angle = -105f;
                break;
            case 1:
                angle = -128f;
                break;
            case 2:
                angle = -151f;
                break;
            default:
                angle = -174f;
                break;
        }
        etm.setTargetPoint(this.thunderPow, angle * Mathf.Deg2Rad);
        playSE(49, 1f, 1.2f);
        // groundFirst resets the count to 0 when a volley ends and when a landing finishes.
        thunderCount++;
    }

    /// <summary>
    /// Restarts the idle loop for the current location: wait on the ground and jumpWait otherwise.
    /// It leaves the head alone while fire runs and the arm alone while thunder runs, so no attack
    /// animation is cut off.
    /// </summary>
    private void setWaitAnimation()
    {
        int id;
        switch (this.locMode)
        {
            case MoveCharacterBase.LocationMode.GROUND:
                id = this.waitId;
                break;
            default:
                id = this.jumpWaitId;
                break;
        }
        if (this.frSta == 0)
        {
            this.headSS.setAnime(id, 1, 0, this.Speed);
        }
        if (this.thSta == 0)
        {
            this.armSS.setAnime(id, 1, 0, this.Speed);
        }
        this.bodySS.setAnime(id, 1, 0, this.Speed);
        this.wingSS.setAnime(id, 1, 0, this.Speed);
    }

    /// <summary>
    /// Switches between ground and air only when both attacks are idle. On the ground it plays
    /// jumpPre and sets fz 1, which launches the jump when that animation ends. In the air it sets
    /// FALL and fz 2, an empty state, leaving the fall and landing to the location-mode handling.
    /// While an attack runs, it only records the request and refreshes the wait loop.
    /// </summary>
    private void changeStance()
    {
        if (this.frSta == 0 && this.thSta == 0)
        {
            this.orderStanceChange = false;
            switch (this.locMode)
            {
                case MoveCharacterBase.LocationMode.GROUND:
                    this.setAnime(this.jumpPreId, 1, 0, this.Speed);
                    this.fz = 1;
                    break;
                default:
                    this.setWaitAnimation();
                    this.locMode = LocationMode.FALL;
                    this.fz = 2;
                    break;
            }
        }
        else
        {
            this.orderStanceChange = true;
            this.setWaitAnimation();
        }
    }

    /// <summary>
    /// Per-call update that returns true on every path. The head's fire steps and the arm's thunder
    /// steps run first, each independent of the other. fz then drives the body: death states return
    /// early, while all other states fall through to the location handling and the final joint fix.
    /// </summary>
    override public bool groundFirst()
    {
        float r, g;

        switch (this.frSta)
        {
            case 0: // NONE
                break;
            // Step 1 blends the head into attackFireId over 10 from frame 0. Step 2 waits for the
            // blend and plays that animation. Step 3 shoots when it ends and plays the next
            // animation index.
            case 1:
                this.headSS.setCompletionAnime(this.attackFireId, 0, 10, this.Speed);
                this.frSta++;
                break;
            case 2:
                if (this.headSS.AnimeEndFlag)
                {
                    this.headSS.setAnime(this.attackFireId, 1, 0, this.Speed);
                    this.frSta++;
                }
                break;
            case 3:
                if (this.headSS.AnimeEndFlag)
                {
                    this.shotFire();
                    this.headSS.setAnime(this.attackFireId + 1, 1, 0, this.Speed);
                    this.frSta++;
                }
                break;
            case 4:
                if (this.headSS.AnimeEndFlag)
                {
                    int id;
                    // The head blends back to the idle loop at the body's frame plus 10, which
                    // equals the blend length. This aims it at the frame the body will be on when
                    // the blend finishes.
                    int frame = this.bodySS.getCurrentFrameNo() + 10;
                    switch (locMode)
                    {
                        case MoveCharacterBase.LocationMode.GROUND:
                            id = this.waitId;
                            break;
                        default:
                            id = this.jumpWaitId;
                            break;
                    }
                    this.headSS.setCompletionAnime(id, frame, 10, this.Speed);
                    this.frSta++;
                }
                break;
            default:
                if (this.headSS.AnimeEndFlag)
                {
                    int id;
                    switch (locMode)
                    {
                        case MoveCharacterBase.LocationMode.GROUND:
                            id = this.waitId;
                            break;
                        default:
                            id = this.jumpWaitId;
                            break;
                    }
                    // After the blend, the idle loop restarts from the body's current frame so
                    // head and body play in step, and fire becomes idle.
                    this.headSS.setAnime(id, 1, this.bodySS.getCurrentFrameNo(), this.Speed);
                    this.frSta = 0;
                }
                break;
        }

        switch (this.thSta)
        {
            case 0: // NONE
                break;
            case 1:
                // Step 1 blends the arm into attackArmPre over 10, and step 2 plays that animation
                // on the next call.
                this.armSS.setCompletionAnime(this.attackArmPreId, 0, 10, this.Speed);
                this.thSta++;
                break;
            case 2:
                this.armSS.setAnime(this.attackArmPreId, 1, 0, this.Speed);
                this.thSta++;
                break;
            case 3:
                // Each time the arm animation ends, one bolt is fired and attackArmWait replays.
                // The volley ends after 4 bolts, or 5 in hard mode, where the fifth reuses the
                // -174 angle.
                if (this.armSS.AnimeEndFlag)
                {
                    this.shotThunder();
                    this.armSS.setAnime(this.attackArmWaitId, 1, 0, this.Speed);
                    if (hardMode)
                    {
                        if (thunderCount > 4)
                        {
                            thunderCount = 0;
                            this.thSta++;
                        }
                    }
                    else if (thunderCount > 3)
                    {
                        thunderCount = 0;
                        this.thSta++;
                    }
                }
                break;
            case 4:
                if (this.armSS.AnimeEndFlag)
                {
                    this.armSS.setAnime(this.attackArmEndId, 1, 0, this.Speed);
                    this.thSta++;
                }
                break;
            case 5:
                if (this.armSS.AnimeEndFlag)
                {
                    int id;
                    switch (locMode)
                    {
                        case MoveCharacterBase.LocationMode.GROUND:
                            id = this.waitId;
                            break;
                        default:
                            id = this.jumpWaitId;
                            break;
                    }
                    // Uses the same frame-plus-10 blend back to idle as the head, so the arm and
                    // body meet on one frame.
                    this.armSS.setCompletionAnime(id, this.bodySS.getCurrentFrameNo() + 10, 10, this.Speed);
                    this.thSta++;
                }
                break;
            case 6:
                if (this.armSS.AnimeEndFlag)
                {
                    int id;
                    switch (locMode)
                    {
                        case MoveCharacterBase.LocationMode.GROUND:
                            id = this.waitId;
                            break;
                        default:
                            id = this.jumpWaitId;
                            break;
                    }
                    this.armSS.setAnime(id, 1, this.bodySS.getCurrentFrameNo(), this.Speed);
                    this.thSta = 0;
                }
                break;
        }

        switch (this.fz)
        {
            // Idle on the ground or in the air. A new choice is made only when the body's wait
            // loop ends, so actions start at most once per loop.
            case 0:
                if (this.bodySS.AnimeEndFlag)
                {
                    if (orderStanceChange)
                    {
                        changeStance();
                    }
                    else
                    {
                        // Values 1, 4, 5, 6 and 9 favour fire, and every other value favours
                        // thunder. If the favoured attack is free it starts, even while the other
                        // one runs. If it is busy, hard mode tries the other attack and normal
                        // mode changes stance; when both are busy, the stance change is only
                        // queued.
                        switch (getRandom(10))
                        {
                            case 1:
                            case 4:
                            case 5:
                            case 6:
                            case 9:
                                if (this.frSta == 0)
                                {
                                    this.frSta = 1;
                                    this.setWaitAnimation();
                                }
                                else if (hardMode)
                                {
                                    if (this.thSta == 0)
                                    {
                                        this.thSta = 1;
                                        this.setWaitAnimation();
                                    }
                                    else
                                    {
                                        changeStance();
                                    }
                                }
                                else
                                {
                                    changeStance();
                                }
                                break;
                            default:
                                if (thSta == 0)
                                {
                                    thSta = 1;
                                    setWaitAnimation();
                                }
                                else if (hardMode)
                                {
                                    if (this.frSta == 0)
                                    {
                                        this.frSta = 1;
                                        this.setWaitAnimation();
                                    }
                                    else
                                    {
                                        changeStance();
                                    }
                                }
                                else
                                {
                                    changeStance();
                                }
                                break;
                        }
                    }
                }
                break;
            case 1:
                // Launch after jumpPre: vSpeed starts at 4, and fz 2 then waits while the JUMP
                // branch below watches for vSpeed dropping under 0.
                if (this.bodySS.AnimeEndFlag)
                {
                    this.locMode = LocationMode.JUMP;
                    this.vSpeed = 4f;
                    this.setAnime(this.jumpId, 1, 0, this.Speed);
                    this.jumpParticle.Play();
                    this.playSE(157, 1f, 0.7f);
                    fz++;
                }
                break;
            // Empty state used while jumping and while falling after a stance change, so all work
            // happens in the location branch.
            case 2:
                break;
            // Death start: red tint, a 30-long blend of every part into dead, and both attacks
            // cleared so no further shots begin. Returning early skips the location handling for
            // the whole death sequence.
            case 1024:
                this.fz++;
                this.changeEnemyDamageColor();
                this.playSE(138, 1f, 0.8f);
                this.headSS.setCompletionAnime(this.deadId, 0, 30, 1f);
                this.bodySS.setCompletionAnime(this.deadId, 0, 30, 1f);
                this.armSS.setCompletionAnime(this.deadId, 0, 30, 1f);
                this.wingSS.setCompletionAnime(this.deadId, 0, 30, 1f);
                this.fixAnimeParts();
                this.thSta = 0;
                this.frSta = 0;
                return true;
            case 1025:
                // Red fades while the dead blend plays. When the body's blend ends, dead loops and
                // every part switches to DEC blending with a neutral color before the fade.
                this.recoverEnemyDamageColor();
			    if (this.bodySS.AnimeEndFlag)
                {
                    this.setAnime(this.deadId, 1, 0, 1f);
                    this.headSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    this.bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    this.armSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    this.wingSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    this.headSS.setColor(1f, 0, 0, 0);
                    this.bodySS.setColor(1f, 0, 0, 0);
                    this.armSS.setColor(1f, 0, 0, 0);
                    this.wingSS.setColor(1f, 0, 0, 0);
                    this.fz++;
                }
                this.fixAnimeParts();
                return true;
            case 1026:
                // Final fade: alpha drops by 0.016 per call while the three channels rise by
                // 0.125, capped at 1. From alpha 1 the channels are full after 8 calls, and the
                // task ends on the 63rd call because 62 steps leave 0.008.
                r = this.bodySS.alpha;
                r -= 0.016f;
                if (r < 0f)
                {
                    this.taskDead();
                    this.taskOut();
                }
                else
                {
                    g = this.bodySS.red;
                    g += 0.125f;
                    if (g > 1f)
                    {
                        g = 1f;
                    }
                    this.headSS.setColor(r, g, g, g);
                    this.bodySS.setColor(r, g, g, g);
                    this.armSS.setColor(r, g, g, g);
                    this.wingSS.setColor(r, g, g, g);
                    this.fixAnimeParts();
                }
                return true;
        }

        switch (locMode)
        {
            case MoveCharacterBase.LocationMode.GROUND:
                // A previous mode other than GROUND means the enemy has just landed. It plays
                // jumpEnd, shakes and parks fz at 100. Once both modes read GROUND, state 100
                // waits for jumpEnd to finish, then returns to the ground wait and clears
                // thunderCount.
                switch (preLocMode)
                {
                    case MoveCharacterBase.LocationMode.GROUND:
                        switch (this.fz)
                        {
                            case 100:
                                if (this.bodySS.AnimeEndFlag)
                                {
                                    this.fz = 0;
                                    this.setAnime(this.waitId, 1, 0, this.Speed);
                                    thunderCount = 0;
                                }
                                break;
                        }
                        break;
                    default:
                        this.setAnime(this.jumpEndId, 1, 0, this.Speed);
                        this.landingParticle.Play();
                        this.setYShakeOrder(-7f, 0.7f);
                        playSE(159, 1f, 0.9f);
                        this.fz = 100;
                        break;
                }
                break;
            case MoveCharacterBase.LocationMode.JUMP:
                if (this.bodySS.AnimeEndFlag)
                {
                    this.setAnime(this.jumpWaitId, 1, 0, this.Speed);
                }
                // vSpeed dropping below 0 ends the rise: the enemy is held in the air as FLY and
                // fz returns to 0 to choose attacks there.
                if (this.vSpeed < 0f)
                {
                    this.vSpeed = 0f;
                    this.fz = 0;
                    this.locMode = LocationMode.FLY;
                }
                break;
            case MoveCharacterBase.LocationMode.FALL:
                // While falling, only the idle loop is kept going; the GROUND branch handles the
                // landing.
                if (this.bodySS.AnimeEndFlag)
                {
                    this.setAnime(this.jumpWaitId, 1, 0, this.Speed);
                }
                break;
        }
        // Joints are reapplied after every animation change made in this call.
        this.fixAnimeParts();
        return true;
    }

    /// <summary>
    /// Moves any living state into the death sequence once hp drops below 1. States already at or
    /// past DeadSTANo are left alone, so death is never restarted.
    /// </summary>
    override public bool groundBack()
    {
        if (this.fz < DeadSTANo && this.nowHp < 1)
        {
			fz = DeadSTANo;
		}
        return true;
    }

    override public void groundInit()
    {
        // Body box and fall acceleration; the jump's starting vSpeed of 4 works against this
        // gravity.
        this.width = 60f;
        this.height = 70f;
        this.gravity = 0.125f;

        // SSContainers must hold head, body, arm and wing at indices 0 to 3. Each part starts
        // under ADD blending with alpha 1 and no added color, and its animation stays stopped
        // until resetActionCharacter turns it on.
        this.headSS = this.SSContainers[0];
        this.headSS.initSSData();
        this.headSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        this.headSS.setColor(1f, 0, 0, 0);
        this.headSS.setAnimeActive(false);

        this.bodySS = this.SSContainers[1];
        this.bodySS.initSSData();
        this.bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        this.bodySS.setColor(1f, 0, 0, 0);
        this.bodySS.setAnimeActive(false);

        this.armSS = this.SSContainers[2];
        this.armSS.initSSData();
        this.armSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        this.armSS.setColor(1f, 0, 0, 0);
        this.armSS.setAnimeActive(false);

        this.wingSS = this.SSContainers[3];
        this.wingSS.initSSData();
        this.wingSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        this.wingSS.setColor(1f, 0, 0, 0);
        this.wingSS.setAnimeActive(false);

        // Each joint name is fetched from both the body and the part so that fixAnimeParts can pin
        // the two together.
        this.b2h = this.bodySS.getPartsJointObject("joint_head");
        this.b2a = this.bodySS.getPartsJointObject("joint_arm");
        this.b2w = this.bodySS.getPartsJointObject("joint_wing");
        this.h2b = this.headSS.getPartsJointObject("joint_head");
        this.a2b = this.armSS.getPartsJointObject("joint_arm");
        this.w2b = this.wingSS.getPartsJointObject("joint_wing");
        this.mouthJoint = this.headSS.getPartsJointObject("joint_mouse");
        this.handJoint = this.armSS.getPartsJointObject("joint_hand");

        // Indices come from the body only. attackFireId holds the index of attackFirePre, and the
        // fire steps play it and then the index after it.
        this.waitId = this.bodySS.getAnimeIndexNo("wait");
        this.deadId = this.bodySS.getAnimeIndexNo("dead");
        this.attackArmEndId = this.bodySS.getAnimeIndexNo("attackArmEnd");
        this.attackArmPreId = this.bodySS.getAnimeIndexNo("attackArmPre");
        this.attackArmWaitId = this.bodySS.getAnimeIndexNo("attackArmWait");
        this.attackFireId = this.bodySS.getAnimeIndexNo("attackFirePre");
        this.attackFirePreId = this.bodySS.getAnimeIndexNo("attackFireWait");
        this.jumpId = this.bodySS.getAnimeIndexNo("jump");
        this.jumpPreId = this.bodySS.getAnimeIndexNo("jumpPre");
        this.jumpEndId = this.bodySS.getAnimeIndexNo("jumpEnd");
        this.jumpWaitId = this.bodySS.getAnimeIndexNo("jumpWait");

        // Head, arm and wing take the body as their target root, in addition to being pinned at
        // the joints.
        this.headSS.setTargetRoot(this.bodySS);
        this.armSS.setTargetRoot(this.bodySS);
        this.wingSS.setTargetRoot(this.bodySS);

        // Starts with 1 hp, so groundBack begins the death sequence as soon as hp falls below 1.
        this.nowHp = 1;
    }
        
    /// <summary>
    /// Fire power, fire speed and thunder power are recomputed for the level only when the base
    /// reset succeeds. A false result makes resetActionCharacter remove the task.
    /// </summary>
    override protected bool resetParameter()
    {
        if (base.resetParameter())
        {
            this.firePow = getLevelModValue(baseFirePower, hardestFirePower);
            this.fireSpd = getLevelModValue(baseFireSpeed, hardestFireSpeed);
            this.thunderPow = getLevelModValue(baseThunderPower, hardestThunderPower);
            return true;
        }
        return false;
    }

    /// <summary>
    /// A total reset revives the enemy with 1 hp; otherwise an enemy with hp 0 or less is removed.
    /// On success it stores the current position as the start, clears speeds and both attacks,
    /// restores the neutral color, starts the wait loop and decides hard mode.
    /// </summary>
    override public void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
			this.nowHp = 1;
		}
		if (this.nowHp > 0)
		{
			if (this.resetParameter())
			{
                this.startPosition = base.transform.position;
				this.groundReset();
				this.fz = 0;
                this.hSpeed = 0;
                this.vSpeed = 0;
                this.headSS.setColor(1f, 0, 0, 0);
                this.headSS.setAnimeActive(true);
                this.bodySS.setColor(1f, 0, 0, 0);
                this.bodySS.setAnimeActive(true);
                this.armSS.setColor(1f, 0, 0, 0);
                this.armSS.setAnimeActive(true);
                this.wingSS.setColor(1f, 0, 0, 0);
                this.wingSS.setAnimeActive(true);
                this.setAnime(this.waitId, 1, 0, this.Speed);
                this.thSta = 0;
                this.frSta = 0;
                this.orderStanceChange = false;
                // Hard mode is fixed here once per reset, so a level change only takes effect at
                // the next reset.
                this.hardMode = (this.nowGameLevel >= this.hardModeDifficulty) ? true : false;
            }
			else
			{
				this.taskOut();
			}
		}
		else
		{
			this.taskOut();
		}
    }

    /// <summary>
    /// Releases the color blend on each container while the references are still held, then clears
    /// every part and joint reference and hands over to the base cleanup.
    /// </summary>
    override public void Final()
    {
        this.headSS.destroyColorBlend();
        this.bodySS.destroyColorBlend();
        this.armSS.destroyColorBlend();
        this.wingSS.destroyColorBlend();
        this.headSS = null;
        this.bodySS = null;
        this.armSS = null;
        this.wingSS = null;
        this.b2h = null;
        this.b2a = null;
        this.b2w = null;
        this.h2b = null;
        this.a2b = null;
        this.w2b = null;
        this.handJoint = null;
        this.mouthJoint = null;
        base.Final();
    }
}
