/*
 * Breakable background piece whose fixed rectangle is taken from its position, hitWidth and
 * hitHeight when Init runs. SrutrBG.crushBG passes attack rectangles to checkBgHit. The first
 * overlap moves fz from 0 to 1, spawns the crash particle if one is set, plays a sound and hides
 * bgObject, and later overlaps are ignored.
 */
using UnityEngine;

public class SurtrBGPart : L2MobTask.MoveCharacterBase
{
    public float hitWidth;
    public float hitHeight;
    public GameObject bgObject;

	// 破られた際に出すエフェクト
	public GameObject crashParticle;
	public int crashSe;

    private Rect myRect;

    public SurtrBGPart()
    {

    }

    public override bool ActionCharacterBack()
    {
        return true;
    }

    public override bool ActionCharacterFarst()
    {
        return true;
    }

    public override void Hit()
    {
    }


    public void checkBgHit( ref Rect attackRect )
    {
        if (0 == fz )
        {
            if (this.myRect.Overlaps(attackRect))
            {
                this.fz = 1;

                // エフェクト出力
                if (null != this.crashParticle)
                {
                    ParticleAnimeEfx particle;

                    particle = GameObject.Instantiate(
                                            crashParticle,
                                            this.actionPosition,
                                            Quaternion.identity).GetComponent<ParticleAnimeEfx>();
                    particle.initTask();
                    particle.setEffectParameter(ObjectDirection.LEFT, true, 0, 0.0f);

                }
                this.playSE(83, 0.9f, 0.7f);

                // 後方の表示を削除
                if ( null != this.bgObject )
                {
                    this.bgObject.SetActive(false);
                }
            }
        }
    }


    public override void Init()
    {
        systemStopFlg = 65536 | 1024 | 16 | 8 | 4;   // ポーズ時に一切更新させない。とりあえず

        // The rectangle is centered on the transform and does not follow later moves; with
        // position x 50 and hitWidth 20, it spans 40 to 60.
        this.myRect.xMin = this.transform.position.x - this.hitWidth * 0.5f;
        this.myRect.yMin = this.transform.position.y - this.hitHeight * 0.5f;
        this.myRect.xMax = this.myRect.xMin + this.hitWidth;
        this.myRect.yMax = this.myRect.yMin + this.hitHeight;

        fz = 0;


    }
    public override void resetActionCharacter(bool total_reset)
    {
    }
}
