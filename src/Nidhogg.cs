/*
 * Drives a flying boss built from five SpriteStudioContainer layers: head, body, tail and wing are
 * re-attached to the body's joints every frame, and a separate jet layer replaces them during the
 * dash. groundInit resolves the layers, joints, animation indices and screen anchor points once.
 * resetActionCharacter then derives frame timings from Speed and places the boss above the camera.
 * groundFirst runs a per-frame state machine on fz and the shared counter actionCount: park, pick
 * an attack or turn, fire, jet dash, charge blades, and the death fade. groundBack sends it into
 * the death branch once HP runs out.
 */
using UnityEngine;
using L2MobTask;

/** ニドヘッグ（イド4章ボス：左向き）
 * 炎2種
 * 翼突進
 * 突撃
 * */
public class Nidhogg : GroundCharacter{
	/** 体本体 */
	private SpriteStudioContainer bodySS;
	/** 尻尾 */
	private SpriteStudioContainer tailSS;
	/** 頭 */
	private SpriteStudioContainer headSS;
	/** 翼 */
	private SpriteStudioContainer wingSS;
	/** 噴射口 */
	private SpriteStudioContainer jetSS;
	
	/** ヘッド、首 → ボディ、首 */
	private GameObject h2b;
	/** ボディ、首 → ヘッド、首 */
	private GameObject b2h;
	/** テール、付け根 → ボディ、付け根 */
	private GameObject t2b;
	/** ボディ、付け根 → テール、付け根 */
	private GameObject b2t;
	/** ウィング、付け根 → ボディ、付け根 */
	private GameObject w2b;
	/** ボディ、付け根 → ウィング、付け根 */
	private GameObject b2w;
	
	/** 頭オブジェの位置 */
	private GameObject headParts;
	/// <summary>
	/// Holds the last blade spawned in the charge attack; state 7 waits on it before ending the
	/// charge.
	/// </summary>
	private NidHoggBlade bladeObj;
	
	public GameObject FirePrefab;
	public GameObject BladePrefab;

	/// <summary>
	/// Hardest* and Base* values are both passed to getLevelModValue in resetParameter; the results
	/// go into the matching private fields.
	/// </summary>
	public int HardestJetDamage;
	public int HardestFireDamage;
	public int HardestBladeDamage;
	/** 攻撃力修正 */
	private int BodyDamage;
	public int BaseJetDamage = 32;
	private int JetDamage;
	public int BaseFireDamage = 4;
	private int FireDamage;
	public int BaseBladeDamage = 8;
	private int BladeDamage;
	
	/// <summary>
	/// Shared per-state frame counter or sub-step index; each transition between fz states resets
	/// it to 0.
	/// </summary>
	private int actionCount;
	
	/// <summary>
	/// Attack rotation: 0 leads to fire, 1 to charge, 2 to the jet dash, and then back to 0.
	/// Turning around does not advance it.
	/// </summary>
	private int atkPhase;
	
	//ニド側のアニメ
	private int chargeEndId;
	/// <summary>
	/// Each index is the left-facing animation; the right-facing one is stored at index + 1.
	/// </summary>
	private int chargeId;
	private int chargeStartId;
	private int deadId;
	private int fireId;
	private int loopId;
	private int turnId;
	
	//ジェットのオフセット
	private int tempAnimeID;
	
	/** 待機時間 */
	private int moveWait;
	/// <summary>
	/// Wait in state 1 before the boss picks a turn or an attack.
	/// </summary>
	private int branchWait;
	
	//噴射系変数
	/** 噴射開始から噴射終了までの移動時間 */
	private int jetFrame;
	/// <summary>
	/// jetSpeed is signed: negative while dashing leftward from the right start point, positive the
	/// other way.
	/// </summary>
	private int jetId;
	private float jetSpeedBase,jetSpeed;
	/// <summary>
	/// Coefficients of the dash parabola y = jetC * (x - jetA)^2 + jetB.
	/// </summary>
	private float jetA, jetB, jetC;
	
	/** ボディの待機場所 */
	private Vector2 leftPos, rightPos;
	/** ボディのジェット加速開始位置 */
	private Vector2 leftJetPos, rightJetPos;
	
	/// <summary>
	/// Makes state 0 play its sound effect only on the first frame after a reset.
	/// </summary>
	private bool firstMove;
	/// <summary>
	/// Fade values for the sprite camera tint during the final death state.
	/// </summary>
	private float totalAlpha,totalColor;
	
	public int hardModeDifficulty;
	private bool hardmode;
	
	protected override bool resetParameter(){
		if(base.resetParameter()){
			// The boss's contact damage in bodyAttackPower is saved here so it can be restored
			// after the jet dash overrides it.
			BladeDamage = getLevelModValue(BaseBladeDamage,HardestBladeDamage);
			FireDamage = getLevelModValue(BaseFireDamage,HardestFireDamage);
			JetDamage = getLevelModValue(BaseJetDamage,HardestJetDamage );
			BodyDamage = bodyAttackPower;
			weaponAttackPower = FireDamage;
			// hardmode becomes true once the game level reaches hardModeDifficulty.
			hardmode = sys.getGameLevel() >= hardModeDifficulty;
			return true;
		}
		return false;
	}
	
	public override void groundInit(){
		height = 80;
		width = 80;
		
		preLocMode = LocationMode.GROUND;
		actionCount = 0;
		atkPhase = 0;
		
		gravity = 0.25f;
		
		// SSContainers must be ordered head, body, tail, wing, jet; every later call depends on
		// these slots.
		pl = sys.getPlayer();
		headSS = SSContainers[0];
		bodySS = SSContainers[1];
		tailSS = SSContainers[2];
		wingSS = SSContainers[3];
		jetSS = SSContainers[4];
		
		headSS.startColorBlend();
		bodySS.startColorBlend();
		tailSS.startColorBlend();
		wingSS.startColorBlend();
		jetSS.startColorBlend();
		
		//頭、尾、羽のデータを持つゲームオブジェクトを、資料の参照点用SSをボディのAを持つゲームオブジェクトに転回させる
		headSS.setTargetRoot(bodySS);
		tailSS.setTargetRoot(bodySS);
		wingSS.setTargetRoot(bodySS);
		
		//頭の首ジョイント
		h2b = headSS.getPartsJointObject("joint_Neck");
		//体(neck)の子供(Head) → 頭
		b2h = bodySS.getPartsJointObject("joint_Neck");
		
		//尾の付け根ジョイント
		t2b = tailSS.getPartsJointObject("joint_Tail");
		//ニド本体(Tailroot)の子供(Tail) → ボディ付け根
		b2t = bodySS.getPartsJointObject("joint_Tail");
		
		//羽の付け根ジョイント
		w2b = wingSS.getPartsJointObject("joint_Wing");
		//ニド本体(Wingroot)の子供(Wing) → ボディ付け根
		b2w = bodySS.getPartsJointObject("joint_Wing");
		
		jetId = jetSS.getAnimeIndexNo("JetL");
		
		chargeEndId = bodySS.getAnimeIndexNo("chargeEndL");
		chargeId = bodySS.getAnimeIndexNo("chargeL");
		chargeStartId = bodySS.getAnimeIndexNo("chargeStartL");
		deadId = bodySS.getAnimeIndexNo("deadL");
		fireId = bodySS.getAnimeIndexNo("fireL");
		loopId = bodySS.getAnimeIndexNo("loopL");
		turnId = bodySS.getAnimeIndexNo("turnL");
		
		headParts = headSS.getPartsJointObject("fire");
		// The boss starts 200 units above the camera centre, so state 0 eases it down to its park
		// point.
		startPosition.y = myView.CameraY + 200f;
		startPosition.x = myView.CameraX;
		startPosition.z = transform.position.z;
		
		headSS.setAnimeActive(false);
		bodySS.setAnimeActive(false);
		tailSS.setAnimeActive(false);
		wingSS.setAnimeActive(false);
		jetSS.setAnimeActive(false);
		
		headSS.setTargetRoot(bodySS);
		tailSS.setTargetRoot(bodySS);
		wingSS.setTargetRoot(bodySS);
		
		//左右の待機場所を決める
		leftPos = new Vector2(myView.CameraX - 100f, myView.CameraY + 20f);
		rightPos = new Vector2(myView.CameraX + 100f, myView.CameraY + 20f);
		
		// Jet start points are 380 units out and 180 up, off to each side of the parking spots.
		leftJetPos = new Vector2(myView.CameraX - 380f, myView.CameraY + 180f);
		rightJetPos = new Vector2(myView.CameraX + 380f, myView.CameraY + 180f);
		
		// Worked example: rive = 380 and the rise is (CameraY + 180) - (CameraY - 60) = 240, so
		// jetC = 240 / 144400 ≈ 0.00166. The arc passes through both jet start points and bottoms
		// out 60 below the camera centre.
		jetA = myView.CameraX;
		jetB = myView.CameraY - 60f;
		float rive = rightJetPos.x - jetA;
		jetC = (rightJetPos.y - jetB) / (rive * rive);
		
		actionCount = 0;
		
		// A positive HP lets the reset that follows continue instead of removing the task.
		nowHp = 1;
	}
	
	public override void resetActionCharacter(bool total_reset){
		if(total_reset){
			nowHp = 1;
		}
		
		if(nowHp > 0){
			if(resetParameter()){
				// Clamping Speed to at least 0.1 keeps the divisions below positive and finite; at
				// the minimum, moveWait becomes 600 frames.
				if(Speed <= 0){
					Speed = 0.1f;
				}

				getL2Core().ScrollSystem.setSpriteStudioCameraActive(false);
				zDrawOffset = 0f;

				firstMove = true;
				
				// At Speed 1: moveWait is 60 frames, branchWait is 20 and jetFrame is 80.
				moveWait = (int)(60f / Speed);
				branchWait = (int)(20f / Speed);
				jetFrame = (int)(80f / Speed);
				
				// At Speed 1 this is 760 / 80 = 9.5 units per frame, so the dash covers exactly
				// start to start in jetFrame frames.
				jetSpeedBase = (rightJetPos.x - leftJetPos.x);
				if(jetFrame != 0){
					jetSpeedBase /= jetFrame;
				}
				
				actionPosition = startPosition;

				atkPhase = 0;

				int animeType = loopId;
				
				headSS.setAnimeActive(true);
				bodySS.setAnimeActive(true);
				tailSS.setAnimeActive(true);
				wingSS.setAnimeActive(true);
				jetSS.setAnimeActive(false);
				
				//待機位置に移動するように
				if(pl.getPlayerPositon().x < actionPosition.x){
					MoveDirection = ObjectDirection.LEFT;
					wingSS.setAnime(2, 0);
				}
				else{
					MoveDirection = ObjectDirection.RIGHT;
					wingSS.setAnime(2, 0);
					animeType++;
				}
				
				headSS.setAnime(animeType,0,0,Speed);
				bodySS.setAnime(animeType,0,0,Speed);
				tailSS.setAnime(animeType,0,0,Speed);
				
				preLocMode = LocationMode.FLY;
				locMode = LocationMode.FLY;
				
				fz = 0;
			}
			else{
				taskOut();
			}
		}
		else{
			taskOut();
		}
	}
	
	/// <summary>
	/// Spawns three fireballs, each 10 units from the head's "fire" joint along its launch angle.
	/// Angles are in degrees with 270 pointing straight down: 220–260 fans down-left and 280–320
	/// fans down-right. Each angle is converted to radians and passed to the fireball together with
	/// FireDamage and Speed.
	/// </summary>
	private void shotTripleFire(){
		GameObject Bullet;
		NidHoggFire fireCs;
		float rv = 10f;
		Vector3 basePosition = headParts.transform.position;
		basePosition.z += 1f;
		Vector3 fireP;
		float[] angles = new float[3];
		switch(MoveDirection){
		case ObjectDirection.LEFT:
			angles[0] = 260f;
			angles[1] = 240f;
			angles[2] = 220f;
			break;
		default:
			angles[0] = 280f;
			angles[1] = 300f;
			angles[2] = 320f;
			break;
		}
		float fireRot;
		for(int i=0;i<3;i++){
			fireRot = angles[i] / 180f * Mathf.PI;
			Bullet = GameObject.Instantiate(FirePrefab) as GameObject;
			fireP = basePosition;
			// Worked example: relative to the joint, z becomes -4, -3.9 and -3.8 for i = 0, 1 and
			// 2, giving each fireball its own depth.
			fireP.z -= 5f - 0.1f * i;
			fireP.x += rv * Mathf.Cos(fireRot);
			fireP.y += rv * Mathf.Sin(fireRot);
			Bullet.transform.position = fireP;
			fireCs = Bullet.GetComponent<NidHoggFire>();
			fireCs.setFireParameter(
				FireDamage,
				Speed,
				fireRot
			);
			fireCs.initTask();
		}
	}
	
	/*
	 * 死ぬとちょと透明になる、死亡モードに入ると色が赤くなる
	 */
	protected override void enemyDownColorChange(){
		// Sinks the boss and fades it each frame. Alpha drops 0.0025 per frame, about 400 frames
		// from 1, while head red drops 0.08 per frame and clamps at 0. The task is removed once
		// alpha reaches 0. Nothing happens while actionCount is 0.
		float color = bodySS.alpha;
		if(actionCount == 0){
			return;
		}
		actionPosition.y -= 0.1f;
		if(color > 0.0f){
			color -= 0.0025f;
			if(color > 0.0f){
				float r = headSS.red;
				if(r > 0f){
					r = headSS.red - 0.08f;
					if(r < 0f){
						r = 0f;
					}
				}
				headSS.setColor(color,r,0,0f);
				bodySS.setColor(color,0,0,0f);
				tailSS.setColor(color,0,0,0f);
				wingSS.setColor(color,0,0,0f);
			}
			else{
				taskOut();
			}
		}
		else{
			taskOut();
		}
	}

	public override bool groundFirst(){
		
		// Every branch that moves actionPosition ends with dockSS so the limbs follow the body,
		// except the jet frames, where only jetSS is active.
		switch(fz){
			/** 待機 */
			case 0:
				//左
				switch(MoveDirection){
				case ObjectDirection.LEFT:
					// The boss eases 1/15 of the remaining distance per frame; a left-facing boss
					// heads for rightPos.
					actionPosition.x += (rightPos.x - actionPosition.x) / 15f;
					actionPosition.y += (rightPos.y - actionPosition.y) / 15f;
					break;
				//右
				case ObjectDirection.RIGHT:
					actionPosition.x += (leftPos.x - actionPosition.x) / 15f;
					actionPosition.y += (leftPos.y - actionPosition.y) / 15f;
					break;
				}
				
				if(firstMove){
					firstMove = false;
					//合体音通知SE
					getL2Core().seManager.playSE(gameObject,87, 1f, 1.05f);
				}
				// After moveWait frames the boss moves on to choosing a turn or an attack.
				actionCount++;
				if(actionCount > moveWait){
					actionCount = 0;
					fz = 1;
				}
				dockSS();
				break;
			/** 攻撃種類選択＆プレイヤーを向く */
			case 1:
				//プレイヤーを向くために少し待つ
				actionCount++;
				if(actionCount > branchWait){
					actionCount = 0;
					Vector3 plpos = pl.getPlayerPositon();
					switch(MoveDirection){
					//左
					case ObjectDirection.LEFT:
						// If the player is less than 60 units ahead in the facing direction, or
						// behind, the boss turns instead of attacking; atkPhase is left as it was.
						if((actionPosition.x - plpos.x) < 60){
							fz = 2;
							MoveDirection = ObjectDirection.RIGHT;
							bodySS.setCompletionAnime(turnId,5,5,Speed);
							headSS.setCompletionAnime(turnId,5,5,Speed);
							tailSS.setCompletionAnime(turnId,15,15,Speed);
							break;
						}
						switch(atkPhase){
						case 0:
							headSS.setCompletionAnime(fireId,0,5,Speed);
							// Here tempAnimeID holds a full animation index (fireId or fireId+1);
							// in the charge and jet branches it holds only the 0/1 facing offset.
							tempAnimeID = fireId;
							fz = 3;
							atkPhase = 1;
							break;
						case 1:
							tempAnimeID = 0;
							bodySS.setCompletionAnime(chargeStartId,1,5,Speed);
							headSS.setCompletionAnime(chargeStartId,1,5,Speed);
							fz = 6;
							atkPhase = 2;
							break;
						default:
							tempAnimeID = 0;
							fz = 4;//移動し終わったら噴射口展開
							// The jet dash first goes to state 4 to ease to the jet start point.
							jetSpeed = -jetSpeedBase;
							atkPhase = 0;
							break;
						}
						break;
					//右
					case ObjectDirection.RIGHT:
						if((actionPosition.x - plpos.x) > -60){
							fz = 2;
							MoveDirection = ObjectDirection.LEFT;
							bodySS.setCompletionAnime(turnId+1,5,5,Speed);
							headSS.setCompletionAnime(turnId+1,5,5,Speed);
							tailSS.setCompletionAnime(turnId+1,15,15,Speed);
							break;
						}
						switch(atkPhase){
						case 0:
							headSS.setCompletionAnime(fireId+1,0,5,Speed);
							tempAnimeID = fireId+1;
							fz = 3;
							atkPhase = 1;
							break;
						case 1:
							tempAnimeID = 1;
							bodySS.setCompletionAnime(chargeStartId+1,1,5,Speed);
							headSS.setCompletionAnime(chargeStartId+1,1,5,Speed);
							fz = 6;
							atkPhase = 2;
							break;
						default:
							tempAnimeID = 1;
							fz = 4;//移動し終わったら噴射口展開
							jetSpeed = jetSpeedBase;
							atkPhase = 0;
							break;
						}
						break;
					}
				}
				dockSS();
				break;
			/** 向き変え */
			case 2:
				// Turn sequence: wait for the body's completion animation, play the head and body
				// turn, then wait for the tail and play its turn, then restore the loop and park
				// again. The turn animation used is the one for the side being turned away from.
				switch(actionCount){
				case 0:
					if(bodySS.AnimeEndFlag){
						int timpAnimeId = turnId;
						switch(MoveDirection){
						case ObjectDirection.LEFT:
							timpAnimeId += 1;
							break;
						}
						actionCount = 1;
						headSS.setAnime(timpAnimeId,1,5,Speed);
						bodySS.setAnime(timpAnimeId,1,5,Speed);
					}
					break;
				//tail
				case 1:
					if(tailSS.AnimeEndFlag){
						int timpAnimeId = turnId;
						switch(MoveDirection){
						case ObjectDirection.LEFT:
							timpAnimeId += 1;
							break;
						}
						actionCount = 2;
						tailSS.setAnime(timpAnimeId,1,15,Speed);
					}
					break;
				default:
					if(bodySS.AnimeEndFlag){
						int timpAnimeId = loopId;
						switch(MoveDirection){
						case ObjectDirection.LEFT:
							break;
						case ObjectDirection.RIGHT:
							timpAnimeId += 1;
							break;
						}
						headSS.setAnime(timpAnimeId,0,0,Speed);
						bodySS.setAnime(timpAnimeId,0,0,Speed);
						tailSS.setAnime(timpAnimeId,0,0,Speed);
						actionCount = 0;
						fz = 0;
					}
					break;
				}
				
				switch(MoveDirection){
				//左
				case ObjectDirection.LEFT:
					actionPosition.x += (rightPos.x - actionPosition.x) / 10f;
					actionPosition.y += (rightPos.y - actionPosition.y) / 10f;
					break;
				case ObjectDirection.RIGHT:
					actionPosition.x += (leftPos.x - actionPosition.x) / 10f;
					actionPosition.y += (leftPos.y - actionPosition.y) / 10f;
					break;
				}
				dockSS();
				break;
			/** 炎 */
			case 3:
				// Two volleys: steps 0–2 fire once when the head passes frame 29, steps 3–4 repeat
				// it, and step 5 restores the loop. That makes six fireballs, after which the boss
				// returns to state 1 without parking again.
				switch(actionCount){
				case 0:
				case 3:
					if(headSS.AnimeEndFlag){
						headSS.setAnime(tempAnimeID,1,0,Speed);
						actionCount++;
					}
					break;
				case 1:
					//29フレームで放出
					if(headSS.getCurrentFrameNo() > 29){
						actionCount++;
						shotTripleFire();
					}
					break;
				case 2:
					if(headSS.AnimeEndFlag){
						headSS.setCompletionAnime(tempAnimeID,0,2,Speed);
						actionCount++;
					}
					break;
				case 4:
					//29フレームで放出
					if(headSS.getCurrentFrameNo() > 29){
						actionCount++;
						shotTripleFire();
					}
					break;
				default:
					if(headSS.AnimeEndFlag){
						switch(MoveDirection){
						case ObjectDirection.LEFT:
							headSS.setAnime(loopId,0,0,Speed);
							break;
						default:
							headSS.setAnime(loopId+1,0,0,Speed);
							break;
						}
						actionCount = 0;
						fz = 1;
					}
					break;
				}
				dockSS();
				break;
			/** 噴射口展開 */
			case 4:
				switch(MoveDirection){
				//左
				case ObjectDirection.LEFT:
					actionPosition.x += (rightJetPos.x - actionPosition.x) / 15f;
					actionPosition.y += (rightJetPos.y - actionPosition.y) / 15f;
					break;
				case ObjectDirection.RIGHT:
					actionPosition.x += (leftJetPos.x - actionPosition.x) / 15f;
					actionPosition.y += (leftJetPos.y - actionPosition.y) / 15f;
					break;
				}
				actionCount++;
				// After moveWait frames easing toward the jet start, the four body layers hide and
				// the jet layer takes over, using the 0/1 offset from state 1.
				if(actionCount > moveWait){
					actionCount = 0;
					fz++;
					headSS.setAnimeActive (false);
					bodySS.setAnimeActive (false);
					tailSS.setAnimeActive (false);
					wingSS.setAnimeActive (false);
					jetSS.setAnimeActive(true);
					jetSS.setAnime(jetId+tempAnimeID,1,0,Speed);
					//噴射時噴射音
					getL2Core().seManager.playSE(gameObject,148);
				}
				else{
					dockSS();
				}
				break;
			/** ジェット噴射 */
			case 5:
				actionCount++;
				// Contact damage is raised to JetDamage for the whole dash and restored to
				// BodyDamage when it ends.
				bodyAttackPower = JetDamage;
				switch(MoveDirection){
				//左
				case ObjectDirection.LEFT:
					// Worked example: at Speed 1 a left-facing dash goes from rightJetPos.x down
					// 9.5 per frame and reaches leftJetPos.x at frame 80. x keeps advancing until
					// the jet animation also ends.
					actionPosition.x = rightJetPos.x + jetSpeed * actionCount;
					break;
				//右
				case ObjectDirection.RIGHT:
					actionPosition.x = leftJetPos.x + jetSpeed * actionCount;
					break;
				}
				// y follows the parabola set up in groundInit, so the body swoops down to 60 below
				// the camera centre and rises again.
				float rize = actionPosition.x - jetA;
				actionPosition.y = (float)(rize * rize * jetC + jetB);
				
				//演出のループが終わったら終了
				if(jetSS.AnimeEndFlag && actionCount >= jetFrame){
					headSS.setAnimeActive (true);
					bodySS.setAnimeActive (true);
					tailSS.setAnimeActive (true);
					wingSS.setAnimeActive (true);
					jetSS.setAnimeActive(false);
					switch(MoveDirection){
					//左
					case ObjectDirection.LEFT:
						MoveDirection = ObjectDirection.RIGHT;
						tempAnimeID = 1;
						break;
					//右
					case ObjectDirection.RIGHT:
						MoveDirection = ObjectDirection.LEFT;
						tempAnimeID = 0;
						break;
					}
					headSS.setAnime(loopId+tempAnimeID,0,0,Speed);
					bodySS.setAnime(loopId+tempAnimeID,0,0,Speed);
					tailSS.setAnime(loopId+tempAnimeID,0,0,Speed);
					wingSS.setAnime(2,0,0,Speed);
					dockSS();
					actionCount = 0;
					fz = 0;
					bodyAttackPower = BodyDamage;
				}
				break;
			/** チャージ */
			case 6:
				switch(actionCount){
				case 0:
					if(bodySS.AnimeEndFlag){
						actionCount++;
						bodySS.setAnime(chargeStartId+tempAnimeID,1,1,Speed);
						headSS.setAnime(chargeStartId+tempAnimeID,1,1,Speed);
						//溜めSE鳴らすだけ鳴らす
						getL2Core().seManager.playSE(gameObject,113, 1f, 0.78f);
					}
					break;
				case 1:
					if(bodySS.AnimeEndFlag){
						actionCount = 0;
						fz++;
						
						bodySS.setAnime(chargeId+tempAnimeID,0,0,Speed);
						headSS.setAnime(chargeId+tempAnimeID,0,0,Speed);
						// Two blades start at the body, one with each direction value; bladeObj
						// keeps the second one set up, which state 7 polls.
						GameObject blade = GameObject.Instantiate(BladePrefab) as GameObject;
						GameObject blade2 = GameObject.Instantiate(BladePrefab) as GameObject;
						
						blade2.transform.position = actionPosition;
						bladeObj = blade2.GetComponent<NidHoggBlade>();
						bladeObj.setBladeParameter(
							ObjectDirection.RIGHT,
							MoveDirection,
							Speed,
							BladeDamage
						);
						bladeObj.initTask();
						
						blade.transform.position = actionPosition;
						bladeObj = blade.GetComponent<NidHoggBlade>();
						bladeObj.setBladeParameter(
							ObjectDirection.LEFT,
							MoveDirection,
							Speed,
							BladeDamage
						);
						bladeObj.initTask();
					}
					break;
				}
				dockSS();
				break;
			/** チャージ終了モーション */
			case 7:
				// The charge-end animation starts only when that blade reports isChargeEnd.
				if(bladeObj.isChargeEnd()){
					actionCount = 0;
					fz++;
					//SE鳴らすだけ鳴らす
					getL2Core().seManager.playSE(gameObject,119, 1f, 0.88f);
					bodySS.setAnime(chargeEndId+tempAnimeID,1,0,Speed);
					headSS.setAnime(chargeEndId+tempAnimeID,1,0,Speed);
				}
				dockSS();
				break;
			/** ループモーション */
			case 8:
				if(bodySS.AnimeEndFlag){
					// Returns to parking in state 0 with the loop matching the current facing.
					bodySS.setAnime(loopId+tempAnimeID,0,0,Speed);
					headSS.setAnime(loopId+tempAnimeID,0,0,Speed);
					fz = 0;
				}
				dockSS();
				break;
			/** 死亡モーション */
			case DeadSTANo:
				switch(MoveDirection){
				case ObjectDirection.LEFT:
					tempAnimeID = 0;
					break;
				default:
					tempAnimeID = 1;
					break;
				}
				headSS.setAnimeActive (true);
				bodySS.setAnimeActive (true);
				tailSS.setAnimeActive (true);
				wingSS.setAnimeActive (true);
				jetSS.setAnimeActive(false);
				headSS.setCompletionAnime(deadId+tempAnimeID,0,5,Speed);
				bodySS.setCompletionAnime(deadId+tempAnimeID,0,5,Speed);
				tailSS.setCompletionAnime(deadId+tempAnimeID,0,5,Speed);
				wingSS.setCompletionAnime(wingSS.getAnimeIndexNo("dead"),0,5,Speed);
				playSE(138,1f,0.85f);
				
				bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				tailSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				wingSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				
				totalAlpha = 1f;
				totalColor = 1f;
				bodySS.setColor(1f,0f,0f,0f);
				tailSS.setColor(1f,0f,0f,0f);
				wingSS.setColor(1f,0f,0f,0f);
				
				dockSS();
				
				getL2Core().ScrollSystem.setSpriteStudioCameraActive(true);
				getL2Core().ScrollSystem.getSSCameraControll().setColor(1f,1f,1f,1f);
				zDrawOffset += getL2Core().ScrollSystem.SpriteStudioLayerZ;
				actionCount = 0;
				changeEnemyDamageColor();
				fz++;
				break;
			/** 残像消え */
			case DeadSTANo + 1:
				actionPosition.y -= 0.1f;
				recoverEnemyDamageColor();
				switch(actionCount){
				case 0:
					if(bodySS.AnimeEndFlag){
						headSS.setAnime(deadId+tempAnimeID,1);
						bodySS.setAnime(deadId+tempAnimeID,1);
						tailSS.setAnime(deadId+tempAnimeID,1);
						actionCount++;
					}
					break;
				default:
					// totalColor reaches 0 in about 7 frames, while totalAlpha drops below 0 after
					// about 63. The sprite camera is then turned off and the task ends.
					totalColor -= 0.16f;
					if(totalColor < 0f){
						totalColor = 0f;
					}
					
					totalAlpha -= 0.016f;
					if(totalAlpha < 0f){
						getL2Core().ScrollSystem.setSpriteStudioCameraActive(false);
						zDrawOffset = 0f;
						taskDead();
						taskOut();
					}
					else{
						getL2Core().ScrollSystem.getSSCameraControll().setColor(totalAlpha,1f,totalColor,totalColor);
					}
					break;
				}
				dockSS();
				break;
		}
			
		return true;
	}
	
	public override bool groundBack(){
		// Any state below deadSta switches to the death branch once HP is below 1; states at or
		// above it are left to run.
		if(nowHp < 1 && fz < deadSta){
			fz = deadSta;
		}
		return true;
	}

	public override void Final(){
		// Drops references to prefabs, layers, joints and the blade before base cleanup.
		FirePrefab = null;
		BladePrefab = null;
		headSS = null;
		bodySS = null;
		tailSS = null;
		wingSS = null;
		jetSS = null;
		
		h2b = null;
		b2h = null;
		t2b = null;
		b2t = null;
		w2b = null;
		b2w = null;
		
		headParts = null;
		bladeObj = null;
		base.Final();
	}
	
	/// <summary>
	/// Force-updates body, head and tail so their joint objects reflect this frame's pose. It then
	/// snaps the head, tail and wing to the body through their joint pairs; the wing is attached
	/// but not force-updated here.
	/// </summary>
	private void dockSS(){
		bodySS.forceUpdate();
		headSS.forceUpdate();
		tailSS.forceUpdate();
		
		bodySS.resetForceUpdateFlag();
		headSS.resetForceUpdateFlag();
		tailSS.resetForceUpdateFlag();
		
		headSS.jointToOtherParts(h2b, b2h);
		tailSS.jointToOtherParts(t2b, b2t);
		wingSS.jointToOtherParts(w2b, b2w);
	}
}
