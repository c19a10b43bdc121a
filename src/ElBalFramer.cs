/*
 * Implements a fire-and-bomb variant of the ElBal enemy. elbalInit creates one reusable fire
 * object linked back to this character. elbalResetParameter scales fire and bomb strength by level
 * and passes the fire values to that object. preAttack stores in attackType an attack chosen
 * either from the player's horizontal distance or from the coordinator's last reported position.
 * attackAction waits for clip flag 0, launches the stored attack once, and then ends the attack.
 */
using UnityEngine;
using L2Base;
using L2MobTask;

public class ElBalFramer : ElBal
{

    /// <summary>
    /// Each base/hardest pair goes through getLevelModValue on every reset.
    /// </summary>
    public int baseFirePower = 2;
    public int hardestFirePower = -1;
    public float baseFireSpeed = 1f;
    public float hardestFireSpeed = -1f;
    public int baseBombPower = 4;
    public int hardestBombPower = -1;
    public float baseBombSpeed = 1f;
    public float hardestBombSpeed = -1f;

    public GameObject FirePrefab;
    public GameObject BombPrefab;
    private int fireId = 0;

    /// <summary>
    /// A single fire object is reused for every fire attack, while bombs are instantiated per
    /// throw.
    /// </summary>
    private GameObject fireObj = null;
    private int firePower = 0;
    private float fireSpeed = 0;
    private int bombPower = 0;
    private float bombSpeed = 0;
    /// <summary>
    /// -1 means no attack is chosen, 0 is fire and 1 is bomb.
    /// </summary>
    private int attackType = -1;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void elbalInit()
    {
        // Must run before elbalResetParameter, which reads the ElbalFire component from this
        // object.
        fireObj = (GameObject)GameObject.Instantiate(FirePrefab);         //attackのプレハブを発生させる時にくっつけるのを見る
        fireObj.transform.position = base.transform.position;

        ElbalFire fire = fireObj.GetComponent<ElbalFire>();
        fire.initTask();
        fire.setElbal(this);

        fireId = bodySS.getAnimeIndexNo("fireL");

    }

    protected override bool attackAction()
    {
        // Returns true, keeping the attack going, until bodySS.getAnimeFlag(0) is positive. The
        // chosen attack then launches once and false ends the attack.
        if (bodySS.getAnimeFlag(0) > 0)
        {

            switch (attackType)
            {
                case 0:
                    fireObj.transform.position = weaponJoint.transform.position;
                    fireObj.GetComponent<ElbalFire>().fireStart();


                    break;
                case 1:
                    Vector3 pos = weaponJoint.transform.position;
                    // Each bomb is a new instance at the character's position, given the facing
                    // direction and bombSpeed, then handed the joint position and bombPower
                    // through SubWeaponInit.
                    GameObject bombObj = (GameObject)Instantiate(BombPrefab, actionPosition, Quaternion.identity);         //attackのプレハブを発生させる時にくっつけるのを見る

                    ElbalBomb bomb = bombObj.GetComponent<ElbalBomb>();
                    bomb.MoveDirection = MoveDirection;
                    bomb.initTask();
                    bomb.setSpeed(bombSpeed);
                    bomb.SubWeaponInit(ref pos, bombPower);

                    break;
                default:
                    break;
            }
            return false;
        }
        return true;
    }
    protected override void elbalResetCharacter()
    {
        attackType = -1;
        // The base class parks a gate owner, so only free characters get a walking or falling pose
        // here.
        if (!gateMode)
        {
            switch (locMode)
            {
                case LocationMode.GROUND:
                    startWalking();
                    break;
                default:
                    startFalling();
                    break;
            }
        }

    }
    protected override void elbalResetParameter()
    {
        ElbalFire fire = fireObj.GetComponent<ElbalFire>();

        firePower = getLevelModValue(baseFirePower, hardestFirePower);
        fireSpeed = getLevelModValue(baseFireSpeed, hardestFireSpeed);
        bombPower = getLevelModValue(baseBombPower, hardestBombPower);
        bombSpeed = getLevelModValue(baseBombSpeed, hardestBombSpeed);
        fire.setFireParameter(firePower, fireSpeed);
    }

    /// <summary>
    ///  攻撃終了（飛び道具用予備）
    /// </summary>
    protected override void endAttack()
    {

    }

    /// <summary>
    /// 攻撃開始前の実施判定とアニメ再生
    /// </summary>
    /// <param name="turnAct">デフォルト引数　方向転換するか否か(true:転換,false:抜ける)</param>
    protected override void preAttack(bool turnAct=true)
    {
        float overX;
        int last = attackType;
        int anime = 0;

        attackType = -1;

        // With the player in sight, the horizontal gap in the facing direction decides: under 60
        // means fire, under 120 means bomb. Facing right with the player 80 ahead, a bomb is
        // thrown. Farther away, walking restarts unless fz is already 0.
        if (inSight)
        {
            Vector3 pos = pl.getPlayerPositon();
            switch (MoveDirection)
            {
                case ObjectDirection.LEFT:
                    overX = actionPosition.x - pos.x;
                    break;
                default:
                    overX = pos.x - actionPosition.x;
                    break;
            }
            if (overX < 60)
            {
                attackType = 0;
            }else if (overX < 120)
            {
                attackType = 1;
            }
            else if( fz != 0)
            {
                startWalking();
            }
            // A sighted player also refreshes the coordinator's chase mode and stored position.
            if(cqObject != null)
            {
                cqObject.setElbalEmergencyMode(ref pos);
            }
        }else if(cqObject != null)
        {
            Vector3 pos;
            pos = cqObject.getLastPlayerPosition();
            // Without sight, a bomb is thrown only at a last known position lower than the
            // character and between 0 and 120 ahead. Both the line to that position and a
            // horizontal ray 10 units up must also be clear.
            if (actionPosition.y > pos.y)
            {
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        overX = actionPosition.x - pos.x;
                        break;
                    default:
                        overX = pos.x - actionPosition.x;
                        break;
                }
                if (overX > 0 && overX < 120)
                {
                    RaycastHit hit;
                    Vector3 mypos;
                    Vector3 subv;
                    Vector3 forw;
                    float dist;
                    mypos = actionPosition;
                    subv.z = actionPosition.z;
                    subv.x = pos.x - actionPosition.x;
                    subv.y = pos.y + 10 - actionPosition.y - 10;
                    dist = Mathf.Sqrt(subv.y * subv.y + subv.x * subv.x);
                    forw = subv.normalized;

                    if (!L2Math.MyRayCast(ref mypos, ref forw, out hit, dist, true))
                    {
                        pos = actionPosition;
                        pos.y += 10;
                        forw = (MoveDirection == ObjectDirection.LEFT) ? Vector3.left : Vector3.right;
                        if (!L2Math.MyRayCast(ref pos, ref forw, out hit, overX, true))
                        {
                            attackType = 1;
                        }
                    }
                }
            }
        }
        else
        {
            // With neither sight nor a coordinator, the character can only turn, and only when
            // turnAct allows it.
            if (turnAct)
            {
                startTurn();
            }
            return;
        }
        // Both attacks go straight to fz 3, so attackAction starts on the next pass without the fz
        // 2 wait.
        switch (attackType)
        {
            case 0:
                anime = fireId;
                fz = 3;
                break;
            case 1:
                anime = bombId;
                fz = 3;
                break;
        }
        if (attackType > -1)
        {
            hSpeed = 0;
            vSpeed = 0;
            switch (MoveDirection)
            {
                case ObjectDirection.LEFT:
                    break;
                case ObjectDirection.RIGHT:
                    anime++;
                    break;
            }
            bodySS.setAnime(anime, 1, 0, Speed);
        }
        else if (turnAct)
        {
            startTurn();
        }
        // The player must be seen again before the next sighted choice.
        inSight = false;
    }

    protected override void startAttack()
    {
        fz = 3;
    }
}
