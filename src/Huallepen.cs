/*
 * Drives a ground enemy that walks left and right, turns at walls, view limits and floor edges,
 * and starts an attack when the player comes within 120 units. An attack is a run of small hops in
 * JUMP mode, which keeps normal collision and is counted by actCnt, then one or more long jumps in
 * THREWFALL mode, which skips walls, floors and roofs. A long jump only collides again once the
 * body drops below floorCheckY and the mode becomes FALL. ActionCharacterFarst does each frame's
 * movement and collision and records collHitFlag, limitFlg, locMode and preLocMode; groundFirst
 * then reads those to advance the fz state machine. The floor probes also count snow as ground
 * when the character is not rising, and set onSnow so a landing plays a snow sound instead of
 * dust.
 */
using UnityEngine;
using L2MobTask;
using L2Base;

public class Huallepen : GroundCharacter {
	/// <summary>
	/// Plays every animation; taken from SSContainers[0] in groundInit, so groundInit must run
	/// before any start method.
	/// </summary>
	SpriteStudioContainer mainSS;

	/// <summary>
	/// Shared counter whose meaning depends on state: hops left before the long jump (attackCheck
	/// sets 3), long jumps left in a chain (getRandom(5)+1), and frames spent waiting in fz 5.
	/// </summary>
	int actCnt;
	/// <summary>
	/// Each index names the left-facing clip, and the code plays index+1 for facing right, so each
	/// right clip must follow its left clip in the animation data.
	/// </summary>
	int waitId;
	int walkId;
	int turnId;
	int deadId;
	int jumpPreId;
	int jumpDownId;
	int jumpAttackId;
	int jumpEndId;

	/// <summary>
	/// Speed for walking and for the hop wind-up: 0.45 times Speed, set on reset.
	/// </summary>
	float walkSpd;

	/// <summary>
	/// Absolute height below which a descending THREWFALL jump switches to FALL and collides again:
	/// 30 above the chosen landing height, or the apex cap of a straight-up jump.
	/// </summary>
	float floorCheckY;
	/// <summary>
	/// Set by checkFloor when the floor found is snow rather than a collider; landingEffect reads
	/// it.
	/// </summary>
	bool onSnow;

	public Huallepen() {
	}

	/// <summary>
	/// Sets the physics constants and size used by the probes and the jump timing math, and caches
	/// the player and clip indices; resetActionCharacter depends on these through startWalk.
	/// </summary>
	public override void groundInit() {
		gravity = 0.2f;
		terminalVelocity = -6f;

		fz = 0;

		actCnt = 0;

		width = 16f;
		height = 18f;

		pl = sys.getPlayer();

		mainSS = SSContainers[0];
		mainSS.initSSData();

		mainSS.startColorBlend();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1f, 0f, 0f, 0f);

		waitId = mainSS.getAnimeIndexNo("waitL");
		walkId = mainSS.getAnimeIndexNo("walkL");
		turnId = mainSS.getAnimeIndexNo("turnL");
		deadId = mainSS.getAnimeIndexNo("deadL");

		jumpPreId = mainSS.getAnimeIndexNo("jumpPreL");
		jumpDownId = mainSS.getAnimeIndexNo("jumpDownL");
		jumpAttackId = mainSS.getAnimeIndexNo("jumpAttackL");
		jumpEndId = mainSS.getAnimeIndexNo("jumpEndL");
	}

	/// <summary>
	/// A total reset restores 1 HP. A character still at 0 HP, or one whose resetParameter fails,
	/// is removed instead of respawning in ground mode and walking.
	/// </summary>
	public override void resetActionCharacter(bool total_reset) {
		if (total_reset) {
			nowHp = 1;
		}
		if (nowHp > 0) {
			if (resetParameter()) {
				groundReset();

				// Both modes start as GROUND so the first groundFirst enters the walking branch.
				preLocMode = locMode = LocationMode.GROUND;

				walkSpd = (0.45f * Speed);

				mainSS.setAnimeActive(true);
				// Repeats the color set in groundInit so every spawn starts with the same blend
				// color.
				mainSS.setColor(1f, 0f, 0f, 0f);

				onSnow = false;

				startWalk();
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
	/// Casts down from height above the foot position shifted by minus distance, over height plus
	/// |distance| plus 10, and reports the floor height minus the current foot y. Snow found just
	/// above the hit point, or 1 below the feet when nothing is hit, overrides the ray result.
	/// </summary>
	protected override bool checkFloor(ref Vector3 basePos,float distance,out float result) {
		result = 0f;
		Vector3 pos = basePos;

		float chkLen = height;
		chkLen += Mathf.Abs(distance);

		float oldY = pos.y;
		pos.y -= distance;
		pos.y += height;

		// Cleared on every probe, so a landing counts as snow only when this probe found snow.
		onSnow = false;
		bool res = false;
		if(L2Math.MyRayCast(ref pos,2,out lastRayHit,chkLen + 10f, true)){
			result = lastRayHit.point.y - oldY;
			res = true;
			pos.y = lastRayHit.point.y + 1f;
		}
		else{
			pos.y = oldY - 1f;
		}

		if(checkSnow(ref pos)){
			onSnow = true;
			// envSurface comes from the getEnvMode call inside checkSnow; like the ray result, it
			// is measured from the original foot y.
			result = envSurface.y - oldY;
			return true;
		}

		return res;
	}

	/// <summary>
	/// Unlike checkFloor, gives an absolute y: the ray hit point, else basePos.y minus length when
	/// snow lies at that depth, else false with result left at basePos.y.
	/// </summary>
	bool checkSnowRayCast(ref Vector3 basePos,float length,out float result) {
		result = basePos.y;

		Vector3 pos = basePos;
		if(L2Math.MyRayCast(ref pos,2,out lastRayHit,length, true)){
			result = lastRayHit.point.y;
			return true;
		}

		pos.y -= length;
		if(checkSnow(ref pos)){
			result = pos.y;
			return true;
		}

		return false;
	}

	/// <summary>
	/// True means a drop: no collider or snow within 15 below the feet at the left half-width. The
	/// ray starts height above the feet and runs height+15. result is filled only when floor is
	/// found.
	/// </summary>
	protected bool checkLeftFloorEdgeSnow(ref Vector3 basePos,out float result) {
		result = 0f;
		Vector3 pos = basePos;

		float oldY = pos.y;
		pos.y += height;
		pos.x -= width * 0.5f;

		float floorY;
		if(checkSnowRayCast(ref pos,height + 15f,out floorY)){
			result = floorY - oldY;
			return false;
		}

		return true;
	}

	/// <summary>
	/// Wraps checkFloor and, after a floor hit, registers this character as weight on a
	/// GroundCharacter it stands on.
	/// </summary>
	protected override bool checkFloorGR(ref Vector3 basePos,float distance,out float result) {
		bool res = checkFloor(ref basePos,distance,out result);
		if(res){
			if(lastRayHit.transform == null){
				return res;
			}

			GroundCharacter gr = lastRayHit.transform.gameObject.GetComponent<GroundCharacter>();
			if((gr != null)&&(gr != this)){
				gr.setWeightObject(this);
			}
			else if(grDoubleCheck){
				Vector3 pos = basePos;
				pos.z += 8f;
				pos.y += 10f;
				RaycastHit hit;
				if(L2Math.MyRayCast(ref pos,2,out hit, 15f, true)){
					gr = hit.transform.gameObject.GetComponent<GroundCharacter>();
					if((gr != null)&&(gr != this)){
						gr.setWeightObject(this);
					}
				}
			}
		}
		return res;
	}

	/// <summary>
	/// Mirror of checkLeftFloorEdgeSnow, probing at the right half-width.
	/// </summary>
	protected bool checkRightFloorEdgeSnow(ref Vector3 basePos,out float result) {
		result = 0f;
		Vector3 pos = basePos;

		float oldY = pos.y;
		pos.y += height;
		pos.x += width * 0.5f;

		float floorY;
		if(checkSnowRayCast(ref pos,height + 15f,out floorY)){
			result = floorY - oldY;
			return false;
		}

		return true;
	}

	/// <summary>
	/// Reports snow only while vSpeed &lt;= 0, so a rising jump passes up through snow. It also
	/// overwrites envMode.
	/// </summary>
	bool checkSnow(ref Vector3 pos) {
		if(vSpeed <= 0f){
			envMode = getEnvMode(ref pos,envHeight);
			switch(envMode){
			case EnvironmentalMode.SNOW_SURFACE:
			case EnvironmentalMode.SNOW:
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// fz 0 is walking. Any direction other than RIGHT is treated as left.
	/// </summary>
	void startWalk() {
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
		default:
			mainSS.setAnime(walkId,0,0,1f);
			hSpeed = -walkSpd;
			break;
		case ObjectDirection.RIGHT:
			mainSS.setAnime(walkId+1,0,0,1f);
			hSpeed = walkSpd;
			break;
		}
		fz = 0;
	}

	/// <summary>
	/// fz 1: stands while the turn clip plays; groundFirst flips the direction when it ends.
	/// </summary>
	void startTurn() {
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
		default:
			mainSS.setAnime(turnId,1,0,1f);
			break;
		case ObjectDirection.RIGHT:
			mainSS.setAnime(turnId+1,1,0,1f);
			break;
		}
		hSpeed = 0f;
		fz = 1;
	}

	/// <summary>
	/// fz 2: the hop wind-up keeps moving forward until the clip ends and groundFirst launches the
	/// hop.
	/// </summary>
	void startAttackPre() {
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
		default:
			mainSS.setAnime(jumpPreId,1,0,1f);
			hSpeed = -walkSpd;
			break;
		case ObjectDirection.RIGHT:
			mainSS.setAnime(jumpPreId+1,1,0,1f);
			hSpeed = walkSpd;
			break;
		}
		fz = 2;
	}

	/// <summary>
	/// fz 5: stands until actCnt passes 80, that is 81 frames, then walks again.
	/// </summary>
	void startWait() {
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
		default:
			mainSS.setAnime(waitId,0,0,1f);
			break;
		case ObjectDirection.RIGHT:
			mainSS.setAnime(waitId+1,0,0,1f);
			break;
		}
		actCnt = 0;
		hSpeed = 0f;
		fz = 5;
	}

	/// <summary>
	/// Tries the horizontal offset chosen by xline, clamped 16 inside the view: 0, 1 and 2 go 192,
	/// 64 and 128 left; 3, 5 and any other value go 192, 128 and 64 right. A random pick then
	/// searches above or below, and a height is accepted only if checkCharacterSpace finds room,
	/// floorSelect appears in that height's list, and targetFloorCheck passes. On success it sets
	/// direction, vSpeed, hSpeed and floorCheckY; on failure it sets none of them.
	/// </summary>
	bool setJumpTargetPos(int xline) {
		Vector3 targetPos = actionPosition;
		targetPos.x = actionPosition.x;
		switch(xline){
		case 0:
			targetPos.x -= 192f;
			if(targetPos.x < myView.LimitLeft + 16f){
				targetPos.x = myView.LimitLeft + 16f;
			}
			break;
		case 2:
			targetPos.x -= 128f;
			if(targetPos.x < myView.LimitLeft + 16f){
				targetPos.x = myView.LimitLeft + 16f;
			}
			break;
		case 1:
			targetPos.x -= 64f;
			if(targetPos.x < myView.LimitLeft + 16f){
				targetPos.x = myView.LimitLeft + 16f;
			}
			break;
		case 3:
			targetPos.x += 192f;
			if(targetPos.x > myView.LimitRight - 16f){
				targetPos.x = myView.LimitRight - 16f;
			}
			break;
		case 5:
			targetPos.x += 128f;
			if(targetPos.x > myView.LimitRight - 16f){
				targetPos.x = myView.LimitRight - 16f;
			}
			break;
		default:
			targetPos.x += 64f;
			if(targetPos.x > myView.LimitRight - 16f){
				targetPos.x = myView.LimitRight - 16f;
			}
			break;
		}

		bool landing = false;

		// Values 2, 3, 5, 6 and 7 search above; every other value searches below.
		switch (getRandom(10)) {
		case 2:
		case 3:
		case 5:
		case 6:
		case 7:
			landing = true;
			break;
		}

		// Going up, 3 allows all five heights from +200 to +40, 9 the lower four, 2 the lower
		// three, 7 the lower two and 1 only +40. Going down, 5, 8, 4, 1 and 6 play the same roles.
		// Any value in neither list makes the attempt fail.
		int floorSelect = getRandom(10);
		bool floorOut = false;

		if(landing){
			// Heights are tried farthest first: +200, +160, +120, +80, +40. If +200 is above the
			// top limit, the search starts 48 below that limit instead.
			targetPos.y = actionPosition.y + 200f;
			if(targetPos.y > myView.LimitTop){
				targetPos.y = myView.LimitTop - 48f;
			}
			if(checkCharacterSpace(ref targetPos,this,true)){
				if((floorSelect == 3)){
					floorOut = targetFloorCheck(ref targetPos);
				}
			}
			if(!floorOut){
				targetPos.y -= 40f;
				if(checkCharacterSpace(ref targetPos,this,true)){
					switch(floorSelect){
					case 3:
					case 9:
						floorOut = targetFloorCheck(ref targetPos);
						break;
					}
				}
			}
			if(!floorOut){
				targetPos.y -= 40f;
				if(checkCharacterSpace(ref targetPos,this,true)){
					switch(floorSelect){
					case 3:
					case 9:
					case 2:
						floorOut = targetFloorCheck(ref targetPos);
						break;
					}
				}
			}
			if(!floorOut){
				targetPos.y -= 40f;
				if(checkCharacterSpace(ref targetPos,this,true)){
					switch(floorSelect){
					case 2:
					case 3:
					case 7:
					case 9:
						floorOut = targetFloorCheck(ref targetPos);
						break;
					}
				}
			}
			if(!floorOut){
				targetPos.y -= 40f;
				if(checkCharacterSpace(ref targetPos,this,true)){
					switch(floorSelect){
					case 1:
					case 2:
					case 3:
					case 7:
					case 9:
						floorOut = targetFloorCheck(ref targetPos);
						break;
					}
				}
			}
		}
		else{
			// The downward search runs from -200 toward -40, starting 16 above the bottom limit
			// when -200 falls below it.
			targetPos.y = actionPosition.y - 200f;
			floorOut = false;
			if(targetPos.y < myView.LimitBottom){
				targetPos.y = myView.LimitBottom + 16f;
			}
			if(checkCharacterSpace(ref targetPos,this,true)){
				if((floorSelect == 5)){
					floorOut = targetFloorCheck(ref targetPos);
				}
			}
			if(!floorOut){
				targetPos.y += 40f;
				if(checkCharacterSpace(ref targetPos,this,true)){
					switch(floorSelect){
					case 5:
					case 8:
						floorOut = targetFloorCheck(ref targetPos);
						break;
					}
				}
			}
			if(!floorOut){
				targetPos.y += 40f;
				if(checkCharacterSpace(ref targetPos,this,true)){
					switch(floorSelect){
					case 5:
					case 8:
					case 4:
						floorOut = targetFloorCheck(ref targetPos);
						break;
					}
				}
			}
			if(!floorOut){
				targetPos.y += 40f;
				if(checkCharacterSpace(ref targetPos,this,true)){
					switch(floorSelect){
					case 1:
					case 4:
					case 5:
					case 8:
						floorOut = targetFloorCheck(ref targetPos);
						break;
					}
				}
			}
			if(!floorOut){
				targetPos.y += 40f;
				if(checkCharacterSpace(ref targetPos,this,true)){
					switch(floorSelect){
					case 1:
					case 4:
					case 5:
					case 6:
					case 8:
						floorOut = targetFloorCheck(ref targetPos);
						break;
					}
				}
			}
		}

		if(floorOut){
			// Equal x counts as left.
			if(actionPosition.x < targetPos.x){
				MoveDirection = ObjectDirection.RIGHT;
			}
			else{
				MoveDirection = ObjectDirection.LEFT;
			}

			float diff = targetPos.y - actionPosition.y;
			float topY;
			// A lower target gets setJumpPower(0), the weakest jump at vSpeed 3; a higher one gets
			// power by the height difference.
			if(targetPos.y < actionPosition.y){
				topY = setJumpPower(0f);
			}
			else{
				topY = setJumpPower(diff);
			}

			int jf = getJumpFrame(vSpeed,topY,targetPos.y);

			// Spreads the horizontal distance over the predicted air time; for example, 128 units
			// over 61 frames is about 2.1 per frame.
			hSpeed = (targetPos.x - actionPosition.x) / jf;

			// THREWFALL ignores floors, so collision resumes only once the body descends below 30
			// above the target height.
			floorCheckY = targetPos.y + 30f;

			return true;
		}

		return false;
	}

	/// <summary>
	/// Sets vSpeed from the height to climb (above 160: 8, above 120: 7, above 80: 6, above 40: 4,
	/// otherwise 3) and returns the absolute apex y, capped at the view top.
	/// </summary>
	float setJumpPower(float length) {
		float topPosY = 0f;
		if(length > 160f){
			vSpeed = 8f;
		}
		else if(length > 120f){
			vSpeed = 7f;
		}
		else if(length > 80f){
			vSpeed = 6f;
		}
		else if(length > 40f){
			vSpeed = 4f;
		}
		else{
			vSpeed = 3f;
		}

		if(topPosY > myView.LimitTop){
			topPosY = myView.LimitTop;
		}

		// With vSpeed 6 and gravity 0.2 this is 31 frames. localY = 6*31 - 0.1*31*30 = 93, close
		// to the real peak.
		int jumpFrame = Mathf.FloorToInt(vSpeed / gravity) + 1;
		// Sums the per-frame rises v, v-g, v-2g and so on, matching the way the fall modes
		// subtract gravity after each move.
		float localY = vSpeed * jumpFrame - 0.5f * gravity * jumpFrame * (jumpFrame - 1);

		topPosY = localY + actionPosition.y;

		if(topPosY > myView.LimitTop){
			topPosY = myView.LimitTop;
		}

		return topPosY;

	}
	/// <summary>
	/// Estimates total air frames. The rise takes v/gravity rounded; the descent from apex to
	/// target is looked up by drop. For example, a topY 24 above a target 160 lower gives distance
	/// 184, then 30 + round(97/6) = 46 descent frames, plus 15 rise frames at v 3, 61 in all.
	/// </summary>
	int getJumpFrame(float v,float topY,float targetY) {
		int jf = 0;

		float distance = topY - targetY;
		int azef = (int)Mathf.Round(v / gravity);

		// From rest, 30 frames at gravity 0.2 cover 0.2 × (0+1+…+29) = 87 units and reach the -6
		// terminal speed. After that, each further frame covers 6 units.
		int aframe = 30;
		float adown = 87f;

		if(distance >= adown){
			float lengths = distance - adown;
			jf = aframe + (int)Mathf.Round(lengths / -terminalVelocity);
		}
		else if( distance < 40 ){
			jf = 20;
		}
		else if( distance < 80 ){
			jf = 28;
		}
		else{
			jf = 29;
		}

		return jf + azef;
	}

	/// <summary>
	/// Picks a random first xline, then wraps round all six, so each offset is tried at most once
	/// per call.
	/// </summary>
	void startAttackJump() {
		int start = 0;

		// Values 5 and 6, and anything without a case, start at 5; every other start gets two
		// values.
		switch (getRandom(12)) {
		case 1:
		case 3:
			start = 0;
			break;
		case 8:
		case 11:
			start = 1;
			break;
		case 0:
		case 7:
			start = 2;
			break;
		case 4:
		case 9:
			start = 3;
			break;
		case 2:
		case 10:
			start = 4;
			break;
		default:
			start = 5;
			break;
		}

		int x;
		for(x=start;x<6;x++){
			if(setJumpTargetPos(x)){
				return ;
			}
		}
		for(x=0;x<start;x++){
			if(setJumpTargetPos(x)){
				return ;
			}
		}

		// With no target, jumps straight up. floorCheckY 80 above gives setJumpPower(80) and
		// vSpeed 4, whose apex of about 42 is below floorCheckY, so FALL resumes on the first
		// descending frame.
		floorCheckY = actionPosition.y + 80f;
		if(floorCheckY > myView.LimitTop){
			floorCheckY = myView.LimitTop;
		}

		setJumpPower(floorCheckY - actionPosition.y);
		hSpeed = 0f;
	}

	/// <summary>
	/// Compares squared distance with 120 squared to avoid a square root. Inside that radius it
	/// arms three hops through actCnt and starts the wind-up.
	/// </summary>
	void attackCheck() {
		Vector3 playerPos = pl.getPlayerPositon();

		float yd = playerPos.y - actionPosition.y;
		float xd = playerPos.x - actionPosition.x;

		float checkTriangle = 120f * 120f;

		if(yd * yd + xd * xd < checkTriangle){
			actCnt = 3;
			startAttackPre();
		}
	}

	/// <summary>
	/// Nothing plays during events. A snow landing only plays a sound; other landings also replay
	/// the dust particle at the landing offset, drawn at z -0.1.
	/// </summary>
	protected override void landingEffect(ref Vector3 particlePos) {
		if(eventActiveFlg != 0){
			return ;
		}

		if(onSnow){
			playSE(172,0.6f,1.3f);
		}
		else{
			if(landingParticle != null){
				particlePos.z = -0.1f;
				landingParticle.transform.localPosition = particlePos;
				landingParticle.Play();
			}

			playSE(161,0.6f,1.3f);
		}
	}

	/// <summary>
	/// Moves the character one frame. It builds nextPos from actionPosition and the speeds,
	/// resolves view limits, walls, floor and roof according to preLocMode, and commits the
	/// position. It then runs either the event path or groundFirst and the environment effects.
	/// hSpeedA and vSpeedA track the displacement actually applied after pushes, while hSpeed and
	/// vSpeed keep the intended speeds.
	/// </summary>
	public override bool ActionCharacterFarst() {
		Vector3 eventParticlePos = Vector3.zero;
		float val;
		Vector3 pos;
		Vector3 nextPos;
		float hSpeedA;
		float vSpeedA;
		if(eventActiveFlg != 0){
			// Event bits 2 and 4 freeze the character for the whole frame.
			if((eventActiveFlg & (2 | 4)) != 0){
				return true;
			}
		}
		pressDeath = false;
		// Saved before any change, because groundFirst tells landings apart by comparing locMode
		// with preLocMode.
		preLocMode = locMode;
		preEnvMode = envMode;
		preActionPosition = actionPosition;

		readWeightTarget = recordWeightTarget;
		playerWeight[(int)recordWeightTarget] = 0;

		hitStopAction();
		nextPos = actionPosition;

		// The edge and center offsets move the probe point and are undone just before the position
		// is committed.
		if(edgeWidthMode){
			eventParticlePos.x = edgeWidthValue;
			nextPos.x += edgeWidthValue;
		}
		switch(centerHeightMode){
		case 0:
			nextPos.y += centerHeightValue;
			if(ObjectVFlip){
				eventParticlePos.y = centerHeightValue;
			}
			else if(nowFlip){
				eventParticlePos.y = -centerHeightValue;
			}
			else{
				eventParticlePos.y = centerHeightValue;
			}
			break;
		}
		// During hitstop nothing moves, but collision still runs on the current position.
		if(!hitstopFlg){
			nextPos.x += hSpeed;
			nextPos.y += vSpeed;
			hSpeedA = hSpeed;
			vSpeedA = vSpeed;
		}
		else{
			hSpeedA = 0;
			vSpeedA = 0;
		}

		collHitFlag = 0;
		limitFlg = 0;

		hOver = 0f;
		vOver = 0f;

		float checkWidth = width / 2;
		// limitFlg bits are 1 top, 2 right, 4 bottom and 8 left; hOver and vOver hold the signed
		// correction back inside. For example, nextPos.x 510 with half width 8 against LimitRight
		// 512 gives hOver -6.
		if (viewTaskFlag){
			if(nextPos.x + checkWidth > myView.LimitRight){
				limitFlg |= 2;
				hOver = myView.LimitRight - (nextPos.x + checkWidth);
			}
			else if(nextPos.x - checkWidth < myView.LimitLeft){
				limitFlg |= 8;
				hOver = myView.LimitLeft - (nextPos.x - checkWidth);
			}
			checkWidth = height;
			if(nextPos.y + checkWidth > myView.LimitTop){
				limitFlg |= 1;
				vOver = myView.LimitTop - (nextPos.y + checkWidth);
			}
			else if(nextPos.y < myView.LimitBottom){
				limitFlg |= 4;
				vOver = myView.LimitBottom - nextPos.y;
			}
		}
		else if(currentView != null){
			if( nextPos.x + checkWidth > currentView.LimitRight ){
				limitFlg |= 2;
				hOver = currentView.LimitRight - (nextPos.x + checkWidth);
			}
			else if(nextPos.x - checkWidth < currentView.LimitLeft){
				limitFlg |= 8;
				hOver = currentView.LimitLeft - (nextPos.x - checkWidth);
			}
			checkWidth = height;
			if(nextPos.y + checkWidth > currentView.LimitTop){
				limitFlg |= 1;
				vOver = currentView.LimitTop - (nextPos.y + checkWidth);
			}
			else if(nextPos.y < currentView.LimitBottom){
				limitFlg |= 4;
				vOver = currentView.LimitBottom - nextPos.y;
			}
		}
		MoveObjectTester mo1 = null;
		MoveObjectTester mo2 = null;
		GameObject gobj1 = null;
		GameObject gobj2 = null;
		// Air modes probe walls with false and ground with true. LADDER, STEP, EXFALL, THREWFALL
		// and FLY skip walls, which is how long jumps pass through them.
		switch(preLocMode){
		case LocationMode.LADDER:
		case LocationMode.STEP:
		case LocationMode.EXFALL:
		case LocationMode.THREWFALL:
		case LocationMode.FLY:
			break;
		case LocationMode.JUMP:
		case LocationMode.FALL:
		case LocationMode.AIR:
			if(checkRightWall(ref nextPos,hSpeedA,out val, false) && (val < 0f)) {
				collHitFlag |= 4;
				nextPos.x += val;
				hSpeedA += val;
				if(lastRayHit.transform != null) {
					gobj1 = lastRayHit.transform.gameObject;
				}
			}
			if(checkLeftWall(ref nextPos,hSpeedA,out val,false) && (val > 0f)) {
				collHitFlag |= 8;
				nextPos.x += val;
				hSpeedA += val;
				if(lastRayHit.transform != null) {
					gobj2 = lastRayHit.transform.gameObject;
				}
			}
			break;
		default:
			if(checkRightWall(ref nextPos,hSpeedA,out val, true) && (val < 0f)) {
				collHitFlag |= 4;
				nextPos.x += val;
				hSpeedA += val;
				if(lastRayHit.transform != null) {
					gobj1 = lastRayHit.transform.gameObject;
				}
			}
			if(checkLeftWall(ref nextPos,hSpeedA,out val,true) && (val > 0f)) {
				collHitFlag |= 8;
				nextPos.x += val;
				hSpeedA += val;
				if(lastRayHit.transform != null) {
					gobj2 = lastRayHit.transform.gameObject;
				}
			}
			break;
		}
		// Walls on both sides crush the character when the right wall's x motion minus the left
		// wall's is negative, meaning they close in.
		if((collHitFlag & (4 | 8)) == (4 | 8)){
			val = 0f;
			mo1 = gobj1.GetComponent<MoveObjectTester>();
			mo2 = gobj2.GetComponent<MoveObjectTester>();
			if(mo1 != null){
				val = mo1.getMoveVect().x;
			}
			if(mo2 != null){
				val -= mo2.getMoveVect().x;
			}
			if(val < 0){
				pressDeath = true;
				pressDeathA = mo1;
				pressDeathB = mo2;
			}
		}
		mo1 = null;
		mo2 = null;

		switch(preLocMode){
		case LocationMode.AIR:
			if(checkFloorGR(ref nextPos,vSpeedA,out val)) {
				// A floor at least maxYFix above the probe is too high to step onto. It is treated
				// as a wall, and walls are rechecked from the raised height.
				if(val >= maxYFix){
					Vector3 hChkPos = nextPos;
					hChkPos.y += val;
					vSpeedA += val;
					if(lastRayHit.transform != null){
						gobj1 = lastRayHit.transform.gameObject;
					}
					if(checkRightWall(ref hChkPos,hSpeedA,out val,true) && (val < 0f)) {
						collHitFlag |= 4;
						hSpeedA += val;
						nextPos.x += val;
					}
					if(checkLeftWall(ref hChkPos,hSpeedA,out val,true) && (val > 0f)) {
						collHitFlag |= 8;
						nextPos.x += val;
						hSpeedA += val;
					}
				}
				else if(val > 0f) {
					Vector3 floorChk = nextPos;
					floorChk.y += val;
					floorChk.y += height * 0.5f;
					if(checkCharacterSpace(ref floorChk, this, true)) {
						if(lastRayHit.transform != null) {
							gobj1 = lastRayHit.transform.gameObject;
						}
						collHitFlag |= 32;
						nextPos.y += val;
						vSpeedA += val;
					}
				}
			}
			break;
		case LocationMode.GROUND:
			if(checkFloorGR(ref nextPos,vSpeedA,out val)) {
				collHitFlag |= 32;
				Vector3 padjust;
				if(lastRayHit.transform != null){
					gobj1 = lastRayHit.transform.gameObject;
					moveFloorFix(ref nextPos, out padjust);
					backUpLastHit();
				}
				else{
					padjust = Vector3.zero;
					clearPreHit();
				}

				// On a slope the step keeps its horizontal length but is laid along the slope. For
				// example, 0.45 left onto a 0.45 rise gives 135°, so x moves -0.32 and y +0.32;
				// checkFloor then snaps to the surface, or the character falls if there is none.
				if(val != 0f) {
					float x = nextPos.x - actionPosition.x;
					float angle = Mathf.Atan2(val,x);
					x = (x < 0f) ? x * -1f : x;
					float sx = nextPos.x;
					float sy = nextPos.y;
					nextPos.x = (actionPosition.x + x * Mathf.Cos(angle)) + padjust.x;
					// centerHeightValue is added back because nextPos still carries that offset.
					nextPos.y = (actionPosition.y + centerHeightValue + x * Mathf.Sin(angle)) + padjust.y;
					hSpeedA += nextPos.x - sx;
					vSpeedA += nextPos.y - sy;
					if(checkFloor(ref nextPos,out val)){
						nextPos.y += val;
						vSpeedA += val;
					}
					else{
						locMode = LocationMode.FALL;
					}
				}
				else{
					nextPos.x += padjust.x;
					nextPos.y += padjust.y;
				}
			}
			else{
				locMode = LocationMode.FALL;
			}
			break;

		// Lands only on a small rise (0 < val < maxYFix) that has room above the new feet.
		case LocationMode.EXFALL:
			if(!hitstopFlg) {
				vSpeed -= gravity;
				if(vSpeed < terminalVelocity) {
					vSpeed = terminalVelocity;
				}
			}
			if(checkFloorGR(ref nextPos,vSpeedA,out val) && (val > 0f) && (val < maxYFix)) {
				Vector3 floorChk = nextPos;
				floorChk.y += val;
				floorChk.y += height * 0.5f;
				vSpeedA += val;
				if(lastRayHit.transform != null) {
					gobj1 = lastRayHit.transform.gameObject;
				}
				if(checkCharacterSpace(ref floorChk, this, true)) {
					collHitFlag |= 32;
					nextPos.y += val;
					locMode = LocationMode.GROUND;
					landingEffect(ref eventParticlePos);
					if(lastRayHit.transform != null) {
						backUpLastHit();
					}
				}
			}
			break;

		// Gravity only, with no floor check; groundFirst turns this into FALL below floorCheckY.
		case LocationMode.THREWFALL:
			if(!hitstopFlg) {
				vSpeed -= gravity;
				if(vSpeed < terminalVelocity) {
					vSpeed = terminalVelocity;
				}
			}
			break;

		case LocationMode.JUMP:
		case LocationMode.FALL:
			if(!hitstopFlg) {
				vSpeed -= gravity;
				if(vSpeed < terminalVelocity) {
					vSpeed = terminalVelocity;
				}
			}
			// A positive val means the probe sank below a floor. A rise under maxYFix is a
			// landing; a larger one acts as a wall.
			if(checkFloorGR(ref nextPos,vSpeedA,out val) && (val > 0f)) {
				if(val >= maxYFix) {
					Vector3 hChkPos = nextPos;
					hChkPos.y += val;
					vSpeedA += val;
					if(checkRightWall(ref hChkPos,hSpeedA,out val,true) && (val < 0f)) {
						collHitFlag |= 4;
						nextPos.x += val;
						hSpeedA += val;
					}
					if(checkLeftWall(ref hChkPos,hSpeedA,out val,true) && (val > 0f)) {
						collHitFlag |= 8;
						hSpeedA += val;
						nextPos.x += val;
					}
				}
				else {
					if(lastRayHit.transform != null){
						gobj1 = lastRayHit.transform.gameObject;
					}
					collHitFlag |= 32;
					nextPos.y += val;
					vSpeedA += val;
					locMode = LocationMode.GROUND;
					landingEffect(ref eventParticlePos);
					if(lastRayHit.transform != null){
						backUpLastHit();
					}
				}
			}
			break;

		default:
			break;
		}
		switch(preLocMode){
		case LocationMode.EXFALL:
		case LocationMode.THREWFALL:
		case LocationMode.FLY:
			break;
		default:
			if(roofCheckActive && checkRoof(ref nextPos,vSpeedA,out val) && (val < 0f)) {
				collHitFlag |= 16;
				if(lastRayHit.transform != null) {
					gobj2 = lastRayHit.transform.gameObject;
				}
				// Only airborne modes are pushed down; on the ground a roof hit only sets the
				// flag.
				switch(locMode){
				case LocationMode.JUMP:
				case LocationMode.FALL:
				case LocationMode.AIR:
					nextPos.y += val;
					vSpeedA += val;
					break;
				}
			}
			break;
		}
		// Floor and roof both hit: the character is crushed if the roof's y motion minus the
		// floor's is negative.
		if((collHitFlag & (16 | 32)) == (16 | 32)){
			val = 0f;
			mo1 = gobj1.GetComponent<MoveObjectTester>();
			mo2 = gobj2.GetComponent<MoveObjectTester>();
			if(mo2 != null){
				val = mo2.getMoveVect().y;
			}
			if(mo1 != null){
				val -= mo1.getMoveVect().y;
			}
			if(val < 0){
				pressDeath = true;
				pressDeathA = mo1;
				pressDeathB = mo2;
			}
		}
		if(envCheck){
			envMode = getEnvMode(ref nextPos,envHeight);
		}
		if(edgeWidthMode){
			nextPos.x -= edgeWidthValue;
		}
		switch(centerHeightMode){
		case 0:
			nextPos.y -= centerHeightValue;
			break;
		}
		actionPosition = nextPos;
		// Off the ground, the floor hit kept by backUpLastHit is forgotten.
		if(locMode != LocationMode.GROUND){
			preHitTr.tf = null;
		}
		if(hitstopFlg){
			return true;
		}
		if(eventActiveFlg != 0){
			// Event bit 8 removes the character if it crossed a limit and noLimitOut is not set.
			// Otherwise it drifts, easing vSpeed toward -1 and hSpeed toward 0 by an eighth of the
			// gap per frame; for example, vSpeed 3 becomes 2.5.
			if((eventActiveFlg & 8) != 0){
				preLocMode = locMode;
				if((limitFlg != 0)&&!noLimitOut){
					taskOut();
				}
				else{
					if(vSpeed != 0f){
						vSpeed += ((-1f) - vSpeed) * 0.125f;
					}
					if(hSpeed != 0f){
						hSpeed += (0f - hSpeed) * 0.125f;
					}
					enemyDownColorChange();
				}
			}
			// On event frames the drawn position is set here, pixel snapped, with zDrawOffset
			// added.
			Vector3 drawPosition = BGAbstractScrollController.fixVector3ToPixelPosition(ref actionPosition);
			drawPosition.z += zDrawOffset;
			transform.position = drawPosition;
			return true;
		}
		// groundFirst here returns true on every path. Effects fire only when the environment
		// changes: AIR after WATER splashes, while WATER after WATER_SURFACE does nothing.
		if(groundFirst()){
			if(envCheck){
				switch(envMode){
				case EnvironmentalMode.WATER:
					switch(preEnvMode){
					case EnvironmentalMode.WATER:
					case EnvironmentalMode.WATER_SURFACE:
						break;
					default:
						waterSplashEfx();
						break;
					}
					break;
				case EnvironmentalMode.WATER_SURFACE:
					switch(preEnvMode){
					case EnvironmentalMode.WATER:
						waterSurfaceEfx();
						break;
					case EnvironmentalMode.WATER_SURFACE:
						break;
					default:
						waterSplashEfx();
						break;
					}
					break;
				case EnvironmentalMode.MAGMA:
					switch(preEnvMode){
					case EnvironmentalMode.MAGMA:
					case EnvironmentalMode.MAGMA_SURFACE:
						break;
					default:
						magmaSplashEfx();
						break;
					}
					break;
				case EnvironmentalMode.MAGMA_SURFACE:
					switch(preEnvMode){
					case EnvironmentalMode.MAGMA:
						magmaSurfaceEfx();
						break;
					case EnvironmentalMode.MAGMA_SURFACE:
						break;
					default:
						magmaSplashEfx();
						break;
					}
					break;
				case EnvironmentalMode.AIR:
					switch(preEnvMode){
					case EnvironmentalMode.WATER:
					case EnvironmentalMode.WATER_SURFACE:
						waterSplashEfx();
						break;
					case EnvironmentalMode.SNOW:
					case EnvironmentalMode.SNOW_SURFACE:
						break;
					case EnvironmentalMode.MAGMA:
					case EnvironmentalMode.MAGMA_SURFACE:
						magmaSplashEfx();
						break;
					default:
						break;
					}
					break;
				case EnvironmentalMode.SNOW:
					break;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Applies the limit and collision flags from this frame's move, then advances fz: 0 walk, 1
	/// turn, 2 hop wind-up, 4 landing clip, 5 wait. In GROUND, preLocMode tells whether the
	/// character walked, landed from FALL or landed from a hop.
	/// </summary>
	public override bool groundFirst() {
		if((limitFlg & 4) != 0){
			// Sinking more than half the height, 9 units, below the bottom limit removes the
			// character.
			if(vOver > height * 0.5f){
				taskOut();
				return true;
			}
		}
		// 10 is right (2) plus left (8); either one pushes the character back inside by hOver.
		if((limitFlg & 10) != 0){
			actionPosition.x += hOver;
		}

		switch(fz){
		// Plays the death clip once. Incrementing fz past DeadSTANo makes later frames return
		// early.
		case DeadSTANo:
			switch (MoveDirection) {
			case ObjectDirection.LEFT:
			default:
				mainSS.setAnime(deadId,1,0,1f);
				break;
			case ObjectDirection.RIGHT:
				mainSS.setAnime(deadId+1,1,0,1f);
				break;
			}
			taskDead();
			fz++;
			changeEnemyDamageColor();
			return true;
		}
		if(fz > DeadSTANo){
			return true;
		}

		switch(locMode){
		case LocationMode.GROUND:
			switch(preLocMode){
			case LocationMode.GROUND:
				switch(fz){
				case 0:
					float ssaa;
					bool nextTurn = false;
					switch (MoveDirection) {
					case ObjectDirection.LEFT:
					default:
						// Turns at a left wall, the left view limit, or a drop within 15 below the
						// front edge. Otherwise it looks for the player.
						if(((collHitFlag & 8) != 0)||((limitFlg & 8) != 0)){
							nextTurn = true;
						}
						else if(checkLeftFloorEdgeSnow(ref actionPosition,out ssaa)){
							nextTurn = true;
						}
						break;
					case ObjectDirection.RIGHT:
						if(((collHitFlag & 4) != 0)||((limitFlg & 2) != 0)){
							nextTurn = true;
						}
						else if(checkRightFloorEdgeSnow(ref actionPosition,out ssaa)){
							nextTurn = true;
						}
						break;
					}
					if(nextTurn){
						startTurn();
					}
					else{
						attackCheck();
					}
					break;

				case 1:
					if(mainSS.AnimeEndFlag){
						switch (MoveDirection) {
						case ObjectDirection.LEFT:
						default:
							MoveDirection = ObjectDirection.RIGHT;
							break;
						case ObjectDirection.RIGHT:
							MoveDirection = ObjectDirection.LEFT;
							break;
						}
						startWalk();
					}
					break;

				// Wind-up done: a small hop at vSpeed 3 in JUMP mode, which keeps normal
				// collision.
				case 2:
					if(mainSS.AnimeEndFlag){
						switch (MoveDirection) {
						case ObjectDirection.LEFT:
						default:
							mainSS.setAnime(jumpDownId,0,0,Speed);
							hSpeed = -walkSpd;
							break;
						case ObjectDirection.RIGHT:
							mainSS.setAnime(jumpDownId+1,0,0,Speed);
							hSpeed = walkSpd;
							break;
						}
						locMode = LocationMode.JUMP;
						vSpeed = 3f;
					}
					break;

				case 3:
					if(mainSS.AnimeEndFlag){
						startAttackJump();

						switch (MoveDirection) {
						case ObjectDirection.LEFT:
						default:
							mainSS.setAnime(jumpAttackId,0,0,Speed);
							break;
						case ObjectDirection.RIGHT:
							mainSS.setAnime(jumpAttackId+1,0,0,Speed);
							break;
						}
						locMode = LocationMode.THREWFALL;
						zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
					}
					break;

				// Landing clip at the end of an attack chain, followed by the wait.
				case 4:
					if(mainSS.AnimeEndFlag){
						startWait();
					}
					break;

				case 5:
					actCnt++;
					if(actCnt > 80){
						actCnt = 0;
						startWalk();
					}
					break;
				}
				break;

			// Landing from FALL, which is how long jumps end. Here actCnt counts long jumps, so a
			// count of k gives k jumps: 2 jumps once more, then stops. Any other fall landing with
			// actCnt below 2 also goes to the landing clip.
			case LocationMode.FALL:
				actCnt--;
				vSpeed = 0;
				hSpeed = 0;

				// Returns to normal draw depth after a long jump.
				zDrawOffset = 0f;

				if(actCnt < 1){
					actCnt = 0;
					switch (MoveDirection) {
					case ObjectDirection.LEFT:
					default:
						mainSS.setAnime(jumpDownId,1,0,Speed);
						break;
					case ObjectDirection.RIGHT:
						mainSS.setAnime(jumpDownId+1,1,0,Speed);
						break;
					}
					fz = 4;
				}
				else{
					startAttackJump();

					switch(MoveDirection){
					case ObjectDirection.LEFT:
					default:
						mainSS.setAnime(jumpAttackId,0,0,Speed);
						break;
					case ObjectDirection.RIGHT:
						mainSS.setAnime(jumpAttackId+1,0,0,Speed);
						break;
					}

					locMode = LocationMode.THREWFALL;
					zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
				}

				break;

			// Landing from a hop or another mode. actCnt counts hops: 3→2 and 2→1 wind up again,
			// and 1→0 starts the long jumps with a new count.
			default:
				actCnt--;
				vSpeed = 0;
				hSpeed = 0;

				if(actCnt < 1){
					// From here actCnt counts long jumps for the FALL branch.
					actCnt = getRandom(5) + 1;
					startAttackJump();

					switch (MoveDirection) {
					case ObjectDirection.LEFT:
					default:
						mainSS.setAnime(jumpAttackId,0,0,Speed);
						break;
					case ObjectDirection.RIGHT:
						mainSS.setAnime(jumpAttackId+1,0,0,Speed);
						break;
					}

					locMode = LocationMode.THREWFALL;
					zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
				}
				else{
					startAttackPre();
				}

				break;
			}
			break;

		case LocationMode.JUMP:
			// The hop reverses on hitting a wall in its travel direction, or when no floor or snow
			// lies within 15 units below a point ahead, about 10 above the floor below.
			bool tori = false;
			// Reverses only for a wall in the current travel direction: 8 on the left, 4 on the
			// right.
			if(( (collHitFlag & 8) != 0)&&(hSpeed < 0f)){
				tori = true;
			}
			else if(( (collHitFlag & 4) != 0)&&(hSpeed > 0f)){
				tori = true;
			}
			else{
				Vector3 checkPos = actionPosition;
				float ssa;
				// With no floor or snow within 80 below, no edge check is made.
				if(checkSnowRayCast(ref checkPos,80f,out ssa)){
					checkPos.y = ssa + 10f;
					if(hSpeed < 0f){
						checkPos.x -= width * 0.5f;
					}
					else{
						checkPos.x += width * 0.5f;
					}
					if(!checkSnowRayCast(ref checkPos,15f,out ssa)){
						tori = true;
					}
				}
			}
			if(tori){
				hSpeed *= -1;

				switch (MoveDirection) {
				case ObjectDirection.LEFT:
				default:
					MoveDirection = ObjectDirection.RIGHT;
					break;
				case ObjectDirection.RIGHT:
					MoveDirection = ObjectDirection.LEFT;
					break;
				}
			}
			break;

		case LocationMode.THREWFALL:
			// Falls through geometry until descending below floorCheckY; FALL then restores floor
			// collision.
			if(vSpeed < 0f){
				if(actionPosition.y < floorCheckY){
					locMode = LocationMode.FALL;
				}
			}
			break;

		default:
			break;
		}
		return true;
	}

	/// <summary>
	/// After a hit that leaves HP below 1, raises fz to deadSta so the death branch runs; a larger
	/// fz is kept.
	/// </summary>
	public override bool groundBack() {
		if(somethingHit){
			if(nowHp < 1){
				if(fz < deadSta){
					fz = deadSta;
				}
			}
		}
		return true;
	}
}
