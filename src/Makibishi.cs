/*
 * Throws a caltrop in an arc that bounces on landing, slides to rest with friction and wall
 * rebounds, then lies there for a set number of updates before finishing. SubWeaponInit picks
 * speeds, power, lifetime and animations from subLevel. subWeaponFirst moves between fz 0, moving
 * and spinning, and fz 1, resting and counting down, and goes back to fz 0 when ground contact is
 * lost. The wall overrides ignore sloped surfaces, and snow stops the caltrop in place.
 */
using UnityEngine;

public class Makibishi : SubWeaponBase {
	public int	lv1Attack;
	public int	lv2Attack;
	public int	lv1Frames;
	public int	lv2Frames;
	private int		count;
	private int		flyCount;
	private bool	pldmgOn;
	private int		animeId;
	private bool	jorSt;

	/*
	 *	ボスに当たった際に速度を反転する
	 *	return	true:戻り弾として使用
	 *			false:攻撃が成立した時点で消すタイプの攻撃として使用
	 */
	public override bool subWeaponBack(){
		if(somethingHit == true){
			setFinisehdFlag();
		}
		return(true);
	}

	//壁当たり確認。斜めの壁は当たり判定なし。急角度の壁に沿って動こうとする
	protected override bool checkLeftWall(ref Vector3 basePos, float distance, out float result, bool groundCheck = true){
		// A left-wall hit counts only when the angle of the surface normal is under 45 degrees.
		// Normal (1, 0) gives 0 and counts, while a slope with normal (0.5, 0.87) gives about 60
		// and is ignored.
		if(base.checkLeftWall(ref basePos, distance, out result, groundCheck) == true){
			float wallDeg = Mathf.Atan2(lastRayHit.normal.y, lastRayHit.normal.x);
			if(wallDeg < (Mathf.PI * 0.25f)){
				return(true);
			}else	{
				return(false);
			}
		}
		return(false);
	}
	protected override bool checkRightWall(ref Vector3 basePos, float distance, out float result, bool groundCheck = true){
		// This is the mirror test for right walls: the angle must exceed 135 degrees, as normal
		// (-1, 0) at 180 does.
		if(base.checkRightWall(ref basePos, distance, out result, groundCheck) == true){
			float wallDeg = Mathf.Atan2(lastRayHit.normal.y, lastRayHit.normal.x);
			if(wallDeg > (Mathf.PI * 0.75f)){
				return(true);
			}else	{
				return(false);
			}
		}
		return(false);
	}

	/*
	 *	武器の動的挙動。
	 *	returnが偽の場合、武器は即座に消える。
	 *	return:	true;生存
	 *			false:死亡
	 */
	public override bool subWeaponFirst(){
		L2SystemCore	core;
		bool	ret = true;
		Vector3	basePos = actionPosition;

		// イベント中
		if(eventActiveFlg != 0){
			return(true);
		}
		switch(fz){
		case 0:
			// Snow zeroes both speeds and goes straight to rest, playing sound 171 only when first
			// switching to AIR.
			if(envMode == L2MobTask.MoveCharacterBase.EnvironmentalMode.SNOW){
				if(locMode != L2MobTask.MoveCharacterBase.LocationMode.AIR){
					playSE(171, 0.6f, 1.3f);
					locMode = L2MobTask.MoveCharacterBase.LocationMode.AIR;
				}
				vSpeed = 0f;
				hSpeed = 0f;
				mainSS.setAnime(animeId, 0);
				++fz;
			}else	switch(preLocMode){
			case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
				if(locMode == L2MobTask.MoveCharacterBase.LocationMode.GROUND){
					if(jorSt == true)	basePos.x -= 8f;
					// The wall ahead flips the speed to a fifth in the other direction, and the
					// caltrop settles once that is under 0.1: -0.4 becomes 0.08 and stops. Without
					// a wall the speed halves each update: -0.8, -0.4, -0.2, -0.1, then -0.05
					// stops.
					if(hSpeed < 0f){	// 左向き移動中
						if((collHitFlag & 8) != 0){	// 左壁に当たっている
							hSpeed *= -0.2f;
							if(hSpeed < 0.1f){	// 左壁に押されて移動スピードが0になった場合
								hSpeed = 0f;
								++fz;
								break;
							}
						}else if((collHitFlag & 4) != 0){// 右壁に当たっている
							break;
						}else{	// 壁に当たっていない
							hSpeed *= 0.5f;
							if(hSpeed > -0.1f){
								hSpeed = 0f;
								++fz;
							}
						}
					}else if(hSpeed > 0f){	// 右向き移動中
						if((collHitFlag & 8) != 0){	// 左壁に当たっている
						}else if((collHitFlag & 4) != 0){// 右壁に当たっている
							hSpeed *= -0.2f;
							if(hSpeed > -0.1f){
								hSpeed = 0f;
								++fz;
							}
						}else{	// 壁に当たっていない
							hSpeed *= 0.5f;
							if(hSpeed < 0.1f){
								hSpeed = 0f;
								++fz;
							}
						}
					}
				}else	{
					vSpeed = 0f;
					++fz;
				}
				break;
			default:
				if(locMode == L2MobTask.MoveCharacterBase.LocationMode.GROUND){
					if(jorSt == true)	basePos.x -= 8f;
					core = getL2Core();
					core.seManager.releaseGameObjectFromPlayer(core.seManager.playSE(gameObject, 102));
					if(pldmgOn == true){
						pldmgOn = false;
						mainSS.setAnime(animeId, 0);
					}
					// Landing while falling bounces at 0.22 of the speed with horizontal speed
					// halved, until the bounce is under gravity. vSpeed -2 gives 0.44 and bounces
					// again, while -1 gives 0.22 and stops.
					if(vSpeed < 0f){
						vSpeed *= -0.22f;
						hSpeed *= 0.5f;
						if(vSpeed < gravity){	// もう下から上への力がなくなった時
							vSpeed = 0f;
						}else{	// まだ上に上がる
							locMode = L2MobTask.MoveCharacterBase.LocationMode.FALL;
						}
					}
				}else if(envMode != L2MobTask.MoveCharacterBase.EnvironmentalMode.AIR)	{
					// pldmgOn keeps the thrown animation until the first landing or more than 30
					// airborne updates, then animeId takes over.
					if(pldmgOn == true){
						++flyCount;
						if(flyCount > 30){
							pldmgOn = false;
							mainSS.setAnime(animeId, 0);
						}
					}
				}
				break;
			}
			break;
		case 1:{
			// With jorSt set, the resting caltrop drifts 8 units left per update and finishes once
			// it is 100 units past the left view limit; basePos carries this drift back into
			// actionPosition.
			if(jorSt == true){
				basePos.x -= 8f;
				if(basePos.x < (myView.LimitLeft - 100f)){
					setFinisehdFlag();
					break;
				}
			}
			// Once the countdown runs out the caltrop finishes. Before that, losing ground contact
			// sends it back to fz 0, and outside snow AIR is switched to FALL.
			if(--count < 1){
				setFinisehdFlag();
			}else	switch(locMode){
			case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
				break;
			case L2MobTask.MoveCharacterBase.LocationMode.AIR:
				if(envMode != L2MobTask.MoveCharacterBase.EnvironmentalMode.SNOW){
					locMode = L2MobTask.MoveCharacterBase.LocationMode.FALL;
					fz = 0;
				}
				break;
			default:
				fz = 0;
				break;
			}
		}break;
		case 2:
			setFinisehdFlag();
			break;
		}

		// Only the moving state spins, by gb degrees per update wrapped at 0 and 360; at rest the
		// rotation is reset.
		if(fz == 0){
			switch(MoveDirection){
			case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
				ga -= gb;
				ga = ga < 0 ? ga + 360 : ga;
				break;
			default:
				ga += gb;
				ga = ga > 360 ? ga - 360 : ga;
				break;
			}
			mainSS.MyObject.transform.localRotation = Quaternion.AngleAxis(ga, Vector3.back);
		}else	{
			mainSS.MyObject.transform.localRotation = Quaternion.AngleAxis(0, Vector3.back);
		}
		actionPosition = basePos;
		mainSS.forceUpdate();
		return(ret);
	}

	/*
	 *	初期化時のパラメータを設定します。
	 */
	public override void SubWeaponInit(ref Vector3 jointPos, int subLevel){
		width = 4f;
		height = 4f;
		gravity = 0.25f;
		envCheck = true;
		collHitFlag |= preHitFlg;
		preHitFlg = 0;

		actionPosition.x = jointPos.x;
		actionPosition.y = jointPos.y;
		actionPosition.z = jointPos.z;
		vSpeed = 0f;
		hSpeed = 0f;
		ga = 0;
		locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.JUMP;
		pldmgOn = true;
		flyCount = 0;
		// Levels 0 and 2 throw the slower makibishi_b variant, and 1 and 3 the faster makibishi_f
		// one. Levels 0 and 1 take level-1 power and lifetime, and 2 and 3 take level-2. Any other
		// value throws widest with level-2 values.
		switch(subLevel){
		case 0:	// 気撒菱一発目
			hSpeed = 0.8f;
			vSpeed = 1f;
			weaponAttackPower = bodyAttackPower = lv1Attack;
			count = lv1Frames;
			gb = 6;
			mainSS.setAnime(mainSS.getAnimeIndexNo("makibishi_bPre"), 0);
			animeId = mainSS.getAnimeIndexNo("makibishi_b");
			break;
		case 1:	// 火撒菱一発目
			hSpeed = 1.2f;
			vSpeed = 1.7f;
			weaponAttackPower = bodyAttackPower = lv1Attack;
			count = lv1Frames;
			gb = 6;
			mainSS.setAnime(mainSS.getAnimeIndexNo("makibishi_fPre"), 0);
			animeId = mainSS.getAnimeIndexNo("makibishi_f");
			break;
		case 2:	// 気撒菱二発目
			hSpeed = 0.8f;
			vSpeed = 1f;
			weaponAttackPower = bodyAttackPower = lv2Attack;
			count = lv2Frames;
			gb = 6;
			mainSS.setAnime(mainSS.getAnimeIndexNo("makibishi_bPre"), 0);
			animeId = mainSS.getAnimeIndexNo("makibishi_b");
			break;
		case 3:	// 火撒菱二発目
			hSpeed = 1.2f;
			vSpeed = 1.7f;
			weaponAttackPower = bodyAttackPower = lv2Attack;
			count = lv2Frames;
			gb = 6;
			mainSS.setAnime(mainSS.getAnimeIndexNo("makibishi_fPre"), 0);
			animeId = mainSS.getAnimeIndexNo("makibishi_f");
			break;
		default:// 散撒菱
			hSpeed = 1.6f;
			vSpeed = 1.2f;
			weaponAttackPower = bodyAttackPower = lv2Attack;
			count = lv2Frames;
			gb = 6;
			mainSS.setAnime(mainSS.getAnimeIndexNo("makibishi_bPre"), 0);
			animeId = mainSS.getAnimeIndexNo("makibishi_b");
			break;
		}
		metalWeapon = true;
		// The throw goes opposite the facing, so a right-facing caltrop gets negative speed and
		// spin. initPosCheck runs with the direction flipped to the throw side, and the facing is
		// restored afterwards.
		switch(MoveDirection){
		case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
			MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
			initPosCheck();
			MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
			hSpeed = -1f * hSpeed;
			gb *= -1;
			break;
		default:
			MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
			initPosCheck();
			MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
			break;
		}
		if(pl.getSpecialStageMode() == 2){
			jorSt = true;
		}else	{
			jorSt = false;
		}
		fz = 0;
		mainSS.setAnimeActive(true);
	}
}
