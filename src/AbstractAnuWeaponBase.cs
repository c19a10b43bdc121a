/*
 * Base class for projectiles that move in a plane centred on the origin and land on a circle of
 * radius scCon.circleR. setScrollController must run before setWeaponParameter and the per-frame
 * code, because all of them read scCon. Each frame, ActionCharacterFarst moves the shot by
 * hSpeed/vSpeed, applies gravity and snaps it onto the circle, then hands control to groundFirst.
 * groundFirst calls the subclass's weaponFarst and then, if that returns true, runs setZSettings
 * and stageRotate. groundBack turns collision totals into crashAction or playerHitAction calls,
 * and setFinishedFlag lets a shot end once its particles have faded.
 */
using UnityEngine;

public abstract class AbstractAnuWeaponBase : L2MobTask.GroundCharacter
{
	protected L2MobTask.SpriteStudioContainer mainSS;
	protected AnuScrollController scCon;	//数珠弾数管理

	protected Anu anu;

	protected Vector3 myPosition;
	protected float myPosDist;
	protected float nowDeg;
	protected float gravityRad;
	protected float nowRad;

	protected bool finished;

	abstract protected bool weaponFarst();
	abstract protected void weaponInit();
	abstract protected void playerHitAction();
	abstract protected void crashAction();

	public void setScrollController(AnuScrollController con,Anu par){
		scCon = con;
		anu = par;
	}

	/// <summary>
	/// Uses the myPosDist stored by ActionCharacterFarst, so it returns true once the shot is on or
	/// outside the circle, e.g. distance 105 with circleR 100 gives result 5.
	/// </summary>
	protected bool checkAnuFloor(ref Vector3 basePos,out float result){
		result = myPosDist - scCon.circleR;
		return((result >=0)? true:false);
	}

	/// <summary>
	/// Returns false only when groundFirst returns false; every other path returns true.
	/// </summary>
	public override bool ActionCharacterFarst(){
		float tmpHSpeed,tmpVSpeed;
		Vector3 calcPos;
		Vector3 pos = myPosition;
		tmpHSpeed = hSpeed;
		tmpVSpeed = vSpeed;

		switch(centerHeightMode){
		case 0:	break;	//NON_CENTER
		default:	pos.y += centerHeightValue;	break;
		}

		pos.x += hSpeed;
		pos.y += vSpeed;
		// Radius and angle of the moved point; checkAnuFloor and the snap onto the circle both
		// depend on them.
		myPosDist = Mathf.Sqrt ((pos.y*pos.y) + (pos.x*pos.x));
		nowRad = Mathf.Atan2 (pos.y, pos.x);

		collHitFlag = 0;
		limitFlg = 0;		//退場限界オーバーによる退場管理フラグ初期化
		hOver = 0f;
		vOver = 0f;

		//Left-Right Check範囲 
		float halfW = width / 2;
		// Each later check overwrites limitFlg, so a vertical overrun wins over a horizontal one.
		// With LimitRight 100, x 95 and width 20, the right edge is 105, giving limitFlg 2 and
		// hOver -5.
		if ((pos.x + halfW) > myView.LimitRight){
			limitFlg = 2;
			hOver = (myView.LimitRight - (pos.x + halfW));
		}
		if ((pos.x - halfW) < myView.LimitLeft){
			limitFlg = 8;
			hOver = (myView.LimitLeft - (pos.x - halfW));
		}

		//Top-Bottom Check範囲 
		float tmp_height = height;
		if ((pos.y + tmp_height) > myView.LimitTop){
			limitFlg = 1;
			vOver = (myView.LimitTop - (pos.y + tmp_height));
		}
		if (pos.y < myView.LimitBottom){
			limitFlg = 4;
			vOver = (myView.LimitBottom - pos.y);
		}

		float subDist;
		switch(preLocMode){
		case LocationMode.AIR:
			// Landing keeps the angle and clamps the radius to circleR, then rebuilds the speeds
			// as the actual step from the previous position.
			if(checkAnuFloor(ref pos,out subDist)){				//着地した
				collHitFlag |= 32;							//地形に当たったフラグ
				pos.x = scCon.circleR * Mathf.Cos(nowRad);		//接地位置へと移動
				pos.y = scCon.circleR * Mathf.Sin(nowRad);
				tmpHSpeed = (pos.x - myPosition.x);				//半径ベースの位置に修正したのでホリゾンタル
				tmpVSpeed = (pos.y - myPosition.y);				//半径ベースの位置に修正したのでバーチカル
				locMode = LocationMode.GROUND;
			}
			break;

		case LocationMode.GROUND:
			if(checkAnuFloor(ref pos,out subDist)){				//地面チェック
				collHitFlag |= 32;							//地形に当たったフラグ
				pos.x = scCon.circleR * Mathf.Cos(nowRad);		//接地位置へと移動
				pos.y = scCon.circleR * Mathf.Sin(nowRad);
				tmpHSpeed = (pos.x - myPosition.x);				//半径ベースの位置に修正したのでホリゾンタル
				tmpVSpeed = (pos.y - myPosition.y);				//半径ベースの位置に修正したのでバーチカル
				locMode = LocationMode.GROUND;
			}else{
				locMode = LocationMode.FALL;
			}
			break;
				
		case LocationMode.EXFALL:
			gravityAdder();
			if(checkAnuFloor(ref pos,out subDist)){				//地面チェック
				collHitFlag |= 32;							//地形に当たったフラグ
				pos.x = scCon.circleR * Mathf.Cos(nowRad);		//接地位置へと移動
				pos.y = scCon.circleR * Mathf.Sin(nowRad);
				tmpHSpeed = (pos.x - myPosition.x);				//半径ベースの位置に修正したのでホリゾンタル
				tmpVSpeed = (pos.y - myPosition.y);				//半径ベースの位置に修正したのでバーチカル
				locMode = LocationMode.GROUND;
			}
			break;
		// Only gravity is applied here, with no floor check, so the shot can pass through the
		// circle.
		case LocationMode.THREWFALL:
			gravityAdder();	break;
			
		case LocationMode.JUMP:
		case LocationMode.FALL:
			gravityAdder();
			if(checkAnuFloor(ref pos,out subDist)){				//地面チェック
				collHitFlag |= 32;							//地形に当たったフラグ
				pos.x = scCon.circleR * Mathf.Cos(nowRad);		//接地位置へと移動
				pos.y = scCon.circleR * Mathf.Sin(nowRad);
				tmpHSpeed = (pos.x - myPosition.x);				//半径ベースの位置に修正したのでホリゾンタル
				tmpVSpeed = (pos.y - myPosition.y);				//半径ベースの位置に修正したのでバーチカル
				locMode = LocationMode.GROUND;
			}
			break;

		default:	break;
		}

		switch(centerHeightMode){
		case 0:	break;	//NON_CENTER
		default:	pos.y -= centerHeightValue; break;
		}

		myPosition.x = pos.x;
		myPosition.y = pos.y;
		myPosition.z = pos.z;	//zはいじらない
		// Recomputed from the final position so that setZSettings and stageRotate use the snapped
		// radius and angle.
		myPosDist = Mathf.Sqrt(myPosition.y*myPosition.y + myPosition.x*myPosition.x);
		nowRad = Mathf.Atan2(myPosition.y,myPosition.x);
		
		if(hitstopFlg){		//ヒットストップ判定
			return true;
		}
					
		if(eventActiveFlg != 0){
			// Mask 10 tests bits 2 and 8 of eventActiveFlg.
			if((eventActiveFlg & 10) != 0){
				preLocMode = locMode;
				if(limitFlg > 0){			//画面外に行ったら消滅させる
					taskOut();
				}else{
					enemyDownColorChange();		//相打ち時に撤退するときは色かえとくか
				}
			}
			calcPos = BGAbstractScrollController.fixVector3ToPixelPosition(ref actionPosition);
			calcPos.z += zDrawOffset;
			transform.position = calcPos;
			return true;
		}

		if (groundFirst()) {
			preLocMode = locMode;		//直前の状態(地上にいたか空中いたか）を保存
			preEnvMode = envMode;
			preActionPosition = actionPosition;		//このモーションの直前の位置
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Once finished is set, this keeps the task alive only while its particles still exist. When
	/// their total count reaches zero it returns false, which ActionCharacterFarst passes on.
	/// </summary>
	public override bool groundFirst(){
		if (finished) {
			int particleCnt = 0;
			for (int i = 0; i < ptclCnt;i++){
				if(mcParticles[i].isPlaying){
					mcParticles[i].Stop();
				}
				particleCnt += mcParticles[i].particleCount;
			}
			if(particleCnt < 1){
				return false;
			}
		}

		if(weaponFarst()){
			setZSettings();
			stageRotate();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Splits gravity along gravityRad; with gravityRad = π/2 all of it goes to vSpeed. Each speed
	/// component is then kept from going below terminalVelocity.
	/// </summary>
	protected void gravityAdder(){
		float gravity_vertical   = gravity * Mathf.Sin(gravityRad);	//重力による落下
		float gravity_horizontal = gravity * Mathf.Cos(gravityRad);	//重力による落下
		vSpeed += gravity_vertical;
		if(vSpeed < terminalVelocity){
			vSpeed = terminalVelocity;
		}
		hSpeed += gravity_horizontal;
		if(hSpeed < terminalVelocity){
			hSpeed = terminalVelocity;
		}
	}

	/// <summary>
	/// Needs scCon, so it must be called after setScrollController. weaponInit runs last so the
	/// subclass sees the direction, angles, speed and damage already set. startRad is converted
	/// into the sprite angle nowDeg.
	/// </summary>
	public void setWeaponParameter(ObjectDirection dir,float startRad,float gRad,float speed,int damage,float zoffset){
		MoveDirection = dir;
		myPosition.x = actionPosition.x;
		myPosition.y = actionPosition.y;
		myPosition.z = (float)(scCon.baseZ + zoffset);
		nowRad = Mathf.Atan2(myPosition.y, myPosition.x);
		nowDeg = startRad * Mathf.Rad2Deg;
		gravityRad = gRad;
		Speed = speed;
		bodyAttackPower = weaponAttackPower = damage;
		weaponInit();
	}

	/// <summary>
	/// A shot that dealt damage is removed only when its own HP fell below 1. Hitting a shield
	/// without dealing damage always removes it. playerHitAction is checked on its own, so it can
	/// follow crashAction on the same hit.
	/// </summary>
	public override bool groundBack(){
		if (somethingHit) {
			if(totalDmg > 0){				//相手にダメージを与えたときの処理
				if(nowHp < 1){	//ダメージと殴り合ったとき、攻撃力が及ばなく死んでしまったら、
					crashAction();		//自身を削除
				}
			}else if(totalShield > 0){		//相手の出した盾に当たったときは
				crashAction();			//自身を削除
			}
					
			if(totalHit > 0){				//相手に当てたときのみカウント
				playerHitAction();
			}
		}
		return true;
	}

	virtual protected void setZSettings(){
		Vector3 scale = new Vector3();

		float setValue = scCon.getZScale (myPosition.z);

		// At or below baseZ the draw depth is relative to baseZ; above it the raw z is used.
		if (myPosition.z <= scCon.baseZ) {	//遠近の設定、myPosition.z == 0が基本の設定
			actionPosition.z = myPosition.z - scCon.baseZ;
		} else {
			actionPosition.z = myPosition.z;
		}

		//アクションレイヤゼロとそれ以外のスケール調整が違うので
		scale = mainSS.MyObject.transform.localScale;
		scale.x = scale.y = setValue;
		mainSS.MyObject.transform.localScale = scale;

		// With a scale other than 1, the radius is scaled and the angle kept. For example,
		// myPosDist 200 and scale 0.5 draw the shot at radius 100 in the same direction.
		if (setValue != 1) {
			float calcX,calcY;
			calcX = myPosDist * setValue;
			calcY = Mathf.Atan2 (myPosition.y, myPosition.x);
			actionPosition.x = (calcX * Mathf.Cos(calcY));
			actionPosition.y = (calcX * Mathf.Sin(calcY));
		} else {
			actionPosition.x = myPosition.x;
			actionPosition.y = myPosition.y;
		}
	}

	/// <summary>
	/// Turns velocity, sprite angle, gravity direction, position and particles by the same frame
	/// rotation, so the shot moves with a rotating stage.
	/// </summary>
	virtual public void stageRotate(){
		float rt = scCon.frameRotationRad;
		if (rt != 0) {
			float tmp_dist,tmp_rtn;
			tmp_dist = Mathf.Sqrt (vSpeed * vSpeed + hSpeed * hSpeed);
			tmp_rtn = Mathf.Atan2(vSpeed,hSpeed);
			tmp_rtn += rt;			//回転での力での回転だから回転させるだけでよし
			hSpeed = tmp_dist * Mathf.Cos (tmp_rtn);
			vSpeed = tmp_dist * Mathf.Sin (tmp_rtn);
			nowDeg += (rt * Mathf.Rad2Deg);	//弾放出角度も回転させるだけでよいし

			gravityRad += rt;				//重力方向(スティック反対方向）これも回転させ継ぎ補正だけすれば良しか
			// A single ±2π correction keeps the angle in [-π, π] as long as one rotation step is
			// less than a full turn, e.g. 3.0 + 0.3 = 3.3 wraps to about -2.98.
			gravityRad = (gravityRad < -Mathf.PI) ? (gravityRad + (Mathf.PI * 2)) : ((gravityRad > Mathf.PI) ? (gravityRad - (Mathf.PI * 2)) : gravityRad);
			nowRad += rt;
			nowRad = (nowRad < -Mathf.PI) ? (nowRad + (Mathf.PI * 2)) : ((nowRad > Mathf.PI) ? (nowRad - (Mathf.PI * 2)) : nowRad);

			tmp_dist = Mathf.Sqrt(actionPosition.y*actionPosition.y + actionPosition.x*actionPosition.x);
			tmp_rtn = Mathf.Atan2(actionPosition.y,actionPosition.x);
			tmp_rtn += rt;
			actionPosition.x = (tmp_dist * Mathf.Cos(tmp_rtn));
			actionPosition.y = (tmp_dist * Mathf.Sin(tmp_rtn));
			// Takes the rotated angle from actionPosition but keeps the logical radius myPosDist.
			myPosition.x = myPosDist * Mathf.Cos(tmp_rtn);
			myPosition.y = myPosDist * Mathf.Sin(tmp_rtn);

			for(int pcnt = 0;pcnt < ptclCnt;pcnt++){
				rotateParticle(ref mcParticles[pcnt], rt);		//パーティクルも回して終わり
			}
		}

		// Applied every frame, even when there is no rotation, so the sprite always faces nowDeg.
		Quaternion rtn = Quaternion.AngleAxis (nowDeg, Vector3.forward);
		mainSS.MyObject.transform.localRotation = rtn;	//呪符の角度を放出方向に補正
	}

	public override void groundInit(){
		mainSS = SSContainers [0];
		mainSS.initSSData ();
		mainSS.setAnimeActive (true);

		mainSS.startColorBlend();
		mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
		// The first argument is the alpha value, the same slot that changeEnemyDamageColor keeps
		// from mainSS.alpha.
		mainSS.setColor(1f, 0f, 0f, 0f);

		finished = false;
		resetActionCharacter (true);
	}

	protected override void changeEnemyDamageColor(){
		float tmpAlpha = mainSS.alpha;
		mainSS.setColor(tmpAlpha,0f,1f,1f);
	}
	
	protected override void recoverEnemyDamageColor(){
		if(nowHp < 1){	//死んだら赤くするため
			return;
		}
		// Lowers the last two channels by 0.08 per call until they reach 0, so a full flash of 1
		// clears after 13 calls.
		if(mainSS.green > 0f){
			float tmpRG = mainSS.green - 0.08f;
			if(tmpRG < 0f){tmpRG = 0;}
			mainSS.setColor(1f,0f,tmpRG,tmpRG);
		}
	}

	protected override bool resetParameter(){
		if (base.resetParameter()) {
			return true;
		}
		return false;
	}
	
	public override void resetActionCharacter(bool total_reset){
		resetParameter ();
	}

	/// <summary>
	/// Stopping emission here lets groundFirst wait until the particles already emitted have died
	/// out.
	/// </summary>
	protected void setFinishedFlag(){
		finished = true;
		for (int i = 0; i < ptclCnt; i++) {
			mcParticles [i].Stop ();
		}
	}

	public override void Final()
	{
		// The colour blend is released before the references are cleared and base.Final runs.
		mainSS.destroyColorBlend ();	//カラーブレンド開放
		mainSS = null;
		scCon = null;
		anu = null;
		base.Final();
	}

}
