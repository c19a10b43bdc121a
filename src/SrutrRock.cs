/**
 * @file   SrutrRock.cs
 * @brief  Srutraの落石
 * @date   2019/08/21
 */
using UnityEngine;

/// <summary>
/// Falling rock that lands on the ground or on other rocks and is crushed when its HP runs out,
/// when getWeight(0) passes weightLimit, when it is punched from below, or when it is snapped
/// upward on landing; each crush is reported to the SrutrBG controller.
/// </summary>
public class SrutrRock : L2MobTask.GroundCharacter
{
    /// <summary>
    /// True for rocks set up through groundInit alone and false once setRockParameter spawns them;
    /// after a crush, true rocks are hidden and kept, while false rocks end by returning false.
    /// </summary>
    private bool setFlg;

    private SrutrBG bgController;

    private BoxCollider collider;

    // 無限列車防止にcolliderのハーフサイズ+alphaを記録
    private Vector3 harfBox;

    public int weightLimit = 420;

    public SrutrRock()
    {
    }

    /// <summary>
    /// The damage and down color hooks are left empty, so rocks never change tint when hit or
    /// downed.
    /// </summary>
    protected override void enemyDownColorChange()
    {

    }

    protected override void changeEnemyDamageColor()
    {
    }

    protected override void changeEnemyNoDamageColor()
    {
    }

    protected override void recoverEnemyDamageColor()
    {
    }


    // Hit後のCallBack関数
    public override bool MoveCharacterHitCallBack(ref L2Hit.HITRET data)
    {

        // Contacts with other rocks, drool blobs and drool fires are turned down with false before
        // the base handling can run.
        if (data.go.GetComponent<SrutrRock>() != null )
            return false;


        if (data.go.GetComponent<SurtrDroolFire>() != null ||
            data.go.GetComponent<SrutrDrool>() != null )
            return false;

        return base.MoveCharacterHitCallBack(ref data);

    }


    public override void Hit()
    {
        // Per-frame hit totals are cleared before any check, so they start from zero on every
        // call, even when the multi-hit guard returns early.
        totalDmg       = 0;
        totalHit       = 0;
        totalGuard     = 0;
        totalShield    = 0;
        hitResCount    = 0;


        // 多段HIT防止
        if( 0 != (eventActiveFlg & 2+4+8 ) )
        {
            return;
        }


        // 当たり判定のサイズを現在座標に合わせる。
        hitbox.hit.xMin = actionPosition.x - harfBox.x;
        hitbox.hit.xMax = actionPosition.x + harfBox.x;
        hitbox.hit.yMin = actionPosition.y - harfBox.y;
        hitbox.hit.yMax = actionPosition.y + harfBox.y;
        hitbox.go =  this.gameObject;



        // プレイヤーとエネミーそれぞれと当たり判定を行ってもらう。

        hitbox.element = L2Hit.HITELEMENT.ATK_NORMAL;                                                              //　攻撃属性
        // The same hitbox is registered twice with damage 1, first flagged for enemies and then
        // for the player. A third registration uses the rock's attack power, and only while it
        // falls and is alive.
        hitbox.flag    = L2Hit.HITELEMENT.HIT | L2Hit.HITELEMENT.ENEMY;     //　当たり判定を行うのを誰にしたいか？
        hitbox.dmg     = 1;                                                                        //　攻撃力
        hitbox.weapon_id = 0;                                                                      //　武器

        this.sys.setHitData(ref hitbox);

        hitbox.flag = L2Hit.HITELEMENT.HIT | L2Hit.HITELEMENT.PLAYER;
        hitbox.dmg = 1;                                                                        //　攻撃力
        hitbox.weapon_id = 0;                                                                      //　武器

        this.sys.setHitData(ref hitbox);


        switch (this.locMode)
        {
            case L2MobTask.MoveCharacterBase.LocationMode.FALL:
                // 死んでいる時は攻撃しない
                if ( fz < DeadSTANo)
                {
                    hitbox.flag = L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.ENEMY | L2Hit.HITELEMENT.MAIN_WEAPON;

                    hitbox.dmg = bodyAttackPower;
                    hitbox.weapon_id = sys.getWeaponID();

                    this.sys.setHitData(ref hitbox);
                }
                break;
        }

        base.Hit();
	}    // hit()


    // 石との潰しがあった時の演出
    private void crushAction()
    {
        // Collider
        this.collider.enabled = false;

        // 石数の減少
        this.bgController.rockOutCallBack();

        // crushエフェクト
        setCrushEffect();

        this.playSE(83, 1.0f, 0.8f);
    }


    // 左の壁判定
    protected override bool checkLeftWall(ref Vector3 basePos, float distance, out float result, bool groundCheck = true)
    {

        // Reporting no wall on either side means wall checks never stop a rock's sideways
        // movement.
        result = 0.0f;
        return false;
    }

    // 右の壁判定
    protected override bool checkRightWall(ref Vector3 basePos, float distance, out float result, bool groundCheck = true)
    {
        result = 0.0f;
        return (false);
    }



    public override bool ActionCharacterFarst()
    {
        // The collider is switched off before the base update runs, and groundFirst turns it back
        // on only for the ground, air and low-falling cases, so a rock high in its fall has no
        // collider.
        this.collider.enabled = false;

        if( base.ActionCharacterFarst() )
        {
            return true;
        }

        return false;

    }



    public override bool groundFirst()
    {

        // 次の制御
        switch (fz)
        {
            // 石破壊後の処理
            case 1024:
                // Collider off
                this.collider.enabled = false;

                crushAction();

                fz++;

                return true;


            // 残った石が処理される事により消去
            case 1025:
                // パーティクルが終了したかどうか
                int particleCount = 0;
                for (var i = 0; i < ptclCnt; ++i)
                {
                    particleCount += mcParticles[i].particleCount;
                }
                if (particleCount < 1)
                {
                    if( setFlg )
                    {
                        taskDead();
                        taskOut();
                        gameObject.SetActive(false);
                    }
                    else return false;
                }
                return true;


        }

        switch (locMode)
        {
            case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
                switch (this.preLocMode)
                {
                    case L2MobTask.MoveCharacterBase.LocationMode.GROUND:       
                        // gap is how far the ground snap lifted the rock this frame; with height
                        // 20, a lift above 12 is undone and the rock is crushed.
                        float gap = actionPosition.y - preActionPosition.y;

                        // preの位置から次の位置に地面があったら着地となる挙動になっている為
                        // 矯正挙動が起きて、miss!というかわんぱくディアに乗るという事が起こり得る
                        // 主に当たり判定が小さい上にキックを行った時に起こる
                        if (gap > (this.height) * 0.6f)
                        {
                            // 接地位置の歪み矯正
                            actionPosition.y = preActionPosition.y;
                            
                            // わんぱく石の破壊移行を実施
                            fz = DeadSTANo;

                            //横跳ね返り速度をリセット
                            hSpeed = 0;

                            //縦跳ね返り速度をリセット
                            vSpeed = 0;

                            break;
                        }


                        // 石の下方向にBoxCastしてPunchColliderに当たったら破壊
                        RaycastHit hit;
                        Vector3 checkPos = actionPosition;
                        // The cast runs from the center to half a unit below the rock's bottom, on
                        // layer 13 only, so it finds what lies directly under a resting rock.
                        checkPos.y -= harfBox.y + 0.5f;

                        if (L2Base.L2Math.MyBoxCast(ref actionPosition, ref checkPos, ref harfBox, out hit, true, 1u << 13))
                        {
                            // 対象のヒットしたObjectの名前がPunchColliderだったら
                            if (hit.transform.gameObject.name == "PunchCollider")
                            {
                                // わんぱく石の破壊移行を実施
                                fz = DeadSTANo;

                                //横跳ね返り速度をリセット
                                hSpeed = 0;

                                //縦跳ね返り速度をリセット
                                vSpeed = 0;

                                return true;
                            }
                        }


                        break;

                    default:
                        // 着地
                        this.landingParticle.Play();
                        this.playSE(17, 0.9f, 1.0f);
                        break;
                }

                this.collider.enabled = true;

                break;
                
            case L2MobTask.MoveCharacterBase.LocationMode.AIR:
                this.collider.enabled = true;
                break;

            default:
                // floor
                if (actionPosition.y < this.myView.LimitBottom)
                {
                    this.collider.enabled = true;                           //　colliderのオンにします。

                    this.preLocMode = this.locMode = L2MobTask.MoveCharacterBase.LocationMode.AIR;
                    vSpeed = 0.0f;
                }
                else if( actionPosition.y < this.myView.LimitBottom + 40.0f)
                {
                    this.collider.enabled = true;
                    this.terminalVelocity = -2.0f;
                }
                else if( actionPosition.y < this.myView.LimitTop )
                {
                    this.terminalVelocity = -8.0f;
                }
                break;
        }

        return true;
    }

    public override bool groundBack()
    {


        // Crush checks only run while fz is below DeadSTANo; the weight case also zeroes both
        // speeds.
        if( fz < DeadSTANo )
        {
            // Hpによる制御
            if ( 0 >= nowHp )
            {
                fz = DeadSTANo;
            }
            else if( getWeight(0) > weightLimit)
            {
                fz = DeadSTANo;

                hSpeed = 0;
                vSpeed = 0;
            }

        }


        return true;
    }

    public override void groundInit()
    {
        collider = this.GetComponent<BoxCollider>();
        // The hit size comes from the BoxCollider, and harfBox keeps half of it for the hit
        // rectangle, the box cast and the spawn offsets.
        width = collider.size.x;
        height = collider.size.y;
        gravity = 0.055f;

        setFlg = true;
        fz = 0;

        locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.AIR;

        nowHp = 2;

        harfBox.x = width * 0.5f;
        harfBox.y = height * 0.5f;
        harfBox.z = 1.0f;

        setCenterHeightMode( 1 );


        resetParameter();
    }


    public  float getNextHeight()
    {
        // This is one unit above the rock's top edge; fallRock adds 10 more to place the next
        // rock.
        return actionPosition.y + harfBox.y + 1.0f;
    }



    public void setController( SrutrBG cont )
    {
        this.bgController = cont;
    }

    // パラメータセット
    public void setRockParameter(int pow, ref Vector3 pos)
    {
        // Needs harfBox from groundInit, so callers run initTask first. pos is treated as the
        // bottom center, so the rock's center sits half a height above it.
        nowHp = 2; // 初期化

        bodyAttackPower = weaponAttackPower = pow;

        setFlg = false;


        startPosition = pos;

        // X位置を決定
        this.actionPosition.x = this.startPosition.x;

        // Y位置を決定
        this.actionPosition.y = this.startPosition.y + this.harfBox.y ;

        // Z位置
        this.actionPosition.z = this.startPosition.z;

        // x is pulled in to leave 16 plus half the width plus 1 from each side; with LimitLeft 0
        // and half width 8, any x below 24 becomes 25.
        if (this.actionPosition.x < this.myView.LimitLeft + 16 + harfBox.x )
        {
            // ALL layerを遠さない限り場外判定に当たる
            this.actionPosition.x = this.myView.LimitLeft + 16 + harfBox.x + 1;
        }
        else if( this.actionPosition.x > this.myView.LimitRight - ( 16 + harfBox.x ))
        {
            this.actionPosition.x = this.myView.LimitRight - ( 16 + harfBox.x ) - 1;
        }


        // 下へ降ろすぜ！
        this.preLocMode = this.locMode = L2MobTask.MoveCharacterBase.LocationMode.FALL;
        // This slow fall holds until groundFirst sees the rock below the view top.
        terminalVelocity = -0.7f;
    }

    public override void resetActionCharacter(bool total_reset)
    {
    }
    public override void Final()
    {
        base.Final();
    }
}
