/*
 * Controls one soul orb owned by a SoulCore. It stays hidden until setInitParameter places it at
 * the core, takes positions through setPosition, and after releaseSoul flies on at the speed it
 * last moved, turning smoothly away from the view limits. Each frame, groundFirst handles flight
 * and the dying sequence, while groundBack decides death, including the crucifix case where
 * nearing the player ends it. Many inherited hooks are emptied so that shadows, damage colours,
 * resets and generic stops leave the orb alone; inAction gates both per-frame methods.
 */
using UnityEngine;
using L2MobTask;
using L2Hit;

/// <summary>
/// 魂の核（良質の魂）
/// </summary>
public class Soul : GroundCharacter
{
    private SpriteStudioContainer mainSS;

    private SoulCore core;

    /// <summary>
    /// Current heading in radians. hSpeed and vSpeed are rebuilt from it and from moveSpd while a
    /// turn is in progress.
    /// </summary>
    private float moveRad;
    private float moveSpd;
    private float targetRad;

    private int bodyId;
    /// <summary>
    /// スピード反転フラグ
    /// </summary>
    private byte hChangeFlg, vChangeFlg;
    private float targetHSpd, targetVSpd;

    /// <summary>
    /// Set while the player holds a crucifix. groundBack then ends the soul when the player comes
    /// close.
    /// </summary>
    private bool ghostCounter;

    /// <summary>
    /// Attack power kept from setInitParameter so it can be restored once no crucifix is held.
    /// </summary>
    private int atkpow;

    /// <summary>
    /// False while hidden or finished, which makes groundFirst and groundBack do nothing.
    /// </summary>
    private bool inAction;

    /// <summary>
    /// 設定
    /// </summary>
    /// <param name="parent"></param>
    public void setCore(SoulCore parent)
    {
        core = parent;
    }

    /// <summary>
    /// 非表示にする
    /// </summary>
    public void hideSoul()
    {
        // Stops and clears every particle system and forces its active flag off before removing
        // the task, so a later setInitParameter starts them fresh.
        inAction = false;
        if (mainSS != null)
        {
            mainSS.setAnimeActive(false);
        }
        for (int i = 0; i < ptclCnt; i++)
        {
            mcParticles[i].Stop(true);
            mcParticles[i].Clear(true);
            particlesActiveFlg[i].forceSetActiveFlag(false);
        }
        taskOut();
    }

    /// <summary>
    /// 最初表示用について（これより先で使う影なし）。
    /// </summary>
    public override void shadowHide()
    {
    }
    /// <summary>
    /// 表示用について（これより先で使う影なし）
    /// </summary>
    public override void shadowVisble()
    {
    }

    /// <summary>
    /// タスク停止（強制行う）
    /// </summary>
    /// <param name="stop"></param>
    public override void stopTask(bool stop)
    {
    }

    /// <summary>
    /// SS非表示（これより先で使うSS無し）
    /// </summary>
    public override void hideSpriteStudio()
    {
    }

    /// <summary>
    /// タスク停止（強制行う）
    /// </summary>
    /// <param name="stop"></param>
    public void soulStopTask(bool stop)
    {
        // The overridden stopTask is empty, so generic stop requests are ignored; only this method
        // reaches the base stop.
        base.stopTask(stop);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="hp">体力</param>
    /// <param name="pow">攻撃力</param>
    public void setInitParameter(int hp, int pow)
    {
        resetParameter();
        resetSoul();
        for (int i = 0; i < ptclCnt; i++)
        {
            particlesActiveFlg[i].forceSetActiveFlag(true);
            mcParticles[i].gameObject.SetActive(true);
            mcParticles[i].Clear(true);
            mcParticles[i].Play(true);
            particlesPlayFlg[i] = true;
            particlesSpdList[i] = particlesInitSpd[i];
        }
        eventActiveFlg = 0;
        // Starts at the core's position. With fz 0 the orb does not move by itself until
        // releaseSoul.
        actionPosition = core.getActionPosition();
        BaseHp = hp;
        nowHp = hp;
        bodyAttackPower = weaponAttackPower = pow;
        atkpow = pow;
        Speed = 1f;
        fz = 0;
        mainSS.setAnimeActive(true);
        mainSS.MyObject.SetActive(true);
        mainSS.setAnime(bodyId, 0, 0, 1f);
        inAction = true;

        // The offset makes actionPosition.z plus zDrawOffset equal the scroll system's front z
        // position.
        zDrawOffset = getL2Core().ScrollSystem.frontZPosition- actionPosition.z;
    }

    /// <summary>
    /// 座標設定
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void setPosition(float x, float y)
    {
        actionPosition.x = x;
        actionPosition.y = y;
    }

    /// <summary>
    /// 解放
    /// </summary>
    public void releaseSoul()
    {
        //角度取得
        float X = actionPosition.x - preActionPosition.x;
        // Velocity is taken from the last frame's movement. A move of (3, 4) gives moveSpd 5 and a
        // heading of about 0.93 rad, which rebuilds to hSpeed 3 and vSpeed 4.
        float Y = actionPosition.y - preActionPosition.y;
        moveRad = Mathf.Atan2(Y, X);
        moveSpd = Mathf.Sqrt(X * X + Y * Y);
        targetVSpd=vSpeed = moveSpd * Mathf.Sin(moveRad);
        targetHSpd=hSpeed = moveSpd * Mathf.Cos(moveRad);
        targetRad = moveRad;
        hChangeFlg = 0;
        vChangeFlg = 0;
        fz = 1;
    }

    /// <summary>
    /// ダメージ色の変更
    /// </summary>
    protected override void changeEnemyDamageColor()
    {
    }

    /// <summary>
    /// ダメージ無し色の変更
    /// </summary>
    protected override void changeEnemyNoDamageColor()
    {
    }

    /// <summary>
    /// 死亡時の色変更
    /// </summary>
    protected override void enemyDownColorChange()
    {
    }
    /// <summary>
    /// 本来の色に戻す
    /// </summary>
    protected override void recoverEnemyDamageColor()
    {
    }
    /// <summary>
    /// 回転動作
    /// </summary>
    private void radianAction()
    {
        // Works only while a reversal is pending on either axis.
        if (vChangeFlg == 0 && hChangeFlg == 0)
        {
            return;
        }
        float deltaRad = targetRad - moveRad;
        // Wraps the difference into the range from -PI to PI, so the heading turns the shorter way
        // round.
        deltaRad = deltaRad < -Mathf.PI ? deltaRad + Mathf.PI * 2 : deltaRad > Mathf.PI ? deltaRad - Mathf.PI * 2 : deltaRad;
        if (deltaRad < 0)
        {
            // Turns 5 degrees per frame and snaps once within 5 degrees. Going from 0 to PI takes
            // 35 steps to reach 175 degrees, then one snap: 36 frames.
            if (deltaRad < -5f * Mathf.Deg2Rad)
            {
                moveRad -= 5f * Mathf.Deg2Rad;
            }
            else
            {
                moveRad = targetRad;
                vChangeFlg = 0;
                hChangeFlg = 0;
            }
        }
        else if (deltaRad > 0)
        {
            if (deltaRad > 5f * Mathf.Deg2Rad)
            {
                moveRad += 5f * Mathf.Deg2Rad;
            }
            else
            {
                moveRad = targetRad;
                vChangeFlg = 0;
                hChangeFlg = 0;
            }
        }
        // Only the direction changes, so the speed stays at moveSpd throughout the turn.
        hSpeed = moveSpd * Mathf.Cos(moveRad);
        vSpeed = moveSpd * Mathf.Sin(moveRad);
    }
    /// <summary>
    /// グラウンド後動
    /// </summary>
    /// <returns></returns>
    public override bool groundBack()
    {
        if (!inAction)
        {
            return true;
        }
        if (fz < DeadSTANo)
        {
            if (nowHp < 1)
            {
                fz = DeadSTANo;
            }
            else if (ghostCounter)
            {
                Vector3 vec = pl.getPlayerPositon();
                float X = vec.x - actionPosition.x;
                float Y = vec.y - actionPosition.y;
                // 1600 is 40 squared, so the soul ends when the player is within 40 units.
                if (X * X + Y * Y < 1600)
                {
                    fz = DeadSTANo;
                    sys.getPlayer().setGhostCounter();
                }
            }
        }
        return true;
    }

    /// <summary>
    /// グラウンド初動
    /// </summary>
    /// <returns></returns>
    public override bool groundFirst()
    {
        if (!inAction)
        {
            return true;
        }
        // While a crucifix is held, both attack powers drop to 0 and contact with the player ends
        // the soul instead.
        if (sys.getItemNum("Crucifix") > 0)
        {
            //十字架使用中は攻撃力0
            bodyAttackPower = weaponAttackPower = 0;
            ghostCounter = true;
        }
        else
        {
            bodyAttackPower = weaponAttackPower = atkpow;
            ghostCounter = false;
        }
        switch (fz)
        {
            case 0:
                break;
            case 1:
                switch (hChangeFlg)
                {
                    case 0:
                        if (hSpeed < 0)
                        {
                            // The test looks 12 frames ahead. With hSpeed -2, the reversal starts
                            // once x is below LimitLeft + 24.
                            if (actionPosition.x < myView.LimitLeft - hSpeed * 12f)
                            {
                                hChangeFlg = 1;
                                targetHSpd = hSpeed * -1;
                                // Built from both target components, so a reversal already pending
                                // on the other axis is kept in the new angle.
                                targetRad = Mathf.Atan2(targetVSpd, targetHSpd);
                            }
                        }
                        else if (hSpeed > 0)
                        {
                            if (actionPosition.x > myView.LimitRight - hSpeed * 12f)
                            {
                                hChangeFlg = 1;
                                targetHSpd = hSpeed * -1;
                                targetRad = Mathf.Atan2(targetVSpd, targetHSpd);
                            }
                        }
                        break;
                    case 1:
                        break;
                }
                switch (vChangeFlg)
                {
                    case 0:
                        if (vSpeed < 0)
                        {
                            if (actionPosition.y < myView.LimitBottom - vSpeed * 12f)
                            {
                                vChangeFlg = 1;
                                targetVSpd = vSpeed * -1;
                                targetRad = Mathf.Atan2(targetVSpd, targetHSpd);
                            }
                        }
                        else if (vSpeed > 0)
                        {
                            if (actionPosition.y > myView.LimitTop - vSpeed * 12f)
                            {
                                vChangeFlg = 1;
                                targetVSpd = vSpeed * -1;
                                targetRad = Mathf.Atan2(targetVSpd, targetHSpd);
                            }
                        }
                        break;
                    case 1:
                        break;
                }
                radianAction();
                break;
            // Stops emission, passes the final position to core.soulOut, stops moving and advances
            // to the waiting state.
            case 1024:
                for (int i = 0; i < ptclCnt; i++)
                {
                    mcParticles[i].Stop(true);
                }
                core.soulOut(ref actionPosition);
                hSpeed = 0;
                vSpeed = 0;
                fz++;
                break;
            case 1025:
                // Waits until every particle has faded. Only then is the core told the soul is
                // complete and the task removed.
                int particles=0;
                for (int i = 0; i < ptclCnt; i++)
                {
                    if (mcParticles[i].isPlaying)
                    {
                        mcParticles[i].Stop(true);
                    }
                    particles += mcParticles[i].particleCount;
                }
                if (particles < 1) {
                    inAction = false;
                    taskDead();
                    core.soulComplete();
                    taskOut();
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// グラウンド初期化
    /// </summary>
    public override void groundInit()
    {
        width = 10;
        height = 10;
        gravity = 0.125f;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        // Uses the DEC blend mode. The colour-change hooks are empty, so this tint stays fixed.
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
        mainSS.setColor(1, 0, 0, 0);
        bodyId = mainSS.getAnimeIndexNo("body");
        mainSS.setAnimeActive(false);
        pl = sys.getPlayer();
        // The orb starts in fall mode and stays hidden through hideSoul until setInitParameter
        // activates it.
        locMode = preLocMode = LocationMode.FALL;
        nowHp = 1;
        hideSoul();
    }

    /// <summary>
    /// リセット
    /// </summary>
    private void resetSoul()
    {
        nodropitems = false;
        shadowOutFlg = false;
        hAdd = 0;
        vAdd = 0;
        // The previous position matches the current one, so a releaseSoul before any move yields
        // zero speed.
        preActionPosition = actionPosition = startPosition;
        transform.position = startPosition;
        hitstopCount = 0;
        hitstopFlg = false;
        renderActive = true;
        // Restores rendering on the first numAnimes sprite containers and then syncs the transform
        // to actionPosition.
        for (int i = 0; i < numAnimes; i++)
        {
            SSContainers[i].setRenderActive(true);
        }
        setActionPositionToTransformPosition();
    }

    /// <summary>
    /// 移動リセット
    /// </summary>
    /// <param name="total_reset"></param>
    public override void resetMoveCharacter(bool total_reset)
    {
    }

    /// <summary>
    /// アクション行動リセット
    /// </summary>
    /// <param name="total_reset"></param>
    public override void resetActionCharacter(bool total_reset)
    {
    }
}
