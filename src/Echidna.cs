/*
 * Runs an enemy with five switchable forms over a shared base container and three EchidnaPod
 * objects, advancing one step per groundFirst call through a switch on fz: an intro fade, the
 * fight loop, a form change and a final collapse. Each form is a body container plus two arm
 * containers. In the fight step, the routine picked by currentAnimeSet (childAction, adultAction
 * or oldAction) moves the body and starts body, missile or beam attacks; moveAttackAction then
 * runs arm attacks, and handFreez with handOk keeps the two from overlapping. groundBack compares
 * nowHp with the borders set in resetActionCharacter, sending fz to 3 for a form change or to
 * DeadSTANo at zero. groundInit has to run before resetActionCharacter, which uses the containers,
 * animation ids and pods it creates.
 */
using UnityEngine;
using L2MobTask;
using L2Flag;

public class Echidna : GroundCharacter
{
    /// <summary>
    /// One form of the enemy. The body and its two arms are switched, animated and tinted together
    /// through setAnime, setCompletionAnime and setColor, so all three must be filled for every
    /// entry.
    /// </summary>
    protected struct EchidnaAnimeSet
    {
        public SpriteStudioContainer mainSS;
        public SpriteStudioContainer armLSS;
        public SpriteStudioContainer armRSS;

        /// <summary>
        /// m2al and m2ar are the body's joint_armL and joint_armR parts; al2m and ar2m are the
        /// same-named parts inside each arm container. fixAnimePosition passes each pair to
        /// jointToOtherParts so the arm follows the body after every step.
        /// </summary>
        public GameObject m2al;
        public GameObject m2ar;
        public GameObject al2m;
        public GameObject ar2m;

        /// <summary>
        /// Spawn points for the homing bullets of the arm attack. groundInit fills them from
        /// joint_beamL/R for set 4 and from joint_handL/R for sets 0 to 3, so the shot origin
        /// depends on the form.
        /// </summary>
        public GameObject jointBeamL;
        public GameObject jointBeamR;

        public GameObject bodyCenter;
    }

    [Space]
    public LaserBaseScript echidnaLaserBase;

    [Space]
    public L2FlagBoxParent[] bossFightStartFlags;
    [Space]
    public L2FlagBoxParent[] lv2StartFlags;
    public L2FlagBoxParent[] lv3StartFlags;
    public L2FlagBoxParent[] lv4StartFlags;

    [Space]
    public int hardModeDifficulty = 0;

    [Space]
    public GameObject podPrefab;

    public GameObject blackHallPrefab;

    public GameObject laserPrefab;
    public GameObject beamPrefab;
    public GameObject missilePrefab;

    public GameObject beamSePrefab;

    [Space]
    public GameObject finalEfxObject;
    /// <summary>
    /// Created in the 1025 step under the background camera's transform; the 1027 step waits for
    /// finished() and then calls setDelete on it.
    /// </summary>
    private BossStageFinishEfx finalEfx;

    /// <summary>
    /// Container 0; it holds the 22 missile launch joints and is shown only while missileAction is
    /// firing.
    /// </summary>
    private SpriteStudioContainer jointSS;
    /// <summary>
    /// Container 16, shared by all forms. setColor tints it together with the active set, and
    /// vMoveAction switches its animation to the looping wait after the intro.
    /// </summary>
    private SpriteStudioContainer baseSS;
    private GameObject[] missileJoints;

    /// <summary>
    /// Five forms, indexed by currentAnimeSet. Outside the crossfade in groundFirst steps 6 and 7,
    /// changeAnimeSet leaves only the current entry active.
    /// </summary>
    private EchidnaAnimeSet[] animeSet;

    /// <summary>
    /// Always three pods, created in groundInit. Several loops use a literal 3 instead of
    /// pods.Length, so the two counts must stay equal.
    /// </summary>
    private EchidnaPod[] pods;
    private GameObject[] podJoints;

    /// <summary>
    /// Set by setBackMoveVector and cleared when backMove arrives; while it is false, backMove
    /// returns true at once without moving anything.
    /// </summary>
    private bool backMoveActive = false;

    /// <summary>
    /// Range 0 to 4. It selects the sprite set, the fight routine in groundFirst step 2, and the
    /// sound pitch on a form change or on death. Step 6 of groundFirst increments it.
    /// </summary>
    private int currentAnimeSet = 0;

    /// <summary>
    /// Animation indexes read by name in groundInit, nearly all from set 0's body (blackHallId from
    /// set 3's). Every set's containers are then driven with these same numbers.
    /// </summary>
    private int deadPreId;
    private int deadId;
    private int deadEndId;
    private int waitId;
    private int blackHallId;
    private int handAttackId;
    private int beamPreId;
    private int beamId;
    private int beamEndId;
    private int attackPreId;
    private int attackId;
    private int attackEndId;
    private int bodyPreId;
    private int bodyId;
    private int bodyEndId;
    private int waitStartId;
    private int waitEndId;

    private int baseWaitStartId;
    private int baseWaitId;

    /// <summary>
    /// Step number inside childAction, adultAction or oldAction. It is reset to 0 only when a form
    /// change ends (step 9) and in the routines themselves.
    /// </summary>
    private int subSta = 0;
    /// <summary>
    /// Counts form changes: groundBack raises it to 1 when the last border is crossed from phase 0,
    /// and step 7 raises it once per change. Above 1, moveAttackAction may pick the blackHall
    /// attack instead of the homing hand attack.
    /// </summary>
    private int bossPhase = 0;
    /// <summary>
    /// HP borders from resetActionCharacter. nextBorderHp is the active one; when it is crossed,
    /// groundBack moves lv2hp into it and zeroes lv2hp, so at most two form changes happen before a
    /// zero border, which only death can get past.
    /// </summary>
    private int lv1hp;
    private int lv2hp;
    private int nextBorderHp;

    /// <summary>
    /// Each base/hardest pair below is passed together to getLevelModValue in resetParameter or
    /// resetActionCharacter; the class reads them only there.
    /// </summary>
    public int basePodBeamPower = 4;
    public int hardestPodBeamPower = -1;
    public float basePodBeamSpeed = 2.0f;
    public float hardestPodBeamSpeed = -1.0f;

    public int baseChildAttackPower = 16;
    public int hardestChildAttackPower = -1;

    public int baseHandAttackPower = 8;
    public int hardestHandAttackPower = -1;

    public int baseBlackHallPower = 16;
    public int hardestBlackHallPower = 1;
    public float baseBlackHallSpeed = 0.65f;
    public float hardestBlackHallSpeed = -1.0f;

    public int baseHomingPower = 4;
    public int hardestHomingPower = -1;

    public int baseMissilePower = 8;
    public int hardestMissilePower = -1;
    public float baseMissileSpeed = 3.0f;
    public float hardestMissileSpeed = -1.0f;

    public int baseFinalBeamPower = 64;
    public int hardestFinalBeamPower = -1;
    public float baseFinalBeamSpeed = 4.0f;
    public float hardestFinalBeamSpeed = -1.0f;

    /// <summary>
    /// Set once per reset from hardModeDifficulty. It selects the longer step sequences in every
    /// routine and stops missileAction from switching the pods into laser mode.
    /// </summary>
    private bool hardMode = false;

    /// <summary>
    /// Colour applied to the active set and the base by setColor. Damage flashes, the intro fade,
    /// the form change crossfade and the death fade all work by changing these four values and
    /// calling setColor.
    /// </summary>
    private float alpha;
    private float red;
    private float green;
    private float blue;

    /// <summary>
    /// Home position, taken from actionPosition in resetActionCharacter. Step 1 of groundFirst
    /// overrides baseYPos with 20 before the fight starts; the side chase, the vertical bob and
    /// backMove are all measured from it.
    /// </summary>
    private float baseYPos = 0;
    private float baseXPos = 0;
    /// <summary>
    /// waveRad drives the vertical bob in vMoveAction. sideRad drives the horizontal chase in
    /// playerChaceMove, and sideAddRad is the chase step in degrees per call.
    /// </summary>
    private float waveRad;
    private float sideRad;
    private float sideAddRad;

    /// <summary>
    /// Body attack values: childPow is its override power, childSpd its launch speed (4 × Speed),
    /// nowSpd the current speed while it slows down, and childRad its direction in radians.
    /// </summary>
    private int childPow = 0;
    private float childSpd = 0;
    private float nowSpd = 0;
    private float childRad = 0;

    private int handPow = 0;

    private int homingPow = 0;

    private int bhPow = 0;
    private float bhSpd = 0;

    private int misPow = 0;
    private float misSpd = 0;

    /// <summary>
    /// Number of chase calls before a routine moves on; subCount counts them. missileAction and
    /// beamAction reuse subCount as an animation repeat counter.
    /// </summary>
    private int subInterval = 0;
    private int subCount = 0;

    /// <summary>
    /// Running missile index; missileAction takes it modulo the number of missile joints to pick
    /// each launch point in turn.
    /// </summary>
    private int mslCnt = 0;

    /// <summary>
    /// Step counters for missileAction, beamAction, the arm attack, the arm attack order and
    /// bodyAttack. A value of 0 means idle, and each routine returns its counter to 0 when it
    /// finishes.
    /// </summary>
    private int misSta = 0;
    private int beamSta = 0;
    private int handSta = 0;
    private int mvSta = 0;
    private int bodySta;

    /// <summary>
    /// beamDeg is the laser angle in degrees; beamMoveDeg is its sweep per call (0.2 × Speed);
    /// targetPlRad is the aim taken when charging starts, and step 2 compares against it.
    /// </summary>
    private float beamDeg;
    private float beamMoveDeg;
    private float targetPlRad = 0;

    /// <summary>
    /// handFreez is set by a routine that wants to start a big attack; it stops new arm attacks.
    /// moveAttackAction sets handOk only when the freeze is on and no arm attack is running, and
    /// the routine waits for handOk. startSideMove clears both.
    /// </summary>
    private bool handFreez = false;
    private bool handOk = false;

    private int handCnt = 0;

    /// <summary>
    /// While true, vMoveAction leaves y alone, so the body attack and the intro's back move can set
    /// y freely.
    /// </summary>
    private bool vMoveStop = false;

    /// <summary>
    /// When 0 or more, resetActionCharacter ignores the level flags and picks the starting form
    /// from this value; any value above 3 acts like the lv3 start.
    /// </summary>
    public int testSeqNo = -1;

    private Vector3 bodyTarget;

    /// <summary>
    /// The blackHall bullet between its creation and its release. Every path that ends the attack,
    /// a form change or death either shoots or brakes it and then clears this reference, so at most
    /// one is held.
    /// </summary>
    private EchidnaBlackHallBullet bhBullet;

    /// <summary>
    /// Set when the base plays its waitStart follow-up once; vMoveAction switches the base to its
    /// looping wait when that animation ends.
    /// </summary>
    private bool changeToWaitTale = false;
    private EnvSEPlayer beamSe;

    private int finalStopCount = 0;

    /// <summary>
    /// Sends the current colour to the three containers of the active set and to the base. The pods
    /// and the outgoing set during a crossfade are tinted separately.
    /// </summary>
    private void setColor()
    {
        EchidnaAnimeSet ss = animeSet[currentAnimeSet];
        ss.mainSS.setColor(alpha, red, green, blue);
        ss.armLSS.setColor(alpha, red, green, blue);
        ss.armRSS.setColor(alpha, red, green, blue);
        baseSS.setColor(alpha, red, green, blue);
    }

    /// <summary>
    /// Called after the form routine in every fight step. It picks and runs arm attacks; handSta
    /// holds its progress across calls.
    /// </summary>
    private void moveAttackAction()
    {
        // Cleared on every call, so a routine reading handOk sees only the result of the most
        // recent call.
        handOk = false;

        // With the freeze on and no arm attack running, nothing new starts and handOk tells the
        // routine the arms are free. While the freeze holds, the arm override below is also
        // skipped, so the childPow override bodyAttack put on the arms stays in place.
        if (handFreez == true && handSta == 0)
        {
            handOk = true;
        }
        else
        {
            // Hard mode cycles mvSta through 0 to 10. Positions 3, 4, 8 and 10 pick the blackHall
            // attack once bossPhase is above 1; the other seven use the homing hand attack. mvSta
            // only moves on when no arm attack is running.
            if (hardMode == true)
            {
                switch (mvSta)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 5:
                    case 6:
                    case 7:
                    case 9:
                        if (handSta == 0)
                        {
                            handSta = 1;
                            mvSta++;
                        }
                        break;
                    case 3:
                    case 4:
                    case 8:
                        if (handSta == 0)
                        {
                            if (bossPhase > 1)
                            {
                                handSta = 3;
                            }
                            else
                            {
                                handSta = 1;
                            }
                            mvSta++;
                        }
                        break;
                    default:
                        if (handSta == 0)
                        {
                            if (bossPhase > 1)
                            {
                                handSta = 3;
                            }
                            else
                            {
                                handSta = 1;
                            }
                            mvSta = 0;
                        }
                        break;
                }
            }
            else
            {
                // Normal mode cycles mvSta through 0 to 3, so every fourth arm attack can be the
                // blackHall attack once bossPhase exceeds 1.
                switch (mvSta)
                {
                    case 0:
                    case 1:
                    case 2:
                        if (handSta == 0)
                        {
                            handSta = 1;
                            mvSta++;
                        }
                        break;
                    default:
                        if (handSta == 0)
                        {
                            if (bossPhase > 1)
                            {
                                handSta = 3;
                            }
                            else
                            {
                                handSta = 1;
                            }
                            mvSta = 0;
                        }
                        break;
                }
            }

            // Re-evaluated on every call: an arm whose animation flag 5 is non-zero gets handPow
            // as its override power, and any other arm gets 0.
            if (animeSet[currentAnimeSet].armLSS.getAnimeFlag(5) != 0)
            {
                animeSet[currentAnimeSet].armLSS.setOverRidePower(handPow, handPow);
            }
            else
            {
                animeSet[currentAnimeSet].armLSS.setOverRidePower(0, 0);
            }

            if (animeSet[currentAnimeSet].armRSS.getAnimeFlag(5) != 0)
            {
                animeSet[currentAnimeSet].armRSS.setOverRidePower(handPow, handPow);
            }
            else
            {
                animeSet[currentAnimeSet].armRSS.setOverRidePower(0, 0);
            }

            switch (handSta)
            {
                case 0:
                    break;
                // Starts the attack with the arm on the side of pl: if pl is left of
                // actionPosition, the left arm plays handAttackId and MoveDirection becomes LEFT;
                // otherwise the right arm does. Step 2 reads MoveDirection to know which arm to
                // watch.
                case 1:
                    handSta++;
                    handCnt = 0;
                    if (pl.getPlayerPositon().x < actionPosition.x)
                    {
                        MoveDirection = ObjectDirection.LEFT;
                        animeSet[currentAnimeSet].armLSS.setAnime(handAttackId, 1, 0, Speed);
                    }
                    else
                    {
                        MoveDirection = ObjectDirection.RIGHT;
                        animeSet[currentAnimeSet].armRSS.setAnime(handAttackId, 1, 0, Speed);
                    }
                    break;
                case 2:
                    if (MoveDirection == ObjectDirection.LEFT)
                    {
                        if (animeSet[currentAnimeSet].armLSS.getAnimeFlag(0) != 0)
                        {
                            // handCnt counts calls while the arm's flag 0 is non-zero, and a
                            // bullet spawns when it is a multiple of 5. For example, a flag
                            // lasting 12 calls fires at counts 0, 5 and 10, so three bullets.
                            if (handCnt % 5 == 0)
                            {
                                HomingEnemyBullet bt = GameObject.Instantiate(beamPrefab, animeSet[currentAnimeSet].jointBeamL.transform.position, Quaternion.identity).GetComponent<HomingEnemyBullet>();
                                bt.initTask();
                                // The aim starts from actionPosition, not from the joint the
                                // bullet spawns at, and points 15 units above pl's position; Atan2
                                // gives radians, which are converted to degrees for
                                // setBulletParameter.
                                Vector3 p = pl.getPlayerPositon();
                                p.y += 15;
                                bt.setBulletParameter(homingPow, 1, Mathf.Atan2(p.y - actionPosition.y, p.x - actionPosition.x) * Mathf.Rad2Deg, "bullet1");

                                playSE(111, 1.0f, 1.3f);
                            }

                            handCnt++;
                        }
                        else
                        {
                            if (animeSet[currentAnimeSet].armLSS.AnimeEndFlag == true)
                            {
                                handSta = 0;

                                // The arm goes back to the wait animation at the body's current
                                // frame so both play in step again, and its override power returns
                                // to 0.
                                animeSet[currentAnimeSet].armLSS.setAnime(waitId, 0, animeSet[currentAnimeSet].mainSS.getCurrentFrameNo(), Speed);
                                animeSet[currentAnimeSet].armLSS.setOverRidePower(0, 0);
                            }
                        }
                    }
                    else
                    {
                        if (animeSet[currentAnimeSet].armRSS.getAnimeFlag(0) != 0)
                        {
                            if (handCnt % 5 == 0)
                            {
                                HomingEnemyBullet bt = GameObject.Instantiate(beamPrefab, animeSet[currentAnimeSet].jointBeamR.transform.position, Quaternion.identity).GetComponent<HomingEnemyBullet>();
                                bt.initTask();
                                Vector3 p = pl.getPlayerPositon();
                                p.y += 15;
                                bt.setBulletParameter(homingPow, 1, Mathf.Atan2(p.y - actionPosition.y, p.x - actionPosition.x) * Mathf.Rad2Deg, "bullet1");

                                playSE(111, 1.0f, 1.3f);
                            }

                            handCnt++;
                        }

                        // The right arm checks the end of its animation on every call, not only
                        // once flag 0 is clear as the left arm does.
                        if (animeSet[currentAnimeSet].armRSS.AnimeEndFlag == true)
                        {
                            handSta = 0;

                            animeSet[currentAnimeSet].armRSS.setAnime(waitId, 0, animeSet[currentAnimeSet].mainSS.getCurrentFrameNo(), Speed);
                            animeSet[currentAnimeSet].armRSS.setOverRidePower(0, 0);
                        }
                    }
                    break;
                case 3:
                    // The blackHall animation plays on the body and both arms together. Step 4
                    // watches the right arm's flags and its end.
                    setAnime(currentAnimeSet, blackHallId, 1, 0, Speed);
                    handSta++;
                    break;
                case 4:
                    if (animeSet[currentAnimeSet].armRSS.getAnimeFlag(0) != 0)
                    {
                        // When the right arm's flag 0 turns non-zero, the bullet is created at
                        // actionPosition and handed bhPow, bhSpd, Speed and this GameObject.
                        // handSta then moves to 5, so only one is made per attack.
                        bhBullet = GameObject.Instantiate(blackHallPrefab, actionPosition, Quaternion.identity).GetComponent<EchidnaBlackHallBullet>();
                        bhBullet.initTask();
                        bhBullet.setBlackHallParameter(bhPow, bhSpd, Speed, this.gameObject);
                        handSta++;

                        playSE(210, 1.0f, 1.0f);
                    }

                    // If the animation ends while still in step 4, a bullet that exists is shot
                    // before returning to wait.
                    if (animeSet[currentAnimeSet].armRSS.AnimeEndFlag == true)
                    {
                        if (bhBullet != null)
                        {
                            bhBullet.shotBlackHall();
                            bhBullet = null;

                            playSE(211, 1.0f, 1.0f);
                        }

                        setAnime(currentAnimeSet, waitId, 0, 0, Speed);
                        handSta = 0;
                    }
                    break;
                default:
                    // Step 5 and above: the held bullet is shot as soon as the right arm's flag 0
                    // exceeds 1. If the body animation ends first, it is shot there instead, so it
                    // is never left held after the attack.
                    if (bhBullet != null)
                    {
                        if (animeSet[currentAnimeSet].armRSS.getAnimeFlag(0) > 1)
                        {
                            bhBullet.shotBlackHall();
                            bhBullet = null;
                            playSE(211, 1.0f, 1.0f);
                        }
                    }

                    if (animeSet[currentAnimeSet].mainSS.AnimeEndFlag == true)
                    {
                        if (bhBullet != null)
                        {
                            bhBullet.shotBlackHall();
                            bhBullet = null;
                            playSE(211, 1.0f, 1.0f);
                        }
                        setAnime(currentAnimeSet, waitId, 0, 0, Speed);
                        handSta = 0;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Restarts the horizontal chase from the home x. startSideMove clears handFreez and handOk so
    /// arm attacks can resume, and puts every pod into fight mode.
    /// </summary>
    private void startSideMove()
    {
        subCount = 0;
        handFreez = false;
        handOk = false;
        // The start angle fixes the first direction of drift. From 0, sin rises and x moves right;
        // from -π, sin goes negative and x moves left. Either way, x starts at baseXPos because
        // both angles have a sine of about 0.
        if (pl.getPlayerPositon().x < actionPosition.x)
        {
            sideRad = -Mathf.PI;
        }
        else
        {
            sideRad = 0;
        }

        for (int i = 0; i < pods.Length; i++)
        {
            pods[i].startFightMode();
        }
    }

    /// <summary>
    /// A charge at pl in six bodySta steps: wind-up, launch, flight until an edge, slow-down,
    /// recovery, and return home. Callers start it with bodySta 0 and treat bodySta back at 0 as
    /// finished.
    /// </summary>
    private void bodyAttack()
    {
        switch (bodySta)
        {
            case 0:
                // The wind-up starts only once handOk confirms no arm attack is running. The pods
                // are put into laser mode at the same moment.
                if (handOk == true)
                {
                    setAnime(currentAnimeSet, bodyPreId, 1, 0, Speed);
                    bodySta++;

                    for (int i = 0; i < pods.Length; i++)
                    {
                        pods[i].startLaserMode();
                    }
                }
                break;
            case 1:
                if (animeSet[currentAnimeSet].mainSS.AnimeEndFlag == true)
                {
                    setAnime(currentAnimeSet, bodyId, 0, 0, Speed);
                    bodySta++;

                    // During the charge, the body and both arms carry childPow as their override
                    // power; every exit from step 2 removes or zeroes it.
                    animeSet[currentAnimeSet].mainSS.setOverRidePower(childPow, childPow);
                    animeSet[currentAnimeSet].armLSS.setOverRidePower(childPow, childPow);
                    animeSet[currentAnimeSet].armRSS.setOverRidePower(childPow, childPow);

                    // The target is read once, 30 units above pl, so the charge flies straight and
                    // does not track. For example, a target 100 right of and 100 below the body
                    // gives childRad = -π/4, and at childSpd 4 both speeds are about ±2.83.
                    bodyTarget = pl.getPlayerPositon();
                    bodyTarget.y += 30;

                    // Stops vMoveAction's bob so it cannot overwrite the y movement of the charge.
                    vMoveStop = true;

                    childRad = Mathf.Atan2(bodyTarget.y - actionPosition.y, bodyTarget.x - actionPosition.x);

                    vSpeed = childSpd * Mathf.Sin(childRad);
                    hSpeed = childSpd * Mathf.Cos(childRad);

                    nowSpd = childSpd;

                    playSE(199, 1.0f, 1.1f);
                }
                break;
            case 2:
                // The flight ends within 70 units of the left, right or top view limits, and at y
                // below -70, checked in the direction of travel. Only the bottom case clamps the
                // position, stops all movement at once and shakes the screen.
                if (hSpeed < 0)
                {
                    if (actionPosition.x < myView.LimitLeft + 70)
                    {
                        bodySta++;

                        animeSet[currentAnimeSet].mainSS.deleteOverRidePower();
                        animeSet[currentAnimeSet].armLSS.setOverRidePower(0, 0);
                        animeSet[currentAnimeSet].armRSS.setOverRidePower(0, 0);
                        break;
                    }
                }
                else if (hSpeed > 0)
                {
                    if (actionPosition.x > myView.LimitRight - 70)
                    {
                        bodySta++;

                        animeSet[currentAnimeSet].mainSS.deleteOverRidePower();
                        animeSet[currentAnimeSet].armLSS.setOverRidePower(0, 0);
                        animeSet[currentAnimeSet].armRSS.setOverRidePower(0, 0);
                        break;
                    }
                }

                if (vSpeed < 0)
                {
                    if (actionPosition.y < -70)
                    {
                        actionPosition.y = -70;
                        hSpeed = 0;
                        vSpeed = 0;
                        nowSpd = 0;

                        setScreenShakeOrder(0, -5, 0.7f);

                        bodySta++;

                        animeSet[currentAnimeSet].mainSS.deleteOverRidePower();
                        animeSet[currentAnimeSet].armLSS.setOverRidePower(0, 0);
                        animeSet[currentAnimeSet].armRSS.setOverRidePower(0, 0);

                        playSE(159, 1.0f, 0.8f);
                        break;
                    }
                }
                else if (vSpeed > 0)
                {
                    if (actionPosition.y > myView.LimitTop - 70)
                    {
                        bodySta++;

                        animeSet[currentAnimeSet].mainSS.deleteOverRidePower();
                        animeSet[currentAnimeSet].armLSS.setOverRidePower(0, 0);
                        animeSet[currentAnimeSet].armRSS.setOverRidePower(0, 0);
                        break;
                    }
                }
                break;
            case 3:
                // Slows by 2.5% of childSpd per call, so a charge stopped at an edge takes about
                // 40 calls to halt. It is treated as stopped once the speed drops to 0.01 or less,
                // and the recovery animation starts only on a later call.
                if (nowSpd == 0)
                {
                    setAnime(currentAnimeSet, bodyEndId, 1, 0, Speed);
                    bodySta++;
                }
                else
                {
                    nowSpd -= (childSpd * 0.025f);

                    if (nowSpd > 0.01f)
                    {
                        hSpeed = nowSpd * Mathf.Cos(childRad);
                        vSpeed = nowSpd * Mathf.Sin(childRad);
                    }
                    else
                    {
                        nowSpd = 0;
                        vSpeed = 0;
                        hSpeed = 0;
                    }
                }
                break;
            case 4:
                if (animeSet[currentAnimeSet].mainSS.AnimeEndFlag == true)
                {
                    setAnime(currentAnimeSet, waitId, 0, 0, Speed);
                    // The enemy heads home once the recovery animation ends. In hard mode the
                    // freeze is lifted here, before the move home, so arm attacks can run during
                    // it.
                    setBackMoveVector();

                    if (hardMode == true)
                    {
                        handFreez = false;
                    }

                    bodySta++;
                }
                break;
            default:
                // backMove gets one call per step until it reports arrival; then the bob and the
                // chase restart and bodySta returns to 0.
                if (backMove() == true)
                {
                    // Either angle puts the bob at its midpoint, so y does not jump from baseYPos
                    // where backMove left it; the choice only sets whether the bob first rises (0)
                    // or falls (-π).
                    if (vSpeed > 0)
                    {
                        waveRad = 0;
                    }
                    else
                    {
                        waveRad = -(Mathf.PI);
                    }

                    vMoveStop = false;

                    bodySta = 0;
                    startSideMove();
                }
                break;
        }
    }

    /// <summary>
    /// Aims a straight move from the current position to the home point at 2.25 × Speed and turns
    /// on backMove.
    /// </summary>
    private void setBackMoveVector()
    {
        childRad = Mathf.Atan2(baseYPos - actionPosition.y, baseXPos - actionPosition.x);

        // Both angles are reset so the chase and the bob resume from their midpoints once the
        // enemy is home.
        sideRad = 0;
        waveRad = 0;

        nowSpd = 2.25f * Speed;

        hSpeed = nowSpd * Mathf.Cos(childRad);
        vSpeed = nowSpd * Mathf.Sin(childRad);

        backMoveActive = true;
    }

    /// <summary>
    /// Moves one step home and returns true on arrival. It returns true at once when no back move
    /// is active, so callers can keep calling it after arrival.
    /// </summary>
    private bool backMove()
    {
        if (backMoveActive == false)
        {
            return true;
        }

        // Each axis stops on its own once it reaches or passes the home value: that coordinate
        // snaps to home and its speed becomes 0. For example, with hSpeed -1.5 and x moving from
        // 10.6 to 9.1 past a home of 10, x is set to 10.
        if ((hSpeed < 0 && actionPosition.x < baseXPos) || (hSpeed > 0 && actionPosition.x > baseXPos))
        {
            actionPosition.x = baseXPos;
            hSpeed = 0;
        }

        if ((vSpeed < 0 && actionPosition.y < baseYPos) || (vSpeed > 0 && actionPosition.y > baseYPos))
        {
            actionPosition.y = baseYPos;
            vSpeed = 0;
        }

        // Arrival needs both speeds to be exactly 0, which the snaps above produce.
        if (hSpeed == 0 && vSpeed == 0)
        {
            actionPosition.x = baseXPos;
            actionPosition.y = baseYPos;
            nowSpd = 0;

            backMoveActive = false;

            return true;
        }
        return false;
    }

    /// <summary>
    /// The fight routine for form 0. It alternates chase phases with bodyAttack; subCount times the
    /// chases against subInterval, and handFreez/handOk delay each charge until the arms are idle.
    /// </summary>
    private void childAction()
    {
        if (hardMode == true)
        {
            switch (subSta)
            {
                case 0:
                case 3:
                case 7:
                    // In hard mode, steps 0, 3 and 7 start a charge without chasing first, as soon
                    // as handOk is seen.
                    handFreez = true;
                    if (handOk == true)
                    {
                        bodySta = 0;
                        bodyAttack();
                        subSta++;
                    }
                    break;
                case 1:
                case 5:
                    bodyAttack();
                    if (bodySta == 0)
                    {
                        subCount = 0;
                        subSta++;
                    }
                    break;
                // A chase phase lasts until subCount exceeds subInterval, which is subInterval + 1
                // calls.
                case 2:
                case 6:
                    playerChaceMove();
                    subCount++;
                    if (subCount > subInterval)
                    {
                        subSta++;
                        subCount = 0;
                    }
                    break;
                case 4:
                case 8:
                case 9:
                    // Each call first advances the running body attack. The start of the next one
                    // below runs only once bodySta is 0 and handOk has been seen.
                    bodyAttack();
                    if (bodySta == 0)
                    {
                        handFreez = true;
                        if (handOk == true)
                        {
                            subCount = 0;
                            bodyAttack();
                            subSta++;
                        }
                    }
                    break;
                default:
                    // Past step 9, the sequence goes back to step 2 once the current body attack
                    // is finished.
                    bodyAttack();
                    if (bodySta == 0)
                    {
                        subCount = 0;
                        subSta = 2;
                    }
                    break;
            }
        }
        else
        {
            switch (subSta)
            {
                case 0:
                case 2:
                    playerChaceMove();
                    subCount++;
                    // In normal mode the chase continues after subInterval runs out, until handOk
                    // confirms the arms are idle. subCount is not reset while waiting.
                    if (subCount > subInterval)
                    {
                        handFreez = true;
                        if (handOk == true)
                        {
                            subSta++;
                            bodySta = 0;
                            bodyAttack();
                            subCount = 0;
                        }
                    }
                    break;
                case 1:
                    bodyAttack();
                    if (bodySta == 0)
                    {
                        subCount = 0;
                        subSta++;
                    }
                    break;
                case 3:
                    bodyAttack();
                    if (bodySta == 0)
                    {
                        handFreez = true;
                        if (handOk == true)
                        {
                            subCount = 0;
                            bodyAttack();
                            subSta++;
                        }
                    }
                    break;
                default:
                    bodyAttack();
                    if (bodySta == 0)
                    {
                        subCount = 0;
                        subSta = 0;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The fight routine for forms 1 to 3. Chases alternate with missile volleys: in normal mode a
    /// chase and one volley; in hard mode a chase and a volley, then a chase and two volleys back
    /// to back.
    /// </summary>
    private void adultAction()
    {
        if (hardMode == true)
        {
            switch (subSta)
            {
                case 0:
                case 3:
                    playerChaceMove();
                    subCount++;
                    if (subCount > subInterval)
                    {
                        subSta++;
                        subCount = 0;
                    }
                    break;
                case 1:
                case 4:
                    // A volley waits until stopXMove has brought the body back to its home x
                    // (sideRad set to exactly 0) and the arms are idle.
                    if (sideRad == 0)
                    {
                        handFreez = true;
                        if (handOk == true)
                        {
                            misSta = 0;
                            missileAction();
                            subSta++;
                        }
                    }
                    else
                    {
                        stopXMove();
                    }
                    break;
                case 2:
                    missileAction();
                    if (misSta == 0)
                    {
                        subSta++;
                        // startSideMove after the volley clears handFreez and restarts the chase
                        // from home.
                        startSideMove();
                    }
                    break;
                case 5:
                    // Starts the second volley straight after the first; handFreez is still set,
                    // so no arm attack can start in between.
                    missileAction();
                    if (misSta == 0)
                    {
                        subSta++;
                        misSta = 0;
                        missileAction();
                    }
                    break;
                default:
                    missileAction();
                    if (misSta == 0)
                    {
                        subSta = 0;
                        startSideMove();
                    }
                    break;
            }
        }
        else
        {
            switch (subSta)
            {
                case 0:
                    playerChaceMove();
                    subCount++;
                    if (subCount > subInterval)
                    {
                        subSta++;
                        subCount = 0;
                    }
                    break;
                case 1:
                    if (sideRad == 0)
                    {
                        handFreez = true;
                        if (handOk == true)
                        {
                            misSta = 0;
                            missileAction();
                            subSta++;
                        }
                    }
                    else
                    {
                        stopXMove();
                    }
                    break;
                default:
                    missileAction();
                    if (misSta == 0)
                    {
                        subSta = 0;
                        startSideMove();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The fight routine for form 4. Like adultAction, but the sequence also includes the laser:
    /// normal mode is a chase and a volley, then a chase and a beam. Hard mode is a chase and a
    /// volley, a chase, a volley followed by a beam, then a chase and two beams.
    /// </summary>
    private void oldAction()
    {
        if (hardMode == true)
        {
            switch (subSta)
            {
                case 0:
                case 3:
                case 7:
                    playerChaceMove();
                    subCount++;
                    if (subCount > subInterval)
                    {
                        subSta++;
                        subCount = 0;
                    }
                    break;
                case 1:
                case 4:
                    if (sideRad == 0)
                    {
                        handFreez = true;
                        if (handOk == true)
                        {
                            misSta = 0;
                            missileAction();
                            subSta++;
                        }
                    }
                    else
                    {
                        stopXMove();
                    }
                    break;
                case 2:
                    missileAction();
                    if (misSta == 0)
                    {
                        subSta++;
                        startSideMove();
                    }
                    break;
                case 5:
                    missileAction();
                    if (misSta == 0)
                    {
                        subSta++;
                        beamSta = 0;
                        beamAction();
                    }
                    break;
                case 6:
                    beamAction();
                    if (beamSta == 0)
                    {
                        subSta++;
                        startSideMove();
                    }
                    break;
                case 8:
                    if (sideRad == 0)
                    {
                        handFreez = true;
                        if (handOk == true)
                        {
                            beamSta = 0;
                            beamAction();
                            subSta++;
                        }
                    }
                    else
                    {
                        stopXMove();
                    }
                    break;
                case 9:
                    beamAction();
                    if (beamSta == 0)
                    {
                        subSta++;
                        beamSta = 0;
                        beamAction();
                    }
                    break;
                case 10:
                    beamAction();
                    if (beamSta == 0)
                    {
                        subSta = 0;
                        startSideMove();
                    }
                    break;
                // Any step outside the sequence goes back to step 0 and restarts the chase.
                default:
                    subSta = 0;
                    startSideMove();
                    break;
            }
        }
        else
        {
            switch (subSta)
            {
                case 0:
                case 3:
                    playerChaceMove();
                    subCount++;
                    if (subCount > subInterval)
                    {
                        subSta++;
                        subCount = 0;
                    }
                    break;
                case 1:
                    if (sideRad == 0)
                    {
                        handFreez = true;
                        if (handOk == true)
                        {
                            misSta = 0;
                            missileAction();
                            subSta++;
                        }
                    }
                    else
                    {
                        stopXMove();
                    }
                    break;
                case 2:
                    missileAction();
                    if (misSta == 0)
                    {
                        subSta++;
                        startSideMove();
                    }
                    break;
                case 4:
                    if (sideRad == 0)
                    {
                        handFreez = true;
                        if (handOk == true)
                        {
                            beamSta = 0;
                            beamAction();
                            subSta++;
                        }
                    }
                    else
                    {
                        stopXMove();
                    }
                    break;
                case 5:
                    beamAction();
                    if (beamSta == 0)
                    {
                        subSta = 0;
                        startSideMove();
                    }
                    break;
                default:
                    subSta = 0;
                    startSideMove();
                    break;
            }
        }
    }

    /// <summary>
    /// One missile volley in four misSta steps. Callers start it with misSta 0 and treat misSta
    /// back at 0 as finished.
    /// </summary>
    private void missileAction()
    {
        switch (misSta)
        {
            case 0:
                misSta++;

                // Only in normal mode does a volley put the pods into laser mode.
                if (hardMode != true)
                {
                    for (int i = 0; i < pods.Length; i++)
                    {
                        pods[i].startLaserMode();
                    }
                }
                break;
            case 1:
                setAnime(currentAnimeSet, attackPreId, 1, 0, Speed);
                misSta++;
                break;
            case 2:
                if (animeSet[currentAnimeSet].mainSS.AnimeEndFlag == true)
                {
                    // jointSS is shown and animated together with the attack loop, and the missile
                    // counters restart.
                    setAnime(currentAnimeSet, attackId, 1, 0, Speed);

                    jointSS.setAnimeActive(true);
                    jointSS.setAnime(currentAnimeSet, 0, 0, Speed);

                    subCount = 0;
                    mslCnt = 0;

                    misSta++;
                }
                break;
            case 3:
                // Each end of the attack animation adds 1 to subCount and replays it until
                // subCount exceeds 2. The loop therefore plays three times before attackEndId, and
                // jointSS is hidden again at that point.
                if (animeSet[currentAnimeSet].mainSS.AnimeEndFlag == true)
                {
                    subCount++;
                    if (subCount > 2)
                    {
                        setAnime(currentAnimeSet, attackEndId, 1, 0, Speed);

                        jointSS.setAnimeActive(false);

                        subCount = 0;

                        misSta++;
                    }
                    else
                    {
                        setAnime(currentAnimeSet, attackId, 1, 0, Speed);
                    }
                }
                else
                {
                    // One missile per call while the loop runs, taking the joints in turn. For
                    // example, mslCnt 23 uses joint 23 % 22 = 1.
                    int limit = missileJoints.Length;
                    int targetId = mslCnt % limit;

                    StraitEnemyBullet bt;

                    bt = GameObject.Instantiate(missilePrefab, missileJoints[targetId].transform.position, Quaternion.identity).GetComponent<StraitEnemyBullet>();
                    bt.initTask();
                   
                    // The direction comes from the joint's own z rotation, converted from degrees
                    // to radians.
                    bt.setBulletParameter(misPow, misSpd, 1.0f, missileJoints[targetId].transform.rotation.eulerAngles.z * Mathf.Deg2Rad, "bullet3", true);

                    // The launch sound plays on every second missile, at the joint it leaves from.
                    if ((mslCnt % 2) == 0)
                    {
                        playSE(missileJoints[targetId], 52, 1.0f, 1.3f);
                    }

                    mslCnt++;
                }
                break;
            case 4:
                if (animeSet[currentAnimeSet].mainSS.AnimeEndFlag == true)
                {
                    setAnime(currentAnimeSet, waitId, 0, 0, Speed);
                    misSta = 0;
                }
                break;
            default:
                misSta = 0;
                break;
        }
    }

    /// <summary>
    /// One laser attack in five beamSta steps: pods to laser mode, aim, charge, sweep, recover. The
    /// position of pl is read on every call, but only steps 1 and 2 use it.
    /// </summary>
    private void beamAction()
    {
        Vector3 targetPlPos = pl.getPlayerPositon();
        switch (beamSta)
        {
            case 0:
                beamSta++;
                for (int i = 0; i < pods.Length; i++)
                {
                    pods[i].startLaserMode();
                }

                playSE(113, 1.0f, 1.0f);
                break;
            case 1:
                // Aims 15 units above pl. The angle is saved in targetPlRad and drives the laser
                // base and the three pods.
                targetPlRad = Mathf.Atan2((targetPlPos.y + 15) - actionPosition.y, targetPlPos.x - actionPosition.x);

                beamDeg = (targetPlRad * Mathf.Rad2Deg);
                echidnaLaserBase.gameObject.transform.rotation = Quaternion.AngleAxis(beamDeg, Vector3.forward);

                for (int i = 0; i < 3; i++)
                {
                    pods[i].setTargetDeg(beamDeg);
                }

                setAnime(currentAnimeSet, beamPreId, 1, 0, Speed);
                beamSta++;
                subCount = 0;
                break;
            case 2:
                {
                    float tuneTargetRad = Mathf.Atan2((targetPlPos.y + 15) - actionPosition.y, targetPlPos.x - actionPosition.x);
                    // How far the aim has moved since step 1, wrapped into -π to π so it turns the
                    // short way. For example, 170° then -170° gives -340°, which wraps to +20°.
                    float remainRad = tuneTargetRad - targetPlRad;
                    if (remainRad < -Mathf.PI)
                    {
                        remainRad += (2 * Mathf.PI);
                    }
                    else if (remainRad > Mathf.PI)
                    {
                        remainRad -= (2 * Mathf.PI);
                    }

                    // The sign decides the sweep direction in step 3: LEFT raises beamDeg and
                    // RIGHT lowers it, so the sweep follows the way the aim moved. MoveDirection
                    // is rewritten on every call, so the value at the moment of firing counts.
                    if (remainRad < 0)
                    {
                        MoveDirection = ObjectDirection.RIGHT;
                    }
                    else
                    {
                        MoveDirection = ObjectDirection.LEFT;
                    }

                    if (animeSet[currentAnimeSet].mainSS.AnimeEndFlag == true)
                    {
                        // Each end of the charge animations adds 1 to subCount and plays beamId.
                        // Firing starts when the seventh end pushes subCount past 6, and the beam
                        // sound loop starts with it.
                        subCount++;
                        setAnime(currentAnimeSet, beamId, 1, 0, Speed);

                        if (subCount > 6)
                        {
                            subCount = 0;
                            for (int i = 0; i < 3; i++)
                            {
                                pods[i].startLaserShot();
                            }

                            echidnaLaserBase.shotStart();
                            beamSe.recoverLoop();
                            beamSe.play();
                            beamSta++;
                        }
                    }
                    else
                    {
                        // While charging, the pods are held on the saved angle; beamDeg itself
                        // does not change before firing.
                        for (int i = 0; i < 3; i++)
                        {
                            pods[i].setTargetDeg(beamDeg);
                        }
                    }
                }

                break;
            case 3:
                if (animeSet[currentAnimeSet].mainSS.AnimeEndFlag == true)
                {
                    subCount++;

                    if (subCount > 8)
                    {
                        setAnime(currentAnimeSet, beamEndId, 1, 0, Speed);
                        for (int i = 0; i < pods.Length; i++)
                        {
                            pods[i].endLaserMode();
                        }

                        echidnaLaserBase.shotStop();
                        beamSe.removeLoop();

                        subCount = 0;
                        beamSta++;
                    }
                    else
                    {
                        setAnime(currentAnimeSet, beamId, 1, 0, Speed);
                    }
                }
                else
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            beamDeg += beamMoveDeg;
                            if (beamDeg > 180)
                            {
                                beamDeg -= 360;
                            }
                            break;
                        default:
                            beamDeg -= beamMoveDeg;
                            if (beamDeg < -180)
                            {
                                beamDeg += 360;
                            }
                            break;
                    }


                    echidnaLaserBase.gameObject.transform.rotation = Quaternion.AngleAxis(beamDeg, Vector3.forward);

                    for (int i = 0; i < 3; i++)
                    {
                        pods[i].setTargetDeg(beamDeg);
                    }
                }
                break;
            case 4:
                if (animeSet[currentAnimeSet].mainSS.AnimeEndFlag == true)
                {
                    setAnime(currentAnimeSet, waitId, 0, 0, Speed);
                    beamSta = 0;
                }
                break;
            default:
                beamSta = 0;
                break;
        }
    }

    protected override void changeEnemyDamageColor()
    {
        red = 1.0f;
        setColor();
    }

    protected override void recoverEnemyDamageColor()
    {
        bool update = false;

        // The fade only runs while fz is 2 to 5; in any other step the tint stays as it is.
        switch (fz)
        {
            case 2:
            case 3:
            case 4:
            case 5:
                break;
            default:
                return;
        }

        // Red and blue each drop by 0.08 per call down to 0, so a full flash fades in 13 calls.
        // setColor runs only when something changed.
        if (red > 0)
        {
            update = true;
            red -= 0.08f;
            if (red < 0)
            {
                red = 0;
            }
        }

        if (blue > 0)
        {
            update = true;
            blue -= 0.08f;
            if (blue < 0)
            {
                blue = 0;
            }
        }

        if (update == true)
        {
            setColor();
        }
    }

    protected override void changeEnemyNoDamageColor()
    {
        // Tint for a hit that does no damage: blue goes to full and fades back the same way as
        // red.
        blue = 1.0f;
        setColor();
    }

    /// <summary>
    /// One death fade step: alpha drops and red, green and blue rise by 0.008 per call, each
    /// clamped to 0..1. From black, green reaches 1 after 125 calls, and step 1026 waits for that.
    /// </summary>
    protected override void enemyDownColorChange()
    {
        alpha -= 0.008f;
        red += 0.008f;
        green += 0.008f;
        blue += 0.008f;

        if (red > 1.0f) red = 1.0f;
        if (green > 1.0f) green = 1.0f;
        if (blue > 1.0f) blue = 1.0f;

        if (alpha < 0.0f) alpha = 0.0f;

        setColor();
    }

    /// <summary>
    /// Runs before each fight or intro step. It first finishes the base's switch to its wait loop,
    /// then, unless vMoveStop is set, bobs y by ±4 around baseYPos, one degree per call, which is
    /// 360 calls per cycle.
    /// </summary>
    private void vMoveAction()
    {
        if(changeToWaitTale == true)
        {
            if(baseSS.AnimeEndFlag == true)
            {
                baseSS.setAnime(baseWaitId, 0, 0, Speed);
                changeToWaitTale = false;
            }
        }

        if (vMoveStop == true)
        {
            return;
        }

        waveRad += 1 * Mathf.Deg2Rad;

        if (waveRad > Mathf.PI)
        {
            waveRad -= (2 * Mathf.PI);
        }

        actionPosition.y = baseYPos + (4 * Mathf.Sin(waveRad));
    }

    private void playerChaceMove()
    {
        // The chase angle advances sideAddRad degrees per call and wraps past π, so x sways ±100
        // around baseXPos. For example, at Speed 1 (0.25°) one sway takes 1440 calls.
        sideRad += sideAddRad * Mathf.Deg2Rad;

        if (sideRad > Mathf.PI)
        {
            sideRad -= (2 * Mathf.PI);
        }

        actionPosition.x = baseXPos + 100 * Mathf.Sin(sideRad);
    }

    /// <summary>
    /// Keeps chasing until x crosses baseXPos between the previous and the current position, then
    /// snaps x home and sets sideRad to exactly 0. The routines wait for that value before a volley
    /// or a beam.
    /// </summary>
    private void stopXMove()
    {
        playerChaceMove();
        if (((preActionPosition.x < baseXPos) && (actionPosition.x >= baseXPos)) ||
            ((preActionPosition.x > baseXPos) && (actionPosition.x <= baseXPos)))
        {
            sideRad = 0;
            actionPosition.x = baseXPos;
        }
    }

    public override bool groundFirst()
    {
        // The bob runs only in steps below DeadSTANo; the collapse steps leave y alone.
        if (fz < DeadSTANo)
        {
            vMoveAction();
        }

        switch (fz)
        {
            case 0:
                // Intro: the waitEnd animation replays on each end until sys.checkStartFlag
                // accepts bossFightStartFlags, and only then moves on. The base plays its
                // waitStart follow-up each time.
                if (animeSet[currentAnimeSet].mainSS.AnimeEndFlag == true)
                {
                    if (sys.checkStartFlag(bossFightStartFlags) == true)
                    {
                        setAnime(currentAnimeSet, waitEndId, 1, 0, Speed);
                        baseSS.setAnime(baseWaitStartId + 1, 1, 0, Speed);
                        fz++;
                        changeToWaitTale = true;
                    }
                    else
                    {
                        setAnime(currentAnimeSet, waitEndId, 1, 0, Speed);
                        baseSS.setAnime(baseWaitStartId + 1, 1, 0, Speed);
                    }
                }
                break;
            case 1:
                // The intro fade lowers red, green and blue together by 0.016 per call, from the
                // 1.0 set at reset, so about 63 calls. It tints the pods too.
                if (animeSet[currentAnimeSet].mainSS.AnimeEndFlag == true)
                {
                    animeSet[currentAnimeSet].mainSS.setAnime(waitId, 0, 0, Speed);
                }

                red -= 0.016f;
                if (red < 0)
                {
                    // At the end of the fade, the blend mode switches from DEC to ADD at zero
                    // colour. All attack counters are cleared, and the enemy moves up to the fight
                    // height baseYPos = 20 before step 11.
                    EchidnaAnimeSet ss = animeSet[currentAnimeSet];
                    ss.mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
                    ss.armLSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
                    ss.armRSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);

                    baseSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);

                    green = blue = red = 0;
                    setColor();

                    misSta = 0;
                    beamSta = 0;
                    handSta = 0;
                    mvSta = 0;
                    bodySta = 0;

                    baseYPos = 20;
                    zDrawOffset = 5.0f;
                    setBackMoveVector();
                    fz = 11;

                    // Holds the bob so it does not fight backMove on y.
                    vMoveStop = true;
                }
                else
                {
                    green = blue = red;
                    setColor();

                    for (int i = 0; i < 3; i++)
                    {
                        pods[i].setColor(alpha, red, green, blue);
                    }
                }
                break;
            case 11:
                if (animeSet[currentAnimeSet].mainSS.AnimeEndFlag == true)
                {
                    animeSet[currentAnimeSet].mainSS.setAnime(waitId, 0, 0, Speed);
                }

                // Once home, the counters and the hand gate are cleared and the chase starts. The
                // body is forced into its wait animation if the intro left another one playing.
                if (backMove() == true)
                {
                    misSta = 0;
                    beamSta = 0;
                    handSta = 0;
                    mvSta = 0;
                    bodySta = 0;

                    handFreez = false;
                    handOk = false;

                    vMoveStop = false;
                    startSideMove();

                    if(animeSet[currentAnimeSet].mainSS.CurrentAnimeIndex != waitId)
                    {
                        animeSet[currentAnimeSet].mainSS.setAnime(waitId, 0, 0, Speed);
                    }

                    fz = 2;
                }
                break;
            case 2:
                // Form 0 uses childAction, forms 1 to 3 adultAction and form 4 oldAction.
                switch (currentAnimeSet)
                {
                    case 0:
                        childAction();
                        break;
                    case 1:
                    case 2:
                    case 3:
                        adultAction();
                        break;
                    default:
                        oldAction();
                        break;
                }

                // Runs after the routine, so the routine reads handOk from the previous call.
                moveAttackAction();
                break;
            case 3:
                // The form change begins: groundBack has set fz to 3. The body blends into deadPre
                // (moveFrame 10) while moving home.
                setCompletionAnime(currentAnimeSet, deadPreId, 0, 10, Speed);
                setBackMoveVector();

                fz++;
                break;
            case 4:
                // Steps 4 to 6 keep calling backMove, so the move home goes on while deadPre and
                // then dead play.
                backMove();
                if (animeSet[currentAnimeSet].mainSS.AnimeEndFlag == true)
                {
                    setAnime(currentAnimeSet, deadPreId, 1, 0, Speed);
                    fz++;
                }
                break;
            case 5:
                backMove();
                if (animeSet[currentAnimeSet].mainSS.AnimeEndFlag == true)
                {
                    setAnime(currentAnimeSet, deadId, 0, 0, Speed);

                    for (int i = 0; i < 3; i++)
                    {
                        pods[i].setChangeMode();
                    }
                    fz++;
                    playSE(119, 1.0f, 0.6f);
                }
                break;
            case 6:
                backMove();

                // The current form brightens by 0.032 per call, about 32 calls, together with the
                // pods. At full brightness the next form is switched on at alpha 0 and starts dead
                // at the current frame of the old form.
                red += 0.032f;
                if (red > 1)
                {
                    red = 1;
                    green = blue = red;
                    setColor();

                    // The HP borders allow at most two changes from forms 1 and 2 and one from
                    // forms 0 and 3, so this stays within the five entries: 0→1, 1→2→3, 2→3→4,
                    // 3→4.
                    currentAnimeSet++;
                    animeSet[currentAnimeSet].mainSS.setAnimeActive(true);
                    animeSet[currentAnimeSet].armLSS.setAnimeActive(true);
                    animeSet[currentAnimeSet].armRSS.setAnimeActive(true);

                    setAnime(currentAnimeSet, deadId, animeSet[currentAnimeSet - 1].mainSS.getCurrentFrameNo(), 0, Speed);

                    alpha = 0;
                    setColor();

                    baseSS.setColor(1.0f, red, green, blue);

                    playSE(123, 1.0f, 0.6f);
                    fz++;
                }
                else
                {
                    green = blue = red;
                    setColor();

                    for (int i = 0; i < 3; i++)
                    {
                        pods[i].setColor(1.0f, red, green, blue);
                    }
                }
                break;
            case 7:
                // Crossfade: the new form's alpha rises by 0.032 per call while the old form is
                // drawn white at 1 - alpha. At the end, changeAnimeSet hides every other form.
                alpha += 0.032f;
                if (alpha > 1)
                {
                    alpha = 1;
                    setColor();
                    changeAnimeSet();

                    bossPhase++;
                    // Each change raises Speed by 0.05 and rescales the chase and sweep rates. For
                    // example, from Speed 1.0, sideAddRad becomes 0.2625 and beamMoveDeg 0.21.
                    // subInterval and childSpd keep the values from resetActionCharacter.
                    Speed += 0.05f;
                    sideAddRad = 0.25f * Speed;
                    beamMoveDeg = 0.2f * Speed;

                    for (int i = 0; i < 3; i++)
                    {
                        pods[i].setColor(1.0f, red, green, blue);
                        pods[i].setPodSpeed(Speed);
                    }

                    fz++;
                }
                else
                {
                    setColor();
                    baseSS.setColor(1.0f, red, green, blue);

                    for (int i = 0; i < 3; i++)
                    {
                        pods[i].setColor(1.0f, red, green, blue);
                    }

                    animeSet[currentAnimeSet - 1].mainSS.setColor(1.0f - alpha, 1, 1, 1);
                    animeSet[currentAnimeSet - 1].armLSS.setColor(1.0f - alpha, 1, 1, 1);
                    animeSet[currentAnimeSet - 1].armRSS.setColor(1.0f - alpha, 1, 1, 1);
                }
                break;
            case 8:
                // The new form fades from white back to its normal colour at 0.016 per call, then
                // blends into wait over 30 frames.
                red -= 0.016f;
                if (red < 0)
                {
                    red = 0;
                    green = blue = red;
                    setColor();

                    for (int i = 0; i < 3; i++)
                    {
                        pods[i].setColor(1.0f, red, green, blue);
                    }
                    
                    setCompletionAnime(currentAnimeSet, waitId, 0, 30, Speed);

                    fz++;
                }
                else
                {
                    green = blue = red;
                    setColor();

                    for (int i = 0; i < 3; i++)
                    {
                        pods[i].setColor(1.0f, red, green, blue);
                    }
                }
                break;
            case 9:
                // When the blend ends, the step counters and the freeze are cleared, the pods go
                // back to fight mode and the fight resumes in step 2.
                if (animeSet[currentAnimeSet].mainSS.AnimeEndFlag == true)
                {
                    setAnime(currentAnimeSet, waitId, 0, 0, Speed);

                    misSta = 0;
                    beamSta = 0;
                    handSta = 0;
                    subSta = 0;
                    bodySta = 0;

                    handFreez = false;

                    for (int i = 0; i < 3; i++)
                    {
                        pods[i].startFightMode();
                    }

                    fz = 2;
                }
                break;
            case 1024:
                // The collapse begins: all sprite animations and the base freeze, and each pod is
                // set to dead mode.
                EchidnaAnimeSet ani = animeSet[currentAnimeSet];
                ani.mainSS.stopAnime();
                ani.armLSS.stopAnime();
                ani.armRSS.stopAnime();

                baseSS.stopAnime();

                finalStopCount = 0;

                recoverEnemyDamageColor();

                for (int i = 0; i < 3; i++)
                {
                    pods[i].setDeadMode();
                }

                fz++;
                break;
            case 1025:
                finalStopCount++;
                // Holds the frozen pose for 30 more calls. Then deadEnd plays in DEC blend mode
                // and the finishing effect is created.
                if (finalStopCount > 30)
                {
                    setAnime(currentAnimeSet, deadEndId, 1, 0, Speed);

                    baseSS.stopAnime();

                    EchidnaAnimeSet ss = animeSet[currentAnimeSet];
                    ss.mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    ss.armLSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    ss.armRSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);

                    baseSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);

                    finalEfx = GameObject.Instantiate(finalEfxObject, getL2Core().ScrollSystem.bgCamera.gameObject.transform).GetComponent<BossStageFinishEfx>();
                    finalEfx.initTask();

                    float playSpeed = 1.0f;

                    // The sound plays slower for later forms, from 1.6 for form 0 down to 0.4 for
                    // form 4.
                    switch (currentAnimeSet)
                    {
                        case 0:
                            playSpeed = 1.6f;
                            break;
                        case 1:
                            playSpeed = 1.3f;
                            break;
                        case 2:
                            playSpeed = 1.0f;
                            break;
                        case 3:
                            playSpeed = 0.7f;
                            break;
                        default:
                            playSpeed = 0.4f;
                            break;
                    }

                    playSE(131, 1.0f, playSpeed);

                    fz++;
                }
                else
                {
                    recoverEnemyDamageColor();
                }
                break;
            case 1026:
                // Shrinks x and y by 0.0016 per call, never below 0.001. For example, from a scale
                // of 1.0 the floor is reached after about 624 calls.
                Vector3 scale = this.gameObject.transform.localScale;
                float scalePower = scale.x;
                scalePower -= 0.0016f;

                if (scalePower < 0.001f)
                {
                    scalePower = 0.001f;
                }

                scale.x = scale.y = scalePower;
                this.gameObject.transform.localScale = scale;

                enemyDownColorChange();

                // Once the fade has turned green fully on, every particle system is stopped and
                // the step waits until they have no live particles left.
                if (green >= 1.0f)
                {
                    int p = 0;
                    for (int i = 0; i < ptclCnt; i++)
                    {
                        if (mcParticles[i].isPlaying == true)
                        {
                            mcParticles[i].Stop(true);
                        }

                        p += mcParticles[i].particleCount;
                    }

                    if (p < 1)
                    {
                        fz++;
                    }
                }
                break;
            case 1027:
                // The effect is deleted only after it reports finished.
                if(finalEfx.finished() == true)
                {
                    finalEfx.setDelete();
                    fz++;
                }
                break;
            case 1028:
                // The task ends only on a call where sys.getL2FPS() is above 50, so it can stay in
                // this step for several calls.
                if (sys.getL2FPS() > 50)
                {
                    taskDead();
                    taskOut();
                }
                break;
        }

        // Runs after every step, including the collapse, so the arms and the laser base always
        // follow the body.
        fixAnimePosition(currentAnimeSet);
        return true;
    }

    /// <summary>
    /// Applies setCompletionAnime with the same arguments to the body and both arms of one set.
    /// </summary>
    private void setCompletionAnime(int setId, int targetId, int startFrame, int moveFrame, float spd)
    {
        EchidnaAnimeSet ss = animeSet[setId];
        ss.mainSS.setCompletionAnime(targetId, startFrame, moveFrame, spd);
        ss.armLSS.setCompletionAnime(targetId, startFrame, moveFrame, spd);
        ss.armRSS.setCompletionAnime(targetId, startFrame, moveFrame, spd);
    }

    /// <summary>
    /// Starts the same animation on the body and both arms of one set. The arm-only attacks call
    /// the arm containers directly instead.
    /// </summary>
    private void setAnime(int setId, int animeId, int loop, int frame, float speed)
    {
        EchidnaAnimeSet ss = animeSet[setId];
        ss.mainSS.setAnime(animeId, loop, frame, speed);
        ss.armLSS.setAnime(animeId, loop, frame, speed);
        ss.armRSS.setAnime(animeId, loop, frame, speed);
    }

    /// <summary>
    /// Activates the three containers of currentAnimeSet and deactivates all others, then reapplies
    /// the current colour to the newly active set.
    /// </summary>
    private void changeAnimeSet()
    {
        int i = animeSet.Length;
        for (int h = 0; h < i; h++)
        {
            if (h == currentAnimeSet)
            {
                animeSet[h].mainSS.setAnimeActive(true);
                animeSet[h].armLSS.setAnimeActive(true);
                animeSet[h].armRSS.setAnimeActive(true);
            }
            else
            {
                animeSet[h].mainSS.setAnimeActive(false);
                animeSet[h].armLSS.setAnimeActive(false);
                animeSet[h].armRSS.setAnimeActive(false);
            }
        }

        setColor();
    }

    /// <summary>
    /// Checks HP after each step. While fz is below DeadSTANo, nowHp under 1 starts the collapse
    /// and crossing nextBorderHp starts a form change. It always returns true.
    /// </summary>
    public override bool groundBack()
    {
        if (fz < DeadSTANo)
        {
            if (nowHp < 1)
            {
                // Death: the background music volume is brought to 0 with arguments 120 and false.
                // A held blackHall bullet is braked, movement stops and the beam sound loop is
                // removed.
                fz = DeadSTANo;
                getL2Core().musicManager.setBaseBGMVolume(0.0f, 120, false);

                if (bhBullet != null)
                {
                    bhBullet.brakeBlackHall();
                    bhBullet = null;
                }

                hSpeed = 0;
                vSpeed = 0;
                beamSe.removeLoop();
                return true;
            }
            else
            {
                // While fz is 3 or 4, no border check is made, so the change that has just started
                // is not started again.
                switch (fz)
                {
                    case 3:
                    case 4:
                        return true;
                }

                if (nowHp < nextBorderHp)
                {
                    nowHp = nextBorderHp;
                    nextBorderHp = lv2hp;
                    lv2hp = 0;

                    // When the first crossing already leaves a zero border (starts in form 0 or
                    // 3), bossPhase goes to 1 here. Step 7 then lifts it to 2, so that single
                    // change is enough to enable the blackHall attack.
                    if (nextBorderHp < 1 && bossPhase == 0)
                    {
                        bossPhase++;
                    }

                    if (bhBullet != null)
                    {
                        bhBullet.brakeBlackHall();
                        bhBullet = null;
                    }

                    float playSpeed = 1.0f;
                   
                    // The sound's play speed drops for later forms: 1.6, 1.3, 1.0 and then 0.7 for
                    // forms 3 and 4.
                    switch (currentAnimeSet)
                    {
                        case 0:
                            playSpeed = 1.6f;
                            break;
                        case 1:
                            playSpeed = 1.3f;
                            break;
                        case 2:
                            playSpeed = 1.0f;
                            break;
                        default:
                            playSpeed = 0.7f;
                            break;
                    }

                    playSE(137, 1.0f, playSpeed);
                    beamSe.removeLoop();
                    fz = 3;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// One-time setup: it wires the sprite containers, reads animation ids and joints, and creates
    /// the pods and the beam sound player. resetActionCharacter later chooses the form and the
    /// parameters.
    /// </summary>
    public override void groundInit()
    {
        int i = 0;
        width = 50;
        height = 100;

        gravity = 0.125f;
        setCenterHeightMode(1);

        // SSContainers layout: index 0 holds the missile joints, indexes 1 to 15 hold the five
        // forms as body, left arm and right arm (i * 3 + 1 to i * 3 + 3), and index 16 is the
        // base.
        jointSS = SSContainers[0];
        jointSS.initSSData();

        animeSet = new EchidnaAnimeSet[5];

        for (i = 0; i < 5; i++)
        {
            animeSet[i] = new EchidnaAnimeSet();
            animeSet[i].mainSS = SSContainers[i * 3 + 1];
            animeSet[i].armLSS = SSContainers[i * 3 + 2];
            animeSet[i].armRSS = SSContainers[i * 3 + 3];

            // Every container starts with colour blending on, in ADD mode at black, and inactive;
            // changeAnimeSet and resetActionCharacter make one form visible later.
            animeSet[i].mainSS.initSSData();
            animeSet[i].mainSS.startColorBlend();
            animeSet[i].mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
            animeSet[i].mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
            animeSet[i].bodyCenter = animeSet[i].mainSS.getParts("center");
            animeSet[i].mainSS.setAnimeActive(false);

            animeSet[i].armLSS.initSSData();
            animeSet[i].armLSS.startColorBlend();
            animeSet[i].armLSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
            animeSet[i].armLSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
            // Both arms are rooted to their own set's body, and fixAnimePosition pins them to the
            // body's joints after every step.
            animeSet[i].armLSS.setTargetRoot(animeSet[i].mainSS);
            animeSet[i].armLSS.setAnimeActive(false);

            animeSet[i].armRSS.initSSData();
            animeSet[i].armRSS.startColorBlend();
            animeSet[i].armRSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
            animeSet[i].armRSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
            animeSet[i].armRSS.setTargetRoot(animeSet[i].mainSS);
            animeSet[i].armRSS.setAnimeActive(false);

            animeSet[i].m2al = animeSet[i].mainSS.getPartsJointObject("joint_armL");
            animeSet[i].m2ar = animeSet[i].mainSS.getPartsJointObject("joint_armR");
            animeSet[i].al2m = animeSet[i].armLSS.getPartsJointObject("joint_armL");
            animeSet[i].ar2m = animeSet[i].armRSS.getPartsJointObject("joint_armR");

            if (i == 4)
            {
                animeSet[i].jointBeamL = animeSet[i].armLSS.getPartsJointObject("joint_beamL");
                animeSet[i].jointBeamR = animeSet[i].armRSS.getPartsJointObject("joint_beamR");
            }
            else
            {
                animeSet[i].jointBeamL = animeSet[i].armLSS.getPartsJointObject("joint_handL");
                animeSet[i].jointBeamR = animeSet[i].armRSS.getPartsJointObject("joint_handR");
            }
        }

        alpha = 1;
        red = 0.0f;
        green = 0.0f;
        blue = 0.0f;

        baseSS = SSContainers[16];
        baseSS.initSSData();
        baseSS.startColorBlend();
        baseSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        baseSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
        baseSS.setAnimeActive(false);

        baseWaitId = baseSS.getAnimeIndexNo("wait");
        baseWaitStartId = baseSS.getAnimeIndexNo("waitStart");

        attackPreId = animeSet[0].mainSS.getAnimeIndexNo("attackArmPre");
        attackId = animeSet[0].mainSS.getAnimeIndexNo("attackArm");
        attackEndId = animeSet[0].mainSS.getAnimeIndexNo("attackArmEnd");

        beamPreId = animeSet[0].mainSS.getAnimeIndexNo("attackBeamPre");
        beamId = animeSet[0].mainSS.getAnimeIndexNo("attackBeam");
        beamEndId = animeSet[0].mainSS.getAnimeIndexNo("attackBeamEnd");

        blackHallId = animeSet[3].mainSS.getAnimeIndexNo("attackBlack");

        handAttackId = animeSet[0].mainSS.getAnimeIndexNo("attackHand");

        bodyPreId = animeSet[0].mainSS.getAnimeIndexNo("attackBodyPre");
        bodyId = animeSet[0].mainSS.getAnimeIndexNo("attackBody");
        bodyEndId = animeSet[0].mainSS.getAnimeIndexNo("attackBodyEnd");

        deadPreId = animeSet[0].mainSS.getAnimeIndexNo("deadPre");
        deadId = animeSet[0].mainSS.getAnimeIndexNo("dead");
        deadEndId = animeSet[0].mainSS.getAnimeIndexNo("deadEnd");

        waitId = animeSet[0].mainSS.getAnimeIndexNo("wait");

        waitStartId = animeSet[0].mainSS.getAnimeIndexNo("waitStart");
        waitEndId = animeSet[0].mainSS.getAnimeIndexNo("waitStartEnd");

        // The base is pushed 4 units further in z than where it starts.
        Vector3 pos = baseSS.MyObject.transform.localPosition;
        pos.z += 4;
        baseSS.MyObject.transform.localPosition = pos;

        pods = new EchidnaPod[3];
        // The three pods are created at the current actionPosition; resetActionCharacter later
        // attaches each one to its joint on the base.
        pods[0] = GameObject.Instantiate(podPrefab, actionPosition, Quaternion.identity).GetComponent<EchidnaPod>();
        pods[0].initTask();

        pods[1] = GameObject.Instantiate(podPrefab, actionPosition, Quaternion.identity).GetComponent<EchidnaPod>();
        pods[1].initTask();

        pods[2] = GameObject.Instantiate(podPrefab, actionPosition, Quaternion.identity).GetComponent<EchidnaPod>();
        pods[2].initTask();

        podJoints = new GameObject[3];
        podJoints[0] = baseSS.getPartsJointObject("joint_pod1");
        podJoints[1] = baseSS.getPartsJointObject("joint_pod2");
        podJoints[2] = baseSS.getPartsJointObject("joint_pod3");

        // The launch points for missileAction, taken from jointSS in order; missileJoints.Length
        // is the modulus missileAction uses.
        missileJoints = new GameObject[22];

        missileJoints[0] = jointSS.getPartsJointObject("joint01");
        missileJoints[1] = jointSS.getPartsJointObject("joint02");
        missileJoints[2] = jointSS.getPartsJointObject("joint03");
        missileJoints[3] = jointSS.getPartsJointObject("joint04");
        missileJoints[4] = jointSS.getPartsJointObject("joint05");
        missileJoints[5] = jointSS.getPartsJointObject("joint06");
        missileJoints[6] = jointSS.getPartsJointObject("joint07");
        missileJoints[7] = jointSS.getPartsJointObject("joint08");
        missileJoints[8] = jointSS.getPartsJointObject("joint09");
        missileJoints[9] = jointSS.getPartsJointObject("joint10");
        missileJoints[10] = jointSS.getPartsJointObject("joint11");
        missileJoints[11] = jointSS.getPartsJointObject("joint12");
        missileJoints[12] = jointSS.getPartsJointObject("joint13");
        missileJoints[13] = jointSS.getPartsJointObject("joint14");
        missileJoints[14] = jointSS.getPartsJointObject("joint15");
        missileJoints[15] = jointSS.getPartsJointObject("joint16");
        missileJoints[16] = jointSS.getPartsJointObject("joint17");
        missileJoints[17] = jointSS.getPartsJointObject("joint18");
        missileJoints[18] = jointSS.getPartsJointObject("joint19");
        missileJoints[19] = jointSS.getPartsJointObject("joint20");
        missileJoints[20] = jointSS.getPartsJointObject("joint21");
        missileJoints[21] = jointSS.getPartsJointObject("joint22");

        // The beam sound player is created as a child of this object; beamAction and groundBack
        // start and remove its loop.
        beamSe = GameObject.Instantiate(beamSePrefab, this.transform).GetComponent<EnvSEPlayer>();
        beamSe.forceInit();

        pl = sys.getPlayer();
        renderCheckSkip = true;
        // A non-zero nowHp lets the first resetActionCharacter get past its HP check.
        nowHp = 1;
    }

    /// <summary>
    /// Recomputes the attack values from their base/hardest pairs, but only when the base class
    /// reset succeeds; on failure the old values stay and false is returned.
    /// </summary>
    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            bhPow = getLevelModValue(baseBlackHallPower, hardestBlackHallPower);
            bhSpd = getLevelModValue(baseBlackHallSpeed, hardestBlackHallSpeed);
            misPow = getLevelModValue(baseMissilePower, hardestMissilePower);
            misSpd = getLevelModValue(baseMissileSpeed, hardestMissileSpeed);
            childPow = getLevelModValue(baseChildAttackPower, hardestChildAttackPower);
            homingPow = getLevelModValue(baseHomingPower, hardestHomingPower);
            handPow = getLevelModValue(baseHandAttackPower, hardestHandAttackPower);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The base, the body and both arms are updated first, so the body's joints are current when
    /// each arm is pinned to them; pinning before the body updates would leave the arms one step
    /// behind.
    /// </summary>
    private void fixAnimePosition(int targetId)
    {
        EchidnaAnimeSet ss = animeSet[targetId];

        baseSS.forceUpdate();

        ss.mainSS.forceUpdate();
        ss.armLSS.forceUpdate();
        ss.armRSS.forceUpdate();
        ss.armLSS.jointToOtherParts(ss.al2m, ss.m2al);
        ss.armRSS.jointToOtherParts(ss.ar2m, ss.m2ar);

        echidnaLaserBase.setActionPosition(ref actionPosition);
    }

    /// <summary>
    /// Picks the starting form and HP borders, resets the colour, animation and speed-based values,
    /// and configures the pods and the laser. If the HP check or resetParameter fails, taskOut is
    /// called instead.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset == true)
        {
            nowHp = 1;
        }

        if (nowHp > 0)
        {
            if (resetParameter() == true)
            {
                // The current position becomes home for the chase, the bob and backMove; waveRad =
                // -π starts the bob at its midpoint.
                baseXPos = actionPosition.x;
                baseYPos = actionPosition.y;
                waveRad = -Mathf.PI;

                childSpd = 4.0f * Speed;

                if (testSeqNo < 0)
                {
                    if (sys.checkStartFlag(lv4StartFlags) == true)
                    {
                        currentAnimeSet = 3;
                        // Borders as fractions of BaseHp, rounded. For example, with BaseHp 1000,
                        // form 0 gets 330 then 0, forms 1 and 2 get 660 then 330, and form 3 gets
                        // 660 then 0.
                        lv1hp = (int)Mathf.RoundToInt(BaseHp * 0.66f);
                        lv2hp = (int)Mathf.RoundToInt(0);
                    }
                    else if (sys.checkStartFlag(lv3StartFlags) == true)
                    {
                        currentAnimeSet = 2;
                        lv1hp = (int)Mathf.RoundToInt(BaseHp * 0.66f);
                        lv2hp = (int)Mathf.RoundToInt(BaseHp * 0.33f);
                    }
                    else if (sys.checkStartFlag(lv2StartFlags) == true)
                    {
                        currentAnimeSet = 1;
                        lv1hp = (int)Mathf.RoundToInt(BaseHp * 0.66f);
                        lv2hp = (int)Mathf.RoundToInt(BaseHp * 0.33f);
                    }
                    else
                    {
                        currentAnimeSet = 0;
                        lv1hp = (int)Mathf.RoundToInt(BaseHp * 0.33f);
                        lv2hp = (int)Mathf.RoundToInt(0);
                    }
                }
                else
                {
                    switch (testSeqNo)
                    {
                        case 0:
                            currentAnimeSet = 0;
                            lv1hp = (int)Mathf.RoundToInt(BaseHp * 0.33f);
                            lv2hp = (int)Mathf.RoundToInt(0);
                            break;
                        case 1:
                            currentAnimeSet = 1;
                            lv1hp = (int)Mathf.RoundToInt(BaseHp * 0.66f);
                            lv2hp = (int)Mathf.RoundToInt(BaseHp * 0.33f);
                            break;
                        case 2:
                            currentAnimeSet = 2;
                            lv1hp = (int)Mathf.RoundToInt(BaseHp * 0.66f);
                            lv2hp = (int)Mathf.RoundToInt(BaseHp * 0.33f);
                            break;
                        case 3:
                            currentAnimeSet = 3;
                            lv1hp = (int)Mathf.RoundToInt(BaseHp * 0.66f);
                            lv2hp = (int)Mathf.RoundToInt(0);
                            break;
                        default:
                            currentAnimeSet = 2;
                            lv1hp = (int)Mathf.RoundToInt(BaseHp * 0.66f);
                            lv2hp = (int)Mathf.RoundToInt(BaseHp * 0.33f);
                            break;
                    }
                }


                // Every reset starts at phase 0 with the first border active.
                bossPhase = 0;
                nextBorderHp = lv1hp;

                baseSS.setAnimeActive(true);

                baseSS.setAnime(baseWaitStartId, 1, 0, Speed);

                changeAnimeSet();

                EchidnaAnimeSet ss = animeSet[currentAnimeSet];
                // The starting form and the base are drawn in DEC mode at full colour. Step 1
                // fades this down to 0 and then switches to ADD.
                ss.mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                ss.armLSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                ss.armRSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);

                baseSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);

                red = 1.0f;
                blue = 1.0f;
                green = 1.0f;

                setColor();

                setAnime(currentAnimeSet, waitStartId, 1, 0, Speed);

                locMode = preLocMode = MoveCharacterBase.LocationMode.MIDDLE;
                zDrawOffset = 50.0f;

                hardMode = hardModeDifficulty <= nowGameLevel;

                for (int i = 0; i < 3; i++)
                {
                    // Each pod gets its joint on the base, its index and a starting angle of 45 -
                    // 135 × i, which gives 45, -90 and -225 degrees.
                    pods[i].setPodParameter(getLevelModValue(basePodBeamPower, hardestPodBeamPower),
                    getLevelModValue(basePodBeamSpeed, hardestPodBeamSpeed), Speed, podJoints[i], this, i, 45.0f - (135.0f * i));
                }

                sideAddRad = 0.25f * Speed;
                beamMoveDeg = 0.2f * Speed;

                // The chase length scales inversely with Speed. For example, Speed 1.0 gives 120
                // calls and Speed 1.2 gives 100.
                subInterval = Mathf.RoundToInt(120.0f / Speed);
                subCount = 0;

                echidnaLaserBase.setLaserParameter(getLevelModValue(baseFinalBeamSpeed, hardestFinalBeamSpeed), 
                    getLevelModValue(baseFinalBeamPower, hardestFinalBeamPower), false, echidnaLaserBase.gameObject);

                bhBullet = null;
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
    /// Removes the colour blending from each form's containers and clears the references this class
    /// holds, then runs the base cleanup.
    /// </summary>
    public override void Final()
    {
        for (int i = 0; i < animeSet.Length; i++)
        {
            animeSet[i].mainSS.destroyColorBlend();
            animeSet[i].mainSS = null;

            animeSet[i].armLSS.destroyColorBlend();
            animeSet[i].armLSS = null;

            animeSet[i].armRSS.destroyColorBlend();
            animeSet[i].armRSS = null;

            animeSet[i].m2al = null;
            animeSet[i].m2ar = null;
            animeSet[i].al2m = null;
            animeSet[i].ar2m = null;
        }

        for (int i = 0; i < missileJoints.Length; i++)
        {
            missileJoints[i] = null;
        }

        for (int i = 0; i < pods.Length; i++)
        {
            pods[i] = null;
        }

        animeSet = null;
        missileJoints = null;
        pods = null;

        jointSS = null;
        beamSe = null;

        base.Final();
    }
}
