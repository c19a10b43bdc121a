/*
 * Drives a flying enemy that circles a moving centre point and sheds ring bullets. groundFirst
 * runs a small fz state machine. After the start animation, the centre sweeps horizontally between
 * the view limits while the body orbits it at a radius growing toward rotateR. Periodically the
 * enemy launches a burst of rings along the orbit tangent, and the sprite is rotated to the orbit
 * angle on every call. groundBack turns the last call's displacement into a drift velocity once
 * hit points run out. The colour overrides handle the damage flash and the fading removal.
 */
using System;
using L2MobTask;
using UnityEngine;

public class Mask : GroundCharacter
{
    public override bool groundBack()
    {
        // The death drift velocity is this call's movement, measured from the prePos saved at the
        // start of groundFirst.
        if (this.nowHp < 1 && this.fz < DeadSTANo)
        {
            this.hSpeed = this.actionPosition.x - this.prePos.x;
            this.vSpeed = this.actionPosition.y - this.prePos.y;
            this.fz = DeadSTANo;
        }
        return true;
    }

    public override bool groundFirst()
    {
        // prePos is saved before any movement so groundBack can measure displacement. The centre's
        // height is pinned to the start height on every call.
        this.prePos = this.actionPosition;
        this.centerPos.y = this.startPosition.y;
        switch (this.fz)
        {
            case 0:
                // fz 0 waits for the start animation, then switches to the move animation and
                // resets the ring timer.
                if (this.mainSS.AnimeEndFlag)
                {
                    this.fz = 1;
                    this.mainSS.setAnime(this.moveId, 0, 0, this.Speed);
                    this.count = 0;
                }
                break;
            case 1:
                this.centerPos.x = this.centerPos.x + this.moveSpd;
                // The orbit radius grows by 0.25 per call up to rotateR, so with rotateR 40 the
                // body spirals out over 160 calls.
                if (this.nowDist < this.rotateR)
                {
                    this.nowDist += 0.25f;
                    if (this.nowDist > this.rotateR)
                    {
                        this.nowDist = this.rotateR;
                    }
                }
                this.nowRad += this.addRad;
                // The angle is kept within half a turn of zero: stepping past -π or π, depending
                // on the spin direction, wraps it by 2π.
                if (this.addRad < 0f)
                {
                    this.nowRad = ((this.nowRad >= -3.14159274f) ? this.nowRad : (this.nowRad + 6.28318548f));
                }
                else
                {
                    this.nowRad = ((this.nowRad <= 3.14159274f) ? this.nowRad : (this.nowRad - 6.28318548f));
                }
                this.actionPosition.x = this.centerPos.x + this.nowDist * Mathf.Cos(this.nowRad);
                this.actionPosition.y = this.centerPos.y + this.nowDist * Mathf.Sin(this.nowRad);
                // The centre accelerates by accelSpd toward maxSpeed in the facing direction.
                // Within checkDist of the view limit ahead it decelerates, and it turns once its
                // speed crosses zero. At Speed 1 this gives maxSpeed 3, accelSpd 0.15 (full speed
                // after 20 calls) and checkDist 30.
                if (this.MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
                {
                    if (this.centerPos.x < this.myView.LimitLeft + this.checkDist)
                    {
                        this.moveSpd += this.accelSpd;
                        if (this.moveSpd > 0f)
                        {
                            this.moveSpd = 0f;
                            this.MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
                        }
                    }
                    else
                    {
                        this.moveSpd -= this.accelSpd;
                        if (this.moveSpd < -this.maxSpeed)
                        {
                            this.moveSpd = -this.maxSpeed;
                        }
                    }
                }
                else if (this.centerPos.x > this.myView.LimitRight - this.checkDist)
                {
                    this.moveSpd -= this.accelSpd;
                    if (this.moveSpd < 0f)
                    {
                        this.moveSpd = 0f;
                        this.MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
                    }
                }
                else
                {
                    this.moveSpd += this.accelSpd;
                    if (this.moveSpd > this.maxSpeed)
                    {
                        this.moveSpd = this.maxSpeed;
                    }
                }
                this.count++;
                // After ringInterval calls, one ring fires on every even count until maxRings have
                // gone, and the next even count resets the burst. With ringInterval 120 and
                // maxRings 3, rings fire at counts 122, 124 and 126, and the timer restarts at
                // 128.
                if (this.count > this.ringInterval && this.count % 2 == 0)
                {
                    if (this.ringCnt < this.maxRings)
                    {
                        this.ringCnt++;
                        Vector3 playerPositon = this.pl.getPlayerPositon();
                        Vector3 position = this.ringJoint.transform.position;
                        float z = Mathf.Atan2(playerPositon.y + 10f - position.y, playerPositon.x - position.x);
                        GameObject original = UnityEngine.Object.Instantiate<GameObject>(this.bulletPrefab, this.ringJoint.transform.position, Quaternion.identity);
                        StraitEnemyBullet component = original.GetComponent<StraitEnemyBullet>();
                        component.initTask();
                        // The ring travels at the orbit angle plus 90 degrees, which is tangent to
                        // the circle.
                        component.setBulletParameter(this.ringPow, this.ringSpd, 1f, this.nowRad + 1.57079637f, "ring", false);
                    }
                    else
                    {
                        this.ringCnt = 0;
                        this.count = 0;
                    }
                }
                break;
            // The death setup runs once; fz is incremented so later calls match no case.
            case 1024:
                this.taskDead();
                this.changeEnemyDamageColor();
                this.fz++;
                break;
        }
        // The rotation is applied in every state: the sprite's angle is the orbit angle in degrees
        // plus 90.
        base.gameObject.transform.localRotation = Quaternion.AngleAxis(this.nowRad * 57.29578f + 90f, Vector3.forward);
        return true;
    }

    public override void groundInit()
    {
        this.mainSS = this.SSContainers[0];
        this.mainSS.startColorBlend();
        // The setColor values are alpha, red, green, blue, as recoverEnemyDamageColor passes them
        // back. The animation stays inactive until resetActionCharacter turns it on.
        this.mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
        this.mainSS.setColor(1f, 0f, 0f, 0f);
        this.mainSS.setAnimeActive(false);
        this.startId = this.mainSS.getAnimeIndexNo("start");
        this.moveId = this.mainSS.getAnimeIndexNo("move");
        this.ringJoint = this.mainSS.getPartsJointObject("joint");
        this.pl = this.sys.getPlayer();
        this.nowHp = 1;
    }

    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            this.ringPow = this.getLevelModValue(this.baseRingPower, this.hardestRingPower);
            this.ringSpd = this.getLevelModValue(this.baseRingSpeed, this.hardestRingSpeed);
            this.maxRings = this.getLevelModValue(this.baseMaxRings, this.hardestMaxRings);
            this.ringInterval = this.getLevelModValue(this.baseIntervalFrame, this.hardestIntervalFrame);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Damage sets green and blue to full, and recoverEnemyDamageColor fades them back.
    /// </summary>
    protected override void changeEnemyDamageColor()
    {
        this.mainSS.setColor(1f, 0f, 1f, 1f);
    }

    protected override void recoverEnemyDamageColor()
    {
        // Green and blue drop by 0.08 per call and stop at 0, so the full damage colour takes 13
        // calls to clear.
        if (this.mainSS.green > 0f)
        {
            float num = this.mainSS.green - 0.08f;
            if (num < 0f)
            {
                num = 0f;
            }
            this.mainSS.setColor(this.mainSS.alpha, this.mainSS.red, num, num);
        }
    }

    /// <summary>
    /// Red drops by 0.08 and green and blue by 0.34 per call. Once red is 0, or the next step would
    /// bring it to 0 or below, the enemy is removed. With red at 0, the first call removes it.
    /// </summary>
    protected override void enemyDownColorChange()
    {
        float red = this.mainSS.red;
        if (red > 0f)
        {
            float num = red - 0.08f;
            if (num > 0f)
            {
                float num2 = this.mainSS.green;
                if (num2 > 0f)
                {
                    num2 -= 0.34f;
                    if (num2 < 0f)
                    {
                        num2 = 0f;
                    }
                }
                this.mainSS.setColor(1f, num, num2, num2);
                return;
            }
        }
        this.taskOut();
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            this.nowHp = 1;
        }
        if (this.nowHp > 0)
        {
            if (this.resetParameter())
            {
                this.fz = 0;
                this.mainSS.setAnimeActive(true);
                this.mainSS.setColor(1f, 0f, 0f, 0f);
                // The orbit restarts around the start position with radius 0 and angle -π/2, so
                // the body grows outward below the centre.
                this.centerPos = this.startPosition;
                this.mainSS.setAnime(this.startId, 1, 0, this.Speed);
                this.nowDist = 0f;
                this.nowRad = -1.57079637f;
                MoveCharacterBase.LocationMode locationMode = MoveCharacterBase.LocationMode.OTHER;
                this.preLocMode = locationMode;
                this.locMode = locationMode;
                this.zDrawOffset = this.sys.getL2SystemCore().ScrollSystem.frontZPosition - this.actionPosition.z;
                this.maxSpeed = 3f * this.Speed;
                this.moveSpd = 0f;
                this.accelSpd = this.maxSpeed / 20f;
                this.checkDist = this.maxSpeed * 10f;
                this.vSpeed = 0f;
                this.hSpeed = 0f;
                // The turn rate is 4.25 degrees per call scaled by Speed, negative when facing
                // left. At Speed 1 a full turn takes about 85 calls.
                if (this.MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
                {
                    this.addRad = -4.25f * this.Speed * 0.0174532924f;
                }
                else
                {
                    this.addRad = 4.25f * this.Speed * 0.0174532924f;
                }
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
    /// The colour blend started in groundInit is destroyed before mainSS is dropped.
    /// </summary>
    public override void Final()
    {
        this.mainSS.destroyColorBlend();
        this.mainSS = null;
        base.Final();
    }
    
    /// <summary>
    /// Final orbit radius that nowDist grows toward.
    /// </summary>
    public float rotateR;

    public int baseRingPower;

    public float baseRingSpeed;

    public int baseMaxRings;

    private SpriteStudioContainer mainSS;

    private int startId;

    private int moveId;

    private int ringPow;

    private float ringSpd;

    private Vector3 centerPos;

    private Vector3 prePos;

    private float nowDist;

    private float nowRad;

    private float addRad;

    private float maxSpeed;

    private int maxRings;

    private int count;

    private int ringCnt;

    private int ringInterval;

    private float moveSpd;

    private float checkDist;

    private float accelSpd;

    private GameObject ringJoint;

    public int hardestRingPower = -1;

    public float hardestRingSpeed = -1f;

    public GameObject bulletPrefab;

    /// <summary>
    /// Calls before a ring burst may start; the level-adjusted value is stored in ringInterval.
    /// </summary>
    public int baseIntervalFrame = 120;

    public int hardestIntervalFrame = -1;

    public int hardestMaxRings = -1;
}
