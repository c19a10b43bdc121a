/*
 * Runs a barrier that is switched on and off by flags. While its start flags hold, each frame it
 * measures how tall four columns are, sizes a child BoxCollider to cover the columns taller than
 * one unit, and registers thunder attack and defense hit areas. When the flags drop, it plays a
 * close or end animation, stops its particles and turns off the collider. The phase value fz links
 * ActionCharacterFarst, which reads the flags and takes the measurements, with Hit, which sends
 * hit data only in phase 0. hightList is the shared buffer: ActionCharacterFarst writes it and Hit
 * reads it. checkAnimeState runs from both skipFirst and ActionCharacterFarst and turns the
 * Animator off once a clip has finished.
 */
using UnityEngine;
using L2Base;
using L2Hit;
using L2Task;
using L2Flag;
using L2MobTask;

public class BarrierGenerator : MoveCharacterBase
{
#region Editor_Params
    public L2FlagBoxParent[] BarrierFlags = null;
    public GameObject barrierPosition = null;
    public float barrierDamage = 0;
    public bool abstractDamage = false;
#endregion Editor_Params

    private L2SystemCore sysCore = null;

    private Animator myAnimator = null;

    private int      dmg = 0;

    private BoxCollider boxColl = null;
    /// <summary>
    /// Heights of the four sampled columns above actionPosition.y, with index 0 the leftmost. They
    /// are written in phase 0, zeroed when the barrier reopens, and used as hit-rect heights in
    /// Hit.
    /// </summary>
    private float[] hightList =null;

    /// <summary>
    /// Normalized time of the current clip. A value of 0 marks a clip that Play has just started.
    /// </summary>
    private float stateTime;
    
    /// <summary>
    /// Turns the Animator off when the playing clip reaches normalized time 1 or its speed is 0. It
    /// turns the Animator back on when it was off, speed is nonzero and the clip had not finished.
    /// The first call after a Play (stateTime reset to 0) only records the time, so a stale value
    /// left by the previous clip cannot stop the new one.
    /// </summary>
    protected void checkAnimeState()
    {
        if (myAnimator.enabled){
            if (myAnimator.isInitialized) {
                bool startFlg = (stateTime == 0.0f);
                stateTime = myAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                if(startFlg) {
                    // Updateの前のCallBack
                    return;
                }
                if (stateTime >= 1.0f) {
                    myAnimator.enabled = false;
                }
                else if (myAnimator.speed == 0.0f) {
                    myAnimator.enabled = false;
                }
            }
        }
        else if(myAnimator.speed != 0.0f && stateTime < 1.0f){
            myAnimator.enabled = true;
        }
    }

    public override void skipFirst()
    {
        base.skipFirst();
        checkAnimeState();
    }

	public override void Init()
	{
		// Mask passed to checkSysFlag in Hit. Any nonzero result skips hit registration for that
		// frame.
		systemStopFlg = 66684u;

        fz = 0;
        myAnimator = GetComponent<Animator>();
        sysCore = sys.getL2SystemCore();
        boxColl = GetComponentInChildren<BoxCollider>();
        hightList = new float[4];

        myAnimator.StopPlayback();

        // 当たり判定絡めて
        hitbox.callback = BarrierHitCallBack;
        hitbox.go = gameObject;

        actionPosition = transform.position;

        // Picks the starting phase from the flags: 0 with particles running, or 2 with the end
        // animation playing and the collider off.
        resetActionCharacter(true);
	}

    /// <summary>
    /// Copies each particle system's prewarm and play-on-awake settings into the base flag arrays,
    /// reactivates the system and starts any that should play. dmg is also recomputed here, so
    /// damage follows the player's max HP at every reopen.
    /// </summary>
    protected void initBarrierParticles()
    {
        ParticleSystem ps;
        ParticleSystem.MainModule pm;

        for (int i = 0; i < ptclCnt; i++){
            ps = mcParticles[i];
            pm = ps.main;
            particlesPreWarmFlg[i] = pm.prewarm;
            particlesInitFlg[i] = pm.playOnAwake;
            particlesActiveFlg[i].forceSetActiveFlag(true);
            particlesActiveFlg[i].recoverActiveFlag();
            particlesPlayFlg[i] = particlesInitFlg[i];
            if (!ps.isPlaying && particlesPlayFlg[i]){
                ps.Play();
            }
        }

        // Example: with abstractDamage off, max HP 200 and barrierDamage 0.25, dmg is 50. With
        // abstractDamage on, a barrierDamage of 12.7 gives 12, because the cast truncates.
        if (abstractDamage)
        {
            dmg = (int)barrierDamage;
        }
        else
        {
            dmg = (int)Mathf.Round(sys.getPlayerMaxHP() * barrierDamage);
        }
    }

    /// <summary>
    /// Clears the particle flags and forces each system inactive. Callers that need an immediate
    /// stop call Stop and Clear first, as resetActionCharacter does.
    /// </summary>
    protected void removeBarrierParticles()
    {
        for (int i = 0; i < ptclCnt; i++)
        {
            particlesPreWarmFlg[i] = false;
            particlesInitFlg[i] = false;
            particlesActiveFlg[i].forceSetActiveFlag(false);
        }
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (sys.checkStartFlag(BarrierFlags))
        {
            fz = 0;
            initBarrierParticles();
        }
        else
        {
            // Phase 2 is the closed state. ActionCharacterFarst polls it until the flags return.
            fz = 2;
            stateTime = 0.0f;
            myAnimator.enabled = true;
            myAnimator.Play("Barrier_end");

            // パーティクルエフェクトの停止
            if (ptclCnt > 0) {
                ParticleSystem ps;
                for (int i = 0; i < ptclCnt; i++)
                {
                    ps = mcParticles[i];
                    ps.Stop(true);
                    ps.Clear(true);
                }

                removeBarrierParticles();
            }

            // Resets the hit rectangle to a 3-by-5 area at the barrier's base. Hit sends nothing
            // while fz is 2.
            hitbox.hit.width = 3.0f;
            hitbox.hit.yMin = actionPosition.y;
            hitbox.hit.height = 5.0f;

            boxColl.enabled = false;
        }
    }

    /// <summary>
    /// totalDmg is reset each frame here, so damage collected by BarrierHitCallBack lasts only
    /// until the next call.
    /// </summary>
    public override bool ActionCharacterFarst()
    {
        totalDmg = 0;
        actionPosition = transform.position;

        checkAnimeState();

        switch (fz)
        {
            case 0:
                //起動中は常時この処理
                if (!sys.checkStartFlag(BarrierFlags))
                {
                    // Phase 1 has no exit inside this method. Only resetActionCharacter moves the
                    // barrier back to phase 0 or 2.
                    fz = 1;
                    boxColl.enabled = false;

                    stateTime = 0.0f;
                    myAnimator.enabled = true;
                    myAnimator.Play("Barrier_close");

                    removeBarrierParticles();
                }
                else
                {
                    // Positions are rounded to whole units so the four samples land on a fixed
                    // grid.
                    actionPosition.x = Mathf.Round(actionPosition.x);
                    actionPosition.y = Mathf.Round(actionPosition.y);

                    Vector3 sVec = actionPosition;
                    RaycastHit monbit;
                    float hight = 0.0f;
                    float width = 0.0f;
                    float centerX = -3.0f;
                    int hitStartIdx = -1;
                    int hitEndIdx = -1;

                    // Samples columns at x-3, x-1, x+1 and x+3. Each height is the distance from
                    // the barrier base to the ray hit, or to the view's LimitTop when the hit lies
                    // above it or nothing is hit.
                    for (int i = 0; i < 4; i++)
                    {
                        sVec.x = actionPosition.x - 3.0f + 2.0f * i;

                        if (L2Math.MyRayCast(ref sVec, 0, out monbit, Mathf.Infinity))
                        {
                            if (monbit.point.y > myView.LimitTop)
                            {
                                hightList[i] = myView.LimitTop - actionPosition.y;
                            }
                            else
                            {
                                hightList[i] = monbit.point.y - actionPosition.y;
                            }
                        }
                        else
                        {
                            hightList[i] = myView.LimitTop - actionPosition.y;
                        }
                        
                        // Only columns more than one unit tall count. hitStartIdx and hitEndIdx
                        // mark the first and last such column, and hight holds the tallest one.
                        if(hightList[i] > 1.0f) {
                            if (hight < hightList[i]) {
                                hight = hightList[i];
                            }
                            if(hitStartIdx < 0) {
                                hitStartIdx = i;
                            }
                            hitEndIdx = i;
                        }
                    }

                    if (hitStartIdx < 0)
                    {
                        boxColl.enabled = false;
                    }
                    else
                    {
                        boxColl.enabled = true;
                        // The collider covers the counted columns as one box, 2 units per column,
                        // including any short column between them. Example: columns 1 to 3 give
                        // width 6 and centerX 1+3-3 = 1, the middle of x-1 to x+3. A single column
                        // 0 gives width 2 at centerX -3.
                        width = 2.0f * (1 + hitEndIdx - hitStartIdx);
                        if(hitStartIdx == hitEndIdx) {
                            centerX = -3.0f + 2.0f * hitStartIdx;
                        } else {
                            centerX = (2.0f * (hitEndIdx - 1) + 2.0f * ( hitStartIdx - 2 )) * 0.5f;
                        }
                        Vector3 cl = new Vector3(centerX, hight * 0.5f , 0.0f);
                        // The box rises from the base, so its center sits at half the tallest
                        // height; its depth is fixed at 30.
                        Vector3 sz = new Vector3(width, hight, 30.0f);
                        boxColl.center = cl;
                        boxColl.size = sz;
                    }
                }
                break;
            case 1:
                break;
            case 2:
                // Reopening turns the lights back on, zeroes the heights so no stale column
                // heights carry over, and plays the open animation.
                if (sys.checkStartFlag(BarrierFlags))
                {
                    fz = 0;
                    for (int i = 0; i < lightCnt; i++){
                        mcLights[i].enabled = true;
                    }

                    actionPosition = transform.position;
                    hightList[0] = hightList[1] = hightList[2] = hightList[3] = 0.0f;

                    stateTime = 0.0f;
                    myAnimator.enabled = true;
                    myAnimator.Play("Barrier_open");

                    initBarrierParticles();
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Per-frame counters are cleared first, so an early return leaves nothing over from the last
    /// frame.
    /// </summary>
    public override void Hit()
    {
        totalDmg = 0;
        totalHit = 0;
        totalGuard = 0;
        totalShield = 0;
        hitResCount = 0;

        if ((eventActiveFlg & (EVENT_FLG_OUT | EVENT_FLG_WAIT | EVENT_FLG_DEAD)) != 0)
        {
            // 読み込み無理な動作中は当たり判定を無効にする。
            return;
        }

        // Registers only while open and while its own view is the current scroll view.
        if (fz == 0 && sysCore.ScrollSystem.getCurrentView() == myView) {

            if (sys.checkSysFlag((SYSTEMFLAG)systemStopFlg) != 0)
            {
                return;
            }

            // Four 3-wide rectangles span x-6 to x+6 at the barrier base, each as tall as its
            // hightList entry. Each gets an attack entry carrying dmg and a zero-damage thunder
            // defense entry.
            hitbox.hit.width = 3.0f;
            hitbox.hit.yMin = actionPosition.y;
            for (int i = 0; i < 4; i++) {
                hitbox.hit.height = hightList[i];
                hitbox.hit.xMin = actionPosition.x - 6.0f + 3.0f * i;
                hitbox.hit.xMax = hitbox.hit.xMin + 3.0f;

                hitbox.flag = HITELEMENT.ENEMY | HITELEMENT.ATTACK;
                hitbox.element = HITELEMENT.ATK_THUNDER | HITELEMENT.TRAP_DAMAGE;
                hitbox.dmg = dmg;
                hitbox.weapon_id = sys.getWeaponID();
                sys.setHitData(ref hitbox);

                hitbox.flag = HITELEMENT.ENEMY | HITELEMENT.DEFNSE;
                hitbox.element = HITELEMENT.ATK_THUNDER;
                hitbox.dmg = 0;
                sys.setHitData(ref hitbox);
            }
        }
    }

    /// <summary>
    /// Refuses metal subweapons by returning false. Every other hit adds its damage to totalDmg and
    /// is accepted.
    /// </summary>
    public bool BarrierHitCallBack(ref HITRET data)
    {
        // Attack
        SubWeaponBase sw = data.go.GetComponent<SubWeaponBase>();
        if(sw!=null && sw.isMetalWeapon()) {
            // メタル系は無視
            return false;
        }

        totalDmg += data.dmg;

        return true;
    }

    public override bool Back()
    {
        return true;
    }

    public override bool ActionCharacterBack()
    {
        return true;
    }


    /// <summary>
    /// Drops its references to the view, the system core and the Animator, so no other method may
    /// run after Final.
    /// </summary>
    public override void Final()
    {
        barrierPosition = null;
        sysCore = null;
        myView = null;
        myAnimator = null;
    }

    public override void pause(int level)
    {
    }

    /// <summary>
    /// These sound handlers have empty bodies, so calls to them, such as from animation events,
    /// have no effect.
    /// </summary>
    public void setSeVol(AnimationEvent anmEv)
    {
    }

    public void playSE(string seName)
    {
    }

    public void stopSE(string seName)
    {
    }

    public void fadeinSe(AnimationEvent anmEv)
    {
    }

    public void fadeoutSe(AnimationEvent anmEv)
    {
    }

    public void stopAllSe()
    {
    }
}
