/*
 * Controls a flying enemy that circles an ellipse around a center point, turning back each time it
 * passes the center. Its head animation cycles through cries, and on some cries it fires a
 * fireball at the player if it faces them. resetSpecificParameters sets the orbit size and angular
 * speed, and resetFlyMode records the current angle and radius. Each frame actionMF eases the
 * speed and radius toward the ellipse, then hands off to the attack state when systemOrder and fz
 * allow it.
 */
using UnityEngine;
using L2MobTask;

public class Fugin : MuginAndFuninBase
{
	// fz states of MuginAndFuninBase (Munin writes them as 5 and 7).
	private enum fugin
	{
		ATTACK_DOWN = 5,
		ATTACK = 7
	}

	[Tooltip("攻撃用の弾プレハブです。")]
	public GameObject fireObject;
	[Tooltip("羽ばたき時の羽プレハブです。")]
	public GameObject  featherObject;


	private int flySta;
	private int myCnt;
	private float maxRadSpeed;
	private float radSpeed;
	private float circleH;//!<飛んでいる時の、中心からy方向の長さ
	private float circleW;//!<飛んでいる時の、中心からx方向の長さ
	private bool rightRot;
	private float nowCenterRad;
	private float preDistFromCenter;
	private Vector2 prePos;
	private float nipai;//!< 3.1415 * 2
	private ObjectDirection targetDir;

	private int fireOrder;

	private float fireMoveSpeed;

	//! ステータス変更時にパラメータを変更する。
	public override void resetSpecificParameters()
	{
		// A Speed of 0 or less is treated as 0.1 so the divisor below stays positive.
		float trueSpd = Speed <= 0 ? 0.1f : Speed;
		nipai = 2 * Mathf.PI;
		// One orbit takes 300/Speed frames; at Speed 1 the step is 2π/300 radians per frame.
		maxRadSpeed = nipai/(300/trueSpd);
		fireMoveSpeed = 1 + 1 * fireSpeed;
		
		//横長
		circleH = getL2Core().ScrollSystem.VirticalPx * 0.5f * 0.6f;
		circleW = getL2Core().ScrollSystem.HorizontalPx * 0.5f * 0.6f;
	}

	//! 空を飛ぶモードへの遷移時操作
	public override void resetFlyMode()
	{
		//位置計算
		float x = (actionPosition.x - centerX);
		float y = (actionPosition.y - centerY);
		nowCenterRad = Mathf.Atan2(y,x);
		flySta = 0;
		myCnt = 0;
		radSpeed = 0;
		fireOrder = 0;
		// Squared distance from the center at entry; actionMF eases from it, so the bird drifts
		// onto the ellipse instead of jumping.
		preDistFromCenter = y*y+x*x;
		targetDir = MoveDirection;
		prePos.x = actionPosition.x;
		prePos.y = actionPosition.y;
		// The values 0, 1, 3, 6 and 9 choose the clockwise (rightRot) direction.
		switch(getRandom(10)){
			case 0:
			case 1:
			case 3:
			case 6:
			case 9:
				rightRot = true;
				break;
			default:
				rightRot = false;
				break;
		}
	}

	public override void setLandingParameters()
	{

	}

	//! 着陸モードへの遷移時操作
	public override void resetLandMode()
	{

	}

	public override void actionLandMode()
	{
		
	}

	//! 空を飛んでいる時の処理(中央無いを回る)
	public override void actionMF()
	{
		hSpeed = 0;
		vSpeed = 0;
		// Angular speed approaches maxRadSpeed by a quarter of the gap per frame: 0, 0.25, 0.4375
		// of max, and so on.
		radSpeed += (maxRadSpeed - radSpeed) * 0.25f;
		if(rightRot)//右回り
		{
			nowCenterRad += radSpeed;
			// The angle is kept in −π..π so Cos and Sin see a bounded value.
			if(nowCenterRad > Mathf.PI)
			{
				nowCenterRad -= nipai;
			}
		}else{//左回り
			nowCenterRad -= radSpeed;
			if(nowCenterRad < -Mathf.PI)
			{
				nowCenterRad += nipai;
			}
		}
		//Vector2からの角度から位置算出 
		float targetX = centerX + circleW * Mathf.Cos(nowCenterRad);
		float targetY = centerY + circleH * Mathf.Sin(nowCenterRad);
		float x = targetX - centerX;
		float y = targetY - centerY;
		float nowDist = y*y+x*x;
		// The squared radius closes one eighth of the gap to the ellipse each frame, and the
		// position uses its square root along the current angle.
		float distDiff = (nowDist - preDistFromCenter) * 0.125f;
		preDistFromCenter += distDiff;
		float distSqrt = Mathf.Sqrt(preDistFromCenter);
		actionPosition.x = centerX + distSqrt * Mathf.Cos(nowCenterRad);
		actionPosition.y = centerY + distSqrt* Mathf.Sin(nowCenterRad);
		switch(flySta)
		{
			case 0:
				// Circling starts only once the per-frame change in squared radius is under 6,
				// meaning the bird has nearly reached the ellipse.
				if(distDiff < 6 && distDiff > -6)
				{
					//もとの位置に戻ったら飛び始める
					flySta = 1;
				}
				break;
			case 1:
				switch(fireOrder)
				{
					case 0:
						if(systemOrder == 5)//ターゲットの姿勢になっていて向きがプレイヤーの方を向いているなら
						{
							bool setTargetPosition = false;
							switch(fz)
							{
								case (int)fugin.ATTACK_DOWN:
									if(MoveDirection == ObjectDirection.RIGHT && targetPos.x > actionPosition.x)
									{
										setTargetPosition = true;
									}else if(MoveDirection == ObjectDirection.LEFT && targetPos.x < actionPosition.x)
									{
										setTargetPosition = true;
									}
									break;
							}
							if(setTargetPosition)
							{
								// hSpeed and vSpeed are set to the last frame's displacement so
								// the attack state starts with the orbit's velocity.
								hSpeed = actionPosition.x - prePos.x;
								vSpeed = actionPosition.y - prePos.y;
								prePos.x = actionPosition.x;
								prePos.y = actionPosition.y;
								systemOrder = 2;
								fz = (int)fugin.ATTACK;
							}
						}
						break;
					// A cry without a shot; it is cleared once the head animation passes frame 7.
					case 1:
						if(headSS.getCurrentFrameNo() > 7)
						{
							fireOrder = 0;
						}
						break;
					default:
						if(headSS.getCurrentFrameNo() > 7)
						{
							// A shot fires only if the player is still in front after the head
							// passes frame 7; either way fireOrder returns to 0.
							float tRot = 0f;
							NewPlayer pl = sys.getPlayer();
							if(MoveDirection == ObjectDirection.LEFT)
							{
								if(pl.transform.position.x > actionPosition.x)
								{
									fireOrder = 0;
								}
							}else{
								if(pl.transform.position.x < actionPosition.x)
								{
									fireOrder = 0;
								}
							}
							if(fireOrder > 0)
							{
								Vector3 plPos = pl.transform.position;
								// Aims 10 units above the player's position, from fireTarget.
								plPos.y += 10;
								tRot = Mathf.Atan2(plPos.y-fireTarget.transform.position.y,plPos.x - fireTarget.transform.position.x);
								GameObject fireBullet = UnityEngine.Object.Instantiate(fireObject);
								StraitEnemyBullet fg = fireBullet.GetComponent<StraitEnemyBullet>();
								fireBullet.transform.position = fireTarget.transform.position;
								fg.initTask();
								fg.setBulletParameter( firePower, fireMoveSpeed, fireSpeed, tRot, "fireball" );
								getL2Core().seManager.playSE(this.gameObject,46,1.0f,1.3f);
							}
							fireOrder = 0;
						}
						break;
				}
				prePos.x = actionPosition.x;
				prePos.y = actionPosition.y;
				//回りきったら、様子見の為反転
				if(MoveDirection == ObjectDirection.LEFT)
				{
					if(actionPosition.x < centerX && targetDir == ObjectDirection.LEFT)
					{
						targetDir = ObjectDirection.RIGHT;
						startTurn();
					}
				}else{//右向き
					if(actionPosition.x > centerX && targetDir == ObjectDirection.RIGHT)
					{
						targetDir = ObjectDirection.LEFT;
						startTurn();
					}
				}
				// On each frame the body animation is at frame 0 while facing targetDir, myCnt
				// picks the next head animation; the animation index plus 1 is the right-facing
				// variant.
				if(MoveDirection == targetDir && bodySS.getCurrentFrameNo() == 0)
				{
					NewPlayer obj = sys.getPlayer();
					int anime = flyID;
					myCnt += 1;
					switch(myCnt%4)
					{
						case 0://反転後の後鳴き
						case 2:
							anime = cryID;
							if(MoveDirection == ObjectDirection.RIGHT)
							{
								anime += 1;
							}
							fireOrder = 1;
							getL2Core().seManager.playSE(this.gameObject,167);
							//cry 向き次第
							headSS.setAnime(anime,1,0,Speed);
							break;
						case 1:
							fireOrder = 0;
							if(MoveDirection == ObjectDirection.LEFT)
							{
								headSS.setAnime(flyID,0,0,Speed);
							}else{
								headSS.setAnime(flyID+1,0,0,Speed);
							}
							break;
						default:
							// Every fourth step, the bird fires (fireOrder 2) only when it faces
							// the player; facing away it only cries with sound effect 167.
							anime = cryID;
							if(obj.transform.position.x < actionPosition.x)//プレイヤーが左
							{
								if(MoveDirection == ObjectDirection.LEFT)
								{
									fireOrder = 2;
								}else{
									anime += 1;
									fireOrder = 1;
									getL2Core().seManager.playSE(this.gameObject,167);
								}
							}else{//プレイヤーが右
								if(MoveDirection == ObjectDirection.LEFT)
								{
									fireOrder = 1;
									getL2Core().seManager.playSE(this.gameObject,167);
								}else{
									fireOrder = 2;
									anime += 1;
								}
							}
							headSS.setAnime(anime,1,0,Speed);
							break;
					}
				}
				break;
		}
	}
}
