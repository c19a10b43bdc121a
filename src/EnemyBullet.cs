/*
 * Enemy projectiles and one attack effect, each driven by a per-frame state machine on fz.
 * groundFirst advances that state, and groundBack moves a character that was hit, or has no hit
 * points left, into its death state. Setter methods such as setBulletParameter, setGhostParameter
 * and setMissileParameter use mainSS, which groundInit assigns, so groundInit has to run before
 * them. Several death states stop the particle emitters, wait until the live particle count
 * reaches zero, and only then call taskDead and taskOut. resetActionCharacter raises finishFlag or
 * deleteflag where a class has one, and groundFirst then returns false at once on later frames.
 */
using UnityEngine;

/// <summary>
/// Feather shot. It launches harmless along deg and speeds up until it overshoots a screen limit.
/// It is then placed beyond targetPos on the side it left from and flies back through the target at
/// speed 10, now carrying the stored power.
/// </summary>
public class AnzuFeather : L2MobTask.GroundCharacter{
    ////////キャラクタのスペック更新用//////////////
    L2MobTask.SpriteStudioContainer mainSS;
    /// <summary>
    /// Set by resetActionCharacter; while it is true, groundFirst returns false straight away.
    /// </summary>
    bool finishFlag = false;
    L2MobTask.GroundCharacter gc;
    Vector3 targetPos;
    int animeId;//発射したアニメのID
    float moveSpd;//標的停止中の基本速度
    float moveRad;//進行角度
    /// <summary>
    /// Holds the distance squared so it can be compared with a squared distance without a square
    /// root; for example, dist 30 is stored as 900.
    /// </summary>
    float stopDist;
    /// <summary>
    /// Attack power held back during the launch leg and applied only when the feather turns toward
    /// targetPos.
    /// </summary>
    int power;
    //////////////////////////////////////////////////
    //********** Functions **********

    public AnzuFeather(){
    }

    /// <summary>
    /// Sets an 8x8 body, prepares the first sprite container with additive blending and zero
    /// colour, and caches the "fether" animation index that setBulletParameter plays.
    /// </summary>
    public override void groundInit(){
        ////////キャラクタのスペック設定//////////////
        gravity = 0.25F;
        width = 8;
        height = 8;
        setCenterHeightMode(1);

        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1, 0, 0, 0);
        animeId = mainSS.getAnimeIndexNo("fether");
        //////////////////////////////////////////////////
    }
    
    /// <summary>
    /// Starts a shot from the current state. The direction components are unit length here, and the
    /// first groundFirst frame with Speed below 10 rescales them by Speed. If spd is 10 or more
    /// they stay unit length until the screen exit.
    /// </summary>
    public void setBulletParameter(ref Vector3 target, float dist, int pow, float spd, float deg){
        targetPos = target;
        stopDist = dist* dist;
        eventActiveFlg = 0;
        finishFlag = false;
        Speed = spd;
        weaponAttackPower = bodyAttackPower = 0;
        power = pow;
        preLocMode = locMode = L2MobTask.MoveCharacterBase.LocationMode.CustomWarp;

        nowHp = 1;
        mainSS.setAnimeActive(true);

        mainSS.setColor(1, 0, 0, 0);
        mainSS.setAnime(animeId, 0, 0, Speed);
        // Points the sprite along the launch angle; the z axis is the rotation axis for 2D.
        mainSS.MyObject.transform.rotation = Quaternion.AngleAxis(deg, Vector3.forward);
        moveRad = deg * Mathf.Deg2Rad;
        hSpeed = 1 * Mathf.Cos(moveRad);
        vSpeed = 1 * Mathf.Sin(moveRad);
        moveSpd = spd;
        fz = 0;
        // Offsets the draw depth so the feather ends up 0.5 units from the scroll system's front z
        // plane.
        zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z - 0.5f;
        pl = sys.getPlayer();


    }

	/// <summary>
	/// Stops and clears every particle system and hides the sprite; finishFlag then keeps
	/// groundFirst from doing any more work.
	/// </summary>
	public override void resetActionCharacter(bool total_reset){
        finishFlag = true;
        for (int pI = 0; pI < ptclCnt; pI++){ mcParticles[pI].Stop(true); mcParticles[pI].Clear(true); particlesActiveFlg[pI].forceSetActiveFlag(false); particlesActiveFlg[pI].setActiveFalse(); }
        mainSS.setAnimeActive(false);       
    }

    public override bool groundFirst(){
        if(finishFlag)return false;
        // States: 0 is launch, 1 is the return run, 2 is crossing the screen, 3 is paused by
        // ENEMYSTOP, 1024 hides the sprite, and 1025 waits for the particles to die out.
        switch (fz){//0:通常 1024:消滅
			case 0://発射（移動）中
                if(limitFlg != 0){
                    // Triggers only when the overshoot past the limit is larger than the body
                    // width or height.
                    if( hOver < -width || hOver > width || vOver < -height || vOver > height ){
                        fz = 1;
                        // Example: a feather launched at 0 degrees is placed 832 to the right of
                        // the target at the target's height; Atan2 then gives pi, so it flies left
                        // at 10 per frame. A feather launched at 90 degrees is placed 440 above
                        // the target.
                        actionPosition.x = targetPos.x + 832F * Mathf.Cos(moveRad);
                        actionPosition.y = targetPos.y + 440F * Mathf.Sin(moveRad);
                        moveRad = Mathf.Atan2(targetPos.y - actionPosition.y, targetPos.x - actionPosition.x);
                        mainSS.MyObject.transform.rotation = Quaternion.AngleAxis(moveRad * Mathf.Rad2Deg, Vector3.forward);
                        hSpeed = 10 * Mathf.Cos(moveRad);
                        vSpeed = 10 * Mathf.Sin(moveRad);
                        bodyAttackPower = weaponAttackPower = power;
                    }
                }else if(Speed < 10){
                    // Adds 0.25 per frame up to a cap of 10; starting from spd 2, the cap is
                    // reached after 32 frames.
                    Speed += 0.25F;
                    if (Speed > 10) Speed = 10;
                    hSpeed = Speed * Mathf.Cos(moveRad);
                    vSpeed = Speed * Mathf.Sin(moveRad);

                }
                break;
			case 1://画面内に入ったら
                // When ENEMYSTOP is clear, the feather waits until it is in view and then drops to
                // moveSpd. When ENEMYSTOP is set, it keeps moving at 10 until it is within the
                // stop distance of the target and then halts in state 3.
                if (sys.getSysFlag(L2Base.SYSTEMFLAG.ENEMYSTOP) == 0 ){
                    if (myView.isInView(actionPosition.x, actionPosition.y)){ fz = 2; hSpeed = moveSpd * Mathf.Cos(moveRad); vSpeed = moveSpd * Mathf.Sin(moveRad); }
                }else{
                    Vector3 tmp;
                    float sub_X, sub_Y;
                    tmp = targetPos;
                    sub_X = tmp.x - (actionPosition.x);
                    sub_Y = tmp.y - (actionPosition.y);
                    // Squared distance compared with the squared stopDist; for example, offsets of
                    // 20 and 20 give 800, which is inside 900.
                    if (sub_X * sub_X + sub_Y * sub_Y <= stopDist ){
                        hSpeed = 0; vSpeed = 0;
                        fz = 3;
                    }
                }
                break;
			
            case 2://移動中
                if(limitFlg != 0){
                    if( hOver < -width || hOver > width || vOver < -height || vOver > height ){

                        // Leaving the screen on the way out goes straight to the particle wait and
                        // skips state 1024.
                        fz = 1024 + 1;
                    }
                }
				break;
            case 3://停止中
                if (sys.getSysFlag(L2Base.SYSTEMFLAG.ENEMYSTOP) == 0){
                    // Once ENEMYSTOP clears, the paused feather resumes along the same angle at
                    // moveSpd.
                    fz = 2;
                    hSpeed = moveSpd * Mathf.Cos(moveRad);
                    vSpeed = moveSpd * Mathf.Sin(moveRad);
                }
                break;
			case 1024:
                mainSS.setAnimeActive(false);
				fz++;
				break;
			case 1024 + 1: //フレーム数に達したら＆燃え尽きたら
				//ここまで来たら拡散消滅
				int f = 0;
                // Stops each emitter that is still playing and adds up the particles still alive;
                // the task is removed only when that total is zero.
                for (int pI = 0; pI < ptclCnt; pI++){
                    if (mcParticles[pI].isPlaying){ mcParticles[pI].Stop(true); }
                    f += mcParticles[pI].particleCount;
                }
				if(f < 1){
					taskDead();
					taskOut();
					return false;
				}
				break;
			default:
				break;
		}
		return true;
	}
	
	public override bool groundBack()
	{
		// A hit before the death state stops all movement; groundFirst then acts on the new fz
		// value.
		if( fz < DeadSTANo && somethingHit ){
			hSpeed = 0;
			vSpeed = 0;
			fz = DeadSTANo;
		}	
		return true;
	}
	
}
/// <summary>
/// Ghost owned by an Apsaras. setRotatePosition moves it along a circle around its parent, and
/// setAttackOrder launches it with the velocity of its last orbit step. It then turns toward where
/// the player stood at that moment, by at most 6 degrees per frame.
/// </summary>
public class ApsarasGhost : L2MobTask.GroundCharacter{
	/// <summary>
	/// When set, groundFirst returns false. resetActionCharacter sets it, and so does the end of
	/// the colour ramp in state 1025.
	/// </summary>
	private bool deleteflag;
    L2MobTask.SpriteStudioContainer mainSS;
	private Apsaras apsObj;
	private int gtype;
	private float speed;
	private float nowDeg;
	/// <summary>
	/// Top speed, derived as 2 + 0.25*spd; for example, spd 4 gives 3.
	/// </summary>
	private float maxSpeed;
	private float nowSpeed;
	/// <summary>
	/// Position before the latest setRotatePosition, so setAttackOrder can turn the last orbit step
	/// into a velocity.
	/// </summary>
	private float lastV,lastH;
	/// <summary>
	/// True while the ghost is still turning toward targetPos. It is cleared after 60 frames or
	/// once a turn step is smaller than 1 degree.
	/// </summary>
	private bool degMove;
	private int actionCounter;
	private Vector3 targetPos;
	/// <summary>
	/// True on frames when the player holds a Crucifix; damage is then zero, and coming close to
	/// the player kills the ghost.
	/// </summary>
	bool ghostCounter = false;
	/// <summary>
	/// Keeps the attack value so it can be restored on frames when the Crucifix count is zero.
	/// </summary>
	int atkpow;

	public ApsarasGhost()
	{
	}

    public override void resetActionCharacter(bool total_reset){
        deleteflag = true;
        for (int i = 0; i < ptclCnt; i++){ mcParticles[i].Stop(true); mcParticles[i].Clear(true); particlesActiveFlg[i].forceSetActiveFlag(false); particlesActiveFlg[i].setActiveFalse(); }
        mainSS.setForceHide(true);
    }

	public void setGhostParameter(Apsaras parent, int hp, int atk ,float spd)
	{
		// Must follow groundInit, which sets nowHp to 0 and assigns mainSS. gtype and gtype+1 are
		// chosen by facing in setAttackOrder.
		nowHp = hp;
		weaponAttackPower = bodyAttackPower = atkpow = atk;
		apsObj = parent;
		speed = spd;
		maxSpeed = 2 + 0.25F * spd;
		nowSpeed = 0;
		gtype = mainSS.getAnimeIndexNo("ghostL");
		MoveDirection = apsObj.MoveDirection;
		actionPosition = base.transform.position;
		lastH = actionPosition.x ;
		lastV = actionPosition.y;
		targetPos = Vector3.zero;
	}

	public void setRotatePosition(float rad,float dest){
		
		// Orbit centre is the parent's position raised by 20. For example, rad 0 with dest 40
		// places the ghost 40 to the right of the parent and 20 above it.
		Vector3 o_p = apsObj.getActionPosition();
		o_p.y +=20;
		lastH = actionPosition.x;
		lastV = actionPosition.y;
		actionPosition.x = o_p.x + dest * Mathf.Cos(rad);
		actionPosition.y = o_p.y + dest * Mathf.Sin(rad);
	}

	public void setAttackOrder()
	{
		// Velocity is the last orbit displacement. For example, a move from (0,0) to (0,3) gives
		// nowDeg 90 and nowSpeed 3, and nowDeg is kept in the range 0 to 360.
		vSpeed = actionPosition.y - lastV;
		hSpeed = actionPosition.x - lastH ;
		nowDeg = Mathf.Atan2(vSpeed, hSpeed) * Mathf.Rad2Deg;
		nowDeg = nowDeg < 0? nowDeg + 360 : nowDeg;
		nowSpeed = Mathf.Sqrt(vSpeed * vSpeed + hSpeed * hSpeed);
		actionCounter = 0;
		fz = 2;
		// The target is fixed at the player's position at this call; the ghost does not follow the
		// player afterwards.
		targetPos = sys.getPlayer().gameObject.transform.position;
        if (targetPos.x < actionPosition.x) MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT; else MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
        switch (MoveDirection){
			case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
                mainSS.setAnime(gtype, 0, 0, speed);
                break;
			default:
                mainSS.setAnime(gtype+1, 0, 0, speed);
                break;
		}
	}

    /// <summary>
    /// Resets the state for a fresh ghost: fz 0 for the colour ramp, no movement, degMove armed,
    /// and the "bullet" animation.
    /// </summary>
    public override void groundInit(){
        deleteflag = false;
        degMove = true;
        nowHp = 0;
        mainSS = SSContainers[0];
		mainSS.initSSData();
        mainSS.setAnimeActive(true);
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
        mainSS.setColor(1,1,1,1);
        mainSS.setAnime(mainSS.getAnimeIndexNo("bullet"), 0, 0, speed);
        fz = 0;
		hSpeed = vSpeed = 0;
		zDrawOffset = -0.1F;
		pl = sys.getPlayer();
		locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.CustomWarp;
	}

	protected override void changeEnemyDamageColor()
	{
		// Damage flash keeps alpha, sets red to 0 and sets green and blue to 1.
		mainSS.setColor(mainSS.alpha, 0, 1, 1);
	}
	protected override void recoverEnemyDamageColor()
	{
        // While alive, green and blue decay by 0.08 per frame, which takes about 13 frames to get
        // from 1 back to 0.
        if (fz < deadSta){
            if (mainSS.green > 0){
                float g = mainSS.green - 0.08F;
                if (g < 0) g = 0;
                mainSS.setColor(mainSS.alpha, 0, g, g);
            }
        }
	}
	protected override void enemyDownColorChange() {//敵消滅時処理

		// Alpha falls by 0.034 per frame, about 30 frames from 1, while green and blue rise by
		// 0.08. taskOut runs as soon as alpha reaches zero.
		float a = mainSS.alpha;
		if(a > 0){
			a -= 0.034F;
			if (a > 0){
				float g = mainSS.green;
				if (g < 1){
					g += 0.08F;
					if ( g > 1 ) g = 1;
				}
				mainSS.setColor(a, 0, g, g);
			}else taskOut();
		}else taskOut();
	}

	public override bool groundFirst(){
        if (deleteflag) return false;
        float deg;
		// Checked every frame, so the ghost's damage follows the player's Crucifix count from
		// frame to frame.
		if(sys.getItemNum("Crucifix") > 0){
			bodyAttackPower = weaponAttackPower = 0;
			ghostCounter = true;
		}else{
			bodyAttackPower = weaponAttackPower = atkpow;
			ghostCounter = false;
		}
        // The sprite shows only when its horizontal span overlaps the view and its vertical span,
        // from y to y+height, lies fully inside it.
        if (myView.LimitLeft < actionPosition.x + (width * 0.5F) && myView.LimitRight > actionPosition.x - (width * 0.5F) && myView.LimitTop > actionPosition.y + height && myView.LimitBottom < actionPosition.y) mainSS.setForceHide(false); else mainSS.setForceHide(true);
        switch (fz){
            case 1024:
                // Unregisters from the parent, plays the facing-specific death animation, and
                // moves on to the colour ramp in state 1025 in the same step.
                apsObj.deleteGhost(this);
					changeEnemyDamageColor();
					fz++;
					int ganimeno = mainSS.getAnimeIndexNo("ghostDeadL");
					switch ( MoveDirection ){
						case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
                        mainSS.setAnime(ganimeno, 1, 0, speed);
                        break;
						default:
                        mainSS.setAnime(ganimeno + 1, 1, 0, speed);
                        break;
					}
					break;
			case 0:
                // If the parent has no hit points left, the ghost goes to the ramp without
                // attacking. Otherwise the colour falls by 0.02 per frame, 50 frames from 1 to 0.
                if (apsObj.NowHitPoint < 1) fz = 1024 + 1;
				else{
					float g = mainSS.red;
					g -= 0.02F;
					if(g<0)g=0;
					mainSS.setColor(1, g, g, g);
				}
				break;
			case 1024 + 1:
                float r = mainSS.red ;
                // The colour rises by 0.032 per frame; on reaching 1 (32 frames from 0) the ghost
                // flags itself for deletion.
                r += 0.032F;
                if (r > 1){
                    r = 1;
                    deleteflag = true;
                }
                mainSS.setColor(1, r, r, r);
                break;
			case 2:
				if(degMove){
					actionCounter ++;
					deg = Mathf.Atan2(targetPos.y - actionPosition.y, targetPos.x - actionPosition.x) * Mathf.Rad2Deg; deg = deg < 0 ? deg + 360 : deg;
					// The difference is wrapped into the range -180 to 180 and clamped to 6
					// degrees. For example, nowDeg 350 and deg 10 give -340, which wraps to 20,
					// clamps to 6, and leaves nowDeg at 356.
					float sbtdeg = deg - nowDeg;
					if(deg > nowDeg){
						if(sbtdeg > 180){
							sbtdeg -= 360;
							if(sbtdeg < -6) sbtdeg = -6;
						}else if(sbtdeg > 6) sbtdeg = 6;
					}else if(sbtdeg < -180){
						sbtdeg += 360;
						if(sbtdeg > 6) sbtdeg = 6;
					}else if(sbtdeg < -6) sbtdeg = -6;
					nowDeg += sbtdeg ;
                    nowDeg = nowDeg < 0 ? nowDeg + 360 : nowDeg > 360 ? nowDeg - 360 : nowDeg;
					if(actionCounter > 60 || (sbtdeg < 1 && sbtdeg > -1)) degMove = false;
				}else {
                    // After steering ends, passing any view limit while moving outward sends the
                    // ghost to the colour ramp.
                    if (actionPosition.x < myView.LimitLeft && hSpeed < 0) fz = 1024 + 1;
                    if (actionPosition.x > myView.LimitRight && hSpeed >= 0) fz = 1024 + 1;
                    if (actionPosition.y < myView.LimitBottom && vSpeed < 0) fz = 1024 + 1;
                    if (actionPosition.y > myView.LimitTop && vSpeed >= 0) fz = 1024 + 1;
                }

				deg = nowDeg * Mathf.Deg2Rad;
				// Closes 25% of the gap to maxSpeed each frame; for example, nowSpeed 1 with
				// maxSpeed 3 goes to 1.5, then 1.875.
				nowSpeed += (maxSpeed - nowSpeed) * 0.25F;
				hSpeed = nowSpeed * Mathf.Cos(deg);
				vSpeed = nowSpeed * Mathf.Sin(deg);
				break;
			default:
				break;
		}
		return true;
	}
	public override bool groundBack()
	{
		if(fz < DeadSTANo){
			if(somethingHit){
				if(nowHp<1){
					fz = DeadSTANo;
				}
			}else if(ghostCounter){
				Vector3 mp = pl.getPlayerPositon();
				float sub_x = mp.x - actionPosition.x;
				float sub_y = mp.y - actionPosition.y;
				// A distance under 40 (1600 is 40 squared) kills the ghost and notifies the player
				// through setGhostCounter.
				if( sub_x * sub_x + sub_y * sub_y < 1600){
					fz = DeadSTANo;
					sys.getPlayer().setGhostCounter();
					hSpeed = 0;
					vSpeed = 0;
				}
			}
		}
		return true;
	}

	public override void Final(){
		// Drops the container reference before the base cleanup.
		mainSS = null;
		base.Final();
	}
}
/// <summary>
/// Lobbed bomb. It rises until it is 60 above the top limit, is moved to the top edge turned toward
/// the player's x, falls as THREWFALL, and switches to FALL once below top minus 70. It then
/// explodes on a collision or ends silently at a limit.
/// </summary>
public class BalorBomb : L2MobTask.GroundCharacter{
    L2MobTask.SpriteStudioContainer mainSS;
	int missileId;
	int fallId;
	bool finishFlag;

	public BalorBomb(){
	}
	void explode() {
        // Plays the sound, spawns the crush effect, hides the sprite and moves to the particle
        // wait.
        playSE(85, 1f, 1f);
		setCrushEffect();
        mainSS.setAnimeActive(false);
        fz = 1024 + 1;
    }

	public override bool groundFirst(){
        if(finishFlag)return false;
		switch(fz){
			case 0:
                if(actionPosition.y > myView.LimitTop + 60){
					fz = 1;
					actionPosition.y = myView.LimitTop;
                    zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
                    mainSS.setAnime(fallId, 0, 0, Speed);
                    mainSS.MyObject.transform.rotation = Quaternion.identity;
					locMode = L2MobTask.MoveCharacterBase.LocationMode.THREWFALL;
					vSpeed = 0;
                    Vector3 mp = sys.getPlayer().gameObject.transform.position;
                    // Only the sign of hSpeed is flipped so the bomb heads toward the player; its
                    // magnitude is kept.
                    if(mp.x < actionPosition.x ){
						if(hSpeed > 0) hSpeed *= -1;
					}else if(hSpeed < 0) hSpeed *= -1;
				}
				break;
			case 1:
                if(actionPosition.y < myView.LimitTop - 70){
					locMode = L2MobTask.MoveCharacterBase.LocationMode.FALL;
					fz++;
				}
				break;
			case 2:
				if(collHitFlag != 0){
                    explode();
                }else if(limitFlg != 0){
					// Reaching a limit without a collision ends the bomb with no explosion effect,
					// only stopping the emitters.
					fz = 1024 + 1;
                    mainSS.setAnimeActive(false);
                    for (int i = 0; i < ptclCnt; i++){ mcParticles[i].Stop(); }

                }
				break;
			case 1024:
                explode();
				break;
			default:
				// Covers 1025 and any other unlisted state. finishFlag keeps later frames from
				// running after taskOut.
				int r = 0;
                for(int pI = 0; pI < ptclCnt ;pI ++){
					if(mcParticles[pI].isPlaying){ mcParticles[pI].Stop(); }
					r += mcParticles[pI].particleCount;
				}
				if(r<1){
					taskDead();
					taskOut();
					finishFlag = true;
					return false;
				}
				break;
		}
		return true;
	}
	public override bool groundBack(){
        if (fz < deadSta && somethingHit) fz = DeadSTANo;
        return true;
	}

	/// <summary>
	/// Sets a 10x10 body and caches the rising ("bullet2") and falling ("bullet3") animation
	/// indices.
	/// </summary>
	public override void groundInit(){
		width = 10;
		height = 10;
		gravity = 0.125F;
        mainSS = SSContainers[0];
        
		mainSS.initSSData();
        mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1, 0, 0, 0);
        mainSS.setAnimeActive(false);

		missileId = mainSS.getAnimeIndexNo("bullet2");
		fallId = mainSS.getAnimeIndexNo("bullet3");

		nowHp = 1;
		resetParameter();
		finishFlag = false;

	}
	
	public void setMissileParameter(int power,float speed,float velocity ,float deg){
		bodyAttackPower = weaponAttackPower = power;
        Speed = speed;
		// velocity is given as a positive fall speed and stored negated. For example, speed 4 at
		// 90 degrees gives hSpeed 0 and vSpeed 4.
		terminalVelocity = -velocity;
		fz = 0;
        preLocMode = locMode = L2MobTask.MoveCharacterBase.LocationMode.CustomWarp;
        float rad = deg * Mathf.Deg2Rad;
		hSpeed = Speed * Mathf.Cos(rad);
		vSpeed = Speed * Mathf.Sin(rad);

		mainSS.setColor(1, 0, 0, 0);
		mainSS.setAnime(missileId, 0, 0, 1);
        mainSS.setAnimeActive(true);
        base.gameObject.transform.rotation = Quaternion.AngleAxis(deg, Vector3.forward);
    }


	public override void resetActionCharacter(bool total_reset){
        // Clears all particles and raises finishFlag so groundFirst stops.
        finishFlag = true;
        for (int i = 0; i < ptclCnt; i++){ mcParticles[i].Stop(true); mcParticles[i].Clear(true); particlesActiveFlg[i].forceSetActiveFlag(false); particlesActiveFlg[i].setActiveFalse(); }
        

    }

    public override void Final(){ 
        // Releases the colour blend before the container reference is dropped.
        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final(); 
    }

}
/// <summary>
/// Bullet whose groundFirst only reacts to the death state: it steps past it, calls taskDead,
/// flashes the damage colour and plays the death animation for its facing.
/// </summary>
public class BalorBullet : L2MobTask.GroundCharacter{
    L2MobTask.SpriteStudioContainer mainSS;
	int deadId;
    
	public BalorBullet(){
		
	}


	public override bool groundFirst(){
		if(fz == DeadSTANo){
				fz++;
				taskDead();
				changeEnemyDamageColor();
				switch(MoveDirection){
					case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
                        mainSS.setAnime(deadId, 1, 0, 1);
                        break;
					default:
                        mainSS.setAnime(deadId + 1, 1, 0, 1);
                        break;
				}
				return true;
		}
		if(fz > DeadSTANo) return true;
		return true;
	}
	public override bool groundBack() {
        // Any remaining hit points below 1 move the bullet to deadSta.
        if (fz < deadSta && nowHp < 1) fz = deadSta;
        return true;
	}
	public override void groundInit() {
		width = 10;
        height = 10;
		gravity = 0.125F;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1, 0, 0, 0);
        mainSS.setAnimeActive(false);

        deadId = mainSS.getAnimeIndexNo("deadL");

		nowHp = 1;
	}

	protected override bool resetParameter() {
		if(base.resetParameter()){
			
			return true;
		}
		return false;
	}

    //フィールド展開済みの弾丸をリセットさせて取得
	public override void resetActionCharacter(bool total_reset){
        // A total reset restores 1 hit point. A surviving bullet returns to state 0, stopped and
        // visible; with no hit points, or when the base reset fails, it is removed through
        // taskOut.
        if (total_reset) nowHp = 1;
        if (nowHp > 0){if (resetParameter()){	fz = 0;	hSpeed = 0;	vSpeed = 0; mainSS.setColor(1, 0, 0, 0); mainSS.setAnimeActive(true); } else taskOut(); }	else taskOut();
	}

	public override void Final(){
        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
    }
}
/// <summary>
/// Uses the same death handling and reset rules as BalorBullet.
/// </summary>
public class BalorLaser : L2MobTask.GroundCharacter
{
    L2MobTask.SpriteStudioContainer mainSS;

    int deadId;

    public BalorLaser(){

    }


    public override bool groundFirst()
    {
        if (fz == DeadSTANo)
        {
                fz++;
                taskDead();
                changeEnemyDamageColor();
                switch (MoveDirection){
                    case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
                        mainSS.setAnime(deadId, 1, 0, 1);
                        break;
                    default:
                        mainSS.setAnime(deadId + 1, 1, 0, 1);
                        break;
                }
                return true;
        }
        if (fz > DeadSTANo) return true;
        return true;
    }

    public override bool groundBack()
    {
        if (fz < deadSta && nowHp < 1) fz = deadSta;
        return true;
    }

    public override void groundInit()
    {
        width = 10;
        height = 10;
        gravity = 0.125F;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1, 0, 0, 0);
        mainSS.setAnimeActive(false);

        deadId = mainSS.getAnimeIndexNo("deadL");

        nowHp = 1;
    }
    protected override bool resetParameter(){
        if (base.resetParameter())return true;
        return false;
    }
    //フィールド展開済みの弾丸をリセットさせて取得
    public override void resetActionCharacter(bool total_reset)
    {
        // Same rules as BalorBullet: a total reset restores 1 hit point, and a bullet with no hit
        // points or a failed base reset is removed.
        if (total_reset) nowHp = 1;
        if (nowHp > 0)
        {
            if (resetParameter()){
                fz = 0; hSpeed = 0; vSpeed = 0; mainSS.setColor(1, 0, 0, 0); mainSS.setAnimeActive(true);
            }
            else taskOut();
        }
        else taskOut();
    }

    public override void Final()
    {
        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
    }
}
/// <summary>
/// Missile launched by setMissileParameter into state 1. On a collision with bit 32 set, an
/// upward-flowing vSpeed is reflected at 80%, the sprite is turned to the new heading and the
/// missile enters state 2. The next collision of any kind explodes it.
/// </summary>
public class BalorMissile : L2MobTask.GroundCharacter{
    L2MobTask.SpriteStudioContainer mainSS;
	int bombId;
	int missileId;
	bool finishFlag;

	public BalorMissile() {

	}

	public void setMissileParameter(int pow, float spd, float deg){
		float rad = deg * Mathf.Deg2Rad;
		hSpeed = spd * Mathf.Cos(rad);
		vSpeed = spd * Mathf.Sin(rad);
		weaponAttackPower = bodyAttackPower = pow;
        base.gameObject.transform.rotation = Quaternion.AngleAxis(deg, Vector3.forward);
        mainSS.setAnimeActive(true);
        mainSS.setAnime(missileId, 0, 0, 1);
        // State 0 does nothing, so the missile stays idle until this setter runs.
        fz = 1;
        preLocMode = locMode = L2MobTask.MoveCharacterBase.LocationMode.WARP;
    }

    private void explodeMissile(){
        mainSS.setAnime(bombId, 1, 0, 1);
        // Zeroing nowHp ensures the crush effect is spawned once, even if explodeMissile runs
        // again.
        if (nowHp > 0){ setCrushEffect();nowHp = 0; }
    }


	public override bool groundFirst(){
        if(finishFlag)return false;
        switch (fz){
            case 0:
                break;
            case 1:
                if ((collHitFlag & 32) != 0)
                {
                    // For example, vSpeed -5 becomes 4, and the angle recomputed from the new
                    // components rotates the sprite.
                    if (vSpeed < 0) vSpeed *= -0.8F;
                    float d = Mathf.Atan2(vSpeed, hSpeed) * Mathf.Rad2Deg;
                    base.gameObject.transform.rotation = Quaternion.AngleAxis(d, Vector3.forward);
                    fz = 2;
                }
                break;
            case 2:
                if (collHitFlag != 0){
                    fz = 1024 + 1;
                    explodeMissile();
                    hSpeed = 0; vSpeed = 0;
                }
                break;
            case 1024:
                fz ++;
                explodeMissile();
                break;
            case 1024 + 1:
                // Stops emitters and waits until no particles remain before removing the task.
                int r = 0;
                for (int pI = 0; pI < ptclCnt; pI++){
                    if (mcParticles[pI].isPlaying) { mcParticles[pI].Stop(); }
                    r += mcParticles[pI].particleCount;
                }
                if (r < 1){
                    taskDead();
                    taskOut();
                    return false;
                }
                break;
		}
		return true;
	}
	public override bool groundBack() {
        // A hit before the death state freezes the missile; groundFirst then handles the new
        // state.
        if (fz < deadSta && somethingHit) { fz = deadSta; hSpeed = 0; vSpeed = 0; }
        return true;
	}
	public override void groundInit(){
		width = 10;
		height = 10;
		gravity = 0.125F;
		finishFlag = false;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1, 0, 0, 0);
        mainSS.setAnimeActive(false);

        bombId = mainSS.getAnimeIndexNo("missileBomb");
		missileId = mainSS.getAnimeIndexNo("missile");
        nowHp = 1;
	}

	protected override bool resetParameter()
	{
		if(base.resetParameter()){
			return true;
		}
		return false;
	}

	public override void resetActionCharacter(bool total_reset){
        finishFlag = true;
        for (int i = 0; i < ptclCnt; i++){ mcParticles[i].Stop(true); mcParticles[i].Clear(true); particlesActiveFlg[i].forceSetActiveFlag(false); particlesActiveFlg[i].setActiveFalse(); }
    }

    public override void Final(){
        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
    }

}
/// <summary>
/// Explosion effect with bombPower as its initial damage; setEffectParameter replaces that damage
/// with its power argument, whose default is 0.
/// </summary>
public class BelialFire : AbstractEffectBase{

    public int bombPower = 8;

    public override void Init(){
		initflag = true;
		ptclControll = true;
        mySS = SSContainers[0];
        mySS.initSSData();
		bodyAttackPower = weaponAttackPower = bombPower;
	}

	public override void resetActionCharacter(bool total_reset)
	{
        deleteflag = true;
        for (int i = 0; i < ptclCnt; i++){ mcParticles[i].Stop(true); mcParticles[i].Clear(true); particlesActiveFlg[i].forceSetActiveFlag(false); particlesActiveFlg[i].setActiveFalse(); }

	}
	
	public override void setEffectParameter(L2MobTask.MoveCharacterBase.ObjectDirection parDir,bool unstoppable,int power = 0,float hitRad = 0){
		// systemStopFlg is overwritten only when unstoppable is true; otherwise it keeps its
		// previous value.
		if(unstoppable)systemStopFlg = 66584u;
		weaponAttackPower = bodyAttackPower = power;
        mySS.setAnime(mySS.getAnimeIndexNo("bomb"),1,0,1);
        mySS.setAnimeActive(true);
        playSE(85, 1, 0.8F);
	}

    protected override void initEfxAnime()
    {
        
    }

	protected override void stopAllAnimations(bool stop)
	{
	}
}
