/*
 * Acts as the partner of Vedzrfernir that takes damage: it sits on the big one's head joint,
 * starts moving when first damaged, and then circles a wider ellipse around the view centre. When
 * its HP drops below 1, groundBack calls mainOutCallBack on the big one, and this object plays its
 * own death, fades and removes itself. Reset, stop and hide reach it only through resetWakeUp,
 * mainStopTask and mainHideSpriteStudio, called by the big one, because its own overrides of those
 * are empty.
 */
using L2MobTask;
using UnityEngine;

/// <summary>
/// ベズルファーニルの本体役GameObjectクラス(本体は死んだことにならないから、別のGameObjectがいる).
/// </summary>
public class VedzrfernirMain : GroundCharacter {
	//ハードモード、このレベル以上(演出デモ、パラメータ変更)
	public int hardModeDifficulty;
	
	SpriteStudioContainer mainSS;
	Vedzrfernir bigFernir;
	GameObject headJoint;
	
	//SSアニメ
	int deadId, flyId, turnId;
	int waitId;
	
	//内部パラメータ
	bool hardMode;
	
	//変動値
	float rotDeg, addDeg;
	Vector3 centerPos, targetPos;
	int count;
	byte nowTurn;
	
	// Constructor
	public VedzrfernirMain () {
	}
	
	/// <summary>
	/// 大物への参照を設定.
	/// </summary>
	/// <param name="fr">大物のベズルファーニル</param>
	public void setFernir(Vedzrfernir fr) {
		// Needed before groundBack can report death to the big one.
		bigFernir = fr;
	}
	
	/// <summary>
	/// 大物の首の参照を設定.
	/// </summary>
	/// <param name="j">大物の首</param>
	public void setHeadJoint(GameObject j) {
		// Read every frame in START to place this object.
		headJoint = j;
	}
	
	//===========================以下、移動方法==================================
	
	/// <summary>
	/// 大物が現れた時のメイン側の操作.
	/// </summary>
	/// <param name="offst">出現時のレイヤーのオフセット値</param>
	public void vfStart(float offst) {
		//出現時のレイヤーのオフセット値を上書き
		zDrawOffset = offst - 0.5f;
	}
	
	private void setRotTarget(float rad){
		targetPos.z = actionPosition.z;
		// Same mapping as the big one's but with radii 155 by 65, so this ellipse encloses the big
		// one's 135 by 55 one.
		targetPos.x = centerPos.x + 155.0f * Mathf.Cos(rad);
		targetPos.y = centerPos.y + 65.0f * Mathf.Sin(rad);
	}
	
	private void rotateAction(){
		// Same stepping and wrapping as the big one's; the position is set directly.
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
	
	/// <summary>
	/// 円陣を組んで回転する移動の開始.
	/// </summary>
	private void moveToCircle(){
		//移動先決め
		float nowRad = Mathf.Atan2(actionPosition.y - centerPos.y,actionPosition.x - centerPos.x);
		setRotTarget(nowRad);
		rotDeg = nowRad * Mathf.Rad2Deg;
		
		float dx = targetPos.x - actionPosition.x;
		float dy = targetPos.y - actionPosition.y;
		nowRad = Mathf.Atan2(dy, dx);
		float len = Mathf.Sqrt(dy * dy + dx * dx);
		
		float moveSpd = 3.0f * Speed;
		hSpeed = moveSpd * Mathf.Cos(nowRad);
		vSpeed = moveSpd * Mathf.Sin(nowRad);
		
		// Already on the ellipse gives 0, and AUTO_MOVING then snaps on its first frame.
		count = Mathf.RoundToInt(len / moveSpd);
		addDeg = 2.0f * Speed;
		switch(MoveDirection) {
			case ObjectDirection.LEFT:
				mainSS.setAnime(flyId, 0, 0, Speed);
				addDeg = -1.0f * addDeg;
				break;
			case ObjectDirection.RIGHT:
				mainSS.setAnime(flyId + 1, 0, 0, Speed);
				break;
		}
		fz = FlowZoneName.AUTO_MOVING;
	}
	
	//===========================以上、移動方法==================================
	//===========================以下、一連の動き================================
	
	public override bool groundFirst(){
		switch(fz) {
			case FlowZoneName.START:
				
				// Replays the wait animation facing the big one's direction whenever it ends, and
				// follows the head joint every frame.
				switch(bigFernir.MoveDirection) {
					case ObjectDirection.LEFT:
						if(mainSS.AnimeEndFlag) {
							mainSS.setAnime(waitId, 1, 0, Speed);
						}
						break;
					case ObjectDirection.RIGHT:
						if(mainSS.AnimeEndFlag) {
							mainSS.setAnime(waitId + 1, 1, 0, Speed);
						}
						break;
				}
				actionPosition.x = headJoint.transform.position.x;
				actionPosition.y = headJoint.transform.position.y;
				break;
			case FlowZoneName.WAIT:
				
				// Lasts one frame: groundBack enters it on first damage and moveToCircle moves
				// straight on.
				moveToCircle();
				break;
			case FlowZoneName.AUTO_MOVING:
				
				//移動待ち
				count--;
				if(count < 1) {
					actionPosition.x = targetPos.x;
					actionPosition.y = targetPos.y;
					hSpeed = 0;
					vSpeed = 0;
					// ASSAULTING here is endless rotation; addDeg keeps its sign, so turns change
					// only the facing.
					fz = FlowZoneName.ASSAULTING;
				}
				break;
			case FlowZoneName.ASSAULTING:
				//回転Roop
				rotateAction();
				
				// A centre crossing starts the turn animation with nowTurn 1; the next frame flips
				// MoveDirection and plays the opposite fly animation without waiting for an
				// animation end.
				switch(nowTurn) {
					case 0:
						switch(MoveDirection) {
							case ObjectDirection.LEFT:
								if(actionPosition.x < centerPos.x) {
									mainSS.setAnime(turnId, 1, 0, Speed);
									nowTurn = 1;
								}
								break;
							case ObjectDirection.RIGHT:
								if(actionPosition.x > centerPos.x) {
									mainSS.setAnime(turnId + 1, 1, 0, Speed);
									nowTurn = 1;
								}
								break;
						}
						break;
					case 1:
						switch(MoveDirection) {
							case ObjectDirection.LEFT:
								MoveDirection = ObjectDirection.RIGHT;
								mainSS.setAnime(flyId + 1, 0, 0, Speed);
								break;
							case ObjectDirection.RIGHT:
								MoveDirection = ObjectDirection.LEFT;
								mainSS.setAnime(flyId, 0, 0, Speed);
								break;
						}
						nowTurn = 0;
						break;
				}
				break;
			//ここからDead
			case FlowZoneName.DEAD:
				// Entered once groundBack sets deadSta; stops movement and plays the dead
				// animation and sound.
				fz++;
				changeEnemyDamageColor();
				switch(MoveDirection) {
					case ObjectDirection.LEFT:
						mainSS.setAnime(deadId, 1, 0, 1.0f);
						break;
					case ObjectDirection.RIGHT:
						mainSS.setAnime(deadId + 1, 1, 0, 1.0f);
						break;
				}
				playSE(168, 1.1f, 1.2f);
				
				hSpeed = 0;
				vSpeed = 0;
				break;
			case FlowZoneName.DEADING:
				
				recoverEnemyDamageColor();
				// Once the damage colour falls below red 0.08, the sprite goes black in DEC blend.
				if(mainSS.red < 0.08f) {
					mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
					mainSS.setColor(1, 0, 0, 0);
					fz++;
				}
				break;
			case FlowZoneName.DEAD_TASKOUT:
				// Fades alpha by 0.034 per frame, about 30 frames from 1, while brightening, then
				// removes the task.
				float alp = mainSS.alpha;
				alp -= 0.034f;
				if(alp > 0) {
					float col = mainSS.red;
					col += 0.08f;
					if(col > 1) {
						col = 1;
					}
					mainSS.setColor(alp, col, col, col);
				}
				else {
					taskDead();
					taskOut();
				}
				break;
		}
		return true;
	}
	
	/// <summary>
	/// 倒されたとき.
	/// </summary>
	public override bool groundBack(){
		// In START any accumulated damage starts the movement; later, HP below 1 enters the death
		// states and tells the big one to die too.
		if(fz < deadSta) {
			switch(fz) {
				case FlowZoneName.START:
					//始動
					if(totalDmg > 0) {
						fz = FlowZoneName.WAIT;
					}
					break;
				default:
					if(nowHp < 1) {
						//大物のsetinにDeadFlagを立てる必要がある
						fz = deadSta;
						bigFernir.mainOutCallBack();
					}
					break;
			}
		}
		return true;
	}
	
	public override void groundInit(){
		width = 10.0f;
		height = 10.0f;
		gravity = 0.125f;
		
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1, 0, 0, 0);
		mainSS.setAnimeActive(false);
		
		//anime名の取得
		deadId = mainSS.getAnimeIndexNo("deadL");
		flyId = mainSS.getAnimeIndexNo("flyL");
		turnId = mainSS.getAnimeIndexNo("turnL");
		waitId = mainSS.getAnimeIndexNo("waitL");
		
		pl = sys.getPlayer();
		
		// Parameters are set at init and again on each resetWakeUp.
		resetParameter();
	}
	
	/// <summary>
	/// 大物から反応できるように再び呼ばれるメソッド.
	/// </summary>
	public void resetWakeUp(){
		// Called from the big one's resetActionCharacter; restores START, ADD blend, colour
		// (1,0,0,0) and the view-centred ellipse.
		resetParameter();
		fz = FlowZoneName.START;
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1, 0, 0, 0);
		hSpeed = 0;
		vSpeed = 0;
		mainSS.setColor(1, 0, 0, 0);
		mainSS.setAnimeActive(true);
		locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.FARCUT_AREAOUT;
		//レイヤー深度も変更されるのでとりあえずもとのレイヤーの深さで初期化する
		zDrawOffset = -0.5f;
		switch(MoveDirection) {
			case ObjectDirection.LEFT:
				mainSS.setAnime(waitId, 1, 0, Speed);
				break;
			case ObjectDirection.RIGHT:
				mainSS.setAnime(waitId + 1, 1, 0, Speed);
				break;
		}
		
		//パラメータ調整
		centerPos.z = actionPosition.z;
		centerPos.x = (myView.LimitLeft + myView.LimitRight) * 0.5f;
		centerPos.y = (myView.LimitTop + myView.LimitBottom) * 0.5f;
		
		//内部パラメータ
		hardMode = (nowGameLevel >= hardModeDifficulty);
	}
	
	/// <summary>
	/// タスクを破棄
	/// </summary>
	public void hideMain() {
		// Called from the big one's taskOut.
		taskOut();
	}
	
	/// <summary>
	/// Does nothing; the reset comes through resetWakeUp.
	/// </summary>
	public override void resetActionCharacter(bool total_reset){
	}
	
	public override void stopTask(bool stop) {
	}
	
	/// <summary>
	/// ネットの命令時のみ動作するメソッド
	/// </summary>
	public void mainStopTask(bool stop) {
		base.stopTask(stop);
	}
	
	public override void hideSpriteStudio() {
	}
	
	/// <summary>
	/// ネットの命令時のみ動作するメソッド
	/// </summary>
	public void mainHideSpriteStudio() {
		base.hideSpriteStudio();
	}
	
	public override void Final(){
		// Releases the colour blend and references before the base finalizer.
		mainSS.destroyColorBlend();
		mainSS = null;
		bigFernir = null;
		headJoint = null;
		base.Final();
	}
}
