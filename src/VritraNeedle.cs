/*
 * Moves a needle projectile in two stages. setNeedleParameter aims it, spins the sprite toward ±π
 * and bends its vertical speed toward targetY. After landing, it accelerates horizontally to
 * -moveSpeed until the limit check in phase 1 deletes it. A kill in groundBack, or a call to
 * deleteNeedle, moves it to the particle-wait phase, which kills and removes the task once every
 * particle system is empty. resetActionCharacter instead sets deleteFlag, which makes groundFirst
 * return false at once.
 */
using UnityEngine;
using L2Hit;
using L2MobTask;

//====================================================================================
// VritraNeedle
// ブリトラ戦闘画面ニードルオブジェクト
//====================================================================================
public class VritraNeedle : GroundCharacter
{
	//------------------------------------------------------------------------------------
	// private プロパティ
	//------------------------------------------------------------------------------------
	private float nowRad; // 現在のラジアン
	private float addRad; // 回転速度
	private float targetRad; // 着弾予定地ラジアン
	private float targetPosY; // 落下地点
	private float moveSpeed; // 移動速度
	private float addV;  // 上昇中の速度
	private float addH; // 減速度
	private SpriteStudioContainer mySS;
	private VritraScrollController scCon;
	private bool deleteFlag;
	
	//------------------------------------------------------------------------------------
	// 初期化
	public override void groundInit()
	{
		width = 32f;
		height = 4f;
		gravity = 0f; // 初期値なし
		moveSpeed = 0f;
		nowRad = 0;
		addRad = 0;
		mySS = SSContainers[0];
		mySS.initSSData();
		mySS.startColorBlend();
		mySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		
		locMode = preLocMode = LocationMode.WORLDVIEW_OUT_ALIVE;
		
		zDrawOffset = 0.1f;

		fz = 0; // アニメ動作をいれて0スタート
		resetParameter();
		renderCheckSkip = true;

		startPosition = actionPosition = transform.position;
	
	}

	//------------------------------------------------------------------------------------
	// 非アクティブ化する時の処理
	public override void resetActionCharacter(bool total_reset)
	{
		deleteFlag = true;
		return;
	}

	//------------------------------------------------------------------------------------
	// ニードルパラメータ設定
	public void setNeedleParameter(VritraScrollController con, int needlePow, float needleSpd, float startRad, float targetY)
	{
		// Must be called after groundInit, since it uses mySS, and before the first groundFirst,
		// which reads scCon without a null check.
		scCon = con;
		mySS.setAnimeActive(true);
		mySS.setAnime(mySS.getAnimeIndexNo("fire3"));
		moveSpeed = 8 * needleSpd;
		deleteFlag = false;
		nowRad = startRad;
		targetPosY = targetY;
		
		hSpeed = moveSpeed * Mathf.Cos(startRad);
		vSpeed = moveSpeed * Mathf.Sin(startRad);
		// Keeps only 1% of the horizontal launch speed; addH below brings it to zero over the
		// flight.
		hSpeed = hSpeed * 0.01f; // 初速での上昇下降を回避するための措置
		bodyAttackPower = weaponAttackPower = needlePow;
		
		// 着弾点に達するまでのフレーム数計算
		int frameCount;
		// The turning direction depends on where the target lies. A target above turns toward -π
		// by -π/75 per frame; otherwise the needle turns toward π by π/75. For startRad 0 with the
		// target above, useRad is -π and frameCount is 75.
		if(targetY > actionPosition.y)
		{
			targetRad = Mathf.PI * -1f;
			float useRad = targetRad - startRad;
			if(useRad > 0f)
			{
				useRad -= Mathf.PI * 2f;
			}
			addRad = Mathf.PI / -75f;
			frameCount = Mathf.RoundToInt(useRad / addRad);
		}
		else
		{
			targetRad = Mathf.PI;
			float useRad = targetRad - startRad;
			if(useRad < 0f)
			{
				useRad += Mathf.PI * 2f;
			}
			addRad = Mathf.PI / 75f;
			frameCount = Mathf.RoundToInt(useRad / addRad);
		}
		
		// At least one frame, which keeps the divisions below finite.
		float useCount = (frameCount < 1)? 1f: frameCount;
		float useSpeed = targetY - actionPosition.y;
		
		// addV is chosen so that n frames of speed v0 + k·addV (k = 1..n) add up to the distance:
		// n·v0 + addV·n(n+1)/2 = useSpeed.
		addV = (2 * useSpeed - 2 * vSpeed * useCount) / (useCount * (useCount + 1));
		addH = -hSpeed / useCount;
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition;
		
		fz = 0;
	}
	
	//------------------------------------------------------------------------------------
	// パラメータ設定
	protected override bool resetParameter()
	{
		if(base.resetParameter())
		{
			return true;
		}
		return false;
	}

	//------------------------------------------------------------------------------------
	// ニードル消滅処理
	public void deleteNeedle()
	{
		fz = 3;
		for(int lp = 0; lp < ptclCnt; ++lp)
		{
			mcParticles[lp].Stop();
		}
		mySS.setAnimeActive(false);
	}
	
	//------------------------------------------------------------------------------------
	// 最初の処理
	public override bool groundFirst()
	{
		if(deleteFlag)
		{
			return false;
		}
		// スクローラーの影響分を計算
		if(scCon._frameAddPos != 0)
		{
			// Scroll steps of either sign are applied here.
			actionPosition.x += scCon._frameAddPos;
		}
		switch(fz)
		{
		case 0:
			if(hSpeed > 0)
			{
				hSpeed += addH;
				if(hSpeed < 0)
				{
					hSpeed = 0;
				}
			}
			// Keeps nowRad within -π..π after each turn step.
			nowRad += addRad;
			if(nowRad < -Mathf.PI)
			{
				nowRad += Mathf.PI * 2; 
			}
			else if(nowRad > Mathf.PI)
			{
				nowRad -= Mathf.PI * 2;
			}
			// A needle with negative vSpeed lands when vSpeed reaches zero from below, and one
			// with positive vSpeed lands when it reaches zero from above. Either way y snaps to
			// targetPosY and the slide phase starts. Only the first branch plays the landing
			// sound.
			if(vSpeed < 0)
			{
				vSpeed += addV;
				if(vSpeed >= 0)
				{
					vSpeed = 0;
					hSpeed = 0;
					actionPosition.y = targetPosY;
					// With hSpeed at 0, this addH reaches -moveSpeed after 60 frames of phase 1.
					addH = -moveSpeed / 60f;
					nowRad = Mathf.PI;
					fz = 1;
					zDrawOffset = sys.getL2SystemCore().ScrollSystem.frontZPosition - actionPosition.z;
					playSE(231, 1f, 0.8f);
				}
			}
			else
			{
				vSpeed += addV;
				if(vSpeed <= 0)
				{
					vSpeed = 0;
					hSpeed = 0;
					actionPosition.y = targetPosY;
					addH = -moveSpeed / 60f;
					nowRad = Mathf.PI;
					fz = 1;
					zDrawOffset = sys.getL2SystemCore().ScrollSystem.frontZPosition - actionPosition.z;
				}
			}
			mySS.MyObject.transform.rotation = Quaternion.AngleAxis(nowRad * 57.29578f, Vector3.back);
			
			break;
		case 1:
			hSpeed += addH;
			if(hSpeed < -moveSpeed)
			{
				hSpeed = -moveSpeed;
			}
			if((limitFlg & 8) != 0 && hOver > width)
			{
				deleteNeedle();
			}
			break;
		case 2: // 強制消滅
			deleteNeedle();
			break;
		default: // 消滅中
			// The task is finished only after the particles have died out, so trailing effects are
			// not cut off.
			int tmEmitCnt = 0;
			for(int lp = 0; lp < ptclCnt; ++ lp)
			{
				if(mcParticles[lp].isPlaying)
				{
					mcParticles[lp].Stop();
				}
				tmEmitCnt += mcParticles[lp].particleCount;
			}
			if(tmEmitCnt < 1)
			{
				taskDead();
				taskOut();
				return false;
			}
			break;
		}
		return true;
	}

	//-----------------------------------------------------------------------------------
	// ヒット後処理
	public override bool groundBack()
	{
		// A kill goes through fz 2, which calls deleteNeedle on the next frame.
		if(totalDmg > 0 && nowHp < 1)
		{
			fz = 2;
		}
		return true;
	}
	//------------------------------------------------------------------------------------
	// 終了処理
	public override void Final()
	{
		mySS.destroyColorBlend();
		mySS = null;
		base.Final();
	}
}
