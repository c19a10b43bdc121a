/*
 * Moves a thunder or beam hitbox in a straight line from its start toward a target point.
 * setTargetPoint sets speed, hit size and element from the angle to the target. groundFirst ends
 * the flight once hOver or vOver passes 60 in magnitude; it then halves light intensity on each
 * call and returns false when no particles remain. Hit registers the box only while the bolt's
 * view, or its scrolling room, is current. mjornirMode flags the hitbox for the player side and
 * uses half the speed and size.
 */
using UnityEngine;

public class PanishThunder : L2MobTask.GroundCharacter
{
    [Tooltip("ミョルニルモードはプレイヤ専用です。設置では使いません。")]
    public bool mjornirMode;

    bool beamMode;
    Vector3 targetPos;
    bool finishflg;
    L2SystemCore sysCore;
    int dmg;
    float rad;
    float hitSize;
    int frameCount;

    public override void Final()
    {
        sysCore = null;
        base.Final();
    }


    public void setTargetPoint(int damage, ref Vector3 start, ref Vector3 target, bool beam)
    {
        finishflg = false;
        actionPosition = start;
        targetPos = target;
        dmg = damage;
        // For example, start (0,0) and target (30,40) give rad of about 0.927, so hSpeed is 24 and
        // vSpeed is 32 at speed 40.
        rad = Mathf.Atan2((target.y - start.y), (target.x - start.x));
        beamMode = beam;
        if (mjornirMode)
        {
            hSpeed = 20.0f * Mathf.Cos(rad);
            vSpeed = 20.0f * Mathf.Sin(rad);
            hitSize = 30.0f;
            hitbox.element = L2Hit.HITELEMENT.ATK_THUNDER;
        }
        else
        {
            hSpeed = 40.0f * Mathf.Cos(rad);
            vSpeed = 40.0f * Mathf.Sin(rad);
            hitSize = 60.0f;
            if (beamMode)
            {
                hitbox.element = L2Hit.HITELEMENT.ATK_FIRE | L2Hit.HITELEMENT.TRAP_DAMAGE;
            }
            else
            {
                hitbox.element = L2Hit.HITELEMENT.ATK_THUNDER | L2Hit.HITELEMENT.TRAP_DAMAGE;
            }
        }

        // sysCore is assigned only in groundInit, so groundInit must have run before this call.
        zDrawOffset = sysCore.ScrollSystem.FrontZ - actionPosition.z;
        frameCount = 0;
    }

    public override bool groundBack()
    {
        if( !finishflg )
        {
            // Only thunder finishes early, when somethingHit is set while getUseItem reports
            // USE_MJOLNIR. Beams always fly until the 60-unit limit.
            if (!beamMode)
            {
                //ミョルニル衝突は例外扱い。
                if (somethingHit && sys.getUseItem() == L2Hit.USEITEM.USE_MJOLNIR)
                {
                    finishflg = true;

                }
            }
        }
        return true;
    }

    public override bool groundFirst()
    {
        //１フレーム目はdeactive（2フレーム目は呼ばれる）
        frameCount += 1;
        
        //終了状態になったら光を少しずつ弱めて削除
        if (finishflg)
        {
            float powDown;
            for (int i = 0; i < lightCnt; i++)
            {
                powDown = mcLights[i].intensity;
                if (powDown < 0.01f)
                {
                    powDown = 0.0f;
                }
                else
                {
                    // Intensity 1 reaches about 0.0078 after seven calls and is set to 0 on the
                    // next.
                    powDown = powDown + (-powDown * 0.5f);
                }
                mcLights[i].intensity = powDown;
            }
            //パーティクルが全部消えたら
            int pCount = 0;
            for (int i = 0; i < ptclCnt; i++)
            {
                if (mcParticles[i].isPlaying)
                {
                    mcParticles[i].Stop(true);
                }
                pCount += mcParticles[i].particleCount;
            }
            // Particles are stopped, not cleared, so the bolt keeps returning true until every
            // emitted particle has died.
            if (pCount < 1)
            {
                return false;
            }
        }
        else
        {
            if (hOver > 60.0f || hOver < -60.0f || vOver > 60.0f || vOver < -60.0f)
            {
                //目的地到着
                finishflg = true;
            }
        }

        return true;
    }

    public override void groundInit()
    {
        gravity = 0.0f;
        sysCore = sys.getL2SystemCore();
        preLocMode = locMode = LocationMode.ADD_POS_MOVE_4 | LocationMode.LIGHT_EFFECT;
        envCheck = false;
        hitbox.go = gameObject;
        hitbox.weapon_id = sys.getWeaponID();
        if (mjornirMode)
        {
            hitbox.flag = L2Hit.HITELEMENT.PLAYER | L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.MAIN_WEAPON;
        }
        else
        {
            hitbox.flag = L2Hit.HITELEMENT.ENEMY | L2Hit.HITELEMENT.ATTACK;
        }

    }

    public override void resetActionCharacter(bool total_reset)
    {
        // A reset does not remove the bolt at once; it fades out through the finish path in
        // groundFirst.
        finishflg = true;
    }

    public override void Hit()
    {
        if (!finishflg)
        {
            ViewProperty cView = sysCore.ScrollSystem.getCurrentView();
            if (cView == myView || (cView.Room.Scrolling && cView.Room == myView.Room))
            {
                hitbox.hit.width = hitSize;
                hitbox.hit.height = hitSize;
                hitbox.hit.center = actionPosition;
                hitbox.dmg = dmg;
                sys.setHitData(ref hitbox);
                // From the second frame on, a second box at preActionPosition is registered, so
                // the previous position is covered as well as the current one.
                if (frameCount > 1)
                {
                    hitbox.hit.center = preActionPosition;
                    sys.setHitData(ref hitbox);
                }
            }
        }
    }

}
