/*
 * Models one gas cloud that explodes when it takes fire damage and may later regrow. fz holds its
 * state: 0 inactive, 1 gas present, 2 starting the explosion, 3 waiting for the explosion
 * particles to end, 4 recovery countdown, and any higher value spent. Hit registers a fire probe
 * while gas is present and a damaging fire area while exploding. MoveCharacterHitCallBack counts
 * incoming fire damage, and ActionCharacterBack turns that damage into an explosion and reports it
 * to the parent set by setParent. hitRect is rebuilt from actionPosition on every
 * ActionCharacterFarst and then used by Hit.
 */
using UnityEngine;
using L2Base;
using L2Task;
using L2Hit;
using L2MobTask;

public class ExplodeGusScript : MoveCharacterBase
{
#region editorDeclear
    public bool recovery;
    public int recoveryFrame;

    public float hitWidth = 0;
    public float hitHeight = 0;

    public int explodeDamage;

    public ParticleSystem gusParticle;
    public ParticleSystem explodeParticle;
#endregion editorDeclear

    private int count;
    private Rect hitRect;
    private float halfWidth;
    private float halfHeight;
    private bool gusActive;
    private bool chainExp;
    private ExplodeGusGenerator parent;

    /// <summary>
    /// Fire damage collected while fz is 0 or 1 starts an explosion; states 2 and above ignore
    /// further damage. parent must already be set, or this call throws.
    /// </summary>
    public override bool ActionCharacterBack()
    {
        if (fz < 2 && totalDmg > 0){
            fz = 2;
            parent.callExplode();
        }
        return true;
    }

    public void setParent(ExplodeGusGenerator p)
    {
        parent = p;
    }

    /// <summary>
    /// Acts only on a change of state. Activating plays the gas particles and enters fz 1.
    /// Deactivating sets fz 0, where ActionCharacterFarst stops the particles. Both clear chainExp.
    /// </summary>
    public void setGusActive(bool flg)
    {
        if (gusActive != flg)
        {
            gusActive = flg;
            chainExp = false;

            if (gusActive)
            {
                if (gusParticle != null)
                {
                    gusParticle.Play();
                }
                fz = 1;
            }
            else
            {
                fz = 0;
            }
        }
    }

    /// <summary>
    /// explodeParticle must be assigned, while gusParticle may be null.
    /// </summary>
    public void clearGus()
    {
        setGusActive(false);
        if (gusParticle != null)
        {
            gusParticle.Stop(true);
            gusParticle.Clear(true);
        }
        explodeParticle.Stop(true);
        explodeParticle.Clear(true);
    }

    public override bool MoveCharacterHitCallBack(ref HITRET data)
    {

        if (hitElmList.Length <= hitResCount)
        {
            // 入りきらない
            return false;
        }

        switch (data.tac)
        {
            case L2HITTACTICS.ATTAKER:
                if ((data.element & HITELEMENT.SUB_WEAPON) != 0)
                {
                    totalShield++;
                    hitElmList[hitResCount] = HitResponseType.SHIELD;
                }
                else
                {
                    totalHit++;
                    hitElmList[hitResCount] = HitResponseType.HIT;
                }
                break;
            // Only fire-element attacks damage the cloud. A fire hit from another cloud sets
            // chainExp, which later lowers the explosion sound to 0.4.
            case L2HITTACTICS.DEFENDER:
                if ((data.element & HITELEMENT.ATK_FIRE) == 0){
                    return false;
                }
                totalDmg += data.dmg;
                hitElmList[hitResCount] = HitResponseType.DAMAGE;

                if (data.go.GetComponent<ExplodeGusScript>() != null){
                    chainExp = true;
                }

                break;
            case L2HITTACTICS.SHIELDING:
                hitElmList[hitResCount] = HitResponseType.GUARD;
                totalGuard += data.dmg;
                break;
        }
        
        // Accepted hits are stored in the shared result lists at hitResCount, which Hit resets to
        // 0 each frame.
        hitresList[hitResCount] = data;
        hitResCount++;
        somethingHit = true;

        return true;
    }

    public override bool ActionCharacterFarst()
    {
        hitRect.xMin = actionPosition.x - halfWidth;
        hitRect.yMin = actionPosition.y - halfHeight;
        hitRect.xMax = actionPosition.x + halfWidth;
        hitRect.yMax = actionPosition.y + halfHeight;

        switch (fz){
            case 0:
                if (gusParticle != null && gusParticle.isPlaying){
                    gusParticle.Stop(true);
                }
                break;
            case 1:
                switch (getEnvMode(ref actionPosition, halfHeight)){
                    case EnvironmentalMode.GUS:
                    case EnvironmentalMode.GUS_SURFACE:
                        break;
                    default:
                        break;
                }
                break;
            // Lasts one frame: starts the explosion particles and sound, takes the weapon ID, then
            // moves on to 3.
            case 2:
                explodeParticle.Play();
                if (gusParticle != null && gusParticle.isPlaying) {
                    gusParticle.Stop(true);
                }

                hitbox.weapon_id = sys.getWeaponID();  // たまたま引っかかったブキＰＩＤをゲット

                if (chainExp){
                    playSE(L2SoundManager.DEFINE.SE_GUS_EXPLODE, 0.4f);
                }
                else{
                    playSE(L2SoundManager.DEFINE.SE_GUS_EXPLODE, 1.0f);
                }
                chainExp = false;
                fz++;

                break;
            case 3:
                if(gusParticle!=null && gusParticle.isPlaying) {
                    gusParticle.Stop(true);
                }
                // Once the explosion particles are gone, a recovering cloud starts counting from 0
                // in fz 4. Otherwise it moves to fz 5, which the default branch leaves alone.
                if (explodeParticle.particleCount < 1){
                    if (recovery)
                    {
                        fz = 4;
                        count = 0;
                    }
                    else
                    {
                        fz = 5;
                    }
                }
                break;
            case 4:
                // With recoveryFrame 60, count reaches 61 on the 61st frame in fz 4, and the gas
                // returns in fz 1.
                count++;
                if (recoveryFrame < count)
                {
                    fz = 1;
                    if(gusParticle != null) {
                        gusParticle.Play();
                    }
                }
                else if(gusParticle != null && gusParticle.isPlaying) {
                    gusParticle.Stop(true);
                }
                break;
            default:
                break;
        }

        return true;
    }

    public override void Hit()
    {
        totalDmg = 0;
        totalHit = 0;
        totalGuard = 0;
        totalShield = 0;
        hitResCount = 0;

        if ((eventActiveFlg & (EVENT_FLG_OUT | EVENT_FLG_WAIT | EVENT_FLG_DEAD)) != 0){
            // 読み込み無理な動作中は当たり判定を無効にする。
            return;
        }


        // In fz 1, a fire probe with damage 1 goes to both the player and enemy sides. In fz 2 and
        // 3, explodeDamage goes out as an enemy-side trap hit and as a player-side main-weapon
        // hit.
        switch (fz){
            case 1:
                hitbox.weapon_id = 0;  // These are not weapon
                hitbox.element = HITELEMENT.ATK_FIRE;
                hitbox.flag = HITELEMENT.HIT | HITELEMENT.PLAYER;
                hitbox.dmg = 1;
                hitbox.hit = hitRect;
                sys.setHitData(ref hitbox);

                hitbox.flag = HITELEMENT.HIT | HITELEMENT.ENEMY;
                sys.setHitData(ref hitbox);
                break;
            case 2:
            case 3:
                hitbox.element = HITELEMENT.ATK_FIRE | HITELEMENT.TRAP_DAMAGE;
                hitbox.flag = HITELEMENT.ATTACK | HITELEMENT.ENEMY;
                hitbox.dmg = explodeDamage;
                hitbox.hit = hitRect;
                hitbox.weapon_id = sys.getWeaponID();  // たまたま引っかかったブキＰＩＤをゲット
                sys.setHitData(ref hitbox);

                hitbox.element = HITELEMENT.ATK_FIRE | HITELEMENT.MAIN_WEAPON;
                hitbox.flag = HITELEMENT.ATTACK | HITELEMENT.PLAYER;
                hitbox.weapon_id = sys.getWeaponID();  // たまたま引っかかったブキＰＩＤをゲット
                sys.setHitData(ref hitbox);
                break;
        }
    }

    public override void Init()
    {
        systemStopFlg = 66648u;

        resetActionCharacter(true);
        
        hitRect = new Rect();
        hitRect.width = hitWidth;
        hitRect.height = hitHeight;
        // The half sizes are fixed here, so later changes to hitWidth or hitHeight have no effect.
        halfWidth = hitWidth * 0.5f;
        halfHeight = hitHeight * 0.5f;

        hitbox.go = gameObject;

        chainExp = false;
    }

    /// <summary>
    /// Restores each particle's play flag from its initial value, then stops and clears the systems
    /// that do not start playing.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {
        for (int i = 0; i < ptclCnt; i++)
        {
            // このオブジェはちゃんと初期化する。
            particlesPlayFlg[i] = particlesInitFlg[i];

            if (!particlesPlayFlg[i])
            {
                mcParticles[i].Stop();
                mcParticles[i].Clear();
            }
        }
    }
}
