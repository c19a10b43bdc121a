/*
 * Moves a thrown rock that spins while flying and bounces on the ground with a rebound that
 * depends on its size. It breaks on side hits, on some bit 4 hits and on the third bounce.
 * setRockParameter uses the container set in groundInit, so it must follow it. Every break leads
 * to state 1025, which waits until all particle systems are empty. setFinisehdFlag then hides the
 * rock, and the next groundFirst returns false.
 */
using UnityEngine;
using L2MobTask;

public class VucabRock : GroundCharacter {

	public ParticleSystem crushEffect;
	private bool finished;
	/// <summary>
	/// deg is the sprite's rotation in degrees and addDeg its change per frame; both are set from
	/// the launch in setRockParameter.
	/// </summary>
	float deg = 0, addDeg = 0;
	int actCnt;
	/// <summary>
	/// Rebound factor per landing, chosen by rock type.
	/// </summary>
	float bound;
	SpriteStudioContainer mySS;
	#region GroundCharacterのオーバーライド
	public override bool groundBack()
	{
		if (eventActiveFlg != 0)
			return true;        //船にヒットしなくする.

		// Only state 0, the flight state set by groundInit, turns a hit into deadSta, so a rock
		// that is breaking or finished ignores further hits.
		if (fz == 0 && somethingHit)
			fz = deadSta;		//やられモーションに変更.

		return true;
	}

	/// <summary>	Ground first.
	///</summary>
	public override bool groundFirst() {
		// すでに消滅している場合はfalse を返し削除する.
		if (finished)
			return false;

		switch (fz) {
		// Starts the break effect once and advances to 1025; the early return skips the rotation
		// update.
		case 1024:
			vSpeed = 0;
			hSpeed = 0;
			locMode = LocationMode.FLY;
			playSE(83, 0.85f, 1.15f);
			crushEffect.Play();
			fz++;
			mySS.setAnimeActive(false);   //アニメーション停止,
			return true;
		case 1025:
			vSpeed = 0;
			hSpeed = 0;
			int cnt_ = 0;
			// The rock finishes only once every particle system has stopped and their live
			// particle counts sum to zero.
			for(int i = 0; i < ptclCnt; i++){
				if (mcParticles[i].isPlaying){
					mcParticles[i].Stop();
				}
				cnt_ += mcParticles[i].particleCount;
			}
			if (cnt_ < 1) {
				// エンドフラグ
				setFinisehdFlag();
			}
			return true;
		default:
			if (!myView.isInView(actionPosition.x, actionPosition.y)) {
				setFinisehdFlag();	//画面外に行ったら消滅する.
				return true;
			}

			if ((collHitFlag & (1 << 2 | 1 << 3)) != 0) {	//接触したら消滅.
				playSE(83,0.85f,1.15f);
				crushEffect.Play();
				fz = 1025;
				mySS.setAnimeActive(false); //アニメーション停止,
				vSpeed = 0;
				hSpeed = 0;
				locMode = LocationMode.FLY;
				return true;
			}

			//壁に当たったなら跳ね返って１弾に.
			if ((collHitFlag & (1 <<4)) != 0) {
				if (vSpeed > 0)
					vSpeed *= -0.75f;
				else {
					playSE(83,0.85f,1.15f);
					crushEffect.Play();
					mySS.setAnimeActive(false); //アニメーション停止,
					fz = 1025;
					vSpeed = 0;
					hSpeed = 0;
					locMode = LocationMode.FLY;
					return true;
				}
			}

			//still on ground and now on ground,
			if(preLocMode == LocationMode.GROUND){
				if(locMode == LocationMode.GROUND){
					crushEffect.Play();
					playSE(83,0.85f,1.15f);
					fz = 1025;
					mySS.setAnimeActive(false); //アニメーション停止,
					vSpeed = 0;
					hSpeed = 0;
					locMode = LocationMode.FLY;
				}
			} else if(locMode == LocationMode.GROUND ) {
				if(landingParticle != null)
					landingParticle.Play();

				// On a fresh landing the spin jumps by 30 frames' worth and vSpeed is reversed and
				// scaled by bound. Landing at -4 with bound 0.40 gives 1.6 and a bounce, while -2
				// gives 0.8, below 1, and breaks.
				deg += 30* addDeg;
				deg = (deg > 360) ? deg-360 : deg;
				vSpeed *= -bound;
				if (vSpeed < 1) {
					int seid = getL2Core().seManager.playSE(gameObject, 83, 0.85f, 1.15f);
					getL2Core().seManager.releaseGameObjectFromPlayer(seid);
					crushEffect.Play();
					//消滅フラグ.
					fz = 1025;
					mySS.setAnimeActive(false); //アニメーション停止,
					vSpeed = 0;
					hSpeed = 0;
					locMode = LocationMode.FLY;
				} else {
					actCnt++;		// 動作カウントをプラス 3回跳ねて消滅.
					if (actCnt > 2) {
						int seid = getL2Core().seManager.playSE(gameObject, 83, 0.85f, 1.15f);
						getL2Core().seManager.releaseGameObjectFromPlayer(seid);
						crushEffect.Play();
						fz = 1025;
						mySS.setAnimeActive(false); //アニメーション停止,
						vSpeed = 0;
						hSpeed = 0;
						locMode = LocationMode.FLY;
					} else {
						int seid = getL2Core().seManager.playSE(gameObject, 17, 0.85f, 1.15f);
						getL2Core().seManager.releaseGameObjectFromPlayer(seid);
						// Returning to FALL makes the next ground contact count as a new landing.
						locMode = LocationMode.FALL;
					}
				}
			} else {
				deg += addDeg;
				deg = (deg > 360) ? deg-360 : deg;
			}
			break;
		}

		mySS.MyObject.transform.localRotation = Quaternion.AngleAxis(deg,Vector3.back);
		return true;
	}

    /// <summary>	Ground initialise.
	///</summary>
	public override void groundInit () {
		gravity = 0.25f;
		height = 10.0f;
		width = 10.0f;

		mySS = SSContainers[0];								//スプライトスタジオデータ,
		mySS.initSSData();								//初期化,

		preLocMode = locMode = LocationMode.UNUSE;
		fz = 0;

		finished = false;
		mySS.setAnimeActive(true); //アニメーション開始,
		mySS.setAnime(mySS.getAnimeIndexNo("rock"), 0, 0, Speed);
	}
	#endregion
	/// <summary>
	/// rad is the launch angle in radians, and the start velocity is 7 times speed along it.
	/// Example: rad π/4 at speed 1 gives hSpeed and vSpeed of about 4.95 and deg 45 - 90 = -45.
	/// Types 0 to 3 choose sprite, hit size and bound; any other type uses animation 0 and keeps
	/// the previous size and bound.
	/// </summary>
	public void setRockParameter (int rockType, float rad, float speed, int power) {
        MoveDirection = ObjectDirection.LEFT;
		Speed = speed;
		weaponAttackPower = bodyAttackPower = power;
		float fixSpeed = 7.0f * Speed;
		deg = 57.29578f * rad - 90;
		addDeg = -1.0f * Speed;
        actCnt = 0;
		hSpeed = fixSpeed * Mathf.Cos(rad);
		vSpeed = fixSpeed * Mathf.Sin(rad);
		int animeId;

		//岩の種類 / 大きさ,
		switch (rockType) {
        case 0:
        animeId = mySS.getAnimeIndexNo("rock1");
		width = 10.0f;
		height = 10.0f;
		bound = 0.40f;
        break;
        case 1:
        animeId = mySS.getAnimeIndexNo("rock2");
        width = 8.0f;
        height = 8.0f;
        bound = 0.55f;
        break;
        case 2:
        animeId = mySS.getAnimeIndexNo("rock3");
		width = 6.0f;
		height = 6.0f;
		bound = 0.75f;
        break;
        case 3:
        animeId = mySS.getAnimeIndexNo("rock4");
		width  = 6.0f;
        height = 6.0f;
        bound = 0.75f;
        break;
        default:
        animeId = 0;
        break;
		}
		setCenterHeightMode(1);

		if (jumpParticle != null)
			jumpParticle.Play();

		mySS.setAnime(animeId, 0, 0, Speed);
	}

	public override void stopTask(bool  stop){
		base.stopTask(stop);
	}

	#region タスク管理
	/// <summary>	Resets the action character.
	/// <param name="total_reset">Total reset.</param>
	/// 再出現時に呼ばれる .
	/// </summary>
	public override void resetActionCharacter(bool total_reset){
		// A reset does not revive the rock: it finishes it and stops, clears and deactivates every
		// particle system.
		setFinisehdFlag();

		for(int i = 0; i < ptclCnt; i++){
			mcParticles[i].Stop(true);	// 板場で残っているパーティクルを削除
			mcParticles[i].Clear(true);	// 板場で残っているパーティクルを削除
			particlesActiveFlg[i].forceSetActiveFlag(false);	// Active状態のフラグを消去
			particlesActiveFlg[i].setActiveFalse();				// Active状態のフラグを削除
		}
	}
	#endregion
	//-------------------------------
	// 破片の消滅.
	void setFinisehdFlag() {
		// fz 1 is outside the flight state, so groundBack stops reacting to hits; finished makes
		// the next groundFirst return false.
		fz = 1;
		mySS.stopAnime();                 //アニメーション停止.
		mySS.setForceHide(true);		//非表示にする,
		finished = true;			//タスク終了！
	}
	public override void Final ()
	{
		mySS = null;
		base.Final ();
	}

}
