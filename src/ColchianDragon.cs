/*
 * Runs a ground enemy that switches between a left stance (states 1 and 2) and a right stance
 * (states 3 and 4), using two SpriteStudio containers: the main one plays the start, move and
 * attack animations, and the sub one plays fire animations that spawn StraitEnemyBullet objects
 * from a mouth joint. groundInit looks up the containers and animation indices once.
 * resetActionCharacter, through resetParameter, loads level-scaled values and picks the first
 * stance from the player's side. groundFirst then advances the fz state machine every frame, and
 * each action parks in a waiting state (5 for main, 6 for sub) that jumps to nextSta when its
 * animation ends. The damage-color overrides and death states 1024–1026 share the containers'
 * color channels.
 */
using L2MobTask;
using UnityEngine;

public class ColchianDragon : GroundCharacter
{
    /// <summary>
    /// Each base/hardest pair is resolved by getLevelModValue in resetParameter into firePower,
    /// fireInterval and actionInterval.
    /// </summary>
    public int baseFirePower = 8;

    public int hardestFirePower = -1;

    public int baseFireInterval = 6;

    public int hardestFireInterval = -1;

    public int baseActionIntervalFrame = 30;

    public int hardestActionIntervalFrame = -1;

    public GameObject firePrefab;

    /// <summary>
    /// Plays the start, move and attack animations; only one of mainSS and subSS is active at a
    /// time.
    /// </summary>
    private SpriteStudioContainer mainSS;

    /// <summary>
    /// Plays the left and right fire animations; its joint_mouse part is where bullets spawn.
    /// </summary>
    private SpriteStudioContainer subSS;

    private GameObject fireJoint;

    private int firePower;

    private float fireSpeed;

    private int fireInterval;

    private int actionInterval;

    /// <summary>
    /// Shared counter: frames waited in states 1–4, and frames between shots in state 6.
    /// </summary>
    private int count;

    private int startId;

    private int leftAttackId;

    private int rightAttackId;

    private int moveId;

    private int leftFireId;

    private int rightFireId;

    /// <summary>
    /// Fade level for the death sequence, lowered by 0.016 per frame in state 1026 until it drops
    /// below zero.
    /// </summary>
    private float finalAlpha;

    /// <summary>
    /// Thresholds 35 units either side of the spawn x; a player beyond one of them draws an attack
    /// instead of fire in state 2 or 4.
    /// </summary>
    private float leftCheckPos;

    private float rightCheckPos;

    /// <summary>
    /// State to enter once the current animation in state 0, 5 or 6 finishes.
    /// </summary>
    private int nextSta;

    /// <summary>
    /// Set when an action starts and cleared after its first landing frame, so the shake and
    /// landing sound play once per animation.
    /// </summary>
    private bool landingCheck;

    /// <summary>
    /// Once HP is below 1, the damage, hit, guard and shield tallies are zeroed instead of passing
    /// the hit to the base class, so a dead dragon takes no further hits.
    /// </summary>
    public override void Hit()
    {
        if (nowHp < 1)
        {
            totalDmg = 0;
            totalHit = 0;
            totalGuard = 0;
            totalShield = 0;
            hitResCount = 0;
        }
        else
        {
            base.Hit();
        }
    }

    /// <summary>
    /// Advances one frame of the state machine, then force-updates both containers so their
    /// animation flags are current for the next frame; it always returns true.
    /// </summary>
    public override bool groundFirst()
    {
        switch (fz)
        {
            // Start animation: the first landing frame (flag 1) adds the landing particle and a
            // stronger shake than later landings (7 instead of 4).
            case 0:
                if (landingCheck && mainSS.getAnimeFlag(1) != 0)
                {
                    if (landingParticle != null)
                    {
                        landingParticle.Play();
                    }
                    setYShakeOrder(7f, 0.7f);
                    playSE(159, 1f, 1.2f);
                    landingCheck = false;
                }
                if (mainSS.AnimeEndFlag)
                {
                    fz = nextSta;
                    count = 0;
                }
                break;
            // Left stance, near side. After actionInterval frames, a player to the right of
            // actionPosition makes the dragon move to the right stance (state 3); otherwise it
            // fires and goes on to state 2.
            case 1:
                count++;
                if (count > actionInterval)
                {
                    count = 0;
                    if (actionPosition.x < pl.getPlayerPositon().x)
                    {
                        mainSS.setAnimeActive(true);
                        subSS.setAnimeActive(false);
                        mainSS.setAnime(moveId + 1, 1, 0, Speed);
                        playSE(157, 1f, 0.8f);
                        fz = 5;
                        nextSta = 3;
                        landingCheck = true;
                    }
                    else
                    {
                        mainSS.setAnimeActive(false);
                        subSS.setAnimeActive(true);
                        // Starting the counter at fireInterval makes the first flagged frame of
                        // state 6 fire at once; for example, with fireInterval 6, count becomes 7
                        // (> 6) and a shot spawns, then every 7 flagged frames after that.
                        count = fireInterval;
                        subSS.setAnime(leftFireId, 1, 0, Speed);
                        fz = 6;
                        playSE(157, 1f, 0.8f);
                        nextSta = 2;
                        landingCheck = true;
                    }
                }
                break;
            // Left stance, outer side: a player left of leftCheckPos draws a left attack that
            // returns here; otherwise the other left fire animation plays and control goes back to
            // state 1.
            case 2:
                count++;
                if (count > actionInterval)
                {
                    count = 0;
                    if (leftCheckPos > pl.getPlayerPositon().x)
                    {
                        mainSS.setAnimeActive(true);
                        subSS.setAnimeActive(false);
                        mainSS.setAnime(leftAttackId, 1, 0, Speed);
                        playSE(157, 1f, 0.8f);
                        fz = 5;
                        nextSta = 2;
                        landingCheck = true;
                    }
                    else
                    {
                        mainSS.setAnimeActive(false);
                        subSS.setAnimeActive(true);
                        count = fireInterval;
                        subSS.setAnime(leftFireId + 1, 1, 0, Speed);
                        playSE(157, 1f, 0.8f);
                        fz = 6;
                        nextSta = 1;
                        landingCheck = true;
                    }
                }
                else if (landingCheck && mainSS.getAnimeFlag(1) != 0)
                {
                    setYShakeOrder(4f, 0.7f);
                    playSE(159, 0.7f, 1.2f);
                    landingCheck = false;
                }
                break;
            // Mirror of state 1: a player left of actionPosition sends the dragon back to the left
            // stance, otherwise it fires and goes on to state 4.
            case 3:
                count++;
                if (count > actionInterval)
                {
                    count = 0;
                    if (actionPosition.x > pl.getPlayerPositon().x)
                    {
                        mainSS.setAnimeActive(true);
                        subSS.setAnimeActive(false);
                        mainSS.setAnime(moveId, 1, 0, Speed);
                        playSE(157, 1f, 0.8f);
                        fz = 5;
                        nextSta = 1;
                        landingCheck = true;
                    }
                    else
                    {
                        mainSS.setAnimeActive(false);
                        subSS.setAnimeActive(true);
                        count = fireInterval;
                        subSS.setAnime(rightFireId + 1, 1, 0, Speed);
                        playSE(157, 1f, 0.8f);
                        fz = 6;
                        nextSta = 4;
                        landingCheck = true;
                    }
                }
                else if (landingCheck && mainSS.getAnimeFlag(1) != 0)
                {
                    setYShakeOrder(4f, 0.7f);
                    playSE(159, 0.7f, 1.2f);
                    landingCheck = false;
                }
                break;
            // Mirror of state 2, using rightCheckPos and the right attack.
            case 4:
                count++;
                if (count > actionInterval)
                {
                    count = 0;
                    if (rightCheckPos < pl.getPlayerPositon().x)
                    {
                        mainSS.setAnimeActive(true);
                        subSS.setAnimeActive(false);
                        mainSS.setAnime(rightAttackId, 1, 0, Speed);
                        playSE(157, 1f, 0.8f);
                        fz = 5;
                        nextSta = 4;
                        landingCheck = true;
                    }
                    else
                    {
                        mainSS.setAnimeActive(false);
                        subSS.setAnimeActive(true);
                        subSS.setAnime(rightFireId, 1, 0, Speed);
                        playSE(157, 1f, 0.8f);
                        count = fireInterval;
                        fz = 6;
                        nextSta = 3;
                        landingCheck = true;
                    }
                }
                else if (landingCheck && mainSS.getAnimeFlag(1) != 0)
                {
                    setYShakeOrder(4f, 0.7f);
                    playSE(159, 0.7f, 1.2f);
                    landingCheck = false;
                }
                break;
            // Waits for the main container's animation to end, playing the landing effect on its
            // first landing frame.
            case 5:
                if (mainSS.AnimeEndFlag)
                {
                    fz = nextSta;
                    count = 0;
                }
                else if (landingCheck && mainSS.getAnimeFlag(1) != 0)
                {
                    setYShakeOrder(4f, 0.7f);
                    playSE(159, 0.7f, 1.2f);
                    landingCheck = false;
                }
                break;
            // Waits for the fire animation; bullets spawn only while its flag 0 is set.
            case 6:
                if (subSS.AnimeEndFlag)
                {
                    fz = nextSta;
                    count = 0;
                }
                else if (subSS.getAnimeFlag(0) != 0)
                {
                    count++;
                    if (count > fireInterval)
                    {
                        count = 0;
                        // Aim comes from the mouth joint's z rotation offset by 90 degrees; a
                        // joint at 180 gives 90.
                        float num5 = fireJoint.transform.rotation.eulerAngles.z - 90f;
                        if (num5 < -180f)
                        {
                            num5 += 360f;
                        }
                        GameObject gameObject3 = Object.Instantiate(firePrefab, fireJoint.transform.position, Quaternion.identity);
                        StraitEnemyBullet component3 = gameObject3.GetComponent<StraitEnemyBullet>();
                        component3.initTask();
                        // 0.017453292 converts degrees to radians, so 90 becomes about 1.5708.
                        component3.setBulletParameter(firePower, fireSpeed, 1f, num5 * 0.017453292f, "fire", false);
                        playSE(9, 1f, 0.8f);
                    }
                }
                // Unlike states 5 and 2–4, this landing check also runs on the frame the animation
                // ends.
                if (landingCheck && subSS.getAnimeFlag(1) != 0)
                {
                    setYShakeOrder(4f, 0.7f);
                    playSE(159, 0.7f, 1.2f);
                    landingCheck = false;
                }
                break;
            // Death entry: freezes both animations and advances at once.
            case 1024:
                mainSS.stopAnime();
                subSS.stopAnime();
                playSE(138, 0.7f, 0.7f);
                fz++;
                break;
            // Waits until both containers have no red tint left, decaying it through
            // recoverEnemyDamageColor, then switches to DEC blending and puts the dragon 10 units
            // in front of the SpriteStudio camera layer.
            case 1025:
                if (!(mainSS.red > 0f) && !(subSS.red > 0f))
                {
                    mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    subSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    mainSS.setColor(1f, 0f, 0f, 0f);
                    subSS.setColor(1f, 0f, 0f, 0f);
                    getL2Core().ScrollSystem.setSpriteStudioCameraActive(true);
                    getL2Core().ScrollSystem.getSSCameraControll().setColor(1f, 1f, 1f, 1f);
                    zDrawOffset = getL2Core().ScrollSystem.SpriteStudioLayerZ - 10f;
                    finalAlpha = 1f;
                    fz++;
                }
                else
                {
                    recoverEnemyDamageColor();
                }
                break;
            // Fade-out: finalAlpha goes from 1 below 0 in 63 frames, after which the camera layer
            // is turned off and the task ends.
            case 1026:
                finalAlpha -= 0.016f;
                if (finalAlpha < 0f)
                {
                    getL2Core().ScrollSystem.setSpriteStudioCameraActive(false);
                    zDrawOffset = 0f;
                    taskDead();
                    taskOut();
                }
                else
                {
                    // Red rises 0.016 and green and blue rise 0.032 per frame, clamped at 1, so
                    // green and blue reach full about twice as fast as red.
                    float num = mainSS.red;
                    float num2 = mainSS.green;
                    num += 0.016f;
                    if (num > 1f)
                    {
                        num = 1f;
                    }
                    num2 += 0.032f;
                    if (num2 > 1f)
                    {
                        num2 = 1f;
                    }
                    mainSS.setColor(1f, num, num2, num2);
                    subSS.setColor(1f, num, num2, num2);
                    getL2Core().ScrollSystem.getSSCameraControll().setColor(finalAlpha, 1f, 1f, 1f);
                }
                break;
        }
        mainSS.forceUpdate();
        subSS.forceUpdate();
        return true;
    }

    /// <summary>
    /// Damage flash: sets red to full and green to 0, keeping alpha and blue; both containers copy
    /// mainSS's values so they stay in step.
    /// </summary>
    protected override void changeEnemyDamageColor()
    {
        float alpha = mainSS.alpha;
        mainSS.setColor(alpha, 1f, 0f, mainSS.blue);
        subSS.setColor(alpha, 1f, 0f, mainSS.blue);
    }

    /// <summary>
    /// Fades red and blue by 0.08 per call toward 0 (a full red needs 13 calls) and writes the
    /// color only while either is still above 0.
    /// </summary>
    protected override void recoverEnemyDamageColor()
    {
        bool flag = false;
        float num = mainSS.alpha;
        float num2 = mainSS.blue;
        float num3 = mainSS.red;
        if (num3 > 0f)
        {
            flag = true;
            num3 -= 0.08f;
            if (num3 < 0f)
            {
                num3 = 0f;
            }
        }
        else
        {
            num3 = 0f;
        }
        if (num2 > 0f)
        {
            flag = true;
            num2 -= 0.08f;
            if (num2 < 0f)
            {
                num2 = 0f;
            }
        }
        else
        {
            num2 = 0f;
        }
        if (flag)
        {
            mainSS.setColor(num, num3, 0f, num2);
            subSS.setColor(num, num3, 0f, num2);
        }
    }

    /// <summary>
    /// Sets blue to full while keeping the current red, using the same channel layout as the damage
    /// flash.
    /// </summary>
    protected override void changeEnemyNoDamageColor()
    {
        float alpha = mainSS.alpha;
        mainSS.setColor(alpha, mainSS.red, 0f, 1f);
        subSS.setColor(alpha, mainSS.red, 0f, 1f);
    }

    protected override void enemyDownColorChange()
    {
    }

    /// <summary>
    /// Sends the state machine to deadSta once HP is gone, unless fz is already at or past it.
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
    /// One-time setup: both containers start in ADD blend with zero color and stay inactive until
    /// resetActionCharacter runs.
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
        subSS = SSContainers[1];
        subSS.initSSData();
        subSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        subSS.setColor(1f, 0f, 0f, 0f);
        subSS.setAnimeActive(false);
        // groundFirst and resetActionCharacter also use the index after each of these (startId +
        // 1, moveId + 1, leftFireId + 1, rightFireId + 1) as a second variant.
        startId = mainSS.getAnimeIndexNo("startL");
        leftAttackId = mainSS.getAnimeIndexNo("leftAttack");
        rightAttackId = mainSS.getAnimeIndexNo("rightAttack");
        moveId = mainSS.getAnimeIndexNo("moveL");
        leftFireId = subSS.getAnimeIndexNo("leftL");
        rightFireId = subSS.getAnimeIndexNo("rightL");
        fireJoint = subSS.getPartsJointObject("joint_mouse");
        pl = sys.getPlayer();
        // Measured from the spawn transform, so the thresholds do not move with the dragon.
        leftCheckPos = base.transform.position.x - 35f;
        rightCheckPos = base.transform.position.x + 35f;
        renderCheckSkip = true;
        nowHp = 1;
    }

    /// <summary>
    /// Only when the base reset succeeds are the level-scaled values loaded; fireSpeed is fixed at
    /// 2.
    /// </summary>
    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            actionInterval = getLevelModValue(baseActionIntervalFrame, hardestActionIntervalFrame);
            firePower = getLevelModValue(baseFirePower, hardestFirePower);
            fireInterval = getLevelModValue(baseFireInterval, hardestFireInterval);
            fireSpeed = 2f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// A total reset revives the dragon with 1 HP; a dead one, or one whose parameters fail to
    /// reset, is removed with taskOut.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            nowHp = 1;
        }
        if (nowHp <= 0)
        {
            taskOut();
        }
        else if (resetParameter())
        {
            groundReset();
            zDrawOffset = 0f;
            getL2Core().ScrollSystem.setSpriteStudioCameraActive(false);
            fz = 0;
            count = 0;
            hSpeed = 0f;
            vSpeed = 0f;
            mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
            mainSS.setColor(1f, 0f, 0f, 0f);
            mainSS.setAnimeActive(true);
            subSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
            subSS.setColor(1f, 0f, 0f, 0f);
            subSS.stopAnime();
            subSS.setAnimeActive(false);
            landingCheck = true;
            // The player's side picks the facing, the start animation variant and which stance (1
            // or 3) follows it.
            if (pl.getPlayerPositon().x < actionPosition.x)
            {
                MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
                mainSS.setAnime(startId, 1, 0, Speed);
                nextSta = 1;
            }
            else
            {
                MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
                mainSS.setAnime(startId + 1, 1, 0, Speed);
                nextSta = 3;
            }
        }
        else
        {
            taskOut();
        }
    }

    /// <summary>
    /// Releases the containers' color blends and clears the references before the base cleanup.
    /// </summary>
    public override void Final()
    {
        mainSS.destroyColorBlend();
        mainSS = null;
        subSS.destroyColorBlend();
        subSS = null;
        fireJoint = null;
        base.Final();
    }
}
