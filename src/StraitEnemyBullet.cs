/*
 * Drives one enemy projectile that flies at a set angle and speed, optionally curving under
 * gravity, until it leaves the view limits, touches terrain or hits something. groundInit turns
 * the inspector switches into a location mode and prepares mySS. setBulletParameter then uses mySS
 * to set velocity, attack power and animation, so groundInit has to run first. While fz is 0,
 * groundFirst checks bounds and terrain each frame, and groundBack turns a recorded hit into
 * deadSta with hit effects. Once fz leaves 0 the bullet stops, lets its particles run out and then
 * returns false.
 */
using UnityEngine;
using L2MobTask;

//------------------------------------------------------------------------------
//
//	StraitEnemyBullet
//		直進する汎用敵弾
//
//      2016/06/28
//
//------------------------------------------------------------------------------
/// <summary>
/// Straight enemy bullet.
/// </summary>
public class StraitEnemyBullet : GroundCharacter
{
    /// <summary>
    /// May be null to skip the effect; the first two spawn in groundBack when totalHit or
    /// totalGuard is above zero, and wallHitEfx spawns in groundFirst.
    /// </summary>
    public GameObject playerHitEfx;
    public GameObject shieldHitEfx;
    public GameObject wallHitEfx;
    [Tooltip("壁判定で消えるかどうか。ONで判定チェック。")]
    public bool wallHitMode = false;
    [Tooltip("壁判定時、弾のアニメのY基準点が中央の場合はチェック。")]
    public bool centerYMode = false;
    [Tooltip("壁判定時、弾のアニメのX基準点が端の場合はチェック。")]
    public bool edgeHMode = false;
    [Tooltip("壁判定用幅")]
    public float wallHitWidth;
    [Tooltip("壁判定用高さ")]
    public float wallHitHeight;
    [Tooltip("重力値。直進弾の場合は0.0に")]
    public float gravityPower = 0.0f;
    protected SpriteStudioContainer mySS;   //SSコンテナ

    protected bool deleteflag = false;  //true:消される予定
    protected bool gravityOn = false;   //true:重力あり。基本直進弾の場合は消す。
    protected bool rotateOn = false;    //true:重力が効いてる場合だけ向きが回転していく
    protected int atkpow;   //攻撃力

    protected float moveSpeed;      //移動速度
    protected float animeSpeed;     //アニメ変化速度

    /// <summary>
    /// Degrees given to every particle system when rotate is off: the shot angle plus 180, e.g. rad
    /// 0 gives 180.
    /// </summary>
    float particleDir;

    public override void groundInit()
    {
        // Every particle loop below checks ptclControll first, so a bullet with no particle
        // systems never indexes mcParticles.
        if(ptclCnt > 0)
        {
            ptclControll = true;
        }
        if(gravityPower == 0.0f)
        {
            gravityOn = false;
        }
        else
        {
            gravityOn = true;   //値が書かれていたら重力あり。なくても書いてあったら消す。
        }
        gravity = gravityPower;

        rotateOn = false;
        fz = 0;
        mySS = SSContainers[0];
        mySS.initSSData();
		mySS.startColorBlend();
		mySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mySS.setColor(1f, 0f, 0f, 0f);

        // Wall check with gravity gives FIELD_FALL_MOVE, wall check alone FIELD_FLY, gravity alone
        // THREWFALL, and neither FLY; preLocMode is set to the same value.
        if (wallHitMode)
        {
            if (gravityOn)
            {
                //壁判定有り、重力あり
                locMode = preLocMode = LocationMode.FIELD_FALL_MOVE;
            }
            else
            {
                //壁判定あり、重力なし
                locMode = preLocMode = LocationMode.FIELD_FLY;
            }
            //判定幅を広くする
            width = wallHitWidth;
            height = wallHitHeight;
            if (centerYMode)
            {
                setCenterHeightMode(1);
            }
            if(edgeHMode)
            {
                setEdgeWidthMode(true);
            }

        }
        else
        {
            if (gravityOn)
            {
                //壁判定無し、重力あり
                locMode = preLocMode = LocationMode.THREWFALL;
            }
            else
            {
                //壁判定無し、重力なし
                locMode = preLocMode = LocationMode.FLY;
            }
        }
    }

    /// <summary>
    /// Sets the bullet parameter.
    /// </summary>
    /// <param name="atk">Atk.</param> 攻撃力
    /// <param name="move_speed">Move speed.</param>   移動速度
    /// <param name="anime_speed">Animation speed.</param>         アニメ速度
    /// <param name="rad">Rad.</param>                      弾の角度
    /// <param name="animeName">Anime name.</param>        再生アニメの名前
    public void setBulletParameter(int atk, float move_speed, float anime_speed, float rad, string animeName ,bool rotate = false)
    {
        int animeKey = mySS.getAnimeIndexNo(animeName);
        rotateOn = rotate;
        BaseHp = 1;
        nowHp = BaseHp;
        moveSpeed = move_speed;
        animeSpeed = anime_speed;
        hSpeed = moveSpeed;
        atkpow = atk;
        // The speed is split by the cosine and sine of rad, e.g. move_speed 2 and rad PI give
        // hSpeed -2 and vSpeed about 0.
        hSpeed = moveSpeed * Mathf.Cos(rad);
        vSpeed = moveSpeed * Mathf.Sin(rad);
        bodyAttackPower = atkpow;
        weaponAttackPower = atkpow;

        // An hSpeed of exactly 0, as with rad PI/2, falls to LEFT because the test is strictly
        // greater than 0.
        if (hSpeed > 0)
        {
            MoveDirection = ObjectDirection.RIGHT;
        }
        else
        {
            MoveDirection = ObjectDirection.LEFT;
        }

        // With rotate the whole object turns; otherwise only the particle systems turn, and only
        // if particle control is on.
        if (rotate)
        {
            gameObject.transform.rotation = Quaternion.AngleAxis(rad * Mathf.Rad2Deg, Vector3.forward);
        }
        else if(ptclControll)
        {
            particleDir = rad * Mathf.Rad2Deg + 180f;
            for(int i = 0; i < ptclCnt; i++)
            {
                mcParticles[i].gameObject.transform.rotation = Quaternion.AngleAxis(particleDir, Vector3.forward);
            }
        }
        mySS.setAnimeActive(true);
        mySS.setAnime(animeKey, 0, 0, animeSpeed);
        // currentView is kept so groundBack can compare rooms later.
        currentView = getL2Core().ScrollSystem.getCurrentView();
        zDrawOffset = getL2Core().ScrollSystem.FrontZ - actionPosition.z;

    }

    /// <summary>
    /// 死んだことにして、弾の削除を表明する
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {
        // deleteflag makes the next groundFirst return false at once; unlike setFinisehdFlag, this
        // also clears the particles and forces their active flags off.
        deleteflag = true;
        setFinisehdFlag();
        if(ptclControll)
        {
            for(int i = 0; i < ptclCnt; i++)
            {
                mcParticles[i].Stop(true);
                mcParticles[i].Clear(true);
                particlesActiveFlg[i].forceSetActiveFlag(false);
                particlesActiveFlg[i].setActiveFalse();
            }
        }
        for(int i = 0; i < lightCnt; i++)
        {
            mcLights[i].enabled = false;
        }
    }

    /// <summary>
    /// 弾を消すための準備。アニメーションのストップと、パーティクルストップ
    /// </summary>
    protected void setFinisehdFlag()
    {
        // fz 1 ends the in-flight checks; particles are only stopped, so groundFirst keeps the
        // bullet until the live ones are gone.
        fz = 1;
        for(int i = 0; i < lightCnt; i++)
        {
            mcLights[i].enabled = false;
        }
        mySS.setAnimeActive(false);
        if(ptclControll)
        {
            for (int i = 0; i < ptclCnt; i++)
            {
                mcParticles[i].Stop();
            }
        }
    }

    public override bool groundFirst()
    {
        bool retbool = true;
        if (deleteflag)
        {
            return false;
        }
        if (eventActiveFlg != 0)
        {
            return true;
        }
        if (fz == 0)
        {
            //常駐ステート

            if (gravityOn && rotateOn)
            {
                //重力あるもので回転OKなら回転
                float rot = Mathf.Atan2(vSpeed, hSpeed);
				// Atan2 takes vSpeed first, so hSpeed -1 with vSpeed 0 gives PI and the sprite
				// turns to 180 degrees.
				gameObject.transform.rotation = Quaternion.AngleAxis(rot * Mathf.Rad2Deg, Vector3.forward);
            }

            // 座標が指定した範囲外に出ていないかのチェック
            if (actionPosition.x < myView.LimitLeft || actionPosition.x > myView.LimitRight)
            {
                // Leaving myView's limits on either axis ends the flight; if both axes are out in
                // the same frame, the second call just repeats the same settings.
                setFinisehdFlag();
            }
            if (actionPosition.y < myView.LimitBottom || actionPosition.y > myView.LimitTop)
            {
                setFinisehdFlag();
            }

			// Bits 4, 8, 16 and 32 of collHitFlag are tested together, and any one of them counts
			// as a terrain contact, but only when wallHitMode is on.
			if ( wallHitMode && (collHitFlag & ( 4 + 8 + 16 + 32)) != 0)
			{
				// 地形オブジェクトに当たったら削除予定
                if (wallHitEfx != null)
                {
                    GameObject efbj = GameObject.Instantiate(wallHitEfx,actionPosition,Quaternion.identity);
                    AbstractEffectBase efct = efbj.GetComponent<AbstractEffectBase>();
                    efct.initTask();
                    efct.setEffectParameter(MoveDirection, unstoppable, bodyAttackPower, 0f);
                }
                setFinisehdFlag();
			}
        }
        else
        {
            // deadSta comes from groundBack on a hit; fz is incremented so this block runs once,
            // and both attack powers drop to 0 along with the speed.
            if (fz == deadSta)
            {
                //消して良いフレームは一番最初に実施
                for (int i = 0; i < lightCnt; i++)
                {
                    mcLights[i].enabled = false;
                }
                mySS.stopAnime();
                mySS.setAnimeActive(false);
                if(ptclControll)
                {
                    for (int i = 0; i < ptclCnt; i++)
                    {
                        mcParticles[i].Stop();
                    }
                }
                hSpeed = 0f;
                vSpeed = 0f;
                weaponAttackPower = 0;
                bodyAttackPower = 0;
                fz++;
            }

            //死ぬ演出の場合

            //出してたパーティクルがなくなったら消す
            if(ptclControll)
            {
                // Live particles are summed over all systems, and the bullet ends only when none
                // remain, e.g. counts 3 and 0 keep it; without particle control it ends on the
                // first frame after fz leaves 0.
                int count = 0;
                for (int i = 0; i < ptclCnt; i++)
                {
                    if (mcParticles[i].isPlaying)
                    {
                        mcParticles[i].Stop();
                    }
                    count += mcParticles[i].particleCount;
                }
                if (count < 1)
                {
                    retbool = false;
                }
            }
            else
            {
                retbool = false;

            }
        }
        mySS.forceUpdate();
        return retbool;
    }

    public override bool groundBack()
    {
        if (eventActiveFlg != 0)
        {
            return true;
        }
        // With viewTaskFlag set, a missing view or a room different from the currentView stored in
        // setBulletParameter returns false.
        if (viewTaskFlag)
        {
            if ((myView == null) || (myView.Room != currentView.Room))
            {
                return false;
            }
        }
        if (fz == 0)
        {
            // A hit during flight jumps fz to deadSta, which groundFirst handles next frame;
            // totalHit and totalGuard pick the effects, and both can spawn in the same frame.
            if (somethingHit)
            {
                fz = deadSta;
                if (playerHitEfx != null && totalHit > 0)
                {
                    GameObject efbj = GameObject.Instantiate(playerHitEfx, actionPosition, Quaternion.identity);
                    AbstractEffectBase efct = efbj.GetComponent<AbstractEffectBase>();
                    efct.initTask();
                    efct.setEffectParameter(MoveDirection, unstoppable, bodyAttackPower, 0f);
                }
                if (shieldHitEfx != null && totalGuard > 0)
                {
                    GameObject efbj = GameObject.Instantiate(shieldHitEfx, actionPosition, Quaternion.identity);
                    AbstractEffectBase efct = efbj.GetComponent<AbstractEffectBase>();
                    efct.initTask();
                    efct.setEffectParameter(MoveDirection, unstoppable, bodyAttackPower, 0f);
                }
            }

        }

        return true;
    }
	
	public override void Final()
	{
		mySS.destroyColorBlend();
		mySS = null;
		base.Final();
	}
}
