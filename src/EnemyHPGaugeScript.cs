/*
 * Drives the boss HP gauge for targetEnemy, plus subTarget enemies when there are any. fz 0xff
 * means there is no target and nothing happens. fz 0 waits for activeFlags to pass. fz 11 sums the
 * starting HP and shows the gauge. fz 1 updates the gauge every frame and hides it again when the
 * flags stop passing. shadowHide, resetActionCharacter and Final all hide the gauge if it is
 * showing.
 */
using L2MobTask;
using UnityEngine;

public class EnemyHPGaugeScript : MoveCharacterBase {
    public L2Flag.L2FlagBoxParent[] activeFlags;

    public GroundCharacter targetEnemy;
    public GroundCharacter[] subTarget;

    /// <summary>
    /// Set in Init from the length of subTarget. It decides whether sub-target HP is added to the
    /// total.
    /// </summary>
    private bool subOn;

    /// <summary>
    /// Holds the last total, so damage is reported only when it changes. If 150 drops to 140,
    /// debugDrawBossDmgText receives 10.
    /// </summary>
    private int preHp;

    public override void shadowHide()
    {
        if(fz == 1) {
            sys.setDrawBossHPFlag(false, 0);
            fz = 0;
        }
        // The gauge is hidden and fz goes back to 0 before the base hide, so the gauge can show
        // again later.
        base.shadowHide();
    }

    public override void resetActionCharacter(bool total_reset) {
        //	オブジェクトを再利用した場合に前回情報解放、静止状態格納
        if (fz == 1) {
            sys.setDrawBossHPFlag(false, 0);
        }
        if (targetEnemy == null) {
            // With no target, fz 0xff matches no case in ActionCharacterFarst, so the gauge never
            // shows.
            fz = 0xff;
        } else {
            fz = 0x00;
        }

    }

    public override bool ActionCharacterFarst() {

        switch (fz) {
            case 0:
                if (sys.checkStartFlag(activeFlags)) {
                    fz = 11;
                }
                break;
            case 11:
                fz = 1;
                int initHp = targetEnemy.NowHitPoint;
                if (subOn) {
                    for (int i = 0; i < subTarget.Length; i++) {
                        initHp += subTarget[i].NowHitPoint;
                    }
                }
                sys.setDrawBossHPFlag(true, initHp);
                preHp = initHp;
                break;
            case 1:
                if (sys.checkStartFlag(activeFlags)) {
                int nowHp = targetEnemy.NowHitPoint;
                if (subOn) {
                    for (int i = 0; i < subTarget.Length; i++) {
                        nowHp += subTarget[i].NowHitPoint;
                    }
                }
                if(nowHp != preHp) {
                    sys.debugDrawBossDmgText(preHp - nowHp);
                    preHp = nowHp;
                }
                    sys.setBossHP(nowHp);
                } else {
                    sys.setDrawBossHPFlag(false, 0);
                    fz = 0;
                }
                break;
        }
        return true;
    }

    public override bool ActionCharacterBack() {

        return true;
    }

    /// <summary>
    /// subOn is set before the reset runs, and the reset then picks the starting state.
    /// </summary>
    public override void Init() {
        systemStopFlg = 66584u;
        if(subTarget.Length > 0 ) {
            subOn = true;
        } else {
            subOn = false;
        }
        resetActionCharacter(true);
    }

    public override void Final() {
        if (fz == 1) {
            sys.setDrawBossHPFlag(false, 0);
        }
        base.Final();
    }
    
}
