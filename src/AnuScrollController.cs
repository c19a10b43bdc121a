/*
 * Drives a pseudo-3D tunnel stage. A fixed pool of child AnuScrollFrame objects is moved along Z
 * on each task tick. A frame that passes frontZ is hidden and reused at the back with the next
 * frame id of the current zone. Zones are ranges of frame ids chained by nextZoneId or replaced by
 * a reserved AnuZoneMode, which setNextZone resolves when a zone runs out or an immediate change
 * is pending. The tick also gathers hazard flags from frames near z = 0 and rotates this object
 * and the player about Z, keeping the player on the lower part of the circle.
 */
using UnityEngine;
using L2Base;
using L2MobTask;
using L2Task;
using L2Hit;

public class AnuScrollController : L2TaskSystemBase
{
    /// <summary>
    /// Modes that setNextZone acts on: the EDGE_TO_* modes play the edge zone and then reserve the
    /// matching WALL, COLLISION or DANGER mode, while NONE follows the zone chain.
    /// </summary>
    public enum AnuZoneMode {
        NONE = 0,
        START,
        PIPE,
        WALL,
        COLLISION,
        DANGER,
        EDGE_TO_WALL,
        EDGE_TO_COLLISION,
        EDGE_TO_DANGER,
        FINISH_LOOP,
        FINISH
    };

    [System.Serializable]
    public class AnuZoneSetting
    {
        /// <summary>
        /// Inclusive range of frame ids this zone plays; ids are counted up from
        /// startFrame.FrameId, so the frames in between must have consecutive ids.
        /// </summary>
        public AnuScrollFrame startFrame;
        public AnuScrollFrame endFrame;
         /// <summary>
         /// Cursor into the range; it holds -1 once the zone is exhausted.
         /// </summary>
         int nextFrameId;

        [Space(10)]
        public int nextZoneId = -1;

        public AnuZoneSetting() {}

        /// <summary>
        /// Must run each time the zone is entered, because getNextFrameId never rewinds the cursor
        /// by itself.
        /// </summary>
        public void initZone() {
            nextFrameId = startFrame.FrameId;
        }

        /// <summary>
        /// Returns the cursor and then advances it; after returning endFrame's id it returns -1
        /// until initZone. Example: start 5, end 7 gives 5, 6, 7, -1, -1.
        /// </summary>
        public int getNextFrameId() {
            int currentFrameId = nextFrameId;
            if(nextFrameId == endFrame.FrameId || nextFrameId < 0) {
                nextFrameId = -1;
            } else {
                nextFrameId++;
            }
            return currentFrameId;
        }
    }
    /// <summary>
    /// Indexed by the zone id fields and lists below and by nextZoneId.
    /// </summary>
    public AnuZoneSetting[] zoneSettings;
    public int[] pipeZoneIds;
    public int[] wallZoneIds;
    public int[] collisionZoneIds;
    public int[] dangerZoneIds;


    /// <summary>
    /// Zone that supplies ids to recycled frames.
    /// </summary>
    AnuZoneSetting currentZone;
    /// <summary>
    /// Zone used at the next switch when no mode is reserved; it is already initialised when
    /// stored.
    /// </summary>
    AnuZoneSetting nextZone;
    /// <summary>
    /// When set, the next recycled frame switches zone even if the current zone still has ids left.
    /// </summary>
    bool changeNextZone;

    [Space(10)]
    public int startZoneId;
    public int edgeZoneId;
    public int finishLoopZoneId;
    public int finishZoneId;

    [Space(10)]
    public float circleR = 243;
    /// <summary>
    /// Start sets baseZRatio to the square root of this, so a frame two Z units from baseZ is
    /// scaled by exactly this factor.
    /// </summary>
    float scaleRatio = 1.28f;
    float baseZRatio = 1f; //1.28fのルート

    /// <summary>
    /// Number of visible frame slots, which is also the length of activeFrames.
    /// </summary>
    public int drawFrames;
    /// <summary>
    /// Z spacing between consecutive queued frames.
    /// </summary>
    public float zPerFrames;

    public float baseZ;
    /// <summary>
    /// A frame whose Z after moving falls below this is hidden and recycled.
    /// </summary>
    public float frontZ;
    public float startZ;

    AnuFloor floor;
    /// <summary>
    /// All child frames; a frame's index here is its FrameId.
    /// </summary>
    AnuScrollFrame[] frames;
    /// <summary>
    /// A slot keeps its place in this array while its frame is swapped on recycle.
    /// </summary>
    AnuScrollFrame[] activeFrames;

    int startId;
    int endId;
    int nowHeadId;
    /// <summary>
    /// FrameId of the most recently queued frame; each new frame is placed zPerFrames behind it.
    /// </summary>
    int taleId;

    [Space(10)]
    public GameObject AnuRolliingShuriken;
    public GameObject AnuMakibishi;
    public GameObject AnuGranade;

    L2SystemCore sysCore;
    /// <summary>
    /// The tick does nothing while checkSysFlag reports a nonzero result for these flags.
    /// </summary>
    uint systemStopFlg = 66584u;

    float targetSpeed;
    float accelSpeed = 0;
    float currentSpeed;
    int sta;

    NewPlayer player;
    /// <summary>
    /// Rotation applied this tick in radians, clamped to plus or minus 5 degrees and reset to 0 at
    /// the start of each tick.
    /// </summary>
    float frameRot;
    /// <summary>
    /// Accumulated rotation in degrees, kept within -180 to 180.
    /// </summary>
    float nowDeg;

    /// <summary>
    /// These three are cleared at the start of every tick and set if any frame near z = 0 enables
    /// the hazard.
    /// </summary>
    bool missile;
    bool saw;
    bool assault;

    AnuZoneMode currentMode;
    /// <summary>
    /// Mode applied at the next zone switch; NONE means the zone chain is followed.
    /// </summary>
    AnuZoneMode reserveMode;

    bool anuScrollFinish;

    /// <summary>
    /// Spreads the change over accelFrames ticks, at least one. Example: going from 0 to -4 over 8
    /// frames gives -0.5 per tick, and Farst snaps to the target once it is reached or passed.
    /// </summary>
    public void setScrollSpeed(float targetSpd, int accelFrames) {
        targetSpeed = targetSpd;
        accelSpeed = (targetSpd - currentSpeed) / (accelFrames < 1 ? 1 : accelFrames);
    }

    /// <summary>
    /// The reservation takes effect at the next zone switch, or with immediate at the next recycled
    /// frame. Reserving the mode that is already reserved leaves the immediate flag unchanged.
    /// </summary>
    public void changeZoneMode(AnuZoneMode zoneMode, bool immediate = false) {
        if(reserveMode != zoneMode) {
            reserveMode = zoneMode;
            changeNextZone = immediate;
        } else {
            //同じ予約は不可能
        }
    }

    public AnuZoneMode getCurrentZoneMode() {
        return currentMode;
    }

    /// <summary>
    /// Replaces the queued next zone, which is used when no mode is reserved. An out-of-range id is
    /// logged and ignored.
    /// </summary>
    public void forceSetNextZone(int zoneId, bool immediate = false) {
        if(zoneId < 0 || zoneId >= zoneSettings.Length) {
            Debug.Log("Anu Force Zone Set Error " + zoneId);
            return;
        }
        nextZone = zoneSettings[zoneId];
        nextZone.initZone();
        changeNextZone = immediate;
    }

    public bool Assault {
        get {
            return assault;
        }
    }

    public bool BuzSaw {
        get {
            return saw;
        }
    }

    public bool Missile {
        get {
            return missile;
        }
    }

    public bool ScrollFinish {
        get {
            return anuScrollFinish;
        }
    }

    public override bool Back()
    {
        return true;
    }

    public override bool Farst()
    {
        // Skips the whole tick, acceleration included, while stopped.
        if (sys.checkSysFlag((SYSTEMFLAG)systemStopFlg) != 0)
            return true;

        //加速度があれば追加で操作
        if(accelSpeed != 0) {
            // The sign of accelSpeed picks which side counts as reaching the target, so an
            // overshoot in either direction snaps exactly to targetSpeed.
            currentSpeed += accelSpeed;
            if(accelSpeed < 0) {
                if(currentSpeed <= targetSpeed) {
                    currentSpeed = targetSpeed;
                    accelSpeed = 0;
                }
            }else{
                if(currentSpeed >= targetSpeed) {
                    currentSpeed = targetSpeed;
                    accelSpeed = 0;
                }
            }
        }

        // Stays 0 unless rollingAction runs below.
        frameRot = 0;

        int nextFrameId;
        AnuScrollFrame nextFrame;
        missile = saw = assault = false;
        // In FINISH mode no new zone is entered: slots whose zone is exhausted stay hidden, and
        // the scroll ends when the end frame is three slots ahead or every slot is hidden.
        if(currentMode == AnuZoneMode.FINISH) {
            bool finished = true;
            for(int i = 0; i < drawFrames; i++) {
                nextFrame = activeFrames[i];
                // Hidden slots are skipped, so a slot emptied by the exhausted zone stays empty.
                if(nextFrame.gameObject.activeSelf) {
                    finished = false;
                    float z = nextFrame.getAddZPosition(currentSpeed);
                    if(z < frontZ) {
                        nextFrame.setShowFlag(false);
                        nextFrameId = currentZone.getNextFrameId();
                        if(nextFrameId < 0) {
                            int endChecker = i + 3;
                            if(endChecker < drawFrames) {
                                if(currentZone.endFrame == activeFrames[endChecker]) {
                                    anuScrollFinish = true;
                                }
                            }
                        } else {
                            nextFrame = frames[nextFrameId];
                            nextFrame.setShowFlag(true);
                            // A tail frame already moved this tick includes the speed in its Z,
                            // otherwise the speed is added here, so spacing stays zPerFrames.
                            // Example: tail at 100, speed -2, spacing 10 places the new frame at
                            // 108 in either case.
                            if(frames[taleId].isZUpdated()) {
                                nextFrame.setZPosition(frames[taleId].getZ() + zPerFrames);
                            } else {
                                nextFrame.setZPosition(frames[taleId].getZ() + currentSpeed + zPerFrames);
                            }
                            taleId = nextFrame.FrameId;
                            activeFrames[i] = nextFrame;
                        }
                    } else {
                        nextFrame.setZPosition(z);
                        // With a negative speed this is the band from currentSpeed to
                        // -currentSpeed around z = 0; with a zero or positive speed it is empty.
                        if(z >= currentSpeed && z <= -currentSpeed) {
                            saw |= nextFrame.buzSawActive;
                            assault |= nextFrame.pressActive;
                            missile |= nextFrame.missileActive;
                        }
                    }
                }
            }
            if(finished) {
                anuScrollFinish = true;
            }
        } else {
            for(int i = 0; i < drawFrames; i++) {
                nextFrame = activeFrames[i];
                float z = nextFrame.getAddZPosition(currentSpeed);
                if(z < frontZ) {
                    nextFrame.setShowFlag(false);
                    // A pending immediate change switches zone at once; otherwise the switch
                    // happens only when the current zone returns -1.
                    if(changeNextZone) {
                        changeCurrentZoneToNext();
                        nextFrameId = currentZone.getNextFrameId();
                    } else {
                        nextFrameId = currentZone.getNextFrameId();
                        if(nextFrameId < 0) {
                            changeCurrentZoneToNext();
                            nextFrameId = currentZone.getNextFrameId();
                        }
                    }
                    
                    nextFrame = frames[nextFrameId];
                    nextFrame.setShowFlag(true);
                    // Same placement rule as in FINISH mode, so the new frame lands zPerFrames
                    // behind the tail's position after this tick's move.
                    if(frames[taleId].isZUpdated()) {
                        nextFrame.setZPosition(frames[taleId].getZ() + zPerFrames);
                    } else {
                        nextFrame.setZPosition(frames[taleId].getZ() + currentSpeed + zPerFrames);
                    }
                    taleId = nextFrame.FrameId;
                    activeFrames[i] = nextFrame;
                } else {
                    nextFrame.setZPosition(z);
                    if(z >= currentSpeed && z <= -currentSpeed) {
                        saw |= nextFrame.buzSawActive;
                        assault |= nextFrame.pressActive;
                        missile |= nextFrame.missileActive;
                    }
                }
            }
        }

        // Keeps the player within x -60 to 60 on the lower half; a player on the upper half is
        // turned toward its mirror point below the X axis.
        Vector3 start = player.gameObject.transform.position;
        Vector3 to;
        if(start.y < 0) {
            if(start.x < -60) {
                to.x = -60;
                to.y = start.y;
                to.z = start.z;
                rollingAction(ref start, ref to);
            } else if(start.x > 60) {
                to.x = 60;
                to.y = start.y;
                to.z = start.z;
                rollingAction(ref start, ref to);
            }
        } else {//反転の鏡を利用
            to.z = start.z;
            if(start.x < -60) {
                to.x = -60;
            } else if(start.x > 60) {
                to.x = 60;
            } else {
                to.x = start.x;
            }
            // Example: a player at (0, 50) aims at (0, -50), the angle difference is -π, it is
            // clamped to -π/36, and the view turns 5 degrees this tick.
            to.y = -start.y;
            rollingAction(ref start, ref to);
        }
        return true;
    }

    /// <summary>
    /// Turns reserveMode into a new currentZone and initialises it, then queues and initialises the
    /// zone that would follow. EDGE_TO_* modes leave a follow-up mode reserved, and FINISH clears
    /// nextZone and returns before queueing.
    /// </summary>
    void setNextZone() {
        changeNextZone = false;
        switch(reserveMode) {
            case AnuZoneMode.PIPE:
                currentMode = reserveMode;
                reserveMode = AnuZoneMode.NONE;
                currentZone = zoneSettings[pipeZoneIds[0]];
                currentZone.initZone();
                break;
            case AnuZoneMode.WALL:
                currentMode = reserveMode;
                reserveMode = AnuZoneMode.NONE;
                // Picks one of the listed wall zones through getRandom with the list length.
                int rnd = MoveCharacterBase.getRandom(wallZoneIds.Length);
                currentZone = zoneSettings[wallZoneIds[rnd]];
                currentZone.initZone();
                break;
            case AnuZoneMode.COLLISION:
                currentMode = reserveMode;
                reserveMode = AnuZoneMode.NONE;
                rnd = MoveCharacterBase.getRandom(collisionZoneIds.Length);
                currentZone = zoneSettings[collisionZoneIds[rnd]];
                currentZone.initZone();
                break;
            case AnuZoneMode.DANGER:
                currentMode = reserveMode;
                reserveMode = AnuZoneMode.NONE;
                rnd = MoveCharacterBase.getRandom(dangerZoneIds.Length);
                currentZone = zoneSettings[dangerZoneIds[rnd]];
                currentZone.initZone();
                break;
            // The edge zone plays first, and the COLLISION reservation applies at the following
            // switch.
            case AnuZoneMode.EDGE_TO_COLLISION:
                currentMode = reserveMode;
                reserveMode = AnuZoneMode.COLLISION;
                currentZone = zoneSettings[edgeZoneId];
                currentZone.initZone();
                break;
            case AnuZoneMode.EDGE_TO_DANGER:
                currentMode = reserveMode;
                reserveMode = AnuZoneMode.DANGER;
                currentZone = zoneSettings[edgeZoneId];
                currentZone.initZone();
                break;
            case AnuZoneMode.EDGE_TO_WALL:
                currentMode = reserveMode;
                reserveMode = AnuZoneMode.WALL;
                currentZone = zoneSettings[edgeZoneId];
                currentZone.initZone();
                break;
            case AnuZoneMode.START:
                currentMode = reserveMode;
                reserveMode = AnuZoneMode.NONE;
                currentZone = zoneSettings[startZoneId];
                currentZone.initZone();
                break;
            case AnuZoneMode.FINISH_LOOP:
                currentMode = reserveMode;
                reserveMode = AnuZoneMode.NONE;
                currentZone = zoneSettings[finishLoopZoneId];
                currentZone.initZone();
                break;
            case AnuZoneMode.FINISH:
                currentMode = reserveMode;
                currentZone = zoneSettings[finishZoneId];
                currentZone.initZone();
                reserveMode = AnuZoneMode.NONE;
                nextZone = null;
                return;

            // NONE: continue with the queued zone, or derive it from the current zone's nextZoneId
            // if none is queued.
            default:
                if(nextZone == null) {
                    if(currentZone.nextZoneId < 0) {
                        nextZone = currentZone;
                    } else {
                        nextZone = zoneSettings[currentZone.nextZoneId];
                    }
                }
                if(nextZone != null) {
                    currentZone = nextZone;
                    currentZone.initZone();
                } else {
                    Debug.Log("Anu Next Zone is null");
                    return;
                }
                break;
        }

        // Queues the follow-up zone so a plain switch later can use it directly.
        if(currentZone.nextZoneId < 0) {
            nextZone = currentZone;
        } else {
            nextZone = zoneSettings[currentZone.nextZoneId];
        }
        nextZone.initZone();
    }

    void changeCurrentZoneToNext() {
        setNextZone();
    }

    /// <summary>
    /// Brightness is 1 at or in front of baseZ and falls by a factor of 1.05 per unit behind it.
    /// Example: 10 units behind gives about 0.614.
    /// </summary>
    public float getZColor(float z) {
        float result = 1;
        float colibZ = z - baseZ;
        if(colibZ > 0) {
            result /= Mathf.Pow(1.05f, colibZ);
        }
        return result;
    }

    public float ScrollSpeed {
        get {
            return currentSpeed;
        }
    }

    /// <summary>
    /// Both branches equal baseZRatio raised to (baseZ - z), so frames in front of baseZ grow and
    /// frames behind shrink. Example: 2 units behind with a ratio of √1.28 gives 1/1.28 ≈ 0.781.
    /// </summary>
    public float getZScale(float z) {
        float result = 1;
        float colibZ = z - baseZ;
        if(colibZ < 0) {
            result = Mathf.Pow(baseZRatio, (-colibZ));
        } else if(colibZ > 0) {
            result /= Mathf.Pow(baseZRatio, colibZ);
        }
        return result;
    }

    /// <summary>
    /// Takes the angle from the origin to each position, wraps the difference into -π to π and
    /// clamps it to ±π/36. When clamped, the target is moved onto the player's radius at the
    /// clamped angle. The step is added to nowDeg, which rotates this object about Z, and the
    /// player, its particles and its sub weapons follow the same step.
    /// </summary>
    void rollingAction(ref Vector3 basePos, ref Vector3 targetPos) {
        float P1 = Mathf.Atan2(basePos.y, basePos.x);
        float P2 = Mathf.Atan2(targetPos.y, targetPos.x);

        frameRot = P2 - P1;
        bool limit = false;
        frameRot = frameRot < -Mathf.PI ? frameRot + Mathf.PI * 2 : (frameRot > Mathf.PI ? frameRot - Mathf.PI * 2 : frameRot);
        if(frameRot < -Mathf.PI / 36) {
            frameRot = -Mathf.PI / 36;
            limit = true;
        } else if(frameRot > Mathf.PI / 36) {
            frameRot = Mathf.PI / 36;
            limit = true;
        }
        nowDeg += (frameRot * Mathf.Rad2Deg);
        if(limit) {
            float r = Mathf.Sqrt(basePos.y * basePos.y + basePos.x * basePos.x);

            P2 = P1 + frameRot;
            targetPos.x = r * Mathf.Cos(P2);
            targetPos.y = r * Mathf.Sin(P2);
        }

        // At most 5 degrees are added per tick, so a single wrap keeps nowDeg in range.
        nowDeg = nowDeg > 180f ? nowDeg - 360f : (nowDeg < -180f ? nowDeg + 360f : nowDeg);

        gameObject.transform.rotation = Quaternion.AngleAxis(nowDeg, Vector3.forward);
        player.setPlayerPosInView(targetPos);
        player.rotatePlayerParticles(frameRot);
        player.rotateSubWeapons(frameRot);
    }

    public float frameRotationRad {
        get {
            return frameRot;
        }
    }

    /// <summary>
    /// Returns the player to normal stage mode, undoing Init.
    /// </summary>
    public override void Final()
    {
        player.setSpecialStageMode(0);
    }

    public override void Hit()
    {

    }

    /// <summary>
    /// Resets speed and rotation, then puts the player into the special stage with this floor's
    /// radius and the three replacement sub-weapon prefabs.
    /// </summary>
    public override void Init()
    {
        sta = 0;
        nowHeadId = 0;
        currentSpeed = 0;
        accelSpeed = 0;
        targetSpeed = 0;
        frameRot = 0;
        nowDeg = 0;
        player.setSpecialStageMode(1);
        player.setAnuFloorR(circleR);
        player.setSubOverride(AnuRolliingShuriken, AnuMakibishi, AnuGranade);
    }

    public override void pause(int level)
    {

    }

    void Start()
    {
        // sys must be set before the frames are given it, because setController registers each
        // frame through sys.
        sys = GameObject.Find("GameSystem").GetComponent<L2Base.L2System>();
        sysCore = sys.getL2SystemCore();

        baseZRatio = Mathf.Sqrt(scaleRatio);

        // The order returned here fixes each frame's id, and every frame starts hidden.
        frames = this.GetComponentsInChildren<AnuScrollFrame>();
        for(int i = 0; i < frames.Length; i++) {
            frames[i].setL2System(sys);
            frames[i].setController(this, i);
            frames[i].setShowFlag(false);
        }
        activeFrames = new AnuScrollFrame[drawFrames];

        // Fills every slot from the start zone, spacing frames zPerFrames apart from startZ; a
        // zone that runs out hands over through the normal zone chain.
        currentZone = zoneSettings[startZoneId];
        currentZone.initZone();
        nowHeadId = startId = currentZone.startFrame.FrameId;
        currentMode = AnuZoneMode.START;
        reserveMode  = AnuZoneMode.NONE;

        float z = startZ;
        int next = -1;
        for(int i = 0; i < drawFrames; i++) {
            next = currentZone.getNextFrameId();
            if(next == -1) {
                changeCurrentZoneToNext();
                next = currentZone.getNextFrameId();
                if(next < 0) {
                    Debug.Log("Anu Zone Error");
                    break;
                }
            }
            activeFrames[i] = frames[next];
            frames[next].setShowFlag(true);
            frames[next].setZPosition(z);
            z += zPerFrames;
            taleId = next;
        }
        endId = currentZone.endFrame.FrameId;

        player = sys.getPlayer();

        // The task is registered last, after the pool and player are ready for Farst.
        sys.setSceneTask(this, 50, true);
    }
    void Update()
    {

    }
}
