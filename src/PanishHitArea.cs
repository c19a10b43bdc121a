/*
 * Counts attacks landing on a directional area and, on damage, plays effects and makes every child
 * PanishEye run panishThunder. The hitbox is registered with zero damage. MoveCharacterHitCallBack
 * keeps only reports whose element matches the enabled damage kinds and whose source lies on an
 * enabled side. ActionCharacterBack raises fz and spawns effects when the frame's damage total is
 * positive. The next ActionCharacterFarst sees fz, fires the eyes and sets fz back to 0.
 */
using L2Base;
using L2Flag;
using L2MobTask;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 攻撃用の範囲内にいる(hit)
/// 攻撃を受けている(atk)
/// のどちらかをフラグセット
/// </summary>
public class PanishHitArea : AreaCheckBase {
    public GameObject HitEffect;
    public GameObject CrashEffect;
    public ParticleSystem hitParticle;
    /// <summary>
    /// Side filters and accepted damage kinds. If no side flag is set, every hit report is
    /// rejected.
    /// </summary>
    public bool upHit, downHit, leftHit, rightHit, normalDamage, thunderDamage, fireDamage;

    /// <summary>
    /// Collected once in Init from this object's children; eyeCnt caches the array length.
    /// </summary>
    private PanishEye[] eyes;

    private int eyeCnt;
    /// <summary>
    /// Accepted element mask, built in Init by OR-ing together the enabled damage toggles.
    /// </summary>
    private uint hitElement;

    public PanishHitArea() {
    }

    public override void Init() {
        initAreaCheck();
        hitbox.go = gameObject;
        // Replaces the ATTACK flag that initAreaCheck set with HIT.
        hitbox.flag = (uint)(L2Hit.HITELEMENT.HIT | L2Hit.HITELEMENT.ENEMY);
        if (normalDamage) {
            hitElement |= L2Hit.HITELEMENT.ATK_NORMAL;
        }
        if (fireDamage) {
            hitElement |= L2Hit.HITELEMENT.ATK_FIRE;
        }
        if (thunderDamage) {
            hitElement |= L2Hit.HITELEMENT.ATK_THUNDER;
        }
        hitbox.element = hitElement;
        fz = 0;
        eyes = GetComponentsInChildren<PanishEye>();
        eyeCnt = eyes.Length;
    }

    /// <summary>
    /// Stops and hides the particle on every reset. Only a total reset clears fz, so a pending eye
    /// trigger survives a partial reset.
    /// </summary>
    public override void resetActionCharacter(bool total_reset) {
        //resetの時にエフェクトを停止
        if (hitParticle != null) {
            hitParticle.Stop(true);
            hitParticle.Clear(true);
            hitParticle.gameObject.SetActive(false);
        }
        if (total_reset) {
            fz = 0;
        }
    }

    /// <summary>
    /// Registers the rectangle with zero damage and a zero vector; hit_flg and ss are ignored.
    /// </summary>
    public override void setHitContainerToTaskSystem(Rect hitRect, byte hit_flg, SpriteStudioContainer ss = null) {
        //あたり判定を渡す
        hitbox.hit = hitRect;
        hitbox.dmg = 0;
        hitbox.vec = (Vector3)new Vector2(0f, 0f);
        sys.setHitData(ref hitbox);
    }

    /// <summary>
    /// Stops here during player warp, gate and item-get states, or while eventActiveFlg has any bit
    /// of 14 set, so fz stays raised until those end. Otherwise a raised fz is cleared and each
    /// eye's panishThunder is called once. One damaging frame therefore triggers the eyes on the
    /// next ActionCharacterFarst.
    /// </summary>
    public override bool ActionCharacterFarst() {
        if (base.ActionCharacterFarst()) {
            switch (sys.getPlayer().getSta()) {
                case NewPlayer.PLAYER_MST.WARP_ACTION:
                case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
                case NewPlayer.PLAYER_MST.GETITEM_J:
                case NewPlayer.PLAYER_MST.GATE://ワープ中、ゲート消滅中
                case NewPlayer.PLAYER_MST.GETITEM:
                    //プレイヤーワープ中は何もしない
                    return true;
                default:
                    if ((eventActiveFlg & 14) != 0) {
                        //イベントアニメーション中は何もしない
                        return true;
                    }

                    switch (fz) {
                        case 0:
                            break;
                        default:
                            fz = 0;
                            for (int i = 0; i < eyeCnt; i++) {
                                eyes[i].panishThunder();
                            }
                            break;
                    }
                    break;
            }
        }
        return true;
    }

    public override bool MoveCharacterHitCallBack(ref L2Hit.HITRET data) {
        bool directionFlg = false;
        float targetPos;
        //エフェクトと当たり判定で指定された方向
        if ((hitElement & data.element) == 0) {
            return false;
        }
        // Sides are tried in the order up, down, left, right, comparing the reporting object's
        // transform against the centre of the last sent hitRect; the first match wins. Example
        // with only upHit set and a centre at y 100: a source at y 130 is accepted and one at y 80
        // is refused.
        if (upHit) {
            //上方向にしか反応しない場合
            targetPos = data.go.transform.position.y;
            if (targetPos > hitRect.center.y) {
                directionFlg = true;
            }
        }
        if (!directionFlg && downHit) {
            //下方向にしか反応しない場合
            targetPos = data.go.transform.position.y;
            if (targetPos < hitRect.center.y) {
                directionFlg = true;
            }
        }
        if (!directionFlg && leftHit) {
            //左方向にしか反応しない場合
            targetPos = data.go.transform.position.x;
            if (targetPos < hitRect.center.x) {
                directionFlg = true;
            }
        }
        if (!directionFlg && rightHit) {
            //右方向にしか反応しない場合
            targetPos = data.go.transform.position.x;
            if (targetPos > hitRect.center.x) {
                directionFlg = true;
            }
        }

        //有効な方向だった
        if (directionFlg) {
            // Tallies by role. A SUB_WEAPON attacker counts as a shield response and other
            // attackers as hits. Defender damage adds to totalDmg, and shielding damage adds to
            // totalGuard.
            switch (data.tac) {
                case L2Hit.L2HITTACTICS.ATTAKER:// 攻撃側
                    if ((data.element & L2Hit.HITELEMENT.SUB_WEAPON) != 0) {//盾だったらノックバック
                        totalShield += 1;
                        hitElmList[hitResCount] = HitResponseType.SHIELD;
                    } else {
                        totalHit += 1;
                        hitElmList[hitResCount] = HitResponseType.HIT;
                    }
                    break;
                case L2Hit.L2HITTACTICS.DEFENDER://防御側
                    totalDmg += data.dmg;
                    hitElmList[hitResCount] = HitResponseType.DAMAGE;
                    break;
                case L2Hit.L2HITTACTICS.SHIELDING://誘爆
                    hitElmList[hitResCount] = HitResponseType.GUARD;
                    totalGuard += data.dmg;
                    break;
                default:
                    break;
            }
            // Each accepted report is stored at hitResCount, which Hit resets every frame.
            hitresList[hitResCount] = data;
            hitResCount += 1;
            somethingHit = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs after the frame's callbacks. It stops while eventActiveFlg has any bit of 15 set, while
    /// fz is already raised, or during the same player states as ActionCharacterFarst. A positive
    /// totalDmg raises fz and starts the effects.
    /// </summary>
    public override bool ActionCharacterBack() {
        if ((eventActiveFlg & 15) != 0) {
            //イベントアニメーション中は何もしない
            return true;
        }

        //既に触れていた場合は何もしない
        if (fz != 0) {
            //何もしないけどtrue
            return true;
        }

        switch (sys.getPlayer().getSta()) {
            case NewPlayer.PLAYER_MST.WARP_ACTION:
            case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
            case NewPlayer.PLAYER_MST.GETITEM_J:
            case NewPlayer.PLAYER_MST.GATE://ワープ中、ゲート消滅中
            case NewPlayer.PLAYER_MST.GETITEM:
                //プレイヤーワープ中は何もしない
                return true;
        }
        if (totalDmg > 0) {
            fz = 1;
            //当たった時の処理
            //エフェクト出す
            if (hitParticle != null) {
                hitParticle.gameObject.SetActive(true);
                hitParticle.Play();
            }
            if (HitEffect != null) {
                GameObject effectObject;
                Vector3 initPos = this.actionPosition;
                Vector3 effectPosition;
                AbstractEffectBase effectController;
                initPos.y += this.height / 2;
                // Spawns one effect per stored report, including entries that are not damage. Each
                // is placed half the height above actionPosition and half the width toward the
                // source's side, facing it. Example: actionPosition x 200, width 64 and a source
                // at x 250 give an effect at x 232 facing RIGHT.
                for (int i = 0; i < hitResCount; ++i) {
                    effectPosition = initPos;
                    effectPosition.z += 0.1f;
                    effectObject = Instantiate(HitEffect) as GameObject;
                    effectController = effectObject.GetComponent<AbstractEffectBase>();
                    if (hitresList[i].go.transform.position.x > initPos.x) {
                        effectPosition.x += width / 2;
                        if (zDrawOffset != 0) {
                            effectPosition.z += zDrawOffset;
                        }
                        effectObject.transform.position = effectPosition;
                        if (effectController != null) {
                            effectController.setEffectParameter(ObjectDirection.RIGHT);
                        }
                    } else {
                        effectPosition.x -= width / 2;
                        if (zDrawOffset != 0) {
                            effectPosition.z += zDrawOffset;
                        }
                        effectObject.transform.position = effectPosition;
                        if (effectController != null) {
                            effectController.setEffectParameter(ObjectDirection.LEFT);
                        }
                    }
                }
            }
        }
        return true;
    }
}
