/*
 * A spawner that keeps a fixed pool of Tog objects and releases them one at a time. groundInit
 * builds maxTog instances at the spawner's position. groundFirst counts frames up to togWait, then
 * starts the first Tog that reports it is waiting, in a random direction. nowTogs rises on each
 * start and falls through togFinishCall, and spawning pauses while it equals maxTog.
 */
using L2MobTask;
public class TogBase : L2MobTask.GroundCharacter
{
    public float baseTogSpeed = 1f;
    public float hardestTogSpeed = -1f;
    float togSpeed;
    public int maxTog;
    public int togInterval;
    public UnityEngine.GameObject togPrefab;
    Tog[] togs;
    int nowTogs;
    int actcnt;
    int togWait;
    public TogBase()
    {
    }
    /// <summary>
    /// These empty overrides mean no color change happens here when the spawner is downed or
    /// recovers from damage.
    /// </summary>
    protected override void enemyDownColorChange()
    {
    }
    protected override void recoverEnemyDamageColor()
    {
    }
    public override void groundInit()
    {
        hSpeed = 0f;
        vSpeed = 0f;
        gravity = 0f;
        fz = 0;
        actcnt = 0;
        preLocMode = locMode = MoveCharacterBase.LocationMode.EVENT;
        togs = new Tog[maxTog];
        for (int i = 0; i < maxTog; i++)
        {
            UnityEngine.GameObject go = UnityEngine.GameObject.Instantiate(togPrefab, transform.position, UnityEngine.Quaternion.identity);
            Tog tg = go.GetComponent<Tog>();
            tg.initTask();
            tg.initTog(this, false);
            togs[i] = tg;
        }
    }
    public void togFinishCall()
    {
        nowTogs--;
    }
    public override void resetActionCharacter(bool total_reset)
    {
        // The active count is cleared on every reset, while togWait is recomputed only on a total
        // reset.
        nowTogs = 0;
        if (total_reset)
        {
            if (resetParameter())
            {
                // The interval is in frames and divided by Speed, so togInterval 60 at Speed 2
                // gives 30.
                togWait = (int)UnityEngine.Mathf.Round(togInterval / Speed);
            }
            else
            {
                taskOut();
            }
        }
    }
    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            togSpeed = getLevelModValue(baseTogSpeed, hardestTogSpeed);
            return true;
        }
        return false;
    }
    public override bool groundFirst()
    {
        switch (fz)
        {
            case 0:
                if (nowTogs < maxTog)
                {
                    // A start happens only once actcnt has reached togWait, so with togWait 30 one
                    // Tog starts every 31 frames. The counter restarts even if no Tog is waiting.
                    if (actcnt < togWait)
                    {
                        actcnt++;
                    }
                    else
                    {
                        actcnt = 0;
                        for (int i = 0; i < maxTog; i++)
                        {
                            if (togs[i].isTogWaiting())
                            {
                                // Values 1, 3, 6, 8 and 9 send the Tog left, and any other value
                                // sends it right.
                                switch (getRandom(10))
                                {
                                    case 1:
                                    case 3:
                                    case 6:
                                    case 8:
                                    case 9:
                                        togs[i].togStart(ObjectDirection.LEFT);
                                        break;
                                    default:
                                        togs[i].togStart(ObjectDirection.RIGHT);
                                        break;
                                }
                                nowTogs++;
                                // At most one Tog starts per interval.
                                break;
                            }
                        }
                    }
                }
                break;
            case 1:
                break;
        }
        return true;
    }
    public override bool groundBack()
    {
        return true;
    }
}
