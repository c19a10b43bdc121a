/*
 * Fires StraightParticleBullet prefabs while awakeFlags are met. ActionCharacterFarst uses fz 0 to
 * wait for the flags and fz 1 to fire one bullet each time count passes intervalFrame. When
 * maxShots is positive, fz 2 rests between bursts; with maxShots 0 it keeps firing until the flags
 * clear. Each shot also plays a sound and shotEfxParticle.
 */
using UnityEngine;

public class NageyarikunScript : L2MobTask.MoveCharacterBase
{
    [Tooltip("このフラグがONになるとショット開始です。")]
    public L2Flag.L2FlagBoxParent[] awakeFlags;

    [Tooltip("StraightParticleBulletのPrefabを設定して下さい。攻撃力などの設定はprefab側で行います。")]
    public GameObject bulletPrefab;

    [Space]
    [Tooltip("ショット発射時のエフェクト用Particleです。このゲームオブジェクト配下に仕掛けられている物を想定しています。")]
    public ParticleSystem shotEfxParticle;
    [Space]
    [Tooltip("休みなく撃てるショットの数です。ただ、例えばbulletPrefabが５方向ワイドショット型だったりすると一度の発射は５発飛ぶけど１、と計算されます。休みなくうち続ける場合は０にして下さい。")]
    public int maxShots;
    [Tooltip("ショットを連射する場合のインターバルフレームです。マシンガン的な物は１以上あけた方が良いです。レーザーなら０です。")]
    public int intervalFrame;
    [Tooltip("maxShots分打ち切った後の休息フレームです。")]
    public int shotWaitFrame;

    protected int count;
    protected int shots;
    protected bool intMode;

    [Tooltip("ショット効果音番号です。")]
    public int shotSENo = 1;
    [Tooltip("ショット効果音音量です。")]
    public float shotSEVolume = 1.0f;
    [Tooltip("ショット効果音ピッチです。")]
    public float shotSEPitch = 1.0f;

    public override void Init()
    {
        fz = 0;
        if (maxShots > 0)
        {
            // intMode is fixed here and decides between bursts with rests and continuous fire, so
            // changing maxShots after Init does not change the mode.
            intMode = true;
        }
        else
        {
            intMode = false;
        }
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            if (sys.checkStartFlag(awakeFlags))
            {
                // A total reset with the flags already met resumes firing straight away instead of
                // waiting in fz 0.
                fz = 1;
                shots = 0;
                count = shotWaitFrame;
            }
            else
            {
                fz = 0;
                count = 0;
                shots = 0;
                if (shotEfxParticle != null)
                {
                    shotEfxParticle.Stop(true);
                    shotEfxParticle.Clear(true);
                }
            }
        }
    }

    public override bool ActionCharacterFarst()
    {
        switch (fz)
        {
            case 0:
                if (sys.checkStartFlag(awakeFlags))
                {
                    fz = 1;
                    shots = 0;
                    // Starting count at shotWaitFrame makes the first shot come early. With
                    // intervalFrame 5 and shotWaitFrame 30, count becomes 31 on the next call and
                    // a bullet fires at once.
                    count = shotWaitFrame;
                }
                break;
            case 1:
                count += 1;
                if (count > intervalFrame)
                {
                    count = 0;
                    //ここで発射処理を入れる
                    shots++;
                    GameObject instBullet = Instantiate(bulletPrefab, transform.position, Quaternion.identity) as GameObject;
                    StraightParticleBullet bullet = instBullet.GetComponent<StraightParticleBullet>();
                    bullet.initTask();
                    // Bullets fly at the object's z rotation when facing RIGHT, and are turned 180
                    // degrees for any other direction.
                    float rz = transform.rotation.eulerAngles.z;
                    switch (MoveDirection)
                    {
                        //右向きの場合……
                        case ObjectDirection.RIGHT:
                            bullet.setBulletParameter(rz);
                            break;
                        //左向きの場合……
                        default:
                            bullet.setBulletParameter(rz + 180.0f);
                            break;
                    }
                    //効果音
                    int seid = getL2Core().seManager.playSE(this.gameObject, shotSENo, shotSEVolume, shotSEPitch);
                    getL2Core().seManager.releaseGameObjectFromPlayer(seid);
                    //攻撃パーティクル発射
                    if(shotEfxParticle != null)
                    {
                        shotEfxParticle.Play();
                    }
                    if( intMode )
                    {
                        // The burst ends on the shot where shots exceeds maxShots. In this mode
                        // awakeFlags are not re-tested mid-burst.
                        if (shots > maxShots)
                        {
                            fz = 2;
                            count = 0;
                        }
                    }
                    else
                    {
                        // In continuous mode the flags are re-checked only after a shot, so every
                        // activation fires at least one bullet.
                        if (!sys.checkStartFlag(awakeFlags))
                        {
                            fz = 0;
                            if (shotEfxParticle != null)
                            {
                                shotEfxParticle.Stop();
                            }
                        }
                    }
                }
                break;
            default:
                // Rest state: clearing the flags stops here at once. Otherwise, after
                // shotWaitFrame+1 calls, shots and count reset, and the next bullet comes
                // intervalFrame+1 calls later.
                if(!sys.checkStartFlag(awakeFlags))
                {
                    fz = 0;
                    if (shotEfxParticle != null)
                    {
                        shotEfxParticle.Stop();
                    }
                }
                else
                {
                    count += 1;
                    if(count > shotWaitFrame)
                    {
                        count = 0;
                        shots = 0;
                        fz = 1;
                    }
                }
                break;
        }
        return true;
    }

    public override bool ActionCharacterBack()
    {
        return true;
    }

}
