/*
 * Moves one tentacle floor of a LastBoss1 through a per-frame phase machine in groundFirst, keyed
 * on fz. startTentackFloor, or phase 1 on respawn, takes an x slot from the parent boss. The floor
 * then rises and falls along the sine of vRad while rolling each frame, gives its slot back at the
 * lowest point, waits a randomized interval and reappears. finishFloor switches it to a sinking
 * exit that recolors it and deactivates it below the view. setStageController must run before any
 * start, because setXPosition reads the parent.
 */
using UnityEngine;
using L2MobTask;

public class LastBoss1TentacleFloor : GroundCharacter
{
    [Tooltip("縦移動の初期状態（ステージ変形時）ラジアンです。PIはなしで-1から1の範囲で指定して下さい。上下運動はSinで行うので0、-1、１は全て中央です。0.5が最上段、-0.5が最下段になります。また0.75と0.25は高さは同じですが0.25からだと上昇しますが0.75だと下降から始まる事になります。")]
    public float startVRad = -0.5f;
    [Tooltip("上下移動幅です。移動幅*sin(rad)が高さになります。設置地点を最上部にvLengthの範囲を動きます。")]
    public float vLength = 120f;
    [Tooltip("床の回転速度。数値は１フレームあたりの回転角です。左右はシステム側が状況に応じて切り替えます。")]
    public float baseRotateSpeed = 0.8f;
    public float hardestRotateSpeed = -1;
    [Tooltip("床の出現インターバルフレームです。")]
    public int baseIntervalFrame = 60;
    public int hardestIntervalFrame = -1;

    public AbstractBoss1Mouth mouth;
    private float rotateSpd;
    private float vRad;
    /// <summary>
    /// Roll in degrees, applied about Vector3.back; rotateAction and setXPosition keep it within
    /// ±180.
    /// </summary>
    private float rollingDeg;
    private LastBossStageController stCon;
    private LastBoss1 parent;
    private SpriteStudioContainer mainSS;
    /// <summary>
    /// Centre of the vertical swing. groundInit sets it to the placed y minus half of vLength, so
    /// the top of the swing is the placed y: with vLength 120 and a placed y of 0, baseY is -60 and
    /// y runs from -120 to 0.
    /// </summary>
    private float baseY;
    /// <summary>
    /// Added to vRad every frame in phases 2 and 3.
    /// </summary>
    private float vSpd;
    /// <summary>
    /// Index of the "ringL" animation; setXPosition uses ringId + 1 for right-facing floors.
    /// </summary>
    private int ringId;
    /// <summary>
    /// Slot from the parent, released back to it at the end of each cycle.
    /// </summary>
    private int xPosNo;
    private int intervalFrame;
    private int waitCount;
    public MeshCollider myCol;

    protected override void recoverEnemyDamageColor()
    {

    }

    public void setStageController(LastBossStageController con,LastBoss1 boss1)
    {
        stCon = con;
        parent = boss1;
    }

    public GameObject getJoint()
    {
        return SSContainers[0].getPartsJointObject("joint_point");
    }

    /// <summary>
    /// Enters exit phase 5; the color set here is the starting point that phase 5 raises by 0.012
    /// per frame.
    /// </summary>
    public void finishFloor()
    {
        mouth.mouthFinish();
        fz = 5;
        mainSS.setColor(1, 0f, 0f, 0f);
    }


    /// <summary>
    /// The first cycle begins at startVRad times PI rather than at the bottom, so floors can start
    /// at different heights; roll starts at 180 before setXPosition may mirror it.
    /// </summary>
    public void startTentackFloor(float spd)
    {
        gameObject.SetActive(true);
        mainSS.setAnimeActive(true);
        if (myCol != null) myCol.enabled = true;
        vRad = startVRad * Mathf.PI;
        rollingDeg = 180f;
        setXPosition();
        actionPosition.y = baseY + vLength * 0.5f * Mathf.Sin(vRad);
        fz = 2;
        Speed = spd;
        // The phase step is PI/300 at speed 1, so the full 2·PI cycle across phases 2 and 3 takes
        // 600 frames; speed 2 halves that.
        vSpd = (Mathf.PI * 0.33333334f) / 100f * Speed;
        mouth.setParent(this);
        mouth.mouthReset();
        playSE(236, 1f, 0.6f);
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            resetParameter();
            // Rotation speed and respawn interval come from the base and hardest fields through
            // getLevelModValue on every total reset.
            rotateSpd = getLevelModValue(baseRotateSpeed, hardestRotateSpeed);
            intervalFrame = getLevelModValue(baseIntervalFrame,hardestIntervalFrame);
            fz = 0;
            preLocMode = locMode = LocationMode.OUT_OF_FIELD;
            hSpeed = 0f;
            vSpeed = 0f;
        }
    }

    public override bool groundBack()
    {
        return true;
    }

    /// <summary>
    /// Asks the parent for the next slot and its x. A negative slot leaves position, direction and
    /// animation unchanged; slots 0 to 2 move right and the others move left.
    /// </summary>
    private void setXPosition()
    {
        float pxd = 0;
        xPosNo = parent.getNextPosX(out pxd);
        if (xPosNo < 0) return;
        bool fr = false;
        if (xPosNo < 3)
        {
            if (MoveDirection == ObjectDirection.LEFT) fr = true;
            MoveDirection = ObjectDirection.RIGHT;
        }
        else
        {
            if (MoveDirection == ObjectDirection.RIGHT) fr = true;
            MoveDirection = ObjectDirection.LEFT;
        }
        // On a direction flip the roll is mirrored about the vertical and rewrapped, so 30 becomes
        // 150 and -30 becomes -150.
        if (fr)
        {
            if (rollingDeg < 0) rollingDeg = -180 - rollingDeg;
            else rollingDeg = 180 - rollingDeg;
            rollingDeg = rollingDeg > 180f ? rollingDeg - 360 : (rollingDeg < -180 ? rollingDeg + 360 : rollingDeg);
        }
        switch(MoveDirection)
        {
            case ObjectDirection.RIGHT:
                mainSS.setAnime(ringId + 1, 0, 0, 1);
                break;
            default:
                mainSS.setAnime(ringId, 0, 0, 1);
                break;
        }
        actionPosition.x = pxd;
    }

    /// <summary>
    /// Rolls by rotateSpd in the facing direction and recomputes the height from vRad, so callers
    /// advance vRad first.
    /// </summary>
    private void rotateAction()
    {
        switch(MoveDirection)
        {
            case ObjectDirection.LEFT:
                rollingDeg -= rotateSpd;
                if (rollingDeg < -180f) rollingDeg += 360f;
                break;
            default:
                rollingDeg += rotateSpd;
                if (rollingDeg > 180f) rollingDeg -= 360f;
                break;
        }
        actionPosition.y = baseY + vLength * 0.5f * Mathf.Sin(vRad);
        gameObject.transform.localRotation = Quaternion.AngleAxis(rollingDeg, Vector3.back);
    }

    public override bool groundFirst()
    {
        
        switch (fz)
        {
            case 0:
                break;
            case 1:
                // Respawn after the wait: the floor takes a new slot and restarts from the bottom
                // of the swing at -PI/2.
                setXPosition();
                mouth.mouthReset();
                vRad = Mathf.PI * -0.5f;
                fz = 2;
                actionPosition.y = baseY - vLength;
                playSE(236, 1f, 0.6f);
                break;
            case 2:
                vRad += vSpd;
                // Past PI the angle wraps to -PI, and phase 3 then carries it up to -PI/2, so each
                // cycle ends at the lowest point.
                if (vRad > Mathf.PI)
                {
                    vRad -= Mathf.PI * 2f;
                    fz = 3;
                }
                rotateAction();
                break;
            case 3:
                vRad += vSpd;
                if (vRad > Mathf.PI * -0.5f)
                {
                    // Clamped so the next cycle starts from the same height. The slot is freed
                    // here so other floors can use it during the wait, which is intervalFrame plus
                    // three times getRandom(5) frames.
                    vRad = Mathf.PI * -0.5f;
                    parent.releaseXSlot(xPosNo);
                    fz = 4;
                    waitCount = intervalFrame+ 3 * getRandom(5);
                }
                rotateAction();
                break;
            case 4: //出現待機中
                if (--waitCount < 1) fz = 1;
                break;
            case 5:
                // Sinks at a fixed speed while the color channels rise 0.012 per frame up to 1,
                // about 84 frames from 0. Once the floor is 80 below LimitBottom it is deactivated
                // and its task ended.
                vSpeed = -1f;
                float colorValue = mainSS.red;
                colorValue += 0.012f;
                if (colorValue > 1f) colorValue = 1f;
                mainSS.setColor(1f, colorValue, colorValue, colorValue);
                if(actionPosition.y<myView.LimitBottom-80f)
                {
                    mainSS.setAnimeActive(false);
                    gameObject.SetActive(false);
                    taskOut();
                    taskDead();
                }
                break;
                
        }
        return true;
    }

    public void floorOff()
    {
        gameObject.SetActive(false);
    }

    

    public override void groundInit()
    {
        width = 10f;
        height = 10f;
        gravity = 0f;
        mainSS = SSContainers[0];
        ringId = mainSS.getAnimeIndexNo("ringL");
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
        rollingDeg = 0f;
        baseY = actionPosition.y - vLength*0.5f;
        resetActionCharacter(true);
        mainSS.setAnimeActive(false);
        // A floor whose collider object is active keeps the collider off until startTentackFloor
        // enables it; any other floor is drawn dimmed to 0.2 with zDrawOffset 1.
        if (myCol != null && myCol.gameObject.activeSelf)
        {
            myCol.enabled = false;
            zDrawOffset = 0f;
        }
        else
        {
            mainSS.setColor(1f, 0.2f, 0.2f, 0.2f);
            zDrawOffset = 1f;
        }
        renderCheckSkip = true;
    }

}
