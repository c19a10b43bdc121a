/*
 * Drives a three-part spider enemy whose head, body and tail sprite containers are animated in
 * lockstep and re-joined to the body on every living frame. groundFirst runs a state machine on
 * fz: state 0 waits and measures the horizontal gap to the player, then walks, sprays poison
 * (states 2–3) or fires a web shot aimed at the player (states 4–5), and state 1 lets one walk
 * play out. resetActionCharacter needs the containers and animation ids that groundInit caches,
 * and resetParameter supplies the shot powers and speeds. groundBack moves fz into the death state
 * once hit points drop below 1.
 */
using L2Base;

using L2MobTask;

using System;
using UnityEngine;

public class Arachne : GroundCharacter
{
    /// <summary>
    /// Game level at or above which resetActionCharacter sets hardMode.
    /// </summary>
    public int hardModeDifficulty;
    /// <summary>
    /// Base and hardest values for the poison shot; resetParameter passes each pair to
    /// getLevelModValue to get poisonPow and poisonSpd.
    /// </summary>
    public int basePoisonPower = 2;
    public int hardertPoisonPower = -1;
    public float basePoisonSpeed = 1f;
    public float hardestPoisonSpeed = -1f;
    public GameObject poisonPrefab;
    /// <summary>
    /// Base and hardest values for the web shot, turned into stringPow and stringSpd the same way.
    /// </summary>
    public int baseStringPower = 6;
    public int hardestStringPower = -1;
    public float baseStringSpeed = 4f;
    public float hardestStringSpeed = -1f;
    public GameObject stringPrefab;
    /// <summary>
    /// The body container is the reference for color and animation ids; head and tail follow it
    /// through setTargetRoot and fixAnimeParts.
    /// </summary>
    private SpriteStudioContainer headSS;
    private SpriteStudioContainer bodySS;
    private SpriteStudioContainer tailSS;
    /// <summary>
    /// Matching joint objects: h2b and b2h are the neck joint on head and body, t2b and b2t the
    /// tail joint on tail and body, and fixAnimeParts uses each pair to attach a part to the body.
    /// </summary>
    private GameObject h2b;
    private GameObject b2h;
    private GameObject t2b;
    private GameObject b2t;
    private GameObject poisonJoint;
    private GameObject mouthJoint;
    private GameObject webJoint;
    /// <summary>
    /// Animation indices looked up on the body container in groundInit and passed unchanged to all
    /// three containers.
    /// </summary>
    private int deadId;
    private int attack1Id;
    private int attack1PreId;
    private int attack2Id;
    private int attack2PreId;
    private int waitId;
    private int walkId;
    /// <summary>
    /// Shot values computed in resetParameter and read each time a bullet is created.
    /// </summary>
    private int poisonPow;
    private float poisonSpd;
    private int stringPow;
    private float stringSpd;
    private bool hardMode;
    /// <summary>
    /// Horizontal walk speed, 0.7 × Speed, set on every reset; for example 1.4 when Speed is 2.
    /// </summary>
    private float walkSpd;
    /// <summary>
    /// Frame counter, used both as the wait delay in state 0 and as the shot interval in state 3.
    /// </summary>
    private int count;

    /// <summary>
    /// Tints every part with full red added under the ADD blend mode, keeping the body's current
    /// alpha and blue so a fade already in progress is not undone.
    /// </summary>
    protected override void changeEnemyDamageColor()
    {
        float a = this.bodySS.alpha;
        this.headSS.setColor(a, 1f, 0.0f, this.bodySS.blue);
        this.bodySS.setColor(a, 1f, 0.0f, this.bodySS.blue);
        this.tailSS.setColor(a, 1f, 0.0f, this.bodySS.blue);
    }

    /// <summary>
    /// Called repeatedly to fade the damage tint. Red and blue each drop 0.08 per call and are
    /// clamped at 0, so a full red of 1.0 reaches 0 on the 13th call (1 − 12×0.08 = 0.04, then
    /// clamped).
    /// </summary>
    protected override void recoverEnemyDamageColor()
    {
        bool flag = false;
        float new_alpha = this.bodySS.alpha;
        float new_red;
        if (this.bodySS.red > 0.0f)
        {
            flag = true;
            new_red = this.bodySS.red - 0.08f;
            if (new_red < 0.0f)
                new_red = 0.0f;
        }
        else
            new_red = 0.0f;
        float new_blue;
        if (this.bodySS.blue > 0.0f)
        {
            flag = true;
            new_blue = this.bodySS.blue - 0.08f;
            if (new_blue < 0.0f)
                new_blue = 0.0f;
        }
        else
            new_blue = 0.0f;
        // Once both channels are already 0 nothing is written, so idle calls make no setColor
        // calls.
        if (!flag)
            return;
        this.headSS.setColor(new_alpha, new_red, 0.0f, new_blue);
        this.bodySS.setColor(new_alpha, new_red, 0.0f, new_blue);
        this.tailSS.setColor(new_alpha, new_red, 0.0f, new_blue);
    }

    /// <summary>
    /// Death fade: alpha drops 0.034 per call while the red tint keeps decaying and blue is
    /// cleared. Starting from alpha 1, the 30th call would give −0.02, so that call removes the
    /// task through taskOut instead of drawing.
    /// </summary>
    protected override void enemyDownColorChange()
    {
        float alpha = this.bodySS.alpha;
        if (alpha > 0.0f)
        {
            float alpha1 = alpha - 0.034f;
            if (alpha1 > 0.0f)
            {
                float red = this.bodySS.red;
                if (red > 0.0f)
                {
                    red = this.bodySS.red - 0.08f;
                    if (red < 0.0f)
                        red = 0.0f;
                }
                this.headSS.setColor(alpha1, red, 0.0f, 0.0f);
                this.bodySS.setColor(alpha1, red, 0.0f, 0.0f);
                this.tailSS.setColor(alpha1, red, 0.0f, 0.0f);
            }
            else
                this.taskOut();
        }
        else
            this.taskOut();
    }

    /// <summary>
    /// Every container gets the same index, so head, body and tail must list their animations in
    /// the same order.
    /// </summary>
    private void setAnime(int id, int loop, int start, float spd)
    {
        this.headSS.setAnime(id, loop, start, spd);
        this.bodySS.setAnime(id, loop, start, spd);
        this.tailSS.setAnime(id, loop, start, spd);
    }

    private void startWalk()
    {
        // LEFT plays walkId with a negative hSpeed and any other direction plays walkId + 1 with
        // a positive one, so the animation after "walkL" must be its mirror.
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.LEFT:
                this.setAnime(this.walkId, 1, 0, this.Speed);
                this.hSpeed = -this.walkSpd;
                break;
            default:
                this.setAnime(this.walkId + 1, 1, 0, this.Speed);
                this.hSpeed = this.walkSpd;
                break;
        }
        // State 1 waits for the walk animation's end flag, so one walk lasts one play of that
        // animation before the spider returns to waiting.
        this.fz = 1;
    }

    /// <summary>
    /// Spawns one poison drop at the mouth joint. The aim is −230° plus a random offset in 5° steps
    /// up to 45°, so shots land between −230° and −185°. In the radian convention the web shot gets
    /// from Atan2, that range is leftward and above the horizontal. A roll with no case keeps
    /// −230°.
    /// </summary>
    private void shotPoison()
    {
        StraitEnemyBullet component = UnityEngine.Object.Instantiate<GameObject>(this.poisonPrefab, this.mouthJoint.transform.position, UnityEngine.Quaternion.identity).GetComponent<StraitEnemyBullet>();
        component.initTask();
        this.playSE(52, 1f, 0.9f);
        float angle = -230f;
        switch (MoveCharacterBase.getRandom(10))
        {
            case 0:
                angle = angle + 5f;
                break;
            case 1:
                angle = angle + 35f;
                break;
            case 2:
                angle = angle + 45f;
                break;
            case 3:
                angle = angle + 20f;
                break;
            case 4:
                angle = angle + 15f;
                break;
            case 5:
                angle = angle + 40f;
                break;
            case 6:
                angle = angle + 25f;
                break;
            case 7:
                angle = angle + 30f;
                break;
            case 8:
                angle = angle + 10f;
                break;
        }
        // Degrees are converted to radians before the angle is passed on.
        component.setBulletParameter(this.poisonPow, this.poisonSpd, 1f, angle * ((float)Math.PI / 180f), "poison", false);
    }

    /// <summary>
    /// Per-frame logic. The death check comes first so a dead spider never runs the attack states,
    /// and once fz passes DeadSTANo the method returns before fixAnimeParts.
    /// </summary>
    public override bool groundFirst()
    {
        // First death frame: fz is advanced past DeadSTANo so this block runs only once, then the
        // red tint and the dead animation start.
        if (this.fz == DeadSTANo)
        {
            ++this.fz;
            this.taskDeadNoFlag();
            this.changeEnemyDamageColor();
            this.setAnime(this.deadId, 1, 0, 1f);
            this.playSE(137, 1f, 1f);
            return true;
        }
        if (this.fz > DeadSTANo)
            return true;
        if (this.locMode == MoveCharacterBase.LocationMode.GROUND)
        {
            // Behavior runs only when the previous frame was also grounded; the landing frame just
            // plays the dust particle.
            if (this.preLocMode == MoveCharacterBase.LocationMode.GROUND)
            {
                switch (this.fz)
                {
                    case 0:
                        ++this.count;
                        // num is positive when the player is to the left. For example, a spider at
                        // 300 and a player at 220 give 80, which is in the 40–90 band and starts
                        // the poison attack once count exceeds 30.
                        float num = this.actionPosition.x - this.pl.getPlayerPositon().x;
                        // A player to the right gets an immediate walk toward them, without the
                        // 30-frame delay.
                        if (num < 0.0f)
                        {
                            this.MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
                            this.startWalk();
                            break;
                        }
                        if (this.count <= 30)
                            break;
                        if (num < 40.0f)
                        {
                            // Closer than 40 units it walks away to make room, since a direction
                            // of RIGHT gives a positive hSpeed in startWalk.
                            this.MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
                            this.startWalk();
                            break;
                        }
                        // From 40 up to 90 the spider uses the poison attack, whose every roll in
                        // shotPoison aims leftward.
                        if (num < 90.0f)
                        {
                            this.setAnime(this.attack1PreId, 1, 0, this.Speed);
                            this.fz = 2;
                            break;
                        }
                        // Beyond 150 it fires the web shot; a gap from 90 to 150 falls through to
                        // walking left toward the player.
                        if (num > 150.0f)
                        {
                            this.MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
                            this.setAnime(this.attack2PreId, 1, 0, this.Speed);
                            this.fz = 4;
                            break;
                        }
                        this.MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
                        this.startWalk();
                        break;
                    case 1:
                        if (!this.bodySS.AnimeEndFlag)
                            break;
                        this.setAnime(this.waitId, 0, 0, this.Speed);
                        this.fz = 0;
                        this.count = 0;
                        this.hSpeed = 0.0f;
                        this.vSpeed = 0.0f;
                        break;
                    case 2:
                        if (!this.bodySS.AnimeEndFlag)
                            break;
                        this.setAnime(this.attack1Id, 1, 0, this.Speed);
                        this.fz = 3;
                        // Starting count at 5 makes the first poison drop fire on the first frame
                        // of state 3.
                        this.count = 5;
                        break;
                    case 3:
                        if (!this.bodySS.AnimeEndFlag)
                        {
                            // While the attack animation plays, a drop fires on every sixth frame,
                            // as count climbs from 1 to 6 after each reset to 0.
                            ++this.count;
                            if (this.count <= 5)
                                break;
                            this.count = 0;
                            this.shotPoison();
                            break;
                        }
                        // count keeps its leftover 0–5 here, which shortens the next 30-frame wait
                        // in state 0 by that many frames.
                        this.setAnime(this.waitId, 0, 0, this.Speed);
                        this.fz = 0;
                        break;
                    case 4:
                        if (!this.bodySS.AnimeEndFlag)
                            break;
                        // Aims from the tail's web joint at a point 10 units above the player,
                        // using Atan2 to get a radian angle.
                        Vector3 vector3 = this.pl.getPlayerPositon();
                        vector3.y += 10f;
                        float angle = Mathf.Atan2(vector3.y - this.webJoint.transform.position.y, vector3.x - this.webJoint.transform.position.x);
                        StraitEnemyBullet component = UnityEngine.Object.Instantiate<GameObject>(this.stringPrefab, this.webJoint.transform.position, UnityEngine.Quaternion.identity).GetComponent<StraitEnemyBullet>();
                        component.initTask();
                        component.setBulletParameter(this.stringPow, this.stringSpd, 1f, angle, "string", true);
                        this.playSE(71, 0.8f, 1.2f);
                        this.setAnime(this.attack2Id, 1, 0, this.Speed);
                        ++this.fz;
                        break;
                    case 5:
                        if (!this.bodySS.AnimeEndFlag)
                            break;
                        // After the web shot the spider faces the player and takes one walk before
                        // waiting again.
                        if (this.actionPosition.x < this.pl.getPlayerPositon().x)
                            this.MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
                        else
                            this.MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
                        this.startWalk();
                        break;
                }
            }
            else
                this.landingParticle.Play();
        }
        // Re-attaches head and tail to the body's joints after this frame's movement and animation
        // changes.
        this.fixAnimeParts();
        return true;
    }

    /// <summary>
    /// The fz &lt; deadSta test keeps a dead spider from being put back into the death state on
    /// later frames.
    /// </summary>
    public override bool groundBack()
    {
        if (this.fz < this.deadSta && this.nowHp < 1)
            this.fz = this.deadSta;
        return true;
    }

    /// <summary>
    /// Caches containers, joints and animation ids. The parts stay inactive with no added tint
    /// (alpha 1, red, green and blue 0 under ADD blending) until resetActionCharacter runs.
    /// </summary>
    public override void groundInit()
    {
        this.width = 50f;
        this.height = 36f;
        this.gravity = 0.25f;
        this.headSS = this.SSContainers[0];
        this.headSS.initSSData();
        this.headSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        this.headSS.setColor(1f, 0.0f, 0.0f, 0.0f);
        this.headSS.setAnimeActive(false);
        this.bodySS = this.SSContainers[1];
        this.bodySS.initSSData();
        this.bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        this.bodySS.setColor(1f, 0.0f, 0.0f, 0.0f);
        this.bodySS.setAnimeActive(false);
        this.tailSS = this.SSContainers[2];
        this.tailSS.initSSData();
        this.tailSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        this.tailSS.setColor(1f, 0.0f, 0.0f, 0.0f);
        this.tailSS.setAnimeActive(false);
        // Head and tail are rooted to the body, so the body alone drives where they are placed.
        this.headSS.setTargetRoot(this.bodySS);
        this.tailSS.setTargetRoot(this.bodySS);
        this.h2b = this.headSS.getPartsJointObject("joint_neck");
        this.b2h = this.bodySS.getPartsJointObject("joint_neck");
        this.t2b = this.tailSS.getPartsJointObject("joint");
        this.b2t = this.bodySS.getPartsJointObject("joint");
        this.mouthJoint = this.headSS.getPartsJointObject("joint_mouse");
        this.webJoint = this.tailSS.getPartsJointObject("joint_tail");
        this.poisonJoint = this.b2t;
        this.deadId = this.bodySS.getAnimeIndexNo("dead");
        this.attack1Id = this.bodySS.getAnimeIndexNo("attack1");
        this.attack1PreId = this.bodySS.getAnimeIndexNo("attack1pre");
        this.attack2Id = this.bodySS.getAnimeIndexNo("attack2");
        this.attack2PreId = this.bodySS.getAnimeIndexNo("attack2pre");
        this.waitId = this.bodySS.getAnimeIndexNo("wait");
        this.walkId = this.bodySS.getAnimeIndexNo("walkL");
        // nowHp starts at 1, so groundBack switches to the death state as soon as it drops below
        // 1.
        this.pl = this.sys.getPlayer();
        this.nowHp = 1;
    }

    private void fixAnimeParts()
    {
        this.headSS.jointToOtherParts(this.h2b, this.b2h);
        this.tailSS.jointToOtherParts(this.t2b, this.b2t);
    }

    /// <summary>
    /// Computes the shot values only after the base reset succeeds; a false return makes
    /// resetActionCharacter remove the task.
    /// </summary>
    protected override bool resetParameter()
    {
        if (!base.resetParameter())
            return false;
        this.poisonPow = this.getLevelModValue(this.basePoisonPower, this.hardertPoisonPower);
        this.poisonSpd = this.getLevelModValue(this.basePoisonSpeed, this.hardestPoisonSpeed);
        this.stringPow = this.getLevelModValue(this.baseStringPower, this.hardestStringPower);
        this.stringSpd = this.getLevelModValue(this.baseStringSpeed, this.hardestStringSpeed);
        return true;
    }

    /// <summary>
    /// A total reset restores hp. A spider with hp below 1, or one whose parameter reset fails, is
    /// removed with taskOut instead.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
            this.nowHp = 1;
        if (this.nowHp > 0)
        {
            if (this.resetParameter())
            {
                this.groundReset();
                this.fz = 0;
                this.hSpeed = 0.0f;
                this.vSpeed = 0.0f;
                this.headSS.setColor(1f, 0.0f, 0.0f, 0.0f);
                this.headSS.setAnimeActive(true);
                this.bodySS.setColor(1f, 0.0f, 0.0f, 0.0f);
                this.bodySS.setAnimeActive(true);
                this.tailSS.setColor(1f, 0.0f, 0.0f, 0.0f);
                this.tailSS.setAnimeActive(true);
                this.walkSpd = 0.7f * this.Speed;
                this.count = 0;
                this.hardMode = this.nowGameLevel >= this.hardModeDifficulty;
                // Every reset restarts in state 0 with the wait animation and count 0, so the
                // first decision comes after 30 frames unless the player is to the right.
                this.setAnime(this.waitId, 0, 0, this.Speed);
            }
            else
                this.taskOut();
        }
        else
            this.taskOut();
    }

    /// <summary>
    /// Releases the color blends on all three containers and drops the references before the base
    /// cleanup.
    /// </summary>
    public override void Final()
    {
        this.headSS.destroyColorBlend();
        this.bodySS.destroyColorBlend();
        this.tailSS.destroyColorBlend();
        this.headSS = null;
        this.bodySS = null;
        this.tailSS = null;
        this.b2h = null;
        this.b2t = null;
        this.h2b = null;
        this.t2b = null;
        this.poisonJoint = null;
        this.mouthJoint = null;
        this.webJoint = null;
        base.Final();
    }
}
