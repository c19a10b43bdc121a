/*
 * Runs an enemy whose only behaviour here is dying. groundBack moves fz to deadSta once hit points
 * drop below 1. groundFirst then runs the death setup once, incrementing fz first so the setup
 * cannot repeat, and plays the death animation matching the facing.
 */
using L2MobTask;

public class Mokumokuren : GroundCharacter
{
    public override bool groundFirst()
    {
        if (this.fz == this.deadSta)
        {
            this.fz++;
            this.taskDead();
            this.changeEnemyDamageColor();
            if (this.MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
            {
                this.mainSS.setAnime(this.deadId, 1, 0, 1f);
            }
            else
            {
                this.mainSS.setAnime(this.deadId + 1, 1, 0, 1f);
            }
        }
        return true;
    }
    
    public override bool groundBack()
    {
        if (this.fz < this.deadSta && this.nowHp < 1)
        {
            this.fz = this.deadSta;
        }
        return true;
    }

    public override void groundInit()
    {
        this.width = 10f;
        this.height = 10f;
        this.gravity = 0.125f;
        this.mainSS = this.SSContainers[0];
        this.mainSS.initSSData();
        // The setColor values are alpha, red, green, blue, so alpha 1 with zero colour adds no
        // tint.
        this.mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        this.mainSS.setColor(1f, 0f, 0f, 0f);
        this.mainSS.setAnimeActive(false);
        this.deadId = this.mainSS.getAnimeIndexNo("deadL");
        this.nowHp = 1;
    }

    protected override bool resetParameter()
    {
        return base.resetParameter();
    }

    /// <summary>
    /// Revival follows the same rule as the other enemies, but a reset only restores fz to 0.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            this.nowHp = 1;
        }
        if (this.nowHp > 0)
        {
            if (this.resetParameter())
            {
                this.fz = 0;
            }
            else
            {
                this.taskOut();
            }
        }
        else
        {
            this.taskOut();
        }
    }
    
    public override void Final()
    {
        this.mainSS.destroyColorBlend();
        this.mainSS = null;
        base.Final();
    }
    
    private SpriteStudioContainer mainSS;
    
    private int deadId;
}
