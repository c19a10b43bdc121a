/*
 * Controls an ice block that rests on the ground, slides off edges and along snow floors, and
 * drops when fallIce is called. groundFirst first sends blocks past the limitFlg bounds to
 * taskOut, then plays the crash sequence for fz 0x0400 to 0x0402, and otherwise reacts to the
 * change from preLocMode to locMode. checkFloor records in snowCheck whether the last floor ray
 * hit a SnowFloor-tagged object. backupPosition holds last frame's position, so snow sliding
 * follows the block's own movement. taskOut hides the block, and once floorSta exceeds 2 resetIce
 * drops it again from above the view.
 */
using UnityEngine;
using L2MobTask;

public class TezcatlipocaIce : PushObjectScript {
    public ParticleSystem crashParticle;
    public GameObject meshObject;
    /// <summary>
    /// Seeds floorSta on reset: with 0 the ice resets on the first taskOut after three fallIce
    /// calls, and with 2 after one.
    /// </summary>
    public int startFloorNo = 0;
    private float baseX;                //基本のX座標
    private bool snowCheck = false;     //雪床バグ対策 
    private int floorSta;           //ブロックが床に当たった回数
    private bool iceActive;      //氷が落ちてきた時のフラグ
    private float checkY;               //めり込んでいることがないか判定するためのY座標
    private Vector3 backupPosition;     //雪床チェック用の座標の保存位置
    /// <summary>
    /// 落ちてくる動きをスタートする
    /// </summary>
    public void fallIce()
    {
        // floorSta counts every call, but a fall starts only from GROUND; checkY, 20 below the
        // start, is where groundFirst switches THREWFALL to FALL.
        floorSta++;
        if (locMode == LocationMode.GROUND)
        {
            vSpeed = 0f;
            hSpeed = 0f;
            locMode = preLocMode = LocationMode.THREWFALL;
            checkY = actionPosition.y - 20f;
        }
    }

    public override void resetActionCharacter(bool total_reset)
    {
        base.resetActionCharacter(total_reset);
        // backupPosition is synced here so the first snow check sees no sideways movement.
        backupPosition = actionPosition;
        floorSta = startFloorNo;
        iceActive = true;
        setMeshEnabled(true);
        meshObject.SetActive(true);
        locMode = LocationMode.GROUND;
    }

    public override void taskOut()
    {
        // iceActive makes the hide and the switch to FLY happen once per activation, while the
        // floorSta check runs on every call.
        if (iceActive)
        {
            iceActive = false;
            setMeshEnabled(false);
            meshObject.SetActive(false);
            locMode = LocationMode.FLY;
        }
        if (floorSta > 2)
        {
            resetIce();
        }
    }

    protected override bool checkFloor(ref Vector3 basePos, float distance, out float result)
    {
        // On a floor hit, the tag of lastRayHit decides snowCheck; on a miss it is cleared, so a
        // block in the air never counts as on snow.
        if (base.checkFloor(ref basePos, distance, out result))
        {
            if (lastRayHit.transform.gameObject.tag == "SnowFloor")
            {
                snowCheck = true;
            }
            else
            {
                snowCheck = false;
            }
            return true;
        }
        snowCheck = false;
        return false;
    }

    /// <summary>
    /// 氷の消滅処理を呼ぶ
    /// </summary>
    public void iceBreak()
    {
        // Speed and mesh are cut at once; with fz at DeadSTANo, groundBack stops calling the base.
        fz = DeadSTANo;
        hSpeed = 0f;
        vSpeed = 0f;
        setMeshEnabled(false);
    }

    public override void groundInit()
    {
        base.groundInit();
        // baseX keeps the spawn X so resetIce returns the block to the same column.
        baseX = startPosition.x;
        envCheck = true;
        iceActive = true;
    }

    public override bool groundBack()
    {
        if (fz < DeadSTANo)
        {
            return base.groundBack();
        }
        return true;
    }

    public void resetIce()
    {
        // Places the block 20 above myView's top at baseX in FALL, with speeds and counters
        // cleared; floorSta goes to 0, not startFloorNo, so the next reset through taskOut needs
        // three fallIce calls.
        fz = 0;
        locMode = LocationMode.FALL;
        actionPosition.x = baseX;
        actionPosition.y = myView.LimitTop + 20f; //画面上から降ってくる感じにする。
        meshObject.SetActive(true);
        pushCount = 0;
        floorSta = 0;
        hSpeed = 0f;
        vSpeed = 0f;
        iceActive = true;
    }

    public override bool groundFirst()
    {
        attackDir = -1;
        // Any of these sends the block to taskOut and ends the frame: bit 4 with vOver above
        // height, bit 8 with hOver above width, or, only when bit 8 is clear, bit 2 with hOver
        // below -width. For example, width 32 and hOver -40 under bit 2 triggers it.
        if ((limitFlg & 4) != 0)
        {
            if (vOver > height)
            {
                taskOut();
                return true;
            }
        }
        if ((limitFlg & 8) != 0)
        {
            if (hOver > width)
            {
                taskOut();
                return true;
            }
        }
        else if ((limitFlg & 2) != 0)
        {
            if (hOver < -width)
            {
                taskOut();
                return true;
            }
        }
        // The crash spans three fz values: 0x0400 plays playSE(35, 1.05, 1.2) and crashParticle
        // and hides the block, 0x0401 only advances, and 0x0402 holds; each returns before the
        // mesh is re-enabled at the end.
        switch ((int)fz)
        {
            case 0x0400:
                playSE(35, 1.05f, 1.2f);
                if (crashParticle != null)
                {
                    crashParticle.Play();
                }
                meshObject.SetActive(false);
                setMeshEnabled(false);
                fz++;
                return true;
            case 0x0401:
                setMeshEnabled(false);
                fz++;
                return true;
            case 0x0402:
                setMeshEnabled(false);
                return true;

        }
        // Transitions are read from preLocMode to locMode: GROUND to GROUND is resting or sliding,
        // GROUND to anything else stops the block, and anything to GROUND is a landing.
        switch (preLocMode)
        {
            case LocationMode.GROUND:
                switch (locMode)
                {
                    case LocationMode.GROUND:
                        switch (fz)
                        {
                            // fz 3 is set below together with a slip speed; touching the wall on
                            // the side of MoveDirection stops the slide, returns fz to 0 and plays
                            // playSE(17, 0.8, 1).
                            case 3:
                                switch (MoveDirection)
                                {
                                    case ObjectDirection.LEFT:
                                        if ((collHitFlag & COL_LEFT_WALL) != 0)
                                        {
                                            fz = 0;
                                            hSpeed = 0f;
                                            playSE(17, 0.8f, 1f);
                                        }
                                        break;
                                    default:
                                        if ((collHitFlag & COL_RIGHT_WALL) != 0)
                                        {
                                            fz = 0;
                                            hSpeed = 0f;
                                            playSE(17, 0.8f, 1f);
                                        }
                                        break;
                                }
                                break;
                            case 2:
                                // On snow, any change of x since last frame starts a slide in the
                                // same direction at baseSlipMoveSpeed, e.g. backup x 100 and x 99
                                // give LEFT and hSpeed -baseSlipMoveSpeed; an unchanged x keeps
                                // waiting.
                                if (snowCheck)
                                {
                                    if (actionPosition.x < backupPosition.x)
                                    {
                                        MoveDirection = ObjectDirection.LEFT;
                                        fz = 3;
                                        pushCount = 0;
                                        if (turnParticle != null)
                                        {
                                            turnParticle.Play();
                                        }
                                        switch (MoveDirection)
                                        {
                                            case ObjectDirection.LEFT:
                                                hSpeed = -baseSlipMoveSpeed;
                                                break;
                                            default:
                                                hSpeed = baseSlipMoveSpeed;
                                                break;
                                        }
                                    }
                                    else if (actionPosition.x > backupPosition.x)
                                    {
                                        MoveDirection = ObjectDirection.RIGHT;
                                        fz = 3;
                                        pushCount = 0;
                                        if (turnParticle != null)
                                        {
                                            turnParticle.Play();
                                        }
                                        switch (MoveDirection)
                                        {
                                            case ObjectDirection.LEFT:
                                                hSpeed = -baseSlipMoveSpeed;
                                                break;
                                            default:
                                                hSpeed = baseSlipMoveSpeed;
                                                break;
                                        }
                                    }
                                }
                                break;
                            default:
                                // Here fz is neither 2 nor 3, so the fz == 2 test is false and the
                                // block moves only when the center ray of length 5 from 2 above
                                // finds no floor. Then a quarter width to the right is probed,
                                // then the left, and the first miss picks the slide direction,
                                // e.g. width 40 probes 10 each side. If both hit, the block stays.
                                RaycastHit hit;
                                Vector3 pos = actionPosition;
                                pos.y += 2f;
                                if (fz == 2 || !L2Base.L2Math.MyRayCast(ref pos, 2, out hit, 5f, true))
                                {
                                    pos.x += width * 0.25f;
                                    if (!L2Base.L2Math.MyRayCast(ref pos, 2, out hit, 5f, true))
                                    {
                                        MoveDirection = ObjectDirection.RIGHT;
                                        fz = 3;
                                        pushCount = 0;
                                        if (turnParticle != null)
                                        {
                                            turnParticle.Play();
                                        }
                                        switch (MoveDirection)
                                        {
                                            case ObjectDirection.LEFT:
                                                hSpeed = -baseSlipMoveSpeed;
                                                break;
                                            default:
                                                hSpeed = baseSlipMoveSpeed;
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        pos.x = actionPosition.x - (width * 0.25f);
                                        if (!L2Base.L2Math.MyRayCast(ref pos, 2, out hit, 5f, true))
                                        {
                                            MoveDirection = ObjectDirection.LEFT;
                                            fz = 3;
                                            pushCount = 0;
                                            if (turnParticle != null)
                                            {
                                                turnParticle.Play();
                                            }
                                            switch (MoveDirection)
                                            {
                                                case ObjectDirection.LEFT:
                                                    hSpeed = -baseSlipMoveSpeed;
                                                    break;
                                                default:
                                                    hSpeed = baseSlipMoveSpeed;
                                                    break;
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                        break;
                    default:
                        // Leaving the ground from rest clears both speeds for that frame.
                        hSpeed = 0f;
                        vSpeed = 0f;
                        break;
                }
                break;
            default:
                switch (locMode)
                {
                    case LocationMode.GROUND:
                        // Any landing stops the block, plays landingParticle if set and playSE(17,
                        // 1, 1), and returns fz to 0.
                        vSpeed = 0f;
                        hSpeed = 0f;
                        if (landingParticle != null)
                        {
                            landingParticle.Play();
                        }
                        playSE(17, 1f, 1f);
                        fz = 0;
                        break;
                    case LocationMode.THREWFALL:
                        // Below the checkY stored by fallIce, THREWFALL becomes FALL.
                        if (actionPosition.y < checkY)
                        {
                            locMode = LocationMode.FALL;
                        }
                        break;
                    default:
                        break;
                }
                break;
        }
		// Updated at the end of every frame that gets here, so the next snow check compares
		// against this frame's position; the crash states return earlier and keep the mesh off.
		backupPosition = actionPosition;
		setMeshEnabled(true);
		return true;

    }


}
