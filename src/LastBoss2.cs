/*
 * Runs the LastBoss2 fight as a phase machine in groundFirst, keyed on fz, coordinating two arm
 * Animators played in turn, a mask, two pipes attacking alternately, two eyes that swap activity,
 * and two eye beams spawned from a prefab at the eye joints. setParent must precede
 * startBossFight, which reads hard mode from the parent and moves from idle phase 0 into the enter
 * animation. Eyes and beams run in every live phase after 0, while the pipes start only after the
 * appear animation ends. groundBack detects zero HP, stops every child and moves fz into the death
 * phases, which end the task once the dead animation finishes.
 */
using UnityEngine;
using L2MobTask;

public class LastBoss2 : GroundCharacter
{
    public L2Flag.L2FlagBoxParent[] maskOffFlags;
    public L2Flag.L2FlagBoxEnd[] effectFlags;

    [Space]
    public int baseEyeIntervalFrame = 120;
    public int hardestEyeIntervalFrame = -1;
    [Space]
    public int baseBeamIntervalFrame = 300;
    public int hardestBeamIntervalFrame = -1;
    [Space]
    public int baseBeamPower = 16;
    public int hardestBeamPower = -1;
    [Space]
    public float baseBeamSpeed = 1;
    public float hardestBeamSpeed = -1;
    [Space]
    public int basePipeInterval = 320;
    public int hardestPipeInterval = -1;
    

    [Space]
    public Animator leftArm;
    public Animator rightArm;
    [Space]
    public Boss2Mask mask;
    public Boss2Pipe[] pipes;
    public Boss2Eye[] eyes;
    [Space]
    public GameObject eyeBeamPrefab;

    private Boss2EyeBeam leftBeam;
    private Boss2EyeBeam rightBeam;

    public GameObject beamSePrefab;
    private EnvSEPlayer beamSe;
    
    private The9ThChild parent;
    private SpriteStudioContainer mainSS;
    public string animeLabel = "lasbossArmL";
    private int appearId;
    private int deadId;
    private int enterId;
    private int wait1Id;
    private int wait2Id;
    private int activeEyeId;
    /// <summary>
    /// Read only by eyeAction.
    /// </summary>
    private bool hardMode;
    private int eyeInterval;
    private int beamInterval;
    private int beamPower;
    private float beamSpeed;
    private int pipeInterval;
    private int eyeCount;
    private int beamCount;
    private int pipeCount;
    /// <summary>
    /// Index of the pipe tried next; it toggles only after that pipe actually attacks.
    /// </summary>
    private int pipeMode;
    /// <summary>
    /// Step 0 to 3 of the arm cycle in armAction.
    /// </summary>
    private int armMode;
    public void setParent(The9ThChild p)
    {
        parent = p;
    }

    /// <summary>
    /// Each beam is instantiated from the same prefab and bound to its eye joint. Pipe 0 is bound
    /// to jointL and pipe 1 to jointR.
    /// </summary>
    public override void groundInit()
    {
        width = 10f;
        height = 10f;
        gravity = 0f;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        appearId = mainSS.getAnimeIndexNo("appear");
        deadId = mainSS.getAnimeIndexNo("dead");
        enterId = mainSS.getAnimeIndexNo("enter");
        wait1Id = mainSS.getAnimeIndexNo("wait1");
        wait2Id = mainSS.getAnimeIndexNo("wait2");
        leftBeam = Instantiate(eyeBeamPrefab, actionPosition, Quaternion.identity).GetComponent<Boss2EyeBeam>();
        leftBeam.setJoint(mainSS.getPartsJointObject("joint_eyeL"));
        leftBeam.initTask();
        rightBeam = Instantiate(eyeBeamPrefab, actionPosition, Quaternion.identity).GetComponent<Boss2EyeBeam>();
        rightBeam.setJoint(mainSS.getPartsJointObject("joint_eyeR"));
        rightBeam.initTask();
        pipes[0].setParentJoint(mainSS.getPartsJointObject("jointL"));
        pipes[1].setParentJoint(mainSS.getPartsJointObject("jointR"));
        mask.setParent(this,mainSS.getPartsJointObject("joint_mask"));
        resetActionCharacter(true);
        mainSS.setAnimeActive(false);
        pl = sys.getPlayer();
        preLocMode = locMode = LocationMode.OUT_OF_FIELD;
        armMode = 0;
        // Created as a child of this transform, so the beam sound follows the boss.
        beamSe = Instantiate(beamSePrefab, transform).GetComponent<EnvSEPlayer>();
        beamSe.forceInit();
        renderCheckSkip = true;
    }

    public void startBossFight()
    {
        hardMode = parent.isHardMode();
        mainSS.setAnimeActive(true);
        mainSS.setAnime(enterId, 1, 0, 1f);
        mask.maskOn();
        fz = 1;
    }

    /// <summary>
    /// The level-scaled values are recomputed only when the base reset reports true.
    /// </summary>
    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            eyeInterval = getLevelModValue(baseEyeIntervalFrame, hardestEyeIntervalFrame);
            beamInterval = getLevelModValue(baseBeamIntervalFrame, hardestBeamIntervalFrame);
            beamPower = getLevelModValue(baseBeamPower, hardestBeamPower);
            beamSpeed = getLevelModValue(baseBeamSpeed, hardestBeamSpeed);
            pipeInterval = getLevelModValue(basePipeInterval, hardestPipeInterval);
            return true;
        }
        return false;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            resetParameter();
            activeEyeId = 0;
            // Starting at the interval makes the first counted frame swap eyes at once, so
            // activeEyeId goes from 0 to 1 and eye 1 is set first.
            eyeCount = eyeInterval;
        }
    }

    /// <summary>
    /// Counts frames only while the active eye's state allows it: in hard mode any state but 1,
    /// otherwise only state 0. The swap also waits for the other eye to reach state 0, so eyeCount
    /// can run past eyeInterval while it waits.
    /// </summary>
    private void eyeAction()
    {
        bool moveEye = false;
        int eyeSta = eyes[activeEyeId].getSta();
        if (hardMode)
        {
            if (eyeSta != 1) moveEye = true;
        }
        else
        {
            if (eyeSta == 0) moveEye = true;
        }
        if(moveEye)
        {
            eyeCount++;
            if(eyeCount>eyeInterval && eyes[activeEyeId^1].getSta()==0)
            {
                activeEyeId = activeEyeId ^ 1;
                eyeCount = 0;
                eyes[activeEyeId].setEye();
            }
        }
    }

    /// <summary>
    /// Every pipeInterval frames the current pipe is tried. If it cannot attack, the same pipe is
    /// tried again a full interval later. A fresh instance has pipeCount 0, so the first call in
    /// phase 3 fires.
    /// </summary>
    private void pipeAction()
    {
        if(--pipeCount<1)
        {
            pipeCount = pipeInterval;
            if(pipes[pipeMode].isAttackable())
            {
                pipes[pipeMode].setPipeAttack();
                pipeMode ^= 1;
            }
        }
    }

    /// <summary>
    /// Every beamInterval frames both beams fire with the same power and speed, and the looping
    /// sound restarts. On other frames the loop is dropped once the left beam reports isLaserWaits,
    /// so only the left beam governs the sound. beamCount also starts at 0, so the first live frame
    /// fires.
    /// </summary>
    private void beamAction()
    {
        if(--beamCount<1)
        {
            beamCount = beamInterval;
            beamSe.recoverLoop();
            beamSe.play(0, 0d);
            leftBeam.shotLaser(beamPower, beamSpeed);
            rightBeam.shotLaser(beamPower, beamSpeed);
        }
        else
        {
            if(leftBeam.isLaserWaits()) beamSe.removeLoop();
        }
    }

    /// <summary>
    /// Plays animeLabel on the right arm from time 0 and waits for normalizedTime to reach 1, then
    /// does the same on the left arm and starts over. Both arms use the same state name.
    /// </summary>
    private void armAction()
    {
        switch(armMode)
        {
            case 0:
                rightArm.Play(animeLabel, 0, 0);
                armMode++;
                break;
            case 1:
                AnimatorStateInfo ai = rightArm.GetCurrentAnimatorStateInfo(0);
                if (ai.normalizedTime >= 1f) armMode++;
                break;
            case 2:
                leftArm.Play(animeLabel, 0, 0);
                armMode++;
                break;
            case 3:
                ai = leftArm.GetCurrentAnimatorStateInfo(0);
                if (ai.normalizedTime >= 1f) armMode = 0;
                break;
        }
    }

    public override bool groundFirst()
    {
        switch(fz)
        {
            case 0:
                return true;
            case 1:
                // Once the enter animation ends, the loop wait1 takes over.
                if (mainSS.AnimeEndFlag)
                {
                    mainSS.setAnime(wait1Id, 0, 0, Speed);
                    fz = 2;
                }
                armAction();
                break;
            case 2:
                // The mask comes off only after the stage flags in maskOffFlags are set; the
                // appear animation then plays in phase 22.
                if (sys.checkStartFlag(maskOffFlags))
                {
                    mask.maskOff();
                    mainSS.setAnime(appearId, 1, 0, 1f);
                    fz = 22;
                }
                armAction();
                break;
            case 22:
                if(mainSS.AnimeEndFlag)
                {
                    mainSS.setAnime(wait2Id, 0, 0, Speed);
                    fz = 3;
                }
                armAction();
                break;
            case 3:
                pipeAction();
                armAction();
                break;
            // First death frame: the damage color is applied and the dead animation blended in.
            // Phase 1025 replays dead once that ends, and 1026 raises effectFlags and ends the
            // task, leaving fz at 1027, which no case handles.
            case 1024:
                fz++;
                changeEnemyDamageColor();
                mainSS.setCompletionAnime(deadId, 0, 10, Speed);
                break;
            case 1025:
                recoverEnemyDamageColor();
                if (mainSS.AnimeEndFlag)
                {
                    mainSS.setAnime(deadId, 1, 0, Speed);
                    fz++;
                }
                break;
            case 1026:
                recoverEnemyDamageColor();
                if (mainSS.AnimeEndFlag)
                {
                    sys.setEffectFlag(effectFlags);
                    taskDead();
                    taskOut();
                    fz++;
                }
                break;
        }
        // Eyes and beams run alongside every phase below DeadSTANo; phase 0 returns early and
        // skips them.
        if (fz < DeadSTANo)
        {
            eyeAction();
            beamAction();
        }
        return true;
    }

    public override bool groundBack()
    {
        // Runs once, because fz moves to DeadSTANo. The frame HP drops below 1, every eye, pipe
        // and beam is stopped along with the beam loop sound.
        if(fz<DeadSTANo && nowHp<1)
        {
            fz = DeadSTANo;
            for (int i = 0; i < eyes.Length; i++) eyes[i].forceFinish();
            for(int i=0;i<pipes.Length;i++)pipes[i].forceFinish();
            beamSe.removeLoop();
            leftBeam.forceBeamStop();
            rightBeam.forceBeamStop();
        }
        return true;
    }

    /// <summary>
    /// Releases the color blend started in groundInit before base cleanup; mainSS cannot be used
    /// afterwards.
    /// </summary>
    public override void Final()
    {
        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
    }
}
