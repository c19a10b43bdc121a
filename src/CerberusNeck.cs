/*
 * Drives one head-and-neck pair of the Cerberus boss: two SpriteStudio containers tied to a joint
 * on the body's main container and re-aligned every frame. The body calls setParent once and
 * setNeckStart on each start, and the neck then loops its fire cycle in groundFirst. groundBack
 * turns damage into a flinch or a death sequence, and the death sequence reports back through
 * parent.neckDownCallback. The later stages, started by startDead2, startDead3 and finishNeck, are
 * only entered on the body's call. Stop, hide and reset requests are ignored unless they come
 * through the head-prefixed methods the body uses.
 */
using System;
public class CerberusNeck : L2MobTask.GroundCharacter
{
    private L2MobTask.SpriteStudioContainer neckSS;
    private L2MobTask.SpriteStudioContainer headSS;

    private UnityEngine.GameObject n2h;//neck to head
    private UnityEngine.GameObject h2n;//head to neck
    private UnityEngine.GameObject n2b;//neck to main body
    private UnityEngine.GameObject b2n;//main body to neck

    /// <summary>
    /// The body this neck is linked to; it supplies the root container and receives the death
    /// callback.
    /// </summary>
    private Cerberus parent;

    private UnityEngine.GameObject firePrefab;
    private UnityEngine.GameObject fireJoint;

    private int firePow;
    private float fireSpd;

    private int deadId;
    private int dead2Id;
    private int dead3Id;
    private int neckId;
    private int damageId;
    private int attackId;
    private int startId;
    private int wait2Id;

    /// <summary>
    /// count times the wait between attacks, and fireSta steps through the attack inside stage 1.
    /// </summary>
    private int count;
    private int fireSta;

    private bool hardmode;

    /// <summary>
    /// Makes the stage 6 shake and sound play only once per death.
    /// </summary>
    private bool efxFlg;

    /// <summary>
    /// Both containers always get the same animation index, timing and speed, so they play in step.
    /// </summary>
    private void setAnime(int id, int loop, int frame, float spd)
    {
        headSS.setAnime(id, loop, frame, spd);
        neckSS.setAnime(id, loop, frame, spd);
    }

    private void setCompletionAnime(int id, int startFrame, int moveFrames, float spd)
    {
        headSS.setCompletionAnime(id, startFrame, moveFrames, spd);
        neckSS.setCompletionAnime(id, startFrame, moveFrames, spd);
    }

    /// <summary>
    /// The body joint sets the whole neck's rotation and position. The head joint's rotation is
    /// then copied onto the neck-side joint, and the head is moved so the two joints meet.
    /// </summary>
    private void fixAnimePosition()
    {
        headSS.forceUpdate();
        neckSS.forceUpdate();
        gameObject.transform.rotation = b2n.transform.rotation;
        neckSS.jointToOtherParts(n2b, b2n);
        n2h.transform.rotation = h2n.transform.rotation;
        headSS.jointToOtherParts(h2n, n2h);
    }

    private void fireAction()
    {
        NidHoggFire fireObj;
        // The head joint's z rotation, in degrees, is converted to radians for the fireball
        // direction.
        float dir = fireJoint.transform.rotation.eulerAngles.z * 0.017453292f;
        fireObj = UnityEngine.Object.Instantiate(firePrefab, fireJoint.transform.position, UnityEngine.Quaternion.identity).GetComponent<NidHoggFire>();
        fireObj.initTask();
        fireObj.setFireParameter(firePow, fireSpd, dir);
        // Hard mode adds two more fireballs at 20 degrees either side of the first.
        if (hardmode)
        {
            float angleStep = 20f * 0.017453292f;
            fireObj = UnityEngine.Object.Instantiate(firePrefab, fireJoint.transform.position, UnityEngine.Quaternion.identity).GetComponent<NidHoggFire>();
            fireObj.initTask();
            fireObj.setFireParameter(firePow, fireSpd, dir - angleStep);
            fireObj = UnityEngine.Object.Instantiate(firePrefab, fireJoint.transform.position, UnityEngine.Quaternion.identity).GetComponent<NidHoggFire>();
            fireObj.initTask();
            fireObj.setFireParameter(firePow, fireSpd, dir + angleStep);
        }
        playSE(46, 1f, 0.9f);
    }

    /// <summary>
    /// Sets red to full while keeping the neck's alpha and blue, and copies the same colour to the
    /// head.
    /// </summary>
    protected override void changeEnemyDamageColor()
    {
        float a = neckSS.alpha;
        neckSS.setColor(a, 1f, 0f, neckSS.blue);
        headSS.setColor(a, 1f, 0f, neckSS.blue);
    }

    protected override void recoverEnemyDamageColor()
    {
        // Each call lowers red and blue by 0.08, stopping at 0, so a full red flash clears in 13
        // frames.
        float r, b, a;
        bool cf = false;

        a = neckSS.alpha;
        if (neckSS.red > 0f)
        {
            cf = true;
            r = neckSS.red - 0.08f;
            if (r < 0f)
            {
                r = 0f;
            }
        }
        else
        {
            r = 0f;
        }
        if (neckSS.blue > 0f)
        {
            cf = true;
            b = neckSS.blue - 0.08f;
            if (b < 0f)
            {
                b = 0f;
            }
        }
        else
        {
            b = 0f;
        }

        // The colour is written only while a channel was above zero; once clear, the call changes
        // nothing.
        if (cf)
        {
            neckSS.setColor(a, r, 0f, b);
            headSS.setColor(a, r, 0f, b);
        }
    }

    /// <summary>
    /// Head index 0 and 1 pick the A and B joints, and any other value picks C. Both containers
    /// follow the body's main container in every case.
    /// </summary>
    public void setParent(Cerberus p, int headId, UnityEngine.GameObject fire)
    {
        string headName = string.Empty;
        string neckName = string.Empty;
        string jointName = string.Empty;
        firePrefab = fire;
        L2MobTask.SpriteStudioContainer rootSs = p.getMainSS();
        parent = p;
        switch (headId)
        {
            case 0:
                headName = "joint_headA";
                neckName = "joint_neckA";
                jointName = "jointA";
                neckSS.setTargetRoot(rootSs);
                headSS.setTargetRoot(rootSs);
                zDrawOffset = 0f;
                break;
            case 1:
                headName = "joint_headB";
                neckName = "joint_neckB";
                jointName = "jointB";
                zDrawOffset = 0f;
                neckSS.setTargetRoot(rootSs);
                headSS.setTargetRoot(rootSs);
                break;
            default:
                headName = "joint_headC";
                neckName = "joint_neckC";
                jointName = "jointC";
                neckSS.setTargetRoot(rootSs);
                headSS.setTargetRoot(rootSs);
                zDrawOffset = 0f;
                break;
        }
        // The head joint name links neck and head, and the neck joint name links body and neck.
        // The fire joint gives the fireball's origin and aim.
        this.n2h = neckSS.getPartsJointObject(headName);
        this.h2n = headSS.getPartsJointObject(headName);
        this.b2n = rootSs.getPartsJointObject(neckName);
        this.n2b = neckSS.getPartsJointObject(neckName);
        fireJoint = headSS.getPartsJointObject(jointName);
    }

    /// <summary>
    /// Loads the level values and hard-mode flag and starts the start animation. Setting fz to 4
    /// makes the end of that animation lead into the neck loop and fire cycle.
    /// </summary>
    public void setNeckStart(int pow, float spd, bool hard)
    {
        resetParameter();
        hardmode = hard;
        firePow = pow;
        fireSpd = spd;
        neckSS.setColor(1f, 0f, 0f, 0f);
        neckSS.setAnimeActive(true);
        headSS.setColor(1f, 0f, 0f, 0f);
        headSS.setAnimeActive(true);
        setAnime(startId, 1, 0, Speed);
        fixAnimePosition();
        zDrawOffset = 0f;
        fz = 4;
    }



    /// <summary>
    /// Sets stage 9, which waits for dead2 to end and then idles in wait2.
    /// </summary>
    public void startDead2()
    {
        setAnime(dead2Id, 1, 0, Speed);
        fz = 9;
    }

    /// <summary>
    /// Blends into dead3 over 30 frames with speed fixed at 1, and hands control to the DeadSTANo
    /// stage.
    /// </summary>
    public void startDead3()
    {
        setCompletionAnime(dead3Id, 0, 30, 1f);
        fz = DeadSTANo;
    }

    public void cerberusDead()
    {
        taskDead();
    }

    public override bool groundFirst()
    {
        // Per-frame stage machine for the neck; fixAnimePosition runs after every stage.
        switch (fz)
        {
            // Stage 0 is set by setNeckOut, so the next frame removes this neck's task.
            case 0:
                taskOut();
                break;
            case 1:
                switch (fireSta)
                {
                    case 0:
                        count++;
                        if (count > 30)
                        {
                            // After 30 idle frames, four listed random values step the count back
                            // 5, so the roll is tried again 5 frames later. Any other value starts
                            // an attack.
                            switch (L2MobTask.MoveCharacterBase.getRandom(10))
                            {
                                case 0:
                                case 2:
                                case 5:
                                case 9:
                                    count -= 5;
                                    break;
                                default:
                                    // The attack blends in over 5 frames, then plays once. Flag 0
                                    // in it fires the shot, and its end returns to the neck loop
                                    // with a fresh count.
                                    headSS.setCompletionAnime(attackId, 0, 5, Speed);
                                    count = 0;
                                    fireSta++;
                                    break;
                            }
                        }
                        break;
                    case 1:
                        if (headSS.AnimeEndFlag)
                        {
                            headSS.setAnime(attackId, 1, 0, Speed);
                            fireSta++;
                        }
                        break;
                    case 2:
                        if (headSS.getAnimeFlag(0) != 0)
                        {
                            fireAction();
                            fireSta++;
                        }
                        break;
                    default:
                        if (headSS.AnimeEndFlag)
                        {
                            headSS.setAnime(neckId, 0, 0, Speed);
                            count = 0;
                            fireSta = 0;
                        }
                        break;
                }
                break;
            // Flinch: blend into damage over 5 frames, play it once, then stage 4 returns to the
            // neck loop.
            case 2:
                setCompletionAnime(damageId, 0, 5, Speed);
                fz++;
                break;
            case 3:
                if (neckSS.AnimeEndFlag)
                {
                    setAnime(damageId, 1, 0, Speed);
                    fz++;
                }
                break;
            // Shared by the start animation and the flinch: when the current animation ends, the
            // neck loop and a fresh fire cycle begin.
            case 4:
                if (neckSS.AnimeEndFlag)
                {
                    setAnime(neckId, 0, 0, Speed);
                    fz = 1;
                    fireSta = 0;
                    count = 0;
                }
                break;
            // Death: blend into dead over 10 frames with a damage flash that fades over the next
            // stages.
            case 5:
                setCompletionAnime(deadId, 0, 10, Speed);
                changeEnemyDamageColor();
                playSE(255, 1f, 0.8f);
                efxFlg = true;
                fz++;
                break;
            case 6:
                recoverEnemyDamageColor();
                if (neckSS.AnimeEndFlag)
                {
                    setAnime(deadId, 1, 0, Speed);
                    fz++;
                }
                else if (efxFlg && neckSS.getAnimeFlag(1) != 0)
                {
                    efxFlg = false;
                    playSE(159, 0.7f, 0.8f);
                    setYShakeOrder(5f, 0.7f);
                }
                break;
            case 7:
                recoverEnemyDamageColor();
                if (neckSS.AnimeEndFlag)
                {
                    // The parent is told only after the dead animation ends, once per neck, since
                    // the next stage never returns here.
                    parent.neckDownCallback();
                    fz++;
                }
                break;
            case 8:
                recoverEnemyDamageColor();
                break;
            // Waits for dead2 to end, then rests in wait2; stage 10 does nothing until the body
            // calls startDead3.
            case 9:
                if (neckSS.AnimeEndFlag)
                {
                    setAnime(wait2Id, 0, 0, Speed);
                    fz++;
                }
                break;
            case 10:
                break;
            case 1024://final start
                // When the dead3 blend ends, dead3 plays and the neck is drawn 10 units in front
                // of the SpriteStudio layer, matching the body's final stage.
                if (neckSS.AnimeEndFlag)
                {
                    setAnime(dead3Id, 1, 0, 1f);
                    zDrawOffset = getL2Core().ScrollSystem.SpriteStudioLayerZ - 10f;
                    fz++;
                }
                break;
            // Raises the red channel 0.016 per frame up to 1, as the body does in its final fade.
            case 1025:
                float col = neckSS.red;
                col += 0.016f;
                if (col > 1f)
                {
                    col = 1f;
                }
                neckSS.setColor(1f, col, 0f, 0f);
                headSS.setColor(1f, col, 0f, 0f);

                break;
        }
        fixAnimePosition();
        return true;
    }

    /// <summary>
    /// Called by the body when its fade finishes.
    /// </summary>
    public void finishNeck()
    {
        taskDead();
        taskOut();
    }

    public override bool groundBack()
    {
        // Damage only changes stage before stage 5, so dying, dead and later necks ignore it. Zero
        // HP wins over the flinch, which needs total damage above 2.
        if (fz < 5)
        {
            if (nowHp < 1)
            {
                fz = 5;
            }
            else if (totalDmg > 2)
            {
                fz = 2;
            }
        }
        return true;
    }



    public override void groundInit()
    {
        // Containers 0 and 1 are the neck and head, with additive blending and zero colour, and
        // they stay inactive until setNeckStart.
        width = 60f;
        height = 60f;
        gravity = 0.125f;
        neckSS = SSContainers[0];
        neckSS.initSSData();
        neckSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        neckSS.setColor(1, 0f, 0f, 0f);
        neckSS.setAnimeActive(false);
        headSS = SSContainers[1];
        headSS.initSSData();
        headSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        headSS.setColor(1, 0f, 0f, 0f);
        headSS.setAnimeActive(false);

        // The head object is parented to the neck object, so it moves with the neck between the
        // per-frame joint fixes.
        headSS.MyObject.transform.SetParent(gameObject.transform);

        // Indexes are read from the neck container and also passed to the head. The attack uses
        // the animation named fire.
        deadId = neckSS.getAnimeIndexNo("dead");
        dead2Id = neckSS.getAnimeIndexNo("dead2");
        dead3Id = neckSS.getAnimeIndexNo("dead3");
        neckId = neckSS.getAnimeIndexNo("neck");
        damageId = neckSS.getAnimeIndexNo("damage");
        attackId = neckSS.getAnimeIndexNo("fire");
        startId = neckSS.getAnimeIndexNo("start");
        wait2Id = neckSS.getAnimeIndexNo("wait2");
        locMode = L2MobTask.MoveCharacterBase.LocationMode.FLY;
        renderCheckSkip = true;
        nowHp = 1;
    }
    /// <summary>
    /// Left empty because the body starts and removes necks through setNeckStart and setNeckOut.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {

    }
    /// <summary>
    /// Empty, so only headStopTask, called by the body, stops this neck.
    /// </summary>
    public override void stopTask(bool stop)
    {
    }
    public void headStopTask(bool stop)
    {
        base.stopTask(stop);
    }
    /// <summary>
    /// Empty, so only headHideSpriteStudio, called by the body, hides this neck.
    /// </summary>
    public override void hideSpriteStudio()
    {

    }
    public void headHideSpriteStudio()
    {
        base.hideSpriteStudio();
    }

    /// <summary>
    /// Stops movement and animation and sets stage 0, so the next groundFirst removes the task.
    /// </summary>
    public void setNeckOut()
    {
        fz = 0;
        fireSta = 0;
        this.hSpeed = 0f;
        vSpeed = 0f;
        neckSS.setColor(1f, 0f, 0f, 0f);
        neckSS.setAnimeActive(false);
        headSS.setColor(1f, 0f, 0f, 0f);
        headSS.setAnimeActive(false);
    }

    // -=-=-=--=--=-=-=--=--=-=-=-=
    // ===============
    // task destruct
    public override void Final()
    {
        // Each container's colour blend is destroyed before its reference is dropped, and then the
        // base class finishes.
        neckSS.destroyColorBlend();
        neckSS = null;
        headSS.destroyColorBlend();
        headSS = null;
        h2n = null;
        n2h = null;
        n2b = null;
        b2n = null;
        base.Final();
    }

    // ===============
}
