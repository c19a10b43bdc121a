/*
 * Fires a PanishThunder bolt at the player after panishThunder is called. That call sets fz 1.
 * ActionCharacterFarst then counts up to panishWaitFrame while CheckFlags stay met, spawns
 * ThunderObject aimed 10 units above the player, plays the base particle and a sound, and returns
 * to fz 0, where the next call stops the particle's emission.
 */
using UnityEngine;

public class PanishEye : L2MobTask.MoveCharacterBase
{
    [Tooltip("チェックを入れるとDamageの値が直接のダメージ値になります。入っていない場合は最大HPからの割合。（0.25=25%）")]
    public bool absoluteDamage;
    public float damage;

    public ParticleSystem thunderBaseParticle;

    public GameObject ThunderObject;

    [Tooltip("動作チェック用フラグ。falseになった物からは天罰がでません。")]
    public L2Flag.L2FlagBoxParent[] CheckFlags;

    [Space]
    [Tooltip("サンダーでは無い天罰（赤）の時はチェックを入れて下さい。")]
    public bool beamMode;
    [Space]
    [Tooltip("天罰発動になってから実際に発射するまでの待機フレームです。連続射撃でタイミングをずらす為の設定です。")]
    public int panishWaitFrame;

    NewPlayer pl;
    int waitCount;

    public override bool ActionCharacterBack()
    {
        return true;
    }

    public void panishThunder()
    {
        // Calling this again during the wait restarts the delay from zero.
        waitCount = 0;
        fz = 1;
    }

    public override void pause(int level)
    {
        base.pause(level);
    }

    public override bool ActionCharacterFarst()
    {
        actionPosition = transform.position;
        switch (fz)
        {
            case 0:
                if (thunderBaseParticle.isPlaying)
                {
                    thunderBaseParticle.Stop(true);
                }
                break;
            case 1:
                if (sys.checkStartFlag(CheckFlags))
                {
                    waitCount += 1;
                    // waitCount is incremented before the test, so panishWaitFrame 0 fires on the
                    // first call and 3 fires on the fourth.
                    if (waitCount > panishWaitFrame)
                    {
                        GameObject maleObj = Instantiate(ThunderObject, actionPosition, Quaternion.identity) as GameObject;
                        PanishThunder pthunder = maleObj.GetComponent<PanishThunder>();
                        Vector3 dPos;
                        int pDmg = 0;
                        dPos = pl.getPlayerPositon();
                        dPos.y += 10.0f;
                        if (absoluteDamage)
                        {
                            pDmg = (int)damage;
                        }
                        else
                        {
                            // For example, maxHP 200 with damage 25 gives round(200*25*0.01) = 50.
                            // The absolute branch truncates instead, so 12.9 becomes 12.
                            pDmg = (int)Mathf.Round((sys.getPlayerMaxHP() * damage * 0.01f));
                        }
                        pthunder.initTask();
                        pthunder.setTargetPoint(pDmg, ref actionPosition, ref dPos, beamMode);
                        thunderBaseParticle.Play(true);
                        //エフェクト音とか
                        if (beamMode)
                        {
                            playSE(127,1.0f,0.8f);
                        }
                        else
                        {
                            playSE(49, 1.0f);
                        }
                        fz = 0;
                        // Each shot also opens ACH_E1_PANISH through openAchivement.
                        getL2Core().openAchivement(AchivementManager.ACH_ID.ACH_E1_PANISH, true);

                    }
                }
                else
                {
                    // When CheckFlags are not met, this eye's pending shot is dropped without
                    // firing.
                    fz = 0;
                }
                break;
        }

        return true;
    }

    public override void Init()
    {

        systemStopFlg = 66588u;
        pl = sys.getPlayer();
        thunderBaseParticle.Stop(true);
    }

    public override void resetActionCharacter(bool total_reset)
    {
        //全部リセット
        fz = 0;
        thunderBaseParticle.Stop(true);
        thunderBaseParticle.Clear(true);
    }
}
