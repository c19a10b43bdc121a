/*
 * Sets up and maintains the NewPlayer component's runtime state. initPlayer, run from Start, finds
 * the game system and camera once and registers the object as a task. Init then resets movement
 * and combat fields, builds the animation controller, spawns helper effect systems, deactivates
 * and records the child particle systems, and finishes by reading equipped items and software.
 * checkEquipSoft turns equipped software and active software combinations into cached flags and a
 * map draw level, which the property getters, getMapDrawMode and getMusicMode expose. isLiveSystem
 * gates each update on system flags, pausing and resuming animation and particles, while
 * changeCostume swaps animation parts and overlay objects and cancels any action in progress.
 */
using UnityEngine;
using L2Base;
using L2Base.Charcter;
using L2MobTask;
using L2Hit;

public partial class NewPlayer : L2Task.L2TaskSystemBase {



    /// <summary>
    /// Refreshes the cached per-software flags from each SoftwareData's isEquiped result, then the
    /// combination flags, then derives mapMode and the flag value written through setFlagData from
    /// them; the getters below only return what the last call stored.
    /// </summary>
    public void checkEquipSoft() {

        // tmp is reused for each lookup, and every assignment overwrites the previous flag, so
        // unequipping a software clears its flag on the next call.
        SoftwareData tmp = L2SystemCore.getSoftData(ItemDatabaseSystem.ItemNames.Xelputter);
        xeleputterOn = tmp.isEquiped();


        tmp = L2SystemCore.getSoftData(ItemDatabaseSystem.ItemNames.FutureDC);
        uraOn = tmp.isEquiped();

        tmp = L2SystemCore.getSoftData(ItemDatabaseSystem.ItemNames.GMap);
        mapOn = tmp.isEquiped();

        tmp = L2SystemCore.getSoftData(ItemDatabaseSystem.ItemNames.GStreet);
        streetOn = tmp.isEquiped();

        tmp = L2SystemCore.getSoftData(ItemDatabaseSystem.ItemNames.TextTrax);
        uemonOn = tmp.isEquiped();

        tmp = L2SystemCore.getSoftData(ItemDatabaseSystem.ItemNames.RBook);
        zukanOn = tmp.isEquiped();

        tmp = L2SystemCore.getSoftData(ItemDatabaseSystem.ItemNames.Mantra);
        mantraOn = tmp.isEquiped();

        tmp = L2SystemCore.getSoftData(ItemDatabaseSystem.ItemNames.Guild);
        guildOn = tmp.isEquiped();

        tmp = L2SystemCore.getSoftData(ItemDatabaseSystem.ItemNames.Research);
        kosugiOn = tmp.isEquiped();

        tmp = L2SystemCore.getSoftData(ItemDatabaseSystem.ItemNames.EngaMusica);
        musicaOn = tmp.isEquiped();

        tmp = L2SystemCore.getSoftData(ItemDatabaseSystem.ItemNames.BeoEgLana);
        beoOn = tmp.isEquiped();

        tmp = L2SystemCore.getSoftData(ItemDatabaseSystem.ItemNames.Alarm);
        alarmOn = tmp.isEquiped();

        tmp = L2SystemCore.getSoftData(ItemDatabaseSystem.ItemNames.Snapshots);
        snapOn = tmp.isEquiped();

        tmp = L2SystemCore.getSoftData(ItemDatabaseSystem.ItemNames.Skull);
        skullOn = tmp.isEquiped();

        tmp = L2SystemCore.getSoftData(ItemDatabaseSystem.ItemNames.RaceReader);
        raceOn = tmp.isEquiped();

        // Combinations are matched by combinationId rather than array position, so the order of
        // cSet does not matter; an id missing from cSet leaves its flag at its previous value, and
        // ids outside 0 to 14 fall to the default case and are ignored.
        SoftwareDatabaseSystem.SoftCombinationSetting[] cSet = L2SystemCore.getSoftCombos();

        foreach (SoftwareDatabaseSystem.SoftCombinationSetting item in cSet) {

            bool tmpBool = item.isCombinationActive();

            switch (item.combinationId) {
                case 0:
                    gMapOn = tmpBool;
                    break;
                case 1:
                    musicMode2On = tmpBool;
                    break;
                case 2:
                    gmapLv2On = tmpBool;
                    break;
                case 3:
                    dmgTimeOn = tmpBool;
                    break;
                case 4:
                    extBladeOn = tmpBool;
                    break;
                case 5:
                    extWhipOn = tmpBool;
                    break;
                case 6:
                    secretMsgOn = tmpBool;
                    break;
                case 7:
                    extLifeOn = tmpBool;
                    break;
                case 8:
                    fairyWeaponOn = tmpBool;
                    break;
                case 9:
                    fairyTreasureOn = tmpBool;
                    break;
                case 10:
                    fairyKeyOn = tmpBool;
                    break;
                case 11:
                    extTimeOn = tmpBool;
                    break;
                case 12:
                    slipShieldOn = tmpBool;
                    break;
                case 13:
                    extMotOn = tmpBool;
                    break;
                case 14:
                    finalModeOn = tmpBool;
                    break;
                default:

                    break;
            }
        }

        // The map level takes the highest available tier: GMap and GStreet equipped with
        // combinations 0 and 2 inactive gives mapOn and streetOn true, so mapMode becomes 2; if
        // combination 2 is active it becomes 4 whatever the others are.
        if (gmapLv2On) {

            mapMode = 4;
        }
        else if (gMapOn) {

            mapMode = 3;
        }
        else if (streetOn) {

            mapMode = 2;
        }
        else if (mapOn) {

            mapMode = 1;
        }
        else {

            mapMode = 0;
        }

        // The flag is written on every call in both directions, so it follows combination 6
        // turning off as well as on.
        if (secretMsgOn) {
            //真実の声を有効化
            sys.setFlagData(0, 44, 1);
        } else {
            //  無効化
            sys.setFlagData(0, 44, 0);

        }

    }

    /// <summary>
    /// Returns the value cached by checkEquipSoft, from 0 to 4; nothing is recomputed here.
    /// </summary>
    public byte getMapDrawMode() {
        return mapMode;
    }

    /// <summary>
    /// Combination 1 outranks the EngaMusica software alone: both active returns 2, only musicaOn
    /// returns 1, neither returns 0.
    /// </summary>
    public byte getMusicMode() {

        if (musicMode2On) {
            return 2;
        }
        else if (musicaOn) {

            return 1;
        }

        return 0;
    }

    /// <summary>
    /// These read-only properties expose flags stored by checkEquipSoft; they stay as they were
    /// until checkEquipSoft runs again.
    /// </summary>
    public bool _ResearchNote
    {
        get { return kosugiOn; }
    }
    public bool _SnapShot
    {
        get { return snapOn; }
    }
    public bool _Skull
    {
        get { return skullOn; }
    }
    public bool _Race
    {
        get { return raceOn; }
    }
    public bool _Xeleputter
    {
        get { return xeleputterOn; }
    }
    public bool _uraWarp
    {
        get { return uraOn; }
    }
    public bool _TextTrax
    {
        get { return uemonOn; }
    }
    public bool _Zukan
    {
        get { return zukanOn; }
    }
    public bool _Mantra
    {
        get { return mantraOn; }
    }
    public bool _Alarm
    {
        get { return alarmOn; }
    }
    public bool _Guild
    {
        get { return guildOn; }
    }


    public bool _FairyWeapon
    {
        get { return fairyWeaponOn; }
    }

    public bool _FairyTreasure
    {
        get { return fairyTreasureOn; }
    }

    public bool _FairyKey
    {
        get { return fairyKeyOn; }
    }

    public bool _SecretMsg
    {
        get { return secretMsgOn; }
    }

    public bool _ExtSoulPower
    {
        get { return extMotOn; }
    }

    /// <summary>
    /// Offsets the live particles of the listed systems by addPos through
    /// MoveCharacterBase.addParticlePos, skipping systems that currently hold no particles; the
    /// fire damage, cross barrier, revenge, revive, last attack and ankh jewel systems are not
    /// shifted here.
    /// </summary>
    public void movePlayerParticle(ref Vector2 addPos) {

        if (ptcl_smoke.particleCount > 0) {

            MoveCharacterBase.addParticlePos(ref ptcl_smoke, ref addPos);
        }
        if (ptcl_jump.particleCount > 0) {

            MoveCharacterBase.addParticlePos(ref ptcl_jump, ref addPos);
        }
        if (ptcl_down.particleCount > 0) {

            MoveCharacterBase.addParticlePos(ref ptcl_down, ref addPos);
        }
        if (ptcl_2jump.particleCount > 0) {

            MoveCharacterBase.addParticlePos(ref ptcl_2jump, ref addPos);
        }
        if (ptcl_snow.particleCount > 0) {

            MoveCharacterBase.addParticlePos(ref ptcl_snow, ref addPos);
        }
        if (ptcl_shieldBreakL.particleCount > 0) {

            MoveCharacterBase.addParticlePos(ref ptcl_shieldBreakL, ref addPos);
        }
        if (ptcl_shieldBreakR.particleCount > 0) {

            MoveCharacterBase.addParticlePos(ref ptcl_shieldBreakR, ref addPos);
        }
        if (ptcl_pepper.particleCount > 0) {

            MoveCharacterBase.addParticlePos(ref ptcl_pepper, ref addPos);
        }
        if (ptcl_spark1.particleCount > 0) {

            MoveCharacterBase.addParticlePos(ref ptcl_spark1, ref addPos);
        }
        if (ptcl_spark2.particleCount > 0) {

            MoveCharacterBase.addParticlePos(ref ptcl_spark2, ref addPos);
        }
        if (ptcl_spark3.particleCount > 0) {

            MoveCharacterBase.addParticlePos(ref ptcl_spark3, ref addPos);
        }
        if (ptcl_InfSub.particleCount > 0) {

            MoveCharacterBase.addParticlePos(ref ptcl_InfSub, ref addPos);
        }
        if (ptcl_EggSkin.particleCount > 0) {

            MoveCharacterBase.addParticlePos(ref ptcl_EggSkin, ref addPos);
        }
        if (ptcl_mantraOut.particleCount > 0) {

            MoveCharacterBase.addParticlePos(ref ptcl_mantraOut, ref addPos);
        }
        if (ptcl_thunderHit.particleCount > 0) {

            MoveCharacterBase.addParticlePos(ref ptcl_thunderHit, ref addPos);
        }



    }

    /// <summary>
    /// Level 0 loads each sub weapon's lv1Attack into the SUB_DMG fields; every other level,
    /// negative values included, loads lv2Attack. Each value is read through GetComponent on the
    /// stored object.
    /// </summary>
    protected void getSubWeaponDmgSource(int level) {

        switch (level) {
            case 0:
                SUB_DMG_SYURIKEN = ShurikenObj.GetComponent<PlayerShuriken>().lv1Attack;
                SUB_DMG_KURUMA = WheelShurikenObj.GetComponent<WheelShuriken>().lv1Attack;
                SUB_DMG_HATUDAN = FlareLauncherObj.GetComponent<FlareLauncher>().lv1Attack;
                SUB_DMG_DAICHI = JaberinObj.GetComponent<GroundJaberin>().lv1Attack;
                SUB_DMG_MAKIBI = MakibishiObj.GetComponent<Makibishi>().lv1Attack;
                SUB_DMG_CHAKURA = ChakuramObj.GetComponent<Chakram>().lv1Attack;
                SUB_DMG_GUN = GunObj.GetComponent<Gun>().lv1Attack;
                SUB_DMG_BOM = GranadeObj.GetComponent<GranadeBomb>().lv1Attack;
                SUB_DMG_BEAM = DoguBeamObj.GetComponent<DoguBeam>().lv1Attack;
                break;
            default:
                SUB_DMG_SYURIKEN = ShurikenObj.GetComponent<PlayerShuriken>().lv2Attack;
                SUB_DMG_KURUMA = WheelShurikenObj.GetComponent<WheelShuriken>().lv2Attack;
                SUB_DMG_HATUDAN = FlareLauncherObj.GetComponent<FlareLauncher>().lv2Attack;
                SUB_DMG_DAICHI = JaberinObj.GetComponent<GroundJaberin>().lv2Attack;
                SUB_DMG_MAKIBI = MakibishiObj.GetComponent<Makibishi>().lv2Attack;
                SUB_DMG_CHAKURA = ChakuramObj.GetComponent<Chakram>().lv2Attack;
                SUB_DMG_GUN = GunObj.GetComponent<Gun>().lv2Attack;
                SUB_DMG_BOM = GranadeObj.GetComponent<GranadeBomb>().lv2Attack;
                SUB_DMG_BEAM = DoguBeamObj.GetComponent<DoguBeam>().lv2Attack;
                break;
        }


    }


    /// <summary>
    /// floatPosBuffer keeps the fractional position across frames while the transform snaps to
    /// whole units. Mathf.Round sends halves to the even neighbour, so 2.5 becomes 2 and 3.5
    /// becomes 4.
    /// </summary>
    protected void excIntPosition() {

        Vector3 work = Vector3.zero;

        work.x = Mathf.Round(floatPosBuffer.x);
        work.y = Mathf.Round(floatPosBuffer.y);
        work.z = Mathf.Round(floatPosBuffer.z);

        transform.position = work;

    }

    /// <summary>
    /// Takes the centre of the hit rectangle, so x 10 with width 16 gives 18; z is copied from the
    /// transform because the hit data is two dimensional.
    /// </summary>
    public void setPlayerCenterPos(L2Hit.HITDATA data) {

        playerCenterPos.x = data.hit.x + (data.hit.width / 2f);
        playerCenterPos.y = data.hit.y + (data.hit.height / 2f);
        playerCenterPos.z = transform.position.z;

    }

    // Use this for initialization
    void Start() {
        // initPlayer is public, and its flag makes every call after the first do nothing,
        // whichever caller comes first.
        initPlayer();
    }

    public void initPlayer() {

        // The flag is cleared before the lookups, so this block runs once per time the flag is
        // set; both objects are located by name with GameObject.Find.
        if (playerInitRequireFlag) {

            playerInitRequireFlag = false;
            sys = GameObject.Find("GameSystem").GetComponent<L2Base.L2System>();
            sysMain = sys.getL2SystemCore();
            cam = GameObject.Find("BGScrollSystemBase").GetComponent<BGScrollSystem>().bgCamera.BaseCamera;





            // Sub weapon damage starts at the level 0 values before the object is registered with
            // the system's task list, the same call Init later uses for the time stop and mantra
            // helpers.
            getSubWeaponDmgSource(0);
            sys.setTask(this, 5, true);

        }


    }

    /// <summary>
    /// Returns false when player processing should be skipped this frame. Checks run in a fixed
    /// order and the first blocking flag wins: enemy stop while HP is above 0, then scroll, then
    /// DRAMATEJI, then _DRAMATEJI_IGNOR; only when none blocks are particles resumed and true
    /// returned.
    /// </summary>
    protected bool isLiveSystem() {
        GameObject camObj;
        BGScrollSystem bgScroll = null;

        // The camera reference is reacquired when missing, and any break along that chain returns
        // false instead of throwing.
        if (cam == null) {

            camObj = GameObject.Find("BGScrollSystemBase");
            if (camObj == null) return false;

            bgScroll = camObj.GetComponent<BGScrollSystem>();
            if (bgScroll == null) return false;

            cam = bgScroll.bgCamera.BaseCamera;
            if (cam == null) return false;
        }

        // With HP at 0 this branch is skipped, so the remaining checks still run. timestoppause
        // latches the pause so it is applied once per stop, and particles are paused only if
        // animation was not already paused.
        if (sys.getSysFlag(SYSTEMFLAG.ENEMYSTOP) != 0 && sys.getPlayerHP() > 0) {

            if (!timestoppause) {

                timestoppause = true;
                if (!pani.isAnimePuase()) {
                    pani.puaseAnime(true, true, true, true);
                    particlePause(true);
                }
            }

            // prePlayerPos tracks floatPosBuffer on every frame of the stop.
            prePlayerPos = floatPosBuffer;
            return false;
        }
        else {

            // Leaving a stop resumes animation but not particles; particles resume only at the end
            // of this method once no other flag blocks.
            if (timestoppause) {

                timestoppause = false;
                if (pani.isAnimePuase()) {

                    pani.puaseAnime(false, true, true, true);

                }
            }
        }

        // Scrolling pauses animation and particles on each frame it lasts, without a latch.
        if (sys.getSysFlag(SYSTEMFLAG.ONSCROLL) != 0) {
            if (!pani.isAnimePuase()) {
                pani.puaseAnime(true, true, true, true);
            }

            particlePause(true);
            return false;
        } //ここから Ver.1.7
        else {
            // Once scrolling ends, this step resumes animation except in the LADDER and STAIRS
            // states.
            if (pani.isAnimePuase() && isAnimeStopSTA() == false) {
                pani.puaseAnime(false, true, true, true);
            }
        }

        if (sys.getSysFlag(SYSTEMFLAG.DRAMATEJI) != 0) {

            // During DRAMATEJI only the enter animation is unpaused, forced to update and has its
            // parts reattached; particles keep whatever paused state they had.
            if (pani.getNowAnime() == PLAYERANIME.enter) {

                pani.puaseAnime(false, true, true, true);
                pani.forceUpdate();
                pani.callAdherePart();
            }

            return false;
        }
        //Ver.1.7　ここまで

        //Ver.1.5
        if (sys.getSysFlag(SYSTEMFLAG._DRAMATEJI_IGNOR) != 0)

        {

            // _DRAMATEJI_IGNOR pauses animation and particles the way scrolling does; when it is
            // clear, a paused animation is resumed here.
            if (!pani.isAnimePuase()) pani.puaseAnime(true, true, true, true);
            particlePause(true);
            return false;

        }
        else if (pani.isAnimePuase()) {

            pani.puaseAnime(false, true, true, true);
        }

        // Reached only when no flag blocked the frame, so particles resume here.
        particlePause(false);


        return true;
    }

    //Ver1.7 ここから
    protected bool isAnimeStopSTA() {

        // True for LADDER and STAIRS, the states for which the scroll check in isLiveSystem skips
        // its resume.
        bool ret = false;

        switch (sta) {
            case PLAYER_MST.LADDER:
            case PLAYER_MST.STAIRS:
                ret = true;
                break;
            default:
                ret = false;
                break;
        }

        return ret;

    }
    //Ver1.7 ここまで


    protected void setMenuAnime(GameObject menu, GameObject pause, GameObject holy, GameObject warp) {

        // Only menuAnimeObj is tested, so the four overlay objects are handled as a set created
        // together below; Destroy removes them at the end of the frame.
        if (menuAnimeObj != null) {

            Destroy(menuAnimeObj);
            Destroy(pauseAnimeObj);
            Destroy(warpWaitAnimeObj);
            Destroy(warpActionAnimeObj);
        }

        // Each prefab is instantiated at the player, parented to it, snapped to the local origin
        // and hidden.
        menuAnimeObj = Instantiate(menu, transform.position, Quaternion.identity);
        menuAnimeObj.transform.SetParent(transform);
        menuAnimeObj.gameObject.transform.localPosition = Vector3.zero;
        menuAnimeObj.SetActive(false);

        pauseAnimeObj = Instantiate(pause, transform.position, Quaternion.identity);
        pauseAnimeObj.transform.SetParent(transform);
        pauseAnimeObj.gameObject.transform.localPosition = Vector3.zero;
        pauseAnimeObj.SetActive(false);

        warpWaitAnimeObj = Instantiate(holy, transform.position, Quaternion.identity);
        warpWaitAnimeObj.transform.SetParent(transform);
        warpWaitAnimeObj.gameObject.transform.localPosition = Vector3.zero;
        warpWaitAnimeObj.SetActive(false);

        warpActionAnimeObj = Instantiate(warp, transform.position, Quaternion.identity);
        warpActionAnimeObj.transform.SetParent(transform);
        warpActionAnimeObj.gameObject.transform.localPosition = Vector3.zero;
        warpActionAnimeObj.SetActive(false);

        // currentAnimator is reset together with the rebuilt overlays, so any animator chosen
        // before this call is dropped.
        currentAnimator = null;
    }


    /// <summary>
    /// Switches the look to costume cosId: 0 is the default AnimeData set, 1 the doGooSet, and 2
    /// and above costumes[cosId - 2]. Nothing changes if the id equals nowCosId or the chosen set
    /// is unavailable.
    /// </summary>
    public void changeCostume(byte cosId) {

        // Costumes from 2 up need their clothing box: cosId 3 checks getClothBox(1), and if that
        // returns false the request becomes 0, the default look.
        if (cosId > 1 && !sys.getClothBox(cosId - 2)) {

            cosId = 0;
        }


        if (nowCosId != cosId) {

            bool isEnable = false;
            GameObject head_obj = null;
            GameObject body_obj = null;
            GameObject leg_obj = null;
            GameObject shield_obj = null;
            GameObject menu_obj = null;
            GameObject pause_obj = null;
            GameObject warpWait_obj = null;
            GameObject warpAction_obj = null;



            switch (cosId) {

                case 0:
                    isEnable = true;
                    head_obj = AnimeData[0];
                    body_obj = AnimeData[1];
                    leg_obj = AnimeData[2];
                    //Ver1.6
                    shield_obj = AnimeData[3];
                    menu_obj = menuAnime;
                    pause_obj = pauseAnime;
                    warpWait_obj = warpWaitAnime;
                    warpAction_obj = warpActionAnime;
                    break;
                // Costume 1 applies only while dogoSeal is false and at least one ClayDoll is
                // held; otherwise isEnable stays false and the current costume is kept.
                case 1:
                    //ドーGooスーツを装着して貰うべきかの判定
                    if (!dogoSeal && sys.getItemNum(L2SystemCore.getItemData(ItemDatabaseSystem.ItemNames.ClayDoll).getItemId()) > 0) {

                        isEnable = true;
                        head_obj = doGooSet.head;
                        body_obj = doGooSet.body;
                        leg_obj = doGooSet.leg;
                        //Ver1.6
                        shield_obj = doGooSet.shield;
                        menu_obj = doGooSet.menuAnime;
                        pause_obj = doGooSet.pauseAnime;
                        warpWait_obj = doGooSet.warpWaitAnime;
                        warpAction_obj = doGooSet.warpActionAnime;
                    }
                    break;
                default:
                    // cosId is a byte above 1 here, so cstIndex is at least 0; an index past the
                    // end of costumes leaves isEnable false and the costume unchanged.
                    int cstIndex = cosId - 2;

                    if (cstIndex < costumes.Length) {

                        isEnable = true;
                        head_obj = costumes[cstIndex].head;
                        body_obj = costumes[cstIndex].body;
                        leg_obj = costumes[cstIndex].leg;
                        //Ver1.6
                        shield_obj = costumes[cstIndex].shield;
                        menu_obj = costumes[cstIndex].menuAnime;
                        pause_obj = costumes[cstIndex].pauseAnime;
                        warpWait_obj = costumes[cstIndex].warpWaitAnime;
                        warpAction_obj = costumes[cstIndex].warpActionAnime;
                    }
                    break;
            }

            if (isEnable) {

                // nowCosId is assigned before setBaseSpeed is called.
                nowCosId = cosId;
                setBaseSpeed();

                if (nowCosId == 1) {
                    //ドーGooスーツを着込んだ
                    dogooOn = true;
                }
                else {
                    dogooOn = false;
                }

                //全部の攻撃を止めてwaitに戻る
                setAttackFlag(MAINWEAPON.NON);

                //防御を止める
                if (shield_on) {

                    // The shield is lowered directly, clearing subattackflag and the shield
                    // animation mode, before setSubAttackFlag and setUseItemFlag reset the
                    // remaining actions.
                    subattackflag = SUBWEAPON.NON;
                    pani.setShieldMode(0);
                    shield_on = false;

                }

                setSubAttackFlag(SUBWEAPON.NON);
                setUseItemFlag(USEITEM.NON);


                //見た目処理
                pani.reInitAnimeData(gameObject, head_obj, body_obj, leg_obj, shield_obj);
                // reInitAnimeData rebuilds the parts from the new objects, so the weapon display
                // mode is applied again afterward from fireOn and spaulderOn.
                pani.setWeaponMode(fireOn, spaulderOn);

                setMenuAnime(menu_obj, pause_obj, warpWait_obj, warpAction_obj);
                //Ver1.7
                switch (returnSta) {
                    // For the jump, damage, grab and down states held in returnSta, the moving
                    // floor reference moveyuka.tf is dropped before the player is set back to the
                    // wait action.
                    case PLAYER_MST.JUMP:
                    case PLAYER_MST.DMG:
                    case PLAYER_MST.GLAP:
                    case PLAYER_MST.GLAPJUMP:
                    case PLAYER_MST.DOWN:
                        moveyuka.tf = null;
                        break;
                }

                setActionOder(PLAYERACTIONODER.wait);


            }


        }

    }



    /// <summary>
    /// Resets per-life state to defaults and builds the runtime objects. It relies on sys and
    /// sysMain, which initPlayer assigns, and ends by reading equipment so the soft flags match the
    /// current inventory.
    /// </summary>
    public override void Init() {

        hitdamege = 0;

        attack_count = 0;
        huttobi = 0.0f;


        ladder_stoper = false;
        lader_move = false;
        ladderwhip = true;

        myornirAttack = false;

        dashSeStart = false;

        v_adjust = 0f;

        preMoveVect.x = 0;
        preMoveVect.y = 0;

        //v2.0.0
        hpControlMode = 0;
        hpControlValue = 0;
        hpControlFrame = 0;
        forceMovePower.x = 0;
        forceMovePower.y = 0;
        dropdownCounter = 0;

        //ここから Ver.1.7

        surfaceCheck = false;
        currentMoveSpeed = 0f;

        //ここまで Ver.1.7
        dashMode = 0;
        shield_on = false;
        gripMode = 0;
        lookUp = false;

        // The light and popup controller are taken from child objects, and initPopUp is called
        // right away.
        playerLight = GetComponentInChildren<Light>();
        popupController = GetComponentInChildren<ItemPopUpController>();
        popupController.initPopUp();


        // hitObjects holds four entries and subweaponBuffer holds subweaponBufferSize entries,
        // both created fresh on each Init.
        hitObjects = new GameObject[4];

        subweaponBuffer = new SubWeaponBase[subweaponBufferSize];


        specialStageMode = 0;

        fullMantraOut = false;

        currentWalkSpd = WALKSPEEDBASE;
        currentJumpBreak = JUMP_MOVE_BREAK_BASE;

        // Loads the TimeStopEffect and MantraBaseSystem prefabs from Resources, hands each the
        // system reference and registers them as tasks with arguments 99 and 4.
        timeStopper = GameObject.Instantiate(Resources.Load<GameObject>("TimeStopEffect")).GetComponent<TimeStopperScript>();
        timeStopper.setSystem(sys);
        sys.setTask(timeStopper, 99, true);

        timestopActive = false;

        mantrasys = GameObject.Instantiate(Resources.Load<GameObject>("MantraBaseSystem")).GetComponent<MantraEffectSystemScript>();
        mantrasys.setSystem(sys);
        sys.setTask(mantrasys, 4, true);

        revengeCounter = false;
        finishLifeRecover = false;


        myornirChage = 0;

        itemRenderObj = itemRenderer.gameObject;

        //2.0
        Vector3 scl;


        // The item renderer's x and y scale are set to 100 with z unchanged, then it is hidden.
        scl = itemRenderObj.transform.localScale;
        scl.x = scl.y = 100;
        itemRenderObj.transform.localScale = scl;

        itemRenderObj.SetActive(false);

        // useIcons holds every sprite in the icon_use texture, in the order LoadAll returns them.
        useIcons = Resources.LoadAll<Sprite>("Textures/icon_use");

        envCount = 0;
        extLifeUseFlag = true;
        fireEfxCount = 0;

        //Ver.1.7
        gravity = JUURYOKU;
        //Ver.1.7追加分　ここまで

        onTrayGetAnimetion = true;

        thunderHitCount = 0;

        slipDmgBuff = 0.0f;
        slipForceVect.x = 0;
        slipForceVect.y = 0;
        slipForceVect.z = 0;

        swimVect.x = 0;
        swimVect.y = 0;
        swimVect.z = 0;

        sta = PLAYER_MST.WALK;
        rakka = new Vector3(0, 0, 0);
        move_normal = new Vector3(0, 0, 0);
        old_move_normal = new Vector3(0, 0, 0);
        yuka_normal = new Vector3(0, 0, 0);

        // Each WEAPONID slot gets its own index as serial and no hit data, so slot n has serial n.
        wid = new WEAPONID[wid_max];
        for (int cal = 0; cal < wid_max; cal++) {
            wid[cal].serial = cal;
            wid[cal].sethit = null;
        }

        move_type = MOVE_MODE.STOP;
        look_type = LOOK_MODE.RIGHT;
        move_key_break = true;

        jump_type = JUMP_MODE.NON;
        jump_anime = JUMP_ANIME.NON;

        mutekitime = 0;
        trapMutekiTime = 0;
        preMuteki = 0;
        deadcounter = 0;

        setAttackFlag(MAINWEAPON.NON);

        presssize = Vector3.zero;

        presssize_bk = Vector3.zero;
        presssize_def = Vector3.zero;
        pressDeathCounter = 0;
        roofPress = null;

        floorPress = null;
        rightPress = null;
        leftPress = null;

        // A new PlayerAnimetion is created on each Init and given the default AnimeData parts
        // before setMenuAnime builds the default overlays.
        pani = new PlayerAnimetion();
        pani.initAnime(sys, sysMain, gameObject, AnimeData, this);

        setMenuAnime(menuAnime, pauseAnime, warpWaitAnime, warpActionAnime);

        animeModeEndFlag = false;

        errlogcount = 0;
        errseri = 0;
        anierr = new ANIMEERR[LOGMAX];

        // Registers this object as the player only if the system does not already hold it.
        if (!sys.playerIsMe(this)) {


            sys.setPLayer(this);


        }

        // pos_backup, inipos and floatPosBuffer all start at the current transform position.
        pos_backup = gameObject.transform.position;

        iniposflag = false;
        inipos = gameObject.transform.position;

        floatPosBuffer = transform.position;

        // playerHalf takes the full PLAYERWIDTH for x but half of PLAYERHEIGHT for y, with z fixed
        // at 0.5.
        playerHalf.x = PLAYERWIDTH;
        playerHalf.y = PLAYERHEIGHT / 2f;
        playerHalf.z = 0.5f;

        // onTrayGetAnimetion is set true earlier in Init, then cleared here once the initial
        // left-facing wait animation is set.
        if (onTrayGetAnimetion) {
            onTrayGetAnimetion = false;
            pani.setAnime(PLAYERANIME.wait, VECTOR_TYPE.LEFT, 0, true, move_normal);

        }


        // Each child particle system is matched by exact name, and its reference and starting
        // localRotation are stored in the matching fields; names that match none leave those
        // fields untouched.
        ptcls = gameObject.GetComponentsInChildren<ParticleSystem>();
        ptclsCount = ptcls.Length;

        for (int cal = 0; cal < ptclsCount; cal++) {

            if (ptcls[cal].name == "Particle TurnSmoke") {

                ptcl_smoke = ptcls[cal];
                qtrn_smoke = ptcls[cal].transform.localRotation;

            }
            else if (ptcls[cal].name == "Particle Jump") {

                ptcl_jump = ptcls[cal];
                qtrn_jump = ptcls[cal].transform.localRotation;

            }
            else if (ptcls[cal].name == "Particle Down") {

                ptcl_down = ptcls[cal];
                qtrn_down = ptcls[cal].transform.localRotation;

            }
            else if (ptcls[cal].name == "Particle 2jump") {

                ptcl_2jump = ptcls[cal];
                qtrn_2jump = ptcls[cal].transform.localRotation;

            }
            else if (ptcls[cal].name == "Particle Snow") {

                ptcl_snow = ptcls[cal];
                qtrn_snow = ptcls[cal].transform.localRotation;
            }
            else if (ptcls[cal].name == "Particle ShieldBreakL") {

                ptcl_shieldBreakL = ptcls[cal];
                qtrn_shieldBreakL = ptcls[cal].transform.localRotation;

            }
            else if (ptcls[cal].name == "Particle ShieldBreakR") {

                ptcl_shieldBreakR = ptcls[cal];
                qtrn_shieldBreakR = ptcls[cal].transform.localRotation;

            }
            else if (ptcls[cal].name == "Particle FireDamage") {

                ptcl_fireDamage = ptcls[cal];
                qtrn_fireDamage = ptcls[cal].transform.localRotation;

            }
            else if (ptcls[cal].name == "Particle CrossBarrier") {

                ptcl_crossBarrier = ptcls[cal];
                qtrn_crossBarrier = ptcls[cal].transform.localRotation;

            }
            else if (ptcls[cal].name == "PapperParticle") {

                ptcl_pepper = ptcls[cal];
                qtrn_pepper = ptcls[cal].transform.localRotation;

            }
            else if (ptcls[cal].name == "Particle Spark1") {

                ptcl_spark1 = ptcls[cal];
                qtrn_spark1 = ptcls[cal].transform.localRotation;

            }
            else if (ptcls[cal].name == "Particle Spark2") {

                ptcl_spark2 = ptcls[cal];
                qtrn_spark2 = ptcls[cal].transform.localRotation;

            }
            else if (ptcls[cal].name == "Particle Spark3") {

                ptcl_spark3 = ptcls[cal];
                qtrn_spark3 = ptcls[cal].transform.localRotation;

            }
            else if (ptcls[cal].name == "Particle OnsenEggSkin") {

                ptcl_EggSkin = ptcls[cal];
                qtrn_eggskin = ptcls[cal].transform.localRotation;

            }
            else if (ptcls[cal].name == "Particle OnsenInfSub") {

                ptcl_InfSub = ptcls[cal];
                qtrn_infsub = ptcls[cal].transform.localRotation;

            }
            else if (ptcls[cal].name == "Particle fullmantra") {

                ptcl_mantraOut = ptcls[cal];
                qtrn_mantraOut = ptcls[cal].transform.localRotation;
            }
            else if (ptcls[cal].name == "Particle HitMjornir") {

                ptcl_thunderHit = ptcls[cal];
                qtrn_thunderHit = ptcls[cal].transform.localRotation;
            }
            else if (ptcls[cal].name == "Particle Revenge") {

                ptcl_revenge = ptcls[cal];
                qtrn_revenge = ptcls[cal].transform.localRotation;
            }
            else if (ptcls[cal].name == "Particle ReviveRom") {

                ptcl_reviveRom = ptcls[cal];
                qtrn_reviveRom = ptcls[cal].transform.localRotation;
            }
            else if (ptcls[cal].name == "Particle ReviveSoma") {

                ptcl_reviveSoma = ptcls[cal];
                qtrn_reviveSoma = ptcls[cal].transform.localRotation;
            }
            else if (ptcls[cal].name == "Particle lastAttack") {

                ptcl_lastAttack = ptcls[cal];
                qtrn_lastAttack = ptcls[cal].transform.localRotation;

            }
            else if (ptcls[cal].name == "Particle AnkhJewel") {

                ptcl_anchJewel = ptcls[cal];
                qtrn_anchJewel = ptcls[cal].transform.localRotation;
            }

            // Every child particle object is deactivated, matched or not, so each effect has to be
            // activated before it is played.
            ptcls[cal].gameObject.SetActive(false);

        }


        // Equipment is read after the fairy system is initialised, and checkEquipSoft runs after
        // checkEquipItem.
        deleteSubOverride();
        sysMain.initFairySystem();
        checkEquipItem();

        checkEquipSoft();

        // A forced update followed by callAdherePart applies the new animation state immediately.
        pani.forceUpdate();
        pani.callAdherePart();
    }


    /// <summary>
    /// The object was deactivated in Init, so it is activated before Play.
    /// </summary>
    public void lastAttack() {
        ptcl_lastAttack.gameObject.SetActive(true);
        ptcl_lastAttack.Play();
    }


    /// <summary>
    /// The jewel effect is moved to the item renderer's position before playing, so it appears
    /// where the item is drawn.
    /// </summary>
    public void anchJewel() {
        ptcl_anchJewel.gameObject.SetActive(true);
        ptcl_anchJewel.transform.position = itemRenderer.transform.position;
        ptcl_anchJewel.Play();
    }

}
