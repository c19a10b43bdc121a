/*
 * Moves a flying enemy along a looping path around a centre point and times its cries and fireball
 * shots to its wing and head animations. resetSpecificParameters derives the turn rate, shot speed
 * and side limits, and resetFlyMode clears the state machine, counters, shot flag and stored
 * position. Each actionMF call advances two angles to place the body, then runs fireAction.
 * fireAction either hands control from SYSTEM_ORDER_MF to SYSTEM_ORDER_PS, with the last step as
 * speed, or launches a shot once the head animation passes frame 7. fireOrder is the flag through
 * which actionMF's cry schedule arms fireAction.
 */
using UnityEngine;

using static UnityEngine.UI.GridLayoutGroup;
using L2MobTask;
using static L2Global;

//===========================================
// [?] ムニンクラスバージョン２
//===========================================
public class Munin : MuginAndFuninBase
{
    [Tooltip("攻撃用の弾プレハブです。")]
    public GameObject fireObject;
    [Tooltip("羽ばたき時の羽プレハブです。")]
    public GameObject featherObject;

    /// <summary>
    /// 0 on the first flying call, which seeds the angles from the current position; 1 on every
    /// call after that.
    /// </summary>
    int flySta;
    /// <summary>
    /// Counts wing cycles; its value modulo 4 picks a plain fly, an aimed cry or a plain cry.
    /// </summary>
    int myCnt;
    /// <summary>
    /// Angle step per call in radians; vRad advances four times this.
    /// </summary>
    float maxRadSpd;
    float maxH;
    float maxV;

    /// <summary>
    /// Path angles, kept in the range -π to π by subtracting nipai.
    /// </summary>
    float vRad;
    float hRad;
    /// <summary>
    /// Path amplitudes around the centre; hMove is kept non-negative because hRad carries the side.
    /// </summary>
    float vMove;
    float hMove;

    /// <summary>
    /// Position before the latest step, used to turn the step into hSpeed and vSpeed.
    /// </summary>
    Vector2 prePos;

    /// <summary>
    /// One full turn (2π), used to wrap the path angles.
    /// </summary>
    float nipai;

    /// <summary>
    /// Facing the body should end up with; it differs from MoveDirection while a turn is pending.
    /// </summary>
    MoveCharacterBase.ObjectDirection targetDir;

    //---------------------------------------------------------------------
    // [?] 固有パラメータの初期化
    //---------------------------------------------------------------------
    public override void resetSpecificParameters()
    {
        // [?] 各値の初期化
        Speed = Speed <= 0 ? 0.1f : Speed;

        nipai = (Mathf.PI * 2);

        // Example: Speed 1 gives 0.5 degrees per call, so hRad needs 720 calls for one horizontal
        // loop and vRad, stepping four times faster, 180.
        maxRadSpd = 0.5f * Speed;
        maxRadSpd *= L2Global.DegToRad;

        // Example: fireSpeed 2 gives a bullet travel speed of 3.
        fireMoveSpeed = 1f + 1f * fireSpeed;

        // Limits are three quarters of half the scrolled view, e.g. a 320 px view gives 120 px
        // either side of the centre.
        maxV = getL2Core().ScrollSystem.VirticalPx * 0.5f;
        maxV *= 0.75f;
        maxH = getL2Core().ScrollSystem.HorizontalPx * 0.5f;
        maxH *= 0.75f;
    }

    public override void resetFlyMode()
    {
        flySta = 0;
        myCnt = 0;

        moveSpeed = 0;

        // targetPos.x goes to the limit on the side the body already occupies; fireAction compares
        // against it to decide when flight hands over.
        if (actionPosition.x < centerX)
        {
            targetPos.x = centerX - maxH;
        }
        else
        {
            targetPos.x = centerX + maxH;
        }

        moveRad = 0;

        // [?] 炎攻撃用の向き
        fireOrder = 0;

        // Starting equal to the current facing means no turn is pending.
        targetDir = MoveDirection;

        // Seeding prePos here keeps the first measured step from starting at a stale position.
        prePos.x = actionPosition.x;
        prePos.y = actionPosition.y;
    }

    public override void setLandingParameters()
    {

    }
    public override void resetLandMode()
    {
    }

    public override void actionLandMode()
    {
    }

    private void setRotatePosition()
    {

    }

    int fireOrder;
    float fireMoveSpeed;

    private void fireAction()
    {
        // fireOrder 0 means nothing is armed, 1 a cry without a shot, and 2 or more a shot.
        switch(fireOrder)
        {
            case 0:
                if (systemOrder == SYSTEM_ORDER_MF)
                {

                    bool ch = false;
                    // Flight hands over only when fz is 5 and targetPos.x lies ahead in the facing
                    // direction.
                    if (fz == 5)
                    {
                        switch (MoveDirection)
                        {
                            case ObjectDirection.LEFT:
                                if (targetPos.x < actionPosition.x)
                                {
                                    ch = true;
                                }
                                break;
                            default:
                                if (targetPos.x > actionPosition.x)
                                {
                                    ch = true;
                                }
                                break;
                        }
                    }

                    if (ch)
                    {
                        // actionMF stores prePos just before moving, so this is the displacement
                        // of the current call, passed on as speed.
                        hSpeed = actionPosition.x - prePos.x;
                        vSpeed = actionPosition.y - prePos.y;

                        prePos.x = actionPosition.x;
                        prePos.y = actionPosition.y;

                        systemOrder = SYSTEM_ORDER_PS;

                        fz = 7;
                    }
                }
                break;
            case 1:
                // A cry without a shot just waits for the head animation to pass frame 7 and then
                // disarms.
                if (headSS.getCurrentFrameNo() > 7)
                {
                    fireOrder = 0;
                }
                    break;
            default:
                if (headSS.getCurrentFrameNo() > 7)
                {
                    float rad = 0;
                    NewPlayer p = sys.getPlayer();

                    switch (MoveDirection)
                    {
                        case MoveCharacterBase.ObjectDirection.LEFT:
                            // The player is checked again because they may have moved since the
                            // shot was armed; if they are now behind, the shot is cancelled.
                            if (p.transform.position.x > actionPosition.x)
                            {
                                fireOrder = 0;
                            }
                            break;
                        default:
                            if (p.transform.position.x < actionPosition.x)
                            {
                                fireOrder = 0;
                            }
                            break;
                    }

                    if (fireOrder > 0)
                    {
                        Vector3 tr= p.transform.position;
                        // Aims 10 units above the player from fireTarget; e.g. player at (100, 0)
                        // and fireTarget at (0, 10) gives rad = Atan2(0, 100) = 0, a level shot.
                        tr.y += 10f;

                        rad = Mathf.Atan2(tr.y - fireTarget.transform.position.y, tr.x - fireTarget.transform.position.x);
                        GameObject ss = Instantiate(fireObject);

                        StraitEnemyBullet ee = ss.GetComponent<StraitEnemyBullet>();
                        ss.transform.position = fireTarget.transform.position;
                        ee.initTask();
                        ee.setBulletParameter(firePower, fireMoveSpeed, fireSpeed, rad, "fireball", false);

                        getL2Core().seManager.playSE(this.gameObject, 46, 1, 1.3f);
                    }

                    // Cleared whether or not a bullet was made, so each arming yields at most one
                    // shot.
                    fireOrder = 0;
                }
                break;
        }
    }

    //---------------------------------------------------------------------
    // [?] 行動AI処理
    //---------------------------------------------------------------------
    public override void actionMF()
    {
        // Speeds are zeroed each call, so only a handover in fireAction leaves them non-zero.
        hSpeed = 0;
        vSpeed = 0;

        switch (flySta)
        {
            case 0:
                flySta = 1;

                // The start angles reproduce the current position: cos(-π) = -1 puts x at centerX
                // - hMove on the left, cos 0 = 1 at centerX + hMove on the right, and sin(π/2) = 1
                // keeps y at centerY + vMove, so the first step has no jump.
                if (actionPosition.x < centerX)
                {
                    hRad = -Mathf.PI;
                }
                else
                {
                    hRad = 0;
                }

                vRad = Mathf.PI / 2;

                vMove = actionPosition.y - centerY;
                hMove = actionPosition.x - centerX;
                if (hMove < 0) hMove *= -1;
                break;
            case 1:
                // Stored before the step so fireAction can measure this call's movement.
                prePos.x = actionPosition.x;
                prePos.y = actionPosition.y;

                hRad += maxRadSpd;
                vRad += maxRadSpd * 4;

                if (hRad > Mathf.PI) hRad -= nipai;
                if (vRad > Mathf.PI) vRad -= nipai;

                // Example: hMove 100 and hRad at -π/2 give x = centerX, the crossing point that
                // triggers a turn below.
                actionPosition.x = centerX + hMove * Mathf.Cos(hRad);
                actionPosition.y = centerY + vMove * Mathf.Sin(vRad);

                fireAction();

                // Crossing the centre while still facing the side just left starts a turn toward
                // the far side.
                switch (MoveDirection)
                {
                    case MoveCharacterBase.ObjectDirection.LEFT:
                        if (actionPosition.x < centerX)
                        {
                            // targetDir flips at once, so later calls, while MoveDirection still
                            // shows the old side, do not start the turn again.
                            if(targetDir == ObjectDirection.LEFT)
                            {
                                targetDir = ObjectDirection.RIGHT;
                                startTurn();
                            }
                        }
                        break;
                    default:
                        if (actionPosition.x > centerX)
                        {
                            if (targetDir == ObjectDirection.RIGHT)
                            {
                                targetDir = ObjectDirection.LEFT;
                                startTurn();
                            }
                        }
                        break;
                }

                // The cry schedule advances only when no turn is pending and the body animation is
                // on frame 0.
                if ((MoveDirection == targetDir) && (bodySS.getCurrentFrameNo() == 0))
                {
                {
                    NewPlayer p = sys.getPlayer();
                    int aniNo = flyID;

                    myCnt++;

                    // With myCnt at 1 and 2 it flies, at 3 it cries with a possible shot, and at 4
                    // (0 modulo 4) it cries without one, repeating every four cycles.
                    switch (myCnt % 4)
                    {
                        case 0:
                            // [?] 鳴き
                            aniNo = cryID;
                            // The right-facing variant of each animation is the next ID.
                            if (MoveDirection == MoveCharacterBase.ObjectDirection.RIGHT) aniNo ++;
                            fireOrder = 1;

                            getL2Core().seManager.playSE(this.gameObject, 168);

                            headSS.setAnime(aniNo, 1, 0, Speed);

                            break;
                        case 1:
                        case 2:
                            fireOrder = 0;

                            // [?] 必要まで待機する
                            switch (MoveDirection)
                            {
                                case MoveCharacterBase.ObjectDirection.LEFT:
                                    headSS.setAnime(flyID, 0, 0, Speed);
                                    break;
                                default:
                                    headSS.setAnime(flyID + 1, 0, 0, Speed);
                                    break;
                            }

                            break;
                        default:
                            aniNo = cryID;

                            // A shot is armed only when the body faces the player; facing away it
                            // cries instead, with the cry sound.
                            if (p.gameObject.transform.position.x < actionPosition.x)
                            {
                                switch (MoveDirection)
                                {
                                    case MoveCharacterBase.ObjectDirection.LEFT:
                                        fireOrder = 2;
                                        break;
                                    default:
                                        aniNo++;
                                        fireOrder = 1;
                                        getL2Core().seManager.playSE(this.gameObject, 168);
                                        break;
                                }
                            }
                            else
                            {
                                switch (MoveDirection)
                                {
                                    case MoveCharacterBase.ObjectDirection.LEFT:
                                        fireOrder = 1;
                                        getL2Core().seManager.playSE(this.gameObject, 168);
                                        break;
                                    default:
                                        fireOrder = 2;
                                        aniNo++;
                                        break;
                                }
                            }

                            headSS.setAnime(aniNo, 1, 0, Speed);

                            break;
                    }
                }
            }
            break;
        }
    }
}
