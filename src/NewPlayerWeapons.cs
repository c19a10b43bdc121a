/*
 * Starts the player's weapon actions and tracks what they leave behind: it chooses and starts
 * main-weapon and sub-weapon attack animations, spawns sub-weapon objects, and keeps live
 * sub-weapons in a fixed-size slot buffer. The animation step and the spawn step share state:
 * setSubAttackAnime records subShotStance from the up/down keys, and subRun reads it later to
 * choose how the spear is launched. Sub-weapons held in the buffer via setSubWeapon all receive
 * the rotation and scroll offsets passed to rotateSubWeapons and scrollSubWeapon, and leave
 * through deleteSubWeapon. The press-length methods box-cast above/below or right/left of the
 * player and report the gap as a fraction of body size, with 10000 meaning "not squeezed". Spa
 * buff modes, the grab-ledge check and item-usability rules also live here.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using L2Base;//ここにL2KEYSがあるから必ず必要
using L2MobTask;

public partial class NewPlayer : L2Task.L2TaskSystemBase
{

    /// <summary>
    /// Turns the current sub-weapon request into either a shield, an ankh throw or a throwing
    /// animation; subattackflag decides the shield path, while nowsub decides the animation and is
    /// replaced by the beam when dogooOn is set.
    /// </summary>
    protected void setSubAttackAnime(L2Hit.SUBWEAPON nowsub, bool drawLeg)
    {
        // Animation playback rate; 1.0 normally, 2.0 when ringOn is set.
        float speed = 1.0f;

        // Nothing was requested, so no animation, stance or block is set.
        if (subattackflag == L2Hit.SUBWEAPON.NON)
        {
            return;
        }

        // Shields are not thrown: they switch the shield mode, set its HP and return before any
        // attack animation or setBlock, so the player is not locked into an attack pose. When
        // dogooOn is set this whole block is skipped and the beam path below is used instead.
        if (!dogooOn)
        {
            switch (subattackflag)
            {
                case L2Hit.SUBWEAPON.SUB_SHIELD1:
                    pani.setShieldMode(1);
                    shield_on = true;
                    // The first shield takes its HP from flyingSubNum, while the other two use
                    // fixed values of 40 and 0.
                    shieldHP = flyingSubNum;
                    sysMain.seManager.playSE(this.gameObject, 140, 1f, 0.6f);
                    return;
                case L2Hit.SUBWEAPON.SUB_SHIELD2:
                    pani.setShieldMode(2);
                    shield_on = true;
                    shieldHP = 40;
                    sysMain.seManager.playSE(this.gameObject, 140, 1f, 0.6f);
                    return;
                case L2Hit.SUBWEAPON.SUB_SHIELD3:
                    pani.setShieldMode(3);
                    shield_on = true;
                    shieldHP = 0;
                    sysMain.seManager.playSE(this.gameObject, 140, 1f, 0.6f);
                    return;
                default:
                    break;
            }
        }

        if (ringOn)
        {
            speed = 2.0f;
        }

        pani.setSubWeaponShotFlag();

        // On any slope the legs are never drawn separately, whatever the caller asked for.
        if (slopeType != SLOPE_TYPE.NONE)
        {
            drawLeg = false;
        }

        if (dogooOn)
        {
            nowsub = L2Hit.SUBWEAPON.SUB_DOGU_BEAM;
        }
        // In narrow_mode every sub-weapon except the three shields and the ankh forces the player
        // into the DOWN state before the animation starts.
        if (narrow_mode)
        {
            switch (nowsub)
            {
                case L2Hit.SUBWEAPON.SUB_SHIELD1:
                case L2Hit.SUBWEAPON.SUB_SHIELD2:
                case L2Hit.SUBWEAPON.SUB_SHIELD3:
                case L2Hit.SUBWEAPON.SUB_ANKJEWEL:
                    break;
                default:
                    sta = PLAYER_MST.DOWN;  //二人羽織中はdownする
                    break;
            }
        }

        // The ankh plays no throw animation and skips setBlock; it is handed to the item-use
        // action path instead.
        if (nowsub == L2Hit.SUBWEAPON.SUB_ANKJEWEL)
        {
            //アンク射出は２段ジャンプをキャンセル
            pani.setSQW(false);
            itemuseflag = L2Hit.USEITEM.SUB_ANKH;
            setActionOder(L2Base.PLAYERACTIONODER.useitem);
        }
        else
        {

            // While pani.getSQW() is true, every weapon uses the single animeSubAttack call and
            // subShotStance becomes 2, which subRun treats the same as the down-held stance for
            // the spear.
            if (pani.getSQW())
            {
                subShotStance = 2;

                if (look_type == LOOK_MODE.LEFT)
                {
                    pani.animeSubAttack(L2Base.Charcter.VECTOR_TYPE.LEFT, 1, drawLeg, speed, dogooOn);
                }
                else
                {
                    pani.animeSubAttack(L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, drawLeg, speed, dogooOn);
                }
            }
            else
            {
                // Each listed weapon maps to one animation played toward look_type; a weapon not
                // listed here gets no new animation but still reaches setBlock below.
                switch (nowsub)
                {
                    case L2Hit.SUBWEAPON.SUB_SYURIKEN:
                    case L2Hit.SUBWEAPON.SUB_KURUMA:
                    case L2Hit.SUBWEAPON.SUB_DOGU_BEAM:

                        if (look_type == LOOK_MODE.LEFT)
                        {
                            pani.setAnime(L2Base.Charcter.PLAYERANIME.shuriken, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                        }
                        else
                        {
                            pani.setAnime(L2Base.Charcter.PLAYERANIME.shuriken, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                        }
                        break;


                    case L2Hit.SUBWEAPON.SUB_HATUDAN:


                        if (look_type == LOOK_MODE.LEFT)
                        {
                            pani.setAnime(L2Base.Charcter.PLAYERANIME.hatudan, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                        }
                        else
                        {
                            pani.setAnime(L2Base.Charcter.PLAYERANIME.hatudan, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                        }
                        break;
                    case L2Hit.SUBWEAPON.SUB_DAICHI:
                        // Up is tested before down, so holding both keys counts as up. The result
                        // picks both the animation and subShotStance: none gives 0 with yariN, up
                        // gives 1 with yariU, down gives 2 with yari.
                        float postemp;
                        if (sys.getL2Keys(L2KEYS.up, KEYSTATE.NORMAL))
                        {
                            postemp = 1.0f;
                        }
                        else if (sys.getL2Keys(L2KEYS.down, KEYSTATE.NORMAL))
                        {
                            postemp = -1.0f;
                        }
                        else
                        {
                            postemp = 0.0f;
                        }
                        if (postemp == 0.0f)
                        {
                            subShotStance = 0;
                            if (look_type == LOOK_MODE.LEFT)
                            {
                                pani.setAnime(L2Base.Charcter.PLAYERANIME.yariN, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                            }
                            else
                            {
                                pani.setAnime(L2Base.Charcter.PLAYERANIME.yariN, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                            }
                        }
                        else if (postemp > 0.0f)
                        {
                            subShotStance = 1;
                            if (look_type == LOOK_MODE.LEFT)
                            {
                                pani.setAnime(L2Base.Charcter.PLAYERANIME.yariU, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                            }
                            else
                            {
                                pani.setAnime(L2Base.Charcter.PLAYERANIME.yariU, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                            }
                        }
                        else
                        {
                            subShotStance = 2;
                            if (look_type == LOOK_MODE.LEFT)
                            {
                                pani.setAnime(L2Base.Charcter.PLAYERANIME.yari, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                            }
                            else
                            {
                                pani.setAnime(L2Base.Charcter.PLAYERANIME.yari, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                            }
                        }
                        break;
                    case L2Hit.SUBWEAPON.SUB_MAKIBI:


                        if (look_type == LOOK_MODE.LEFT)
                        {
                            pani.setAnime(L2Base.Charcter.PLAYERANIME.makibishi, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                        }
                        else
                        {
                            pani.setAnime(L2Base.Charcter.PLAYERANIME.makibishi, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                        }
                        break;
                    case L2Hit.SUBWEAPON.SUB_GUN:


                        if (look_type == LOOK_MODE.LEFT)
                        {
                            pani.setAnime(L2Base.Charcter.PLAYERANIME.gun, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                        }
                        else
                        {
                            pani.setAnime(L2Base.Charcter.PLAYERANIME.gun, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                        }
                        break;
                    case L2Hit.SUBWEAPON.SUB_REGUN:


                        if (look_type == LOOK_MODE.LEFT)
                        {
                            pani.setAnime(L2Base.Charcter.PLAYERANIME.gunRe, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                        }
                        else
                        {
                            pani.setAnime(L2Base.Charcter.PLAYERANIME.gunRe, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                        }
                        break;
                    case L2Hit.SUBWEAPON.SUB_CHAKURA:


                        if (look_type == LOOK_MODE.LEFT)
                        {
                            pani.setAnime(L2Base.Charcter.PLAYERANIME.chaklam, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                        }
                        else
                        {
                            pani.setAnime(L2Base.Charcter.PLAYERANIME.chaklam, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                        }
                        break;
                    case L2Hit.SUBWEAPON.SUB_BOM:


                        if (look_type == LOOK_MODE.LEFT)
                        {
                            pani.setAnime(L2Base.Charcter.PLAYERANIME.bomb, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                        }
                        else
                        {
                            pani.setAnime(L2Base.Charcter.PLAYERANIME.bomb, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                        }
                        break;
                }
            }
            // Applied after every non-ankh path, including the squatting one and weapons with no
            // matching case.
            pani.setBlock(L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK);
        }
    }

    /// <summary>
    /// Switches among the spa effects: mode 0 turns all off, 1 heal only, 2 egg only with its
    /// particles, and any other value turns on the sub effect with its particles. Only one flag is
    /// ever true after the call.
    /// </summary>
    protected void setSpaMode(byte mode, int timer)
    {
        switch (mode)
        {
            case 0:
                spaHealOn = false;
                spaEggOn = false;
                spaSubOn = false;
                // Mode 0 discards the caller's timer, so spaTimer always ends at 0 for it, even
                // with extTimeOn.
                timer = 0;
                ptcl_EggSkin.Stop(true);
                ptcl_InfSub.Stop(true);
                break;
            case 1:
                spaHealOn = true;
                spaEggOn = false;
                spaSubOn = false;
                ptcl_EggSkin.Stop(true);
                ptcl_InfSub.Stop(true);
                break;
            case 2:
                spaHealOn = false;
                spaEggOn = true;
                spaSubOn = false;
                ptcl_EggSkin.gameObject.SetActive(true);
                ptcl_EggSkin.Play();
                ptcl_InfSub.Stop(true);
                break;
            default:
                spaHealOn = false;
                spaEggOn = false;
                spaSubOn = true;
                ptcl_InfSub.gameObject.SetActive(true);
                ptcl_InfSub.Play();
                ptcl_EggSkin.Stop(true);
                break;
        }
        // extTimeOn stretches the duration by 1.5 with Mathf.RoundToInt, which rounds halves to
        // the even integer: 100 gives 150, 7 gives 10.5 which becomes 10.
        if (extTimeOn)
        {
            spaTimer = Mathf.RoundToInt(timer * 1.5f);
        }
        else
        {
            spaTimer = timer;
        }
    }

    public bool isSpaSub()
    {
        return spaSubOn;
    }

    /// <summary>
    /// Rotates each player particle system by rad, but only those that currently hold live
    /// particles, then rotates the mantra effects the same way.
    /// </summary>
    public void rotatePlayerParticles(float rad)
    {
        if (ptcl_smoke.particleCount > 0)
        {
            MoveCharacterBase.rotateParticle(ref ptcl_smoke, rad);
        }
        if (ptcl_jump.particleCount > 0)
        {
            MoveCharacterBase.rotateParticle(ref ptcl_jump, rad);
        }
        if (ptcl_down.particleCount > 0)
        {
            MoveCharacterBase.rotateParticle(ref ptcl_down, rad);
        }
        if (ptcl_2jump.particleCount > 0)
        {
            MoveCharacterBase.rotateParticle(ref ptcl_2jump, rad);
        }
        if (ptcl_snow.particleCount > 0)
        {
            MoveCharacterBase.rotateParticle(ref ptcl_snow, rad);
        }
        if (ptcl_shieldBreakL.particleCount > 0)
        {
            MoveCharacterBase.rotateParticle(ref ptcl_shieldBreakL, rad);
        }
        if (ptcl_shieldBreakR.particleCount > 0)
        {
            MoveCharacterBase.rotateParticle(ref ptcl_shieldBreakR, rad);
        }
        if (ptcl_pepper.particleCount > 0)
        {
            MoveCharacterBase.rotateParticle(ref ptcl_pepper, rad);
        }
        if (ptcl_spark1.particleCount > 0)
        {
            MoveCharacterBase.rotateParticle(ref ptcl_spark1, rad);
        }
        if (ptcl_spark2.particleCount > 0)
        {
            MoveCharacterBase.rotateParticle(ref ptcl_spark2, rad);
        }
        if (ptcl_spark3.particleCount > 0)
        {
            MoveCharacterBase.rotateParticle(ref ptcl_spark3, rad);
        }
        mantrasys.rotateMantra(rad);
    }


    /// <summary>
    /// Stores sub in the first empty slot and returns that slot index, or -1 when all
    /// subweaponBufferSize slots are taken; the caller needs the index later for deleteSubWeapon.
    /// </summary>
    public int setSubWeapon(SubWeaponBase sub)
    {
        int index = -1;

        for (int i = 0; i < subweaponBufferSize; i++)
        {
            if (subweaponBuffer[i] == null)
            {
                subweaponBuffer[i] = sub;
                index = i;
                break;
            }
        }

        return index;
    }

    /// <summary>
    /// Clears slot id only if it still holds this same sub instance, so a stale id whose slot was
    /// already reused by another sub-weapon leaves that newer entry in place. A null buffer or an
    /// id outside 0 to subweaponBufferSize-1 is ignored.
    /// </summary>
    public void deleteSubWeapon(int id, SubWeaponBase sub)
    {
        if (subweaponBuffer == null)
        {
            return;
        }
        if ((id < 0) || (id >= subweaponBufferSize))
        {
            return;
        }
        if (subweaponBuffer[id] == sub)
        {
            subweaponBuffer[id] = null;
        }
    }

    /// <summary>
    /// Passes rad to every occupied slot's weaponRotate; empty slots are skipped.
    /// </summary>
    public void rotateSubWeapons(float rad)
    {
        for (int i = 0; i < subweaponBufferSize; i++)
        {
            if (subweaponBuffer[i] != null)
            {
                subweaponBuffer[i].weaponRotate(rad);
            }
        }

    }

    /// <summary>
    /// Passes the scroll offset mx, my to every occupied slot's weaponScrollMove, so projectiles
    /// move together with the scrolled view.
    /// </summary>
    public void scrollSubWeapon(float mx, float my)
    {
        for (int i = 0; i < subweaponBufferSize; i++)
        {
            if (subweaponBuffer[i] != null)
            {
                subweaponBuffer[i].weaponScrollMove(mx, my);
            }
        }
    }

    /// <summary>
    /// サブウエポンはここから行く
    /// </summary>
    /// <param name="pos">飛ばす座標</param>
    /// <param name="subLevel">レベル</param>
    public bool subRun(Vector3 pos, int subLevel)
    {

        // ringOn raises the level by one before any spawn, which also moves the caltrops below
        // from the two-piece to the three-piece pattern when the level was 0.
        if (ringOn)
        {
            subLevel++;
        }

        // Every spawning case instantiates a prefab at pos with no rotation and calls initTask
        // before SubWeaponInit. A type with no case spawns nothing, yet the method still returns
        // true.
        switch (subattackflag)
        {
            //-----------------------
            case L2Hit.SUBWEAPON.SUB_DOGU_BEAM:
                GameObject tmp = GameObject.Instantiate(DoguBeamObj, pos, Quaternion.identity);
                SubWeaponBase trans = tmp.GetComponent<SubWeaponBase>();
                trans.initTask();
                trans.SubWeaponInit(ref pos, subLevel);
                //サブビーム発射にともなうDOGUの鳴き声
                sys.getL2SystemCore().seManager.releaseGameObjectFromPlayer(sys.getL2SystemCore().seManager.playSE(this.gameObject, 127, 1f, 1.4f));
                break;
            //-----------------------
            case L2Hit.SUBWEAPON.SUB_SYURIKEN:
                tmp = GameObject.Instantiate(ShurikenObj, pos, Quaternion.identity);
                trans = tmp.GetComponent<SubWeaponBase>();
                trans.initTask();
                trans.SubWeaponInit(ref pos, subLevel);
                break;
            //-----------------------
            case L2Hit.SUBWEAPON.SUB_KURUMA:
                // subOverride swaps in the alternative prefab; the same switch is used for the
                // caltrops and the bomb.
                if (subOverride)
                {
                    tmp = GameObject.Instantiate(orWheelShuriken, pos, Quaternion.identity);
                }
                else
                {
                    tmp = GameObject.Instantiate(WheelShurikenObj, pos, Quaternion.identity);
                }
                trans = tmp.GetComponent<SubWeaponBase>();
                trans.initTask();
                trans.SubWeaponInit(ref pos, subLevel);
                break;
            //-----------------------
            case L2Hit.SUBWEAPON.SUB_HATUDAN:
                tmp = GameObject.Instantiate(FlareLauncherObj, pos, Quaternion.identity);
                trans = tmp.GetComponent<SubWeaponBase>();
                trans.initTask();
                trans.SubWeaponInit(ref pos, subLevel);
                break;
            //-----------------------
            case L2Hit.SUBWEAPON.SUB_MAKIBI:
                GameObject niceObj;
                if (subOverride) niceObj = orMakibishi;
                else niceObj = MakibishiObj;

                // The value passed to SubWeaponInit here is a per-piece index, not the level:
                // level 0 spawns two pieces with 0 and 1, any other level spawns three with 2, 3
                // and 4.
                if (subLevel == 0)
                {
                    tmp = GameObject.Instantiate(niceObj, pos, Quaternion.identity);
                    trans = tmp.GetComponent<SubWeaponBase>();
                    trans.initTask();
                    trans.SubWeaponInit(ref pos, 0);
                    //-----------------------
                    tmp = GameObject.Instantiate(niceObj, pos, Quaternion.identity);
                    trans = tmp.GetComponent<SubWeaponBase>();
                    trans.initTask();
                    trans.SubWeaponInit(ref pos, 1);
                    //-----------------------
                }
                else
                {
                    tmp = GameObject.Instantiate(niceObj, pos, Quaternion.identity);
                    trans = tmp.GetComponent<SubWeaponBase>();
                    trans.initTask();
                    trans.SubWeaponInit(ref pos, 2);
                    //-----------------------
                    tmp = GameObject.Instantiate(niceObj, pos, Quaternion.identity);
                    trans = tmp.GetComponent<SubWeaponBase>();
                    trans.initTask();
                    trans.SubWeaponInit(ref pos, 3);
                    //-----------------------
                    tmp = GameObject.Instantiate(niceObj, pos, Quaternion.identity);
                    trans = tmp.GetComponent<SubWeaponBase>();
                    trans.initTask();
                    trans.SubWeaponInit(ref pos, 4);
                    //-----------------------
                }
                break;
            //-----------------------
            case L2Hit.SUBWEAPON.SUB_CHAKURA:
                tmp = GameObject.Instantiate(ChakuramObj, pos, Quaternion.identity);
                trans = tmp.GetComponent<SubWeaponBase>();
                trans.initTask();
                trans.SubWeaponInit(ref pos, subLevel);
                break;
            //-----------------------
            case L2Hit.SUBWEAPON.SUB_DAICHI:
                tmp = GameObject.Instantiate(JaberinObj, pos, Quaternion.identity);
                trans = tmp.GetComponent<SubWeaponBase>();
                trans.initTask();
                // The init value combines subShotStance from setSubAttackAnime with the level:
                // stance 0 adds 2, stance 1 adds 4, anything else adds 0. For example stance 1 at
                // level 1 passes 5, and stance 2 at level 1 passes 1.
                switch (subShotStance)
                {
                    case 0:   //なし
                        trans.SubWeaponInit(ref pos, 2 + subLevel);
                        break;
                    case 1:   //上
                        trans.SubWeaponInit(ref pos, 4 + subLevel);
                        break;
                    default:
                        trans.SubWeaponInit(ref pos, 0 + subLevel);
                        break;
                }
                break;
            //-----------------------
            case L2Hit.SUBWEAPON.SUB_BOM:
                if (subOverride)
                {
                    tmp = GameObject.Instantiate(orGrenade, pos, Quaternion.identity);
                }
                else
                {
                    tmp = GameObject.Instantiate(GranadeObj, pos, Quaternion.identity);
                }
                trans = tmp.GetComponent<SubWeaponBase>();
                trans.initTask();
                trans.SubWeaponInit(ref pos, subLevel);
                break;
            //-----------------------
            case L2Hit.SUBWEAPON.SUB_GUN:
                tmp = GameObject.Instantiate(GunObj, pos, Quaternion.identity);
                trans = tmp.GetComponent<SubWeaponBase>();
                trans.initTask();
                trans.SubWeaponInit(ref pos, subLevel);
                break;
            //-----------------------
            case L2Hit.SUBWEAPON.SUB_REGUN:
                // Spawns nothing: if the selected sub-weapon is SUB_REGUN it is switched back to
                // SUB_GUN, and 6 is added to the SUB_GUN_B count.
                if (sys.getSubWeapon() == L2Hit.SUBWEAPON.SUB_REGUN)
                {
                    sys.setSubWeapon(L2Hit.SUBWEAPON.SUB_GUN);
                }
                sys.addSubWeaponNum(L2Hit.SUBWEAPON.SUB_GUN_B, 6);
                break;
        }
        return true;
    }

    /// <summary>
    /// Activates and plays the full-mantra particles including children, plays its sound on the
    /// player, and sets fullMantraOut.
    /// </summary>
    public void setFullMantraEfx()
    {
        ptcl_mantraOut.gameObject.SetActive(true);
        ptcl_mantraOut.Play(true);
        sysMain.seManager.playSE(this.gameObject, 166, 1.0f, 0.5f);
        fullMantraOut = true;
    }

    /// <summary>
    /// Picks the main-weapon attack animation; guntlet raises the playback speed to 1.5, the same
    /// factor isGuntlet returns.
    /// </summary>
    protected void setMainAttackAnime(bool drawLeg)
    {
        float speed = 1.0f;

        if (narrow_mode)
        {
            sta = PLAYER_MST.DOWN;  //二人羽織中はdownする
        }

        if (guntlet)
        {
            speed = 1.5f;
        }
        L2Hit.MAINWEAPON mainw;

        // With dogooOn the equipped weapon is ignored and LWHIP is used, and atkAnimeLegCheck is
        // not consulted.
        if (dogooOn)
        {
            mainw = L2Hit.MAINWEAPON.LWHIP;
        }
        else
        {
            mainw = sys.getMainWeapon();
            // Every weapon except the knife drops the separate leg drawing when atkAnimeLegCheck
            // reports true.
            if (mainw != L2Hit.MAINWEAPON.KNIFE)
            {
                if (atkAnimeLegCheck())
                {
                    drawLeg = false;
                }
            }
        }

        // knifeStopFlg is cleared on every attack and set again only by the knife case below; the
        // squatting path never sets it, even with the knife.
        knifeStopFlg = false;
        if (pani.getSQW())
        {
            if (look_type == LOOK_MODE.LEFT)
            {
                pani.animeMainAttack(mainw, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, drawLeg, speed);
            }
            else
            {
                pani.animeMainAttack(mainw, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, drawLeg, speed);
            }
        }
        else
        {
            switch (mainw)
            {
                case L2Hit.MAINWEAPON.LWHIP:

                    if (look_type == LOOK_MODE.LEFT)
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.whip, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                    }
                    else
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.whip, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                    }
                    break;
                case L2Hit.MAINWEAPON.MWIHP:

                    if (look_type == LOOK_MODE.LEFT)
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.whip2, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                    }
                    else
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.whip2, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                    }

                    break;
                case L2Hit.MAINWEAPON.HWHIP:

                    if (look_type == LOOK_MODE.LEFT)
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.whip3, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                    }
                    else
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.whip3, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                    }
                    break;
                case L2Hit.MAINWEAPON.AXE:

                    if (look_type == LOOK_MODE.LEFT)
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.axe, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                    }
                    else
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.axe, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                    }
                    break;
                case L2Hit.MAINWEAPON.KNIFE:

                    knifeStopFlg = true;
                    if (look_type == LOOK_MODE.LEFT)
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.knife, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                    }
                    else
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.knife, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                    }
                    break;
                case L2Hit.MAINWEAPON.RAPIER:
                    if (look_type == LOOK_MODE.LEFT)
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.rapier, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                    }
                    else
                    {
                        pani.setAnime(L2Base.Charcter.PLAYERANIME.rapier, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                    }
                    break;
                case L2Hit.MAINWEAPON.SWORD:

                    if (look_type == LOOK_MODE.LEFT)
                    {

                        pani.setAnime(L2Base.Charcter.PLAYERANIME.sword, L2Base.Charcter.VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                    }
                    else
                    {

                        pani.setAnime(L2Base.Charcter.PLAYERANIME.sword, L2Base.Charcter.VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, drawLeg, L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK, speed);
                    }
                    break;
            }
        }
        // Runs after both the squatting and standing paths, so every main attack ends with the
        // ATTACK block.
        pani.setBlock(L2Base.Charcter.PLAYER_ANIMETION_LEVEL.ATTACK);
    }


    //ターンしているか
    public bool isTurn()
    {
        // True only while one of the three turn animations is current.
        bool ret = false;

        switch (pani.getNowAnime())
        {

            case L2Base.Charcter.PLAYERANIME.turn:
            case L2Base.Charcter.PLAYERANIME.squatTurn:
            case L2Base.Charcter.PLAYERANIME.narrowTurn:
                ret = true;
                break;
        }

        return ret;
    }

    /// <summary>
    /// Reports whether a grab can start toward vec. It needs getKagitume with dogooOn off, rakka.y
    /// not above 0, vec matching look_type, no main or sub attack in progress and up held; only
    /// then does glapCheckLeft or glapCheckRight run and fill hitbackup.
    /// </summary>
    protected bool isKagitume(L2Base.Charcter.VECTOR_TYPE vec)
    {
        bool ret = false;

        if (getKagitume && !dogooOn)
        {
            if (rakka.y > 0.0f)
            {
                // 落下中ではない

                return false;
            }
            switch (look_type)
            {
                case LOOK_MODE.LEFT:
                    if (vec == L2Base.Charcter.VECTOR_TYPE.RIGHT)
                    {
                        //キーの方向と見ている方向が違うならfalse---

                        return false;
                    }
                    //キーの方向と見ている方向があっているなら見る---

                    break;
                default:   //右
                    if (vec == L2Base.Charcter.VECTOR_TYPE.LEFT)
                    {
                        //キーの方向と見ている方向が違うならfalse

                        return false;
                    }
                    //キーの方向と見ている方向があっているなら見る

                    break;
            }

            if ((!isMainAttack()) && (!isSubAttack()) && sys.getL2Keys(L2KEYS.up, KEYSTATE.NORMAL))
            {
                if (vec == L2Base.Charcter.VECTOR_TYPE.LEFT)
                {
                    //向きが左とみなす
                    ret = glapCheckLeft(out hitbackup);
                }
                else
                {
                    ret = glapCheckRight(out hitbackup);
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Copies position and Euler rotation from the hit object stored in hitbackup, so it depends on
    /// a previous successful isKagitume having filled hitbackup.
    /// </summary>
    protected void backupGlagParameter()
    {
        glipPosition = hitbackup.transform.gameObject.transform.position;
        glipRot = hitbackup.transform.gameObject.transform.rotation.eulerAngles;
    }

    /// <summary>
    /// Returns the attack-speed factor: 1.5 with guntlet, otherwise 1.0.
    /// </summary>
    public float isGuntlet()
    {
        float ret = 1.0f;

        if (guntlet)
        {
            ret = 1.5f;
        }
        return ret;
    }

    public void refreshPlayerAnime()
    {
        pani.refreshAnimeObject();
    }



    /// <summary>
    /// Returns the vertical gap as a fraction of the full player height, or 10000 when there is no
    /// squeeze. For example with playerHalf.y of 20 the height is 40, so a 30 unit gap returns
    /// 0.75.
    /// </summary>
    protected float press_vlength(ref Vector3 pos, out RaycastHit hit1, out RaycastHit hit2)
    {

        //反対キーなどを調べておく
        setSQRHeight(pani.getSQW());
        //差を計算
        float dis = vPressLength(pos, out hit1, out hit2);

        // vPressLength returns exactly 10000 for no squeeze, so only real gaps are scaled.
        if (dis < 10000.0f)
        {
            return dis / (playerHalf.y * 2.0f);
        }
        return 10000.0f;
    }

    /// <summary>
    /// Same as press_vlength but across the width: the gap from hPressLength is divided by twice
    /// playerHalf.x, and 10000 passes through unchanged.
    /// </summary>
    protected float press_hlength(ref Vector3 pos, out RaycastHit hit1, out RaycastHit hit2)
    {

        float dis = hPressLength(pos, out hit1, out hit2);
        if (dis < 10000.0f)
        {
            return dis / (playerHalf.x * 2.0f);
        }
        return 10000.0f;
    }


    /// <summary>
    /// Measures the horizontal gap: only when the right check hits is the left one checked, and the
    /// gap is returned only if it is narrower than the player's width, otherwise 10000.
    /// </summary>
    protected float hPressLength(Vector3 pos, out RaycastHit hit1, out RaycastHit hit2)
    {
        //左右で調査
        float playerLength = playerHalf.x * 2.0f;

        float ret;
        // The checks receive whether the player is already in PRESS, so they may behave
        // differently once a squeeze has begun.
        bool pressOn = (sta == PLAYER_MST.PRESS);


        if (hitCheckRight(out hit1, ref pos, pressOn))
        {



            //左に判定してもだめだったから・・・
            if (hitCheckLeft(out hit2, ref pos, pressOn))
            {
                // Gap is right hit x minus left hit x; a gap equal to or wider than the player's
                // width is not a squeeze.
                ret = hit1.point.x - hit2.point.x;
                if (ret < playerLength)
                {
                    return ret;
                }
            }
        }
        else
        {
            //右が駄目だったら左を検査する
            hitCheckLeft(out hit2, ref pos, pressOn);
        }
        return 10000.0f;
    }

    /// <summary>
    ///上下で調査
    /// </summary>
    /// <param name="pos">座標</param>
    /// <param name="hit1">上の判定点</param>
    /// <param name="hit2">下の判定点</param>
    /// <returns>隙間の距離</returns>
    protected float vPressLength(Vector3 pos, out RaycastHit hit1, out RaycastHit hit2)
    {
        Vector3 a, b;
        float height;

        //上下で調査
        Vector3 halfsize;
        halfsize.x = playerHalf.x;
        halfsize.y = playerHalf.y;
        halfsize.z = playerHalf.z;
        // The box is one unit narrower than the body in x, so walls touching the sides do not
        // count as floor or ceiling.
        halfsize.x -= 1;

        //障害物の判定に少しでも触れたらもうだめ！みたいに検出してくる


        b.x = a.x = pos.x;
        b.y = a.y = pos.y;
        b.z = a.z = pos.z;
        a.y -= 5;
        b.y += 20.0f;
        if (L2Math.MyBoxCast(ref a, ref b, ref halfsize, out hit1, true, 8192u))
        {
            a.y = pos.y + 5.0f;
            b.y = pos.y - 20.0f;
            if (L2Math.MyBoxCast(ref a, ref b, ref halfsize, out hit2, true, 8192u))
            {
                // Gap is upper hit y minus lower hit y. Below PLAYERSQHEIGHT even squatting cannot
                // fit, so the gap is returned; between that and PLAYERHEIGHT the player is forced
                // to squat only when dashMode is 0, and 10000 is returned.
                height = hit1.point.y - hit2.point.y;
                if (height < PLAYERHEIGHT)
                {
                    if (height < PLAYERSQHEIGHT)
                    {
                        return height;
                    }
                    else if (dashMode == 0)
                    {
                        pani.setSQW(true);
                    }
                }
            }
        }
        else
        {
            //上下どちらかが失敗しているため

            hit2 = hit1;
        }

        return 10000.0f;
    }

    public MantraEffectSystemScript getMantraSystem()
    {
        return mantrasys;
    }

    /// <summary>
    /// Item seals block their matching item; dogooOn also blocks GClaw, GBand and Feather but not
    /// the other sealed items. HolyGrail depends on sys.getHolyLive, and every other item is always
    /// usable.
    /// </summary>
    public bool isItemUsable(ItemData item)
    {
        switch (item.getItemName())
        {
            case ItemDatabaseSystem.ItemNames.GClaw:
                if (crawSeal || dogooOn) return false;
                return true;
            case ItemDatabaseSystem.ItemNames.GBand:
                if (dashSeal || dogooOn) return false;
                return true;
            case ItemDatabaseSystem.ItemNames.Feather:
                if (featherSeal || dogooOn) return false;
                return true;
            case ItemDatabaseSystem.ItemNames.ClayDoll:
                if (dogoSeal) return false;
                return true;
            case ItemDatabaseSystem.ItemNames.Anchor:
                if (anchorSeal) return false;
                return true;
            case ItemDatabaseSystem.ItemNames.Glove:
                if (groveSeal) return false;
                return true;
            case ItemDatabaseSystem.ItemNames.HolyGrail:
                return sys.getHolyLive();
            default:
                return true;
        }
    }

    /// <summary>
    /// Sets the state directly, with no transition logic or side effects.
    /// </summary>
    public void setSta(PLAYER_MST mst)
    {
        sta = mst;
    }

    /// <summary>
    /// Changes only the z of floatPosBuffer; x and y are left as they are.
    /// </summary>
    public void setPlayerZ(float z)
    {
        floatPosBuffer.z = z;
    }
}
