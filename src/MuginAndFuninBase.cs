/*
 * Base class for a two-part flying enemy whose head sprite is re-attached to the body's neck joint
 * every frame. groundFirst advances an integer state in fz: waiting, take-off, approach to a
 * target, two-stage turn, and a free-flight state handled by subclasses through actionMF. A
 * controller steers it through callActionFromController, which sets systemOrder, and
 * setLandingPosition. groundFirst reads systemOrder to decide whether to take off and where to
 * resume after a turn. Subclasses supply the land and fly behaviour and the per-mode resets.
 */
using UnityEngine;
using L2Base;
using L2MobTask;

/// <summary>
/// ムギン＆フニンのMOB基底クラス
/// </summary>
public abstract class MuginAndFuninBase : GroundCharacter {

	[Tooltip("レベル０時の炎の攻撃力です。")]
	public int BaseFirePower;

	[Tooltip("レベル９時の炎の攻撃力です。")]
	public int HardestFirePower;

	[Tooltip("レベル０時の炎の飛行速度です。")]
	public float BaseFireSpeed;

	[Tooltip("レベル９時の炎の飛行速度です。")]
	public float HardestFireSpeed;

	/// <summary>
	/// Height kept between the start position and the floor, used by the raycast snap in
	/// groundInit.
	/// </summary>
	protected float toFloorPos;

	protected int firePower;
	protected float fireSpeed;
	protected float moveRad;
	protected float moveSpeed;
	protected float maxMoveSpeed;
	protected float endMoveSpeed;
	protected float startAccel;
	protected float startMoveSpeed;

	/// <summary>
	/// Camera position captured once at init; startLanding uses centerX to decide which way the
	/// enemy should face after landing.
	/// </summary>
	protected float centerX;
	protected float centerY;

	protected SpriteStudioContainer headSS;
	protected SpriteStudioContainer bodySS;
	protected GameObject jointH2B;
	protected GameObject jointB2H;
	protected GameObject fireTarget;

	/// <summary>
	/// 0 means idle, 1 requests take-off, 2 steers toward targetPos during turns, 3 means landing
	/// is in progress, and 5 is set by controller command 1.
	/// </summary>
	protected int systemOrder;

	protected int startID;
	protected int waitID;
	protected int cryID;
	protected int flyID;
	protected int turnAID;
	protected int turnBID;
	protected int deadID;

	protected int actCnt;

	/// <summary>
	/// targetPos is the landing spot. landTopPos is a point 20 units above it, offset 30 units
	/// toward the camera centre, and state 7 steers toward it.
	/// </summary>
	protected Vector3 targetPos;
	protected Vector3 landTopPos;

	/// <summary>
	/// 継承先のパラメータリセット処理記述用関数
	/// </summary>
	public abstract void resetSpecificParameters();

    /// <summary>
    /// 着陸モード時の動作を行ったフレームのリセット
    /// </summary>
    public abstract void resetLandMode();

    /// <summary>
    /// 飛行モード時の動作を行ったフレームのリセット
    /// </summary>
    public abstract void resetFlyMode();

    /// <summary>
    /// Called by callActionFromController when command 1 is received.
    /// </summary>
    public abstract void setLandingParameters();

	/// <summary>
	/// 着陸モード時の動作を行う関数
	/// </summary>
	public abstract void actionLandMode();

	/// <summary>
	/// 飛行モード時の動作を行う関数(制御対象の場合)
	/// </summary>
	public abstract void actionMF();

	/// <summary>
	/// 初期化処理
	/// </summary>
	public override void groundInit () {

		headSS = SSContainers[0];
		bodySS = SSContainers[1];
		headSS.setTargetRoot(bodySS);

		bodySS.startColorBlend();
		headSS.startColorBlend();

		bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		headSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);

		bodySS.setColor(1, 0, 0, 0);
		headSS.setColor(1, 0, 0, 0);

		// Both neck references come from the body; animeUpdate passes them to the head each frame
		// to keep it attached.
		jointH2B = bodySS.getPartsJointObject("joint_neck");
		jointB2H = bodySS.getPartsJointObject("joint_neck");

		fireTarget = headSS.getPartsJointObject("fire");

		startID = bodySS.getAnimeIndexNo("startL");
		waitID = bodySS.getAnimeIndexNo("waitL");
		cryID = bodySS.getAnimeIndexNo("cryL");
		flyID = bodySS.getAnimeIndexNo("flyL");
		turnAID = bodySS.getAnimeIndexNo("turnL");
		turnBID = bodySS.getAnimeIndexNo("turnEndL");
		deadID = bodySS.getAnimeIndexNo("deadL");

		toFloorPos = 16;

		// Captured only here, so a camera that moves later does not change the landing decisions.
		centerX = myView.CameraX;
		centerY = myView.CameraY;

		RaycastHit hit;

		// Snaps the start position so that the floor hit lies toFloorPos units below it. For
		// example, if the start y is 120 and the hit y is 100, hitY = 120 - 16 - 100 = 4, so
		// y becomes 116. The snap only happens if the floor
		// is within 26 units.
		if(L2Math.MyRayCast(ref startPosition, 2, out hit, toFloorPos+10, true) == true)
		{
			float hitY = startPosition.y - toFloorPos - hit.point.y;
			startPosition.y -= hitY;
		}

		nowHp = 1;
		// startWaiting calls resetLandMode, so subclasses must be able to handle it during init.
		startWaiting ();
	}

	public Vector3 getMFStartPosition()
	{
		return startPosition;
	}

	/// <summary>
	/// パラメータのリセット
	/// </summary>
	protected override bool resetParameter () {

		if(base.resetParameter () == true)
		{
			firePower = getLevelModValue(BaseFirePower, HardestFirePower);
			fireSpeed = getLevelModValue(BaseFireSpeed, HardestFireSpeed);

			return true;
		}
		else
		{
			return false;
		}
			
	}

	/// <summary>
	/// 床に座った状態での各値の初期化を行います。
	/// </summary>
	/// <param name="total_reset">Total_reset.</param>
	public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset == true)
        {
            nowHp = 1;
        }

        if (nowHp > 0)
        {
            if (resetParameter() == true)
            {
				hSpeed = 0;
				vSpeed = 0;
				locMode = preLocMode = LocationMode.TOP;

				bodySS.setAnimeActive(true);
				headSS.setAnimeActive(true);

				// Speed 1 gives a take-off cap of 1, a steering speed of 2, and startAccel 1/(5/1)
				// = 0.2, which reaches full take-off speed in 5 frames. Speed 0 falls back to
				// 1/50, which takes 50 frames.
				maxMoveSpeed = 2 + 1 * Speed;
				endMoveSpeed = 1.75f + 0.25f * Speed;
				startMoveSpeed = 1;

                systemOrder = 0;

                if (Speed != 0)
                {
                    startAccel = startMoveSpeed / (5 / Speed);
                }
                else
                {
                    startAccel = startMoveSpeed / 50;
                }

                actionPosition = startPosition;
                MoveDirection = InitDirection;

                actCnt = 0;

				fz = 0;
				
				// Subclass values are set after the shared ones so they can override them;
				// startWaiting then returns to state 0 with systemOrder 0.
				resetSpecificParameters();

				startWaiting ();
            }
        }
        else
        {
            taskOut();
        }
    }

	/// <summary>
	/// 戦闘後の消滅演出
	/// </summary>
	protected override void enemyDownColorChange()
    {
        // Each call lowers the enemy 0.1 units, lowers alpha by 0.01 and red by 0.08 with a floor
        // of 0. From full colour, red reaches 0 on the 13th call and alpha runs out after about
        // 100 calls, which marks the event dead and removes the task.
        float color = bodySS.alpha;

        actionPosition.y -= 0.1f;

        if (color > 0)
        {
            color -= 0.01f;

            if (color > 0)
            {
                float col1 = headSS.red;
                if (col1 > 0)
                {
                    col1 = headSS.red - 0.08f;
                    if (col1 < 0)
                    {
                        col1 = 0;
                    }
                }
                headSS.setColor(color, col1, 0, 0);
                bodySS.setColor(color, col1, 0, 0);
            }
            else
            {
                eventActiveFlg |= EVENT_FLG_DEAD;//色が消えきったら処理終了
                taskOut();
            }
        }
        else
        {
            eventActiveFlg |= EVENT_FLG_DEAD;//色が消えきったら処理終了
            taskOut();
        }
    }

    /// <summary>
    /// Command 0 requests take-off, command 1 sets systemOrder 5 and runs the subclass landing
    /// setup, and any other value returns to idle.
    /// </summary>
    public void callActionFromController(int actCom)
    {
		if(actCom==0)
		{
			systemOrder = 1;
		}
		else if(actCom==1)
		{
			systemOrder = 5;
			setLandingParameters();
		}
		else
		{
			systemOrder = 0;
		}
    }

    /// <summary>
    /// For example, ground at x 50 with the camera at x 100 gives landTopPos (80, y + 20): always
    /// 30 units on the camera side.
    /// </summary>
    public void setLandingPosition(Vector3 gndPos)
    {
		targetPos = gndPos;
		landTopPos = gndPos;
		landTopPos.y += 20;
		if(gndPos.x < myView.CameraX)
		{
			landTopPos.x += 30;
		}
		else
		{
			landTopPos.x -= 30;
		}
    }

    public int getSta()
    {
        return fz;
    }

	public override bool groundBack()
	{
        if ((nowHp < 1) && ((fz < deadSta)))
        {
            // 死亡状態にセット
            fz = deadSta;
        }

        return true;
	}

    /// <summary>
    /// The body is updated first so the head snaps to this frame's neck pose.
    /// </summary>
    protected void animeUpdate()
    {
        bodySS.forceUpdate();
        headSS.forceUpdate();
        headSS.jointToOtherParts(jointH2B, jointB2H);
    }

	/// <summary>
	/// Launch angles are 60 degrees when facing left and 120 degrees when facing right, so hSpeed
	/// takes the sign opposite to the facing. At full take-off speed 1 the velocity is about (0.5,
	/// 0.87) or (-0.5, 0.87). Speed ramps up from 0 in state 1.
	/// </summary>
	protected void startFlying()
	{
		int dirID=0;
		hSpeed = 0;
		vSpeed = 0;

        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                moveRad = (Mathf.PI / 3);
                break;

            case ObjectDirection.RIGHT:
                dirID = 1;
                moveRad = (Mathf.PI * 2f / 3);
                break;
        }
		moveSpeed=0;
        fz = 1;

        if(MoveDirection == ObjectDirection.RIGHT)
        {
            dirID = 1;
        }

        headSS.setAnime(startID + dirID, 1, 0, Speed);
        bodySS.setAnime(startID + dirID, 1, 0, Speed);

		zDrawOffset = getL2Core().ScrollSystem.FrontZ;
	}

	/// <summary>
	/// Facing toward centerX means the enemy waits at once. Otherwise it turns to face centre, but
	/// only on frame 0 of the body animation; state 6 holds until that frame comes round.
	/// </summary>
	protected void startLanding()
	{
		hSpeed = 0;
		vSpeed = 0;
		systemOrder = 3;
		switch(MoveDirection)
		{
			case ObjectDirection.LEFT:
			if(this.actionPosition.x > centerX)
			{
				startWaiting();
			}
			else
			{
				if(bodySS.getCurrentFrameNo () == 0)
				{
					startTurn();
				}
				else
				{
					fz = 6;
				}
			}
			break;
			
			case ObjectDirection.RIGHT:
			if(this.actionPosition.x < centerX)
			{
				startWaiting();
			}
			else
			{
				if(bodySS.getCurrentFrameNo () == 0)
				{
					startTurn();
				}
				else
				{
					fz = 6;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Returns to the looping wait animation in state 0, clears the counter and order, resets the
	/// draw offset set by startFlying, and lets the subclass reset its land mode.
	/// </summary>
	protected void startWaiting()
	{
		int dirID=0;

		if(MoveDirection == ObjectDirection.RIGHT)
		{
			dirID = 1;
		}
		headSS.setAnime(waitID + dirID, 0, 0, Speed);
		bodySS.setAnime(waitID + dirID, 0, 0, Speed);
		fz=0;
		actCnt=0;
		systemOrder=0;
		zDrawOffset = 0;
		resetLandMode();

	}

	/// <summary>
	/// State 3 waits for this animation, then plays the turn-end animation for the new direction.
	/// </summary>
	protected void startTurn()
	{
		int dirID=0;
		if(MoveDirection == ObjectDirection.RIGHT)
		{
			dirID = 1;
		}
		
		headSS.setAnime (turnAID + dirID, 1, 0, Speed);
		bodySS.setAnime (turnAID + dirID, 1, 0, Speed);

		fz=3;
	}

	/// <summary>
	/// Eases the velocity 1/8 of the way toward a vector of length endMoveSpeed aimed at toPos;
	/// from rest with a target speed of 2 along x, hSpeed goes 0.25 and then about 0.47. With
	/// revCheck, any upward component zeroes vSpeed, and horizontal speed is zeroed when it would
	/// carry the enemy away from the camera centre on the target's side.
	/// </summary>
	protected void landingSpeedControl(Vector3 toPos, bool revCheck=false)
	{
		float toRad;
		float ySpeed,xSpeed;

		toRad = Mathf.Atan2(toPos.y - actionPosition.y , toPos.x - actionPosition.x);
		ySpeed = endMoveSpeed * Mathf.Sin(toRad);
		xSpeed = endMoveSpeed * Mathf.Cos(toRad);
		hSpeed += (xSpeed - hSpeed) * 0.125f;
		vSpeed += (ySpeed - vSpeed) * 0.125f;

		if(revCheck == true)
		{
			if (ySpeed > 0) 
			{
				vSpeed = 0;
			}
			if (toPos.x < myView.CameraX) 
			{
				if (xSpeed < 0) {
					hSpeed = 0;
				}
			}
			else
			{
				if (xSpeed > 0) { 
					hSpeed = 0;
				}
			}
		}
	}

    /// <summary>
    /// Starts recovery, drops an item if one is assigned, and pauses the shadow; the base
    /// implementation is not called.
    /// </summary>
    public override void taskDead()
    {
	 	recoveryObj.startRecovery();
	    if ( dropitem != null )
	    {
	     	dropitem.popDropItem();
	    }
		
		//影オブジェクトを非表示
		if(shdowtask != null)
		{
			getShadowObject().pause(5);
		}
    }

	public override bool groundFirst()
    {
        switch (fz)
        {
            // Runs once: it advances fz past the death state and plays the death animation on both
            // parts.
            case DeadSTANo: //DeadSTANo:死亡
                fz++;
                changeEnemyDamageColor ();
                taskDead();

                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        bodySS.setAnime(deadID, 1, 0, Speed);
                        headSS.setAnime(deadID, 1, 0, Speed);
                        break;

                    case ObjectDirection.RIGHT:
                        bodySS.setAnime(deadID + 1, 1, 0, Speed);
                        headSS.setAnime(deadID + 1, 1, 0, Speed);
                        break;
                }
                break;

            case 0:
				// While waiting, the enemy stays in land mode until the controller requests
				// take-off.
				if(systemOrder == 1)
				{
					startFlying ();
				} else {
					actionLandMode();
				}
				break;

			case 1:
				// Accelerates along the launch angle up to startMoveSpeed. When the start
				// animation ends it switches to the looping fly animation and hands over to
				// actionMF in state 5.
				moveSpeed += startAccel;
				if(moveSpeed > startMoveSpeed)
				{
					moveSpeed = startMoveSpeed;
				}
				hSpeed=moveSpeed * Mathf.Cos(moveRad);
				vSpeed=moveSpeed * Mathf.Sin(moveRad);
				if(bodySS.AnimeEndFlag == true)
				{
                    int dirID = 0;
					fz=5;
				    if(MoveDirection == ObjectDirection.RIGHT)
				    {
					   dirID = 1;
				    }
                    headSS.setAnime(flyID + dirID, 0, 0, Speed);
                    bodySS.setAnime(flyID + dirID, 0, 0, Speed);
					resetFlyMode();
				}
				break;

			case 2:
				float xp,yp,len2;
				xp= targetPos.x - actionPosition.x;
				yp= targetPos.y - actionPosition.y;
				len2=xp*xp+yp*yp;
				// Lands when within 2 units of the target. For example, offsets of 1.5 and 1 give
				// 3.25, which is under 4, so the position snaps exactly onto the target.
				if(len2<4)
			    {
					actionPosition = targetPos;
					startLanding();
				}
				else
				{
					landingSpeedControl(targetPos);
				}
				break;

			case 3:
				// On the end of the first turn half, the turn-end animation for the opposite side
				// plays and MoveDirection flips. Movement meanwhile follows systemOrder: 2 steers
				// with revCheck, 3 holds still, and anything else defers to actionMF.
				if(bodySS.AnimeEndFlag == true)
				{
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT:
						bodySS.setAnime (turnBID+1, 1, 0, Speed);
						headSS.setAnime (turnBID+1, 1, 0, Speed);
						MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
						break;
						
						case ObjectDirection.RIGHT:
						bodySS.setAnime (turnBID, 1, 0, Speed);
						headSS.setAnime (turnBID, 1, 0, Speed);
						MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
						break;
					}
					fz=4;
				}
				
				switch(systemOrder)
				{
					case 2:
					landingSpeedControl(targetPos, true);
					break;
					
					case 3:
					break;
					
					default:
                        actionMF();
						break;
				}
				break;

			case 4:
                // After the turn, a landing order goes straight to waiting. Otherwise flight
                // resumes in the new direction: state 2 if a target approach is pending, else
                // state 5.
                if(bodySS.AnimeEndFlag == true)
				{
					if(systemOrder == 3)
					{
						startWaiting();
						break;
					}
					else
					{
						switch(MoveDirection)
						{
							case ObjectDirection.LEFT:
							bodySS.setAnime (flyID, 0, 0, Speed);
							headSS.setAnime (flyID, 0, 0, Speed);
							break;
							
							case ObjectDirection.RIGHT:
							bodySS.setAnime (flyID+1, 0, 0, Speed);
							headSS.setAnime (flyID+1, 0, 0, Speed);
							break;
						}
						if(systemOrder == 2)
						{
							fz=2;
						}
						else
						{
							fz = 5;
						}
					}
				}

				switch(systemOrder)
				{
					case 2:
					landingSpeedControl(targetPos, true);
					break;

					case 3:
					break;

					default:
						actionMF();
						break;
				}
				break;

			case 5:
				actionMF();
				break;

			case 6:
				// Holds until the body animation wraps to frame 0 so the turn starts cleanly.
				if(bodySS.getCurrentFrameNo() == 0)
				{
					startTurn();
				}
				break;

			case 7:
				// Steers toward landTopPos until its x is passed in the facing direction, then
				// turns on frame 0.
				switch(MoveDirection)
				{
					case ObjectDirection.LEFT:
					if(this.actionPosition.x < landTopPos.x)
					{
						if(bodySS.getCurrentFrameNo () == 0)
						{
							startTurn();
						}
					}
					else
					{
						landingSpeedControl(landTopPos);
					}
					break;
					
					case ObjectDirection.RIGHT:
					if(this.actionPosition.x > landTopPos.x)
					{
						if(bodySS.getCurrentFrameNo () == 0)
						{
							startTurn();
						}
					}
					else
					{
						landingSpeedControl(landTopPos);
					}
					break;
				}
				break;

			// Plays the fade-out each frame until enemyDownColorChange removes the task.
			case 1025:
                enemyDownColorChange();
                break;

            default:
                actionMF();
                break;
        }

		// Runs after every state so head and body stay joined.
		animeUpdate();

        return true;
	}
}
