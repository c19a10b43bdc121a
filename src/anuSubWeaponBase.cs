/*
 * Base for Anu's sub-weapons, whose floor is a circle of radius floorDistance around the origin
 * instead of flat ground. ActionCharacterFarst is the per-frame move: it predicts the next
 * position from the speeds and records any screen-limit overflow. It then tests the floor by
 * radial distance to switch between jump, fall and ground modes, stores the position, and either
 * handles event states or calls groundFirst. groundFirst runs the subclass's subWeaponFirst while
 * the weapon is active and, once it is finished, keeps the object alive until its particles are
 * gone. fixFloorPosition lets subclasses place an object on the circle by angle.
 */
using UnityEngine;
using L2MobTask;

/// <summary>
/// アヌ用サブ武器の元になるクラス。dl1と地面と端からの距離が少し違う程度
/// </summary>
public abstract class AnuSubWeaponBase : SubWeaponBase {
	/// <summary>
	/// Radius of the circular floor centred on the origin; groundInit replaces it with the value
	/// from the player.
	/// </summary>
	protected float floorDistance = 243.0f;
	
	protected AnuSubWeaponBase(){
	}
	
	/// <summary>
	/// result is the distance from the origin minus the radius. The method returns true when the
	/// point is no more than 1 unit inside the circle; e.g. (0,250) gives 7 and true, while (0,200)
	/// gives -43 and false.
	/// </summary>
	protected override bool checkFloorGR(ref Vector3 basePos,float distance,out float result){
		float cd = Mathf.Sqrt(basePos.y * basePos.y + basePos.x * basePos.x);
		result = cd - floorDistance;

		if(result > -1.0f){
			return true;
		}else{
			return false;
		}
	}
	/// <summary>
	/// Places the object on the floor circle at angle gravityRad; x and y are overwritten and z is
	/// kept.
	/// </summary>
	protected void fixFloorPosition(){
		actionPosition.x = floorDistance * Mathf.Cos(gravityRad);
		actionPosition.y = floorDistance * Mathf.Sin(gravityRad);
	}
	public override void groundInit(){
		base.groundInit();
		floorDistance = sys.getPlayer().getAnuFloorR();
	}
	
	public override bool groundFirst(){

		//イベント中は、行動全般が停止する
		if(eventActiveFlg != 0){
			return true;
		}
		
		// After finishing, the object stays alive only while it is in the view room and its
		// particles still exist. Particles are stopped each frame so the count drains, and having
		// no particle systems ends it at once.
		if(finished){
			if(currentView.isInViewRoom(actionPosition.x,actionPosition.y)){

				if(prCount == 0)return false;

				int q = 0;
				for(int i = 0; i < prCount; i++){
					mcParticles[i].Stop();
					q += mcParticles[i].particleCount;
				}

				if(q == 0){
					return false;
				}else{
					return true;
				}
			}else{
				return false;
			}
		}else{
			// While active, subWeaponFirst is each weapon's per-frame hook. Leaving the view room
			// marks the weapon finished, but this frame still counts as alive.
			if(subWeaponFirst()){
				if(currentView.isInViewRoom(actionPosition.x,actionPosition.y)){
				return true;
				}else{
					setFinisehdFlag();
					return true;
				}
			}else{
				return false;
			}
		}
	}

	//地面から引く力を得たので、地面が描画される状態でのためにこちらは、地面からの距離部分はパスされる
	public override bool ActionCharacterFarst(){
		Vector3 outV = actionPosition;
		float m;
		Vector3 tempp;
		
		//進行方向への判定幅の調整
		if(edgeWidthMode){
			outV.x += edgeWidthValue;
		}
		
		//高さを調整
		if(centerHeightMode != 0){
			outV.y += centerHeightValue;
		}
		
		//物凄い距離を稼いだとしてもスカスカにぶつからない様にそちら方向へ移動をサーチして取る
		float firstMoveHorizontal; 
		float firstMoveVertical;
		// Speeds are applied at 0.6 when the previous frame was not in AIR.
		if(preEnvMode == MoveCharacterBase.EnvironmentalMode.AIR){
			firstMoveHorizontal = hSpeed;
			firstMoveVertical = vSpeed;
		}else{
			firstMoveHorizontal = hSpeed * 0.6f;
			firstMoveVertical = vSpeed * 0.6f;
		}
		outV.x += firstMoveHorizontal;
		outV.y += firstMoveVertical;
		
		//ここに引っかかった時のフラグをはじめに初期化 端から出ると止まらなくなるので注意
		collHitFlag = 0;
		limitFlg = 0;
		hOver = 0;
		vOver = 0;
		
		//画面との当たり判定 横-横
		m = width / 2.0f;
		if(outV.x+m > myView.LimitRight){
			limitFlg = 2;
			hOver = (myView.LimitRight - (outV.x+m));
		}
		if(outV.x-m < myView.LimitLeft){
			limitFlg = 8;
			hOver = (myView.LimitLeft - (outV.x-m));
		}
		
		//縦-縦
		m = height;
		if(outV.y+m > myView.LimitTop){
			limitFlg = 1;
			vOver = (myView.LimitTop - (outV.y + m));
		}
		if(outV.y < myView.LimitBottom){
			limitFlg = 4;
			vOver = (myView.LimitBottom - (outV.y));
		}
		
		//足からの判定をすると、足を解き放っちゃったりするから下に物体がある時とはじめから下についてる時しか見ない
		switch(preLocMode){
		case MoveCharacterBase.LocationMode.LADDER:
			m = height;
			break;
		
		case MoveCharacterBase.LocationMode.STEP:
			m = height;
			break;
		
		case MoveCharacterBase.LocationMode.EXFALL:
			m = height;
			break;

		
		case MoveCharacterBase.LocationMode.FLY:
			m = height;
			break;
		
		default:
			m = width / 2.0f;
			break;
		}
		
		
		//環境との当たり判定
		float yFix;
		switch(preLocMode){
		case MoveCharacterBase.LocationMode.AIR:
			
			//1ターン前に段差に乗っていなければ直下との判定は行われない。
			if(checkFloorGR(ref outV,firstMoveVertical,out yFix)){
				
				//わりと離れている場合は落下処理/距離は、この程度であるなら到達可能なのに無視するのはおかしい。
				if(yFix >= maxYFix){
					tempp = outV;
					tempp.y += yFix;
					firstMoveVertical += yFix;
				}else if(yFix > 5.0f){		//離れてるっつか、少し浮きすぎ
					
					collHitFlag |= 0x0020;
					outV.y += yFix;
					firstMoveVertical += yFix;
				}
			}
			
			break;
			
		case MoveCharacterBase.LocationMode.GROUND:
			
			// A grounded object stays grounded while the floor check passes; otherwise it starts
			// to fall.
			if(checkFloorGR(ref outV,firstMoveVertical,out yFix)){
				collHitFlag |= 0x0020;
			}else{
				locMode = MoveCharacterBase.LocationMode.FALL;
			}
			
			break;
			
		case MoveCharacterBase.LocationMode.EXFALL:
			
			//重力は加算してるよ
			gravityAdder();
			
			//着地法則を行使。
			if(checkFloorGR(ref outV,firstMoveVertical,out yFix) && yFix > 0.0f && yFix < maxYFix){
				
				//yFix距離を丸呑みしても大丈夫かどうかで地形処理を行う キャラが多少浮いてたら下方向へめり込む。
				Vector3 posU = outV;
				posU.y += yFix;
				firstMoveVertical += yFix;
				if(checkCharacterSpace(ref posU,this,true)){
				collHitFlag |= 0x0020;
				outV.y = posU.y;
				locMode = MoveCharacterBase.LocationMode.GROUND;
				}
			}
			
			break;
			
		case MoveCharacterBase.LocationMode.THREWFALL:
			//重力は加算してるよ
			gravityAdder();
			//横方向移動を保持している物に関しては、壁に当っていなければそのまま吹っ飛び続ける
			break;

		case MoveCharacterBase.LocationMode.JUMP:
		case MoveCharacterBase.LocationMode.FALL:

			//重力は加算してるよ
			gravityAdder();
			
			//着地法則を行使。
			if(checkFloorGR(ref outV,firstMoveVertical,out yFix) && yFix > 0.0f){
				
				//わりと離れている場合は落下処理/離れてるっつか、浮きすぎ
				if(yFix >= maxYFix){
					tempp = outV;
					tempp.y += yFix;
					firstMoveVertical += yFix;
				}else{
					collHitFlag |= 0x0020;
					outV.y += yFix;
					firstMoveVertical += yFix;
					locMode = MoveCharacterBase.LocationMode.GROUND;
				}
			}
			
			
			break;
		default:
			break;
		}
		
		if(edgeWidthMode){
			outV.x -= edgeWidthValue;
		}
		if(centerHeightMode != 0){
			outV.y -= centerHeightValue;
		}
		actionPosition = outV;
		
		//あんまりにもヒットストップしたら、諸々止める。ライン喰らいとか色々
		if(hitstopFlg){
			// Hit stop skips all further processing for this frame.
			return true;
		}else if(eventActiveFlg != 0){
			// With event bits 0x0A set, leaving the screen limits ends the task. Otherwise the
			// speeds decay by an eighth per frame toward vSpeed -1 and hSpeed 0, e.g. a vSpeed of
			// 3 becomes 2.5. The drawn position is then snapped to pixels.
			if((eventActiveFlg & 0x0A) != 0){
				preLocMode = locMode;
				if(limitFlg != 0){
					taskOut();
				}else{
					if(vSpeed != 0)vSpeed += (-1.0f - vSpeed) *0.125f;
					if(hSpeed != 0)hSpeed += (0 - hSpeed) * 0.125f;
					enemyDownColorChange();
				}
			}
			Vector3 tempV = BGAbstractScrollController.fixVector3ToPixelPosition(ref actionPosition);
			tempV.z = tempV.z + +zDrawOffset;
			transform.position = tempV;
			return true;
		}else if(groundFirst()){
			// The pre values stored here are what the subclasses compare against in the next
			// frame.
			preLocMode = locMode;
			preEnvMode = envMode;
			preActionPosition = actionPosition;
			return true;
		}else{
			return false;
		}
	}
}
