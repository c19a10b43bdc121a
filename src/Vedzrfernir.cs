/*
 * Drives a large enemy drawn with two SpriteStudio containers, head and body, that circles an
 * ellipse around the view centre and now and then dashes at the player. It works with a
 * VedzrfernirMain object: groundInit registers this object with it, and resetActionCharacter wakes
 * it. Each frame groundFirst runs a state machine on fz. START waits, WAIT glides onto the
 * ellipse, AUTO_MOVING rotates, CHECK_ASSAULT slows the rotation, ASSAULTING speeds toward the
 * player, and RETURNING brakes and flies back through backToCircle. HP is refilled until the main
 * object calls mainOutCallBack, and stop, hide and removal calls are passed on to the main object.
 */
using L2MobTask;
using UnityEngine;

/// <summary>
/// ベズルファーニル.
/// </summary>
public class Vedzrfernir : GroundCharacter {
	/// <summary>
	/// Must be assigned before groundInit runs, because groundInit calls setFernir and setHeadJoint
	/// on it.
	/// </summary>
	public VedzrfernirMain vedrMain = null;
	
	//ハードモード、このレベル以上(演出デモ、パラメータ変更)
	public int hardModeDifficulty;
	
	SpriteStudioContainer headSS, bodySS;
	/// <summary>
	/// n2b is the head's neck joint and b2n the body's neck joint, passed to jointToOtherParts at
	/// the end of every groundFirst; headJoint is handed to the main object, which sits on it
	/// during its START state.
	/// </summary>
	GameObject headJoint, n2b, b2n;
	
	//SSアニメ
	protected int startID, waitID, cryID, flyID, turnAID, turnBID, deadID;
	
	//変動値
	Vector3 centerPos, targetPos;
	/// <summary>
	/// rotDeg is the current ellipse angle in degrees, wrapped by rotateAction; asSpd is the
	/// current dash speed, ramped between 0 and maxSpd.
	/// </summary>
	float rotDeg, asSpd;
	int asPow;
	
	//パラメータ
	public int baseAssaultPower = 16;
	public int hardestAssaultPower = -1;
	/// <summary>
	/// Frames the circling must last, counted in AUTO_MOVING, before a dash may begin; level-scaled
	/// into intervalFrame by resetParameter.
	/// </summary>
	public int baseAssaultIntervalFrame = 100;
	public int hardestAssaultIntervalFrame = -1;
	/// <summary>
	/// maxSpd is 8*Speed and baseAddDeg is 1.2*Speed degrees per frame, both set in
	/// resetActionCharacter; addDeg is the current per-frame angle step ramped toward plus or minus
	/// baseAddDeg, and assRad is the dash heading fixed in startAssault.
	/// </summary>
	private float maxSpd, addDeg, baseAddDeg, assRad;		//ステータス依存
	private int intervalFrame;								//レベルによって変動する
	
	//内部パラメータ
	ObjectDirection rotateDir;
	/// <summary>
	/// Reused per state: START counts up to 60, WAIT counts down travel frames, AUTO_MOVING counts
	/// circling frames, and ASSAULTING counts down the full-speed dash.
	/// </summary>
	int count;
	bool hardMode;
	/// <summary>
	/// Sequences a turn across animation ends: 0 normal, 1 turn animation playing, 2 turn-end
	/// animation playing, then back to 0.
	/// </summary>
	byte nowTurn;
	/// <summary>
	/// Follow-up dashes taken since the last return; hardMode allows one while it is below 1.
	/// </summary>
	int asCnt;
	
	// Constructor
	public Vedzrfernir () {
	}
	
	/// <summary>
	/// 死亡演出色変化.
	/// </summary>
	protected override void enemyDownColorChange(){
		// Fades both sprites: each call lowers alpha by 0.016 and raises the grey level by 0.08,
		// so from alpha 1 the fade lasts about 63 calls while the colour reaches white after about
		// 13; setColor takes alpha first.
		float alp = bodySS.alpha;
		alp -= 0.016f;
		if(alp > 0) {
			float col = bodySS.red;
			col += 0.08f;
			if(col > 1) {
				col = 1;
			}
			headSS.setColor(alp, col, col, col);
			bodySS.setColor(alp, col, col, col);
		}
		else {
			headSS.setAnimeActive(false);
			bodySS.setAnimeActive(false);
			
			//メインのタスクが死んでなかったら殺す
			if( vedrMain._EventActiveFlag != 0 ) {
				taskOut();
			}
		}
	}
	
	/// <summary>
	/// メイン取得用GameObjectが死んだ.
	/// </summary>
	public void mainOutCallBack(){
		// Called from the main object's groundBack once its HP drops below 1; zeroing HP and
		// setting fz to DeadSTANo starts this object's death sequence.
		nowHp = 0;
		fz = DeadSTANo;
	}
	
	/// <summary>
	/// Keeps head and body on the same animation index, loop setting, frame and speed.
	/// </summary>
	private void setAnime(int animeId,int loop,int frame,float spd){
		headSS.setAnime(animeId, loop, frame, spd);
		bodySS.setAnime(animeId, loop, frame, spd);
	}
	
	private void setRotTarget(float rad){
		// Maps an angle in radians onto an ellipse with radius 135 across and 55 vertically around
		// centerPos: rad 0 gives (centerPos.x + 135, centerPos.y), and rad π/2 gives (centerPos.x,
		// centerPos.y + 55).
		targetPos.z = actionPosition.z;
		targetPos.x = centerPos.x + 135.0f * Mathf.Cos(rad);
		targetPos.y = centerPos.y + 55.0f * Mathf.Sin(rad);
	}
	
	private void rotateAction(){
		// Adds addDeg and wraps only on the side it moves toward: 179.5 + 1.2 = 180.7 becomes
		// -179.3. The position is then set directly on the ellipse instead of through hSpeed and
		// vSpeed.
		rotDeg += addDeg;
		if(addDeg <= 0.0f) {
			rotDeg = (rotDeg < -180.0f) ? rotDeg + 360.0f : rotDeg;
		}
		else {
			rotDeg = (rotDeg > 180.0f) ? rotDeg - 360.0f : rotDeg;
		}
		float asRad = rotDeg * 0.017453292f;
		
		setRotTarget(asRad);
		actionPosition.x = targetPos.x;
		actionPosition.y = targetPos.y;
	}
	
	private void setAssault(){
		// Only switches the flow state; the dash starts in CHECK_ASSAULT when the wind-up
		// animation ends.
		fz = FlowZoneName.CHECK_ASSAULT;
	}
	
	private void startAssault(){
		fz = FlowZoneName.ASSAULTING;
		
		// Aims at the player's position raised by 10 and fixes the heading in assRad; speed starts
		// at 0 and ASSAULTING ramps it up.
		targetPos = pl.getPlayerPositon();
		targetPos.y = targetPos.y + 10.0f;
		float dx = targetPos.x - actionPosition.x;
		float dy = targetPos.y - actionPosition.y;
		asSpd = 0.0f;
		assRad = Mathf.Atan2(dy, dx);
		
		float tLen = Mathf.Sqrt(dy * dy + dx * dx);
		// Frames to cover the distance at full speed, plus 10, counted only after full speed is
		// reached, so the dash overshoots. For example, 400 units at maxSpd 8 gives 60 frames,
		// which is 480 units at full speed on top of the ramp.
		count = Mathf.RoundToInt(tLen / maxSpd) + 10;
		
		playSE(158, 1.0f, 0.8f);
		playSE(199, 1.0f, 1.3f);
	}
	
	private bool checkAssault(){
		// Decrements count and reports true once it is below 1; it is called only while asSpd is
		// at maxSpd.
		count--;
		if(count < 1) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 円陣を組んで回転する移動の開始.
	/// </summary>
	private void backToCircle(){
		//移動先決め
		float nowRad = Mathf.Atan2(actionPosition.y - centerPos.y,actionPosition.x - centerPos.x);
		
		setRotTarget(nowRad);
		rotDeg = nowRad * Mathf.Rad2Deg;
		
		float dx = targetPos.x - actionPosition.x;
		float dy = targetPos.y - actionPosition.y;
		float rad = Mathf.Atan2(dy, dx);
		float len = Mathf.Sqrt(dy * dy + dx * dx);
		
		// Glides at 2*Speed; WAIT counts count down and then snaps onto targetPos.
		float moveSpd = 2.0f * Speed;
		hSpeed = moveSpd * Mathf.Cos(rad);
		vSpeed = moveSpd * Mathf.Sin(rad);
		
		count = Mathf.RoundToInt(len / moveSpd);		
		switch(MoveDirection) {
			case ObjectDirection.LEFT:
				setAnime(flyID, 1, 0, Speed);
				break;
			case ObjectDirection.RIGHT:
				setAnime(flyID + 1, 1, 0, Speed);
				break;
		}
		playSE(157, 1.0f, 1.1f);
		// Rotation follows the current facing and addDeg restarts at 0, so AUTO_MOVING ramps it up
		// again; fz returns to WAIT to reuse its arrival logic.
		rotateDir = MoveDirection;
		addDeg = 0.0f;
		fz = FlowZoneName.WAIT;
	}
	
	private void setFlyingAnime(){
		// Turn sequencer for the dash. Step 0 compares x against the dash target rather than
		// centerPos and starts a turn once that target is passed; step 1 flips MoveDirection and
		// plays the opposite turn-end animation. Each L animation's index plus 1 is used for
		// RIGHT.
		switch(nowTurn) {
			case 0:
				switch(MoveDirection) {
					case ObjectDirection.LEFT:
						if(actionPosition.x < targetPos.x) {
							setAnime(turnAID, 1, 0, Speed);
							nowTurn = 1;
						}
						else {
							playSE(28, 1.0f, 0.6f);
							setAnime(startID, 1, 0, Speed);
						}
						break;
					case ObjectDirection.RIGHT:
						if(actionPosition.x > targetPos.x) {
							setAnime(turnAID + 1, 1, 0, Speed);
							nowTurn = 1;
						}
						else {
							playSE(28, 1.0f, 0.6f);
							setAnime(startID + 1, 1, 0, Speed);
						}
						break;
				}
				break;
			case 1:
				switch(MoveDirection) {
					case ObjectDirection.LEFT:
						MoveDirection = ObjectDirection.RIGHT;
						setAnime(turnBID + 1, 1, 0, Speed);
						break;
					case ObjectDirection.RIGHT:
						MoveDirection = ObjectDirection.LEFT;
						setAnime(turnBID, 1, 0, Speed);
						break;
				}
				nowTurn++;
				break;
			default:
				switch(MoveDirection) {
					case ObjectDirection.LEFT:
						setAnime(startID, 1, 0, Speed);
						break;
					case ObjectDirection.RIGHT:
						setAnime(startID + 1, 1, 0, Speed);
						break;
				}
				playSE(28, 1.0f, 0.6f);
				nowTurn = 0;
				break;
		}
	}
	
	
	public override bool groundFirst(){
		switch(fz) {
			case FlowZoneName.START:
				// Idles until count passes 60, then starts at 80 degrees facing LEFT or 100 facing
				// RIGHT. With radius 135, that puts the target about 23 units right or left of
				// centre and about 54 off centre vertically.
				count++;
				if(count > 60) {
					fz = FlowZoneName.WAIT;
					// Brings this object to the scroll system's front z; vfStart gives the main
					// object that offset minus 0.5.
					zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
					vedrMain.vfStart(zDrawOffset);
					//出歩く
					playSE(28, 1.0f, 0.6f);
					switch(MoveDirection) {
						case ObjectDirection.LEFT:
							setAnime(startID, 1, 0, Speed);
							rotDeg = 80.0f;
							break;
						case ObjectDirection.RIGHT:
							setAnime(startID + 1, 1, 0, Speed);
							rotDeg = 100.0f;
							break;
					}
					rotateDir = MoveDirection;
					setRotTarget(rotDeg * Mathf.Deg2Rad);
					
					//移動先決め
					float dx = targetPos.x - actionPosition.x;
					float dy = targetPos.y - actionPosition.y;
                    float rad = Mathf.Atan2(dy, dx);
                    float len = Mathf.Sqrt(dy * dy + dx * dx);
					float moveSpd = 2.0f * Speed;
					hSpeed = moveSpd * Mathf.Cos(rad);
					vSpeed = moveSpd * Mathf.Sin(rad);
					count = Mathf.RoundToInt(len / moveSpd);
				}
				break;
			case FlowZoneName.WAIT:
				bool next = false;
				// count counts down the travel frames and snaps onto targetPos at 0, and a count
				// already at 0 means no travel is needed. The state changes only at an animation
				// end, so the start animation repeats until arrival.
				if(count > 0) {
					count--;
					if(count < 1) {
						actionPosition.x = targetPos.x;
						actionPosition.y = targetPos.y;
						hSpeed = 0;
						vSpeed = 0;
						next = true;
					}
				}
				else {
					next = true;
				}
				
				if(bodySS.AnimeEndFlag) {
					if(next) {
						switch(MoveDirection) {
							case ObjectDirection.LEFT:
								setAnime(flyID, 1, 0, Speed);
								break;
							case ObjectDirection.RIGHT:
								setAnime(flyID + 1, 1, 0, Speed);
								break;
						}
						playSE(157, 1.0f, 1.1f);
						count = 0;
						// Zeroed so AUTO_MOVING can count circling frames against intervalFrame.
						fz = FlowZoneName.AUTO_MOVING;
					}
					else {
						playSE(28, 1.0f, 0.6f);
						switch(MoveDirection) {
							case ObjectDirection.LEFT:
								setAnime(startID, 1, 0, Speed);
								break;
							case ObjectDirection.RIGHT:
								setAnime(startID + 1, 1, 0, Speed);
								break;
						}
					}
				}
				break;
			case FlowZoneName.AUTO_MOVING:
				//回転Roop
				switch(rotateDir) {
					case ObjectDirection.LEFT:
						if(addDeg < baseAddDeg) {
							addDeg += baseAddDeg * 0.1f;
							if(addDeg > baseAddDeg) {
								addDeg = baseAddDeg;
							}
						}
						break;
					case ObjectDirection.RIGHT:
						if(addDeg > -baseAddDeg) {
							addDeg -= baseAddDeg * 0.1f;
							if(addDeg < -baseAddDeg) {
								addDeg = -baseAddDeg;
							}
						}
						break;
				}
				rotateAction();
				
				count++;
				// Decisions happen only at animation ends. Step 0 turns once x crosses centerPos.x
				// in the facing direction. Otherwise, after more than intervalFrame frames and
				// only if the player lies ahead, it plays the start animation and enters
				// CHECK_ASSAULT with count and asCnt reset; in any other case it keeps flying.
				if(bodySS.AnimeEndFlag) {
					Vector3 playerPos = pl.getPlayerPositon();
					switch(nowTurn) {
						case 0:
							switch(MoveDirection) {
								case ObjectDirection.LEFT:
									if(actionPosition.x < centerPos.x) {
										setAnime(turnAID, 1, 0, Speed);
										nowTurn = 1;
									}
									else if(count > intervalFrame) {
										if(playerPos.x < actionPosition.x) {
											setAnime(startID, 1, 0, Speed);
											playSE(28, 1.0f, 0.6f);
											count = 0;
											asCnt = 0;
											setAssault();
										}
										else {
											setAnime(flyID, 1, 0, Speed);
											playSE(157, 1.0f, 1.1f);
										}
									}
									else {
										//count不足
										setAnime(flyID, 1, 0, Speed);
										playSE(157, 1.0f, 1.1f);
									}
									break;
								case ObjectDirection.RIGHT:
									if(actionPosition.x > centerPos.x) {
										setAnime(turnAID + 1, 1, 0, Speed);
										nowTurn = 1;
									}
									else if(count > intervalFrame) {
										if(playerPos.x > actionPosition.x) {
											playSE(28, 1.0f, 0.6f);
											setAnime(startID + 1, 1, 0, Speed);
											count = 0;
											asCnt = 0;
											setAssault();
										}
										else {
											playSE(157, 1.0f, 1.1f);
											setAnime(flyID + 1, 1, 0, Speed);
										}
									}
									else {
										playSE(157, 1.0f, 1.1f);
										setAnime(flyID + 1, 1, 0, Speed);
									}
									break;
							}
							break;
						case 1:
							switch(MoveDirection) {
								case ObjectDirection.LEFT:
									setAnime(turnBID + 1, 1, 0, Speed);
									MoveDirection = ObjectDirection.RIGHT;
									break;
								case ObjectDirection.RIGHT:
									setAnime(turnBID, 1, 0, Speed);
									MoveDirection = ObjectDirection.LEFT;
									break;
							}
							nowTurn++;
							break;
						// Reached after the turn-end animation; resumes flying and clears nowTurn.
						default:
							if(bodySS.AnimeEndFlag) {
								switch(MoveDirection) {
									case ObjectDirection.LEFT:
										setAnime(flyID, 1, 0, Speed);
										break;
									case ObjectDirection.RIGHT:
										setAnime(flyID + 1, 1, 0, Speed);
										break;
								}
								playSE(157, 1.0f, 1.1f);
								nowTurn = 0;
							}
							break;
					}
				}
				break;
			case FlowZoneName.CHECK_ASSAULT:
				//回転Roop
				switch(rotateDir) {
					case ObjectDirection.LEFT:
						addDeg -= baseAddDeg * 0.1f;
						if(addDeg < 0.0f) {
							addDeg = 0.0f;
						}
						break;
					case ObjectDirection.RIGHT:
						addDeg += baseAddDeg * 0.1f;
						if(addDeg > 0.0f) {
							addDeg = 0.0f;
						}
						break;
				}
				if(bodySS.AnimeEndFlag) {
					//startAss
					startAssault();
					setFlyingAnime();
				}
				else {
					rotateAction();
				}
				break;
			case FlowZoneName.ASSAULTING:
				
				// Speed rises by 7.5% of maxSpd per frame and reaches it on the 14th frame; hSpeed
				// and vSpeed are rewritten only during this ramp.
				if(maxSpd > asSpd) {
					asSpd += maxSpd * 0.075f;
					if(asSpd > maxSpd) {
						asSpd = maxSpd;
					}
					hSpeed = asSpd * Mathf.Cos(assRad);
					vSpeed = asSpd * Mathf.Sin(assRad);
				}
				else if(checkAssault()) {
					fz = FlowZoneName.RETURNING;
				}
				
				if(bodySS.AnimeEndFlag) {
					setFlyingAnime();
				}
				break;
			case FlowZoneName.RETURNING:
				// Brakes by 2.5% of maxSpd per frame, about 40 frames from full speed, clamping to
				// exactly 0 and stopping.
				if(asSpd > 0.0f) {
					asSpd -= maxSpd * 0.025f;
					if(asSpd < 0.0f) {
						asSpd = 0.0f;
						hSpeed = 0.0f;
						vSpeed = 0.0f;
					}
					else {
						hSpeed = asSpd * Mathf.Cos(assRad);
						vSpeed = asSpd * Mathf.Sin(assRad);
					}
				}
				
				if(bodySS.AnimeEndFlag) {
					Vector3 playerPos = pl.getPlayerPositon();
					switch(nowTurn) {
						case 0:
							switch(MoveDirection) {
								case ObjectDirection.LEFT:
									if(actionPosition.x < centerPos.x) {
										setAnime(turnAID, 1, 0, Speed);
										nowTurn = 1;
									}
									else if(asSpd < 0.01f) {
										if(hardMode && asCnt < 1) {
											if(playerPos.x < actionPosition.x) {
												playSE(28, 1.0f, 0.6f);
												setAnime(startID, 1, 0, Speed);
												count = 0;
												asCnt = 0;
												startAssault();
											}
											asCnt++;
										}
										if(fz == FlowZoneName.RETURNING) {
											backToCircle();
										}
									}
									break;
								case ObjectDirection.RIGHT:
									if(actionPosition.x > centerPos.x) {
										setAnime(turnAID + 1, 1, 0, Speed);
										nowTurn = 1;
									}
									else if(asSpd < 0.01f) {
										if(hardMode && asCnt < 1) {
											if(playerPos.x > actionPosition.x) {
												playSE(28, 1.0f, 0.6f);
												setAnime(startID + 1, 1, 0, Speed);
												count = 0;
												asCnt = 0;
												startAssault();
											}
											asCnt++;
										}
										if(fz == FlowZoneName.RETURNING) {
											backToCircle();
										}
									}
									break;
							}
							break;
						case 1:
							switch(MoveDirection) {
								case ObjectDirection.LEFT:
									MoveDirection = ObjectDirection.RIGHT;
									setAnime(turnBID + 1, 1, 0, Speed);
									break;
								case ObjectDirection.RIGHT:
									MoveDirection = ObjectDirection.LEFT;
									setAnime(turnBID, 1, 0, Speed);
									break;
							}
							nowTurn++;
							break;
						default:
							switch(MoveDirection) {
								case ObjectDirection.LEFT:
									setAnime(flyID, 1, 0, Speed);
									break;
								case ObjectDirection.RIGHT:
									setAnime(flyID + 1, 1, 0, Speed);
									break;
							}
							playSE(157, 1.0f, 1.1f);
							nowTurn = 0;
							break;
					}
				}
				break;
			//ここからDead
			case FlowZoneName.DEAD:
				
				// Advances fz to the next state and plays the dead animation at speed 1.0 for the
				// current facing.
				fz++;
				switch(MoveDirection) {
					case ObjectDirection.LEFT:
						setAnime(deadID, 1, 0, 1.0f);
						break;
					case ObjectDirection.RIGHT:
						setAnime(deadID + 1, 1, 0, 1.0f);
						break;
				}
				break;
			case FlowZoneName.DEADING:
				
				// Restores the damage colour until the body's red falls below 0.08, then switches
				// both sprites to DEC blend with black colour and calls taskDeadNoFlag.
				recoverEnemyDamageColor();
				if(bodySS.red < 0.08f) {
					headSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
					bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
					headSS.setColor(1, 0, 0, 0);
					bodySS.setColor(1, 0, 0, 0);
					taskDeadNoFlag();
					fz++;
				}
				break;
			case FlowZoneName.DEAD_TASKOUT:
				break;
		}
		
		// Runs in every state, death included: both sprites update and the head is reattached to
		// the body at the neck joints.
		headSS.forceUpdate();
		bodySS.forceUpdate();
		headSS.jointToOtherParts(n2b, b2n);
		return true;
	}
	
	public override bool groundBack(){
		// Before the death states HP is refilled to maxHp every frame, so damage here is undone;
		// mainOutCallBack is what zeroes it.
		if(fz < deadSta) {
			nowHp = maxHp;
		}
		return true;
	}
	
	public override void groundInit(){
		// Both sprites start inactive in ADD blend with colour (1,0,0,0) and are activated in
		// resetActionCharacter.
		width = 38.0f;
		height = 32.0f;
		gravity = 0.125f;
		
		headSS = SSContainers[0];
		headSS.initSSData();
		headSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		headSS.setColor(1, 0, 0, 0);
		headSS.setAnimeActive(false);
		
		bodySS = SSContainers[1];
		bodySS.initSSData();
		bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		bodySS.setColor(1, 0, 0, 0);
		bodySS.setAnimeActive(false);
		
		headSS.setTargetRoot(bodySS);
		
		vedrMain.setFernir(this);
		
		//anime名の取得
		startID = bodySS.getAnimeIndexNo("startL");
		waitID = bodySS.getAnimeIndexNo("waitL");
		cryID = bodySS.getAnimeIndexNo("cryL");
		flyID = bodySS.getAnimeIndexNo("flyL");
		turnAID = bodySS.getAnimeIndexNo("turnL");
		turnBID = bodySS.getAnimeIndexNo("turnEndL");
		deadID = bodySS.getAnimeIndexNo("deadL");
		
		//Jointの取得
		headJoint = headSS.getPartsJointObject("joint_head");
		n2b = headSS.getPartsJointObject("joint_neck");
		b2n = bodySS.getPartsJointObject("joint_neck");
		
		pl = sys.getPlayer();
		
		vedrMain.setHeadJoint(headJoint);
		
		setCenterHeightMode(1);
		
		// resetActionCharacter proceeds only while nowHp is above 0.
		nowHp = 1;
	}
	
	protected override bool resetParameter(){
		if(base.resetParameter()){
			// Level-scaled values are recomputed only when the base reset succeeds; on failure the
			// caller removes the task.
			asPow = getLevelModValue(baseAssaultPower, hardestAssaultPower);
			intervalFrame = getLevelModValue(baseAssaultIntervalFrame, hardestAssaultIntervalFrame);
			return true;
		}
		return false;
	}
	
	public override void resetActionCharacter(bool total_reset){
		// A total reset revives the object with HP 1; otherwise an object at HP 0 is removed with
		// taskOut.
		if ( total_reset ){
			nowHp = 1;
		}
		
		if(nowHp > 0) {
			if(resetParameter()) {
				groundReset();
				// Wakes the main object in the same reset so both restart in START.
				vedrMain.resetWakeUp();
				
				fz = FlowZoneName.START;
				hSpeed = 0;
				vSpeed = 0;
				headSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				headSS.setColor(1, 0, 0, 0);
				headSS.setAnimeActive(true);
				bodySS.setColor(1, 0, 0, 0);
				bodySS.setAnimeActive(true);
				
				//パラメータ調整
				baseAddDeg = 1.2f * Speed;
				addDeg = 0;
				maxSpd = 8.0f * Speed;
				centerPos.z = actionPosition.z;
				// Centre of the view limits; the main object centres its larger ellipse the same
				// way.
				centerPos.x = (myView.LimitLeft + myView.LimitRight) * 0.5f;
				centerPos.y = (myView.LimitTop + myView.LimitBottom) * 0.5f;
				
				nodropitems = true;
				
				nowTurn = 0;
				switch(MoveDirection) {
					case ObjectDirection.LEFT:
						setAnime(waitID, 1, 0, Speed);
						break;
					case ObjectDirection.RIGHT:
						setAnime(waitID + 1, 1, 0, Speed);
						break;
				}
				locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.FARCUT_AREAOUT;
				
				// Normal depth until START ends and moves the object to the front.
				zDrawOffset = 0.0f;
				
				hardMode = (nowGameLevel >= hardModeDifficulty);
			}
			else {
				taskOut();
			}
		}
		else {
			taskOut();
		}
	}
	
	/// <summary>
	/// Gives up this character and the task.	
	/// Use this function to completely destroy the character.　Takes as much time as you need.	
	/// You should be careful killing "gimmickOut" characters. Careless killing may cause the game to crash.
	/// </summary>
	public override void taskOut() {
		// Also removes the main object.
		base.taskOut();
		vedrMain.hideMain();
	}
	
	public override void stopTask(bool stop) {
		// The main object's own stopTask and hideSpriteStudio overrides are empty, so these
		// forwarders are the path to its base behaviour.
		base.stopTask(stop);
		vedrMain.mainStopTask(stop);
	}
	public override void hideSpriteStudio() {
		base.hideSpriteStudio();
		vedrMain.mainHideSpriteStudio();
	}
	
	public override void Final(){
		// Releases colour blends and references before the base finalizer.
		headSS.destroyColorBlend();
		headSS = null;
		bodySS.destroyColorBlend();
		bodySS = null;
		headJoint = null;
		n2b = null;
		b2n = null;
		base.Final();
	}
}
