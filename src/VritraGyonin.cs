/*
 * Runs an enemy that starts with vSpeed 6 under a gravity of 0.15. Positive scroll steps from
 * VritraScrollController carry it, together with its particles. It is removed after it sinks below
 * a fixed height. Phases in fz go from launch (0) to drifting (1), then to idle (2) once deleted,
 * or to the fade-out (3) when killed while a drop item is present. deleteFlag makes groundFirst
 * return false once every particle system is empty.
 */
using UnityEngine;
using L2Hit;
using L2MobTask;

//====================================================================================
//VritraGyonin
//====================================================================================
public class VritraGyonin : GroundCharacter
{
	//------------------------------------------------------------------------------------
	// private プロパティ
	//------------------------------------------------------------------------------------
	private bool deleteFlag;
	private SpriteStudioContainer mySS;
	private VritraScrollController scCon;
	
	//------------------------------------------------------------------------------------
	// 初期化
	public override void groundInit()
	{
		width = 20f;
		height = 18f;
		gravity = 0.15f;
		locMode = preLocMode = LocationMode.BASE_VIEW_OUT_ALIVE;
		setCenterHeightMode(1);
		// SSの取得
		mySS = SSContainers[0];
		mySS.initSSData();
		mySS.startColorBlend();
		mySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mySS.setColor(1f, 0f, 0f, 0f);
		
		resetParameter();
		
		weaponAttackPower = bodyAttackPower; 
		
		mySS.setAnimeActive(true);
		mySS.setAnime(mySS.getAnimeIndexNo("enemy3"));
		
		vSpeed = 6f;
		hSpeed = 0f;
	}

	//------------------------------------------------------------------------------------
	public void setScrollController(VritraScrollController sc)
	{
		scCon = sc;
	}

	//------------------------------------------------------------------------------------
	// 一部リセット
	public override void resetActionCharacter(bool total_reset)
	{
		deleteFlag = true;
		for(int lp = 0; lp < ptclCnt; ++lp)
		{
			mcParticles[lp].Stop(true);
			mcParticles[lp].Clear(true);
		}
		return;
	}

	//------------------------------------------------------------------------------------
	// 最初の処理
	public override bool groundFirst()
	{
		// delete処理中はパーティクルの消滅を待ってfalseで抜ける
		if(deleteFlag)
		{
			int tmEmitCnt = 0;
			for(int lp = 0; lp < ptclCnt; ++ lp)
			{
				if(mcParticles[lp].isPlaying)
				{
					mcParticles[lp].Stop();
				}
				tmEmitCnt += mcParticles[lp].particleCount;
			}
			if(tmEmitCnt == 0)
			{
				return false;
			}
		}
		// スクローラの処理を追加
		if(scCon._frameAddPos > 0)
		{
			// Only positive steps are applied here. scCon must be set through setScrollController
			// before the first frame, because it is read without a null check.
			actionPosition.x += scCon._frameAddPos;
			if(ptclControll)
			{
				Vector2 tmAdd;
				tmAdd.x = scCon._frameAddPos;
				tmAdd.y = 0f;
				for(int lp = 0; lp < ptclCnt; ++ lp)
				{
					// When ptclControll is on, shifts the particles by the same step so emitted
					// effects travel with the body.
					addParticlePos(ref mcParticles[lp], ref tmAdd);
				}
			}
		}
		// メイン処理
		switch(fz)
		{
		case 0:	// 発射中
			// Waits for vSpeed to fall below 1, then moves to drifting and pulls the draw depth to
			// the front z position.
			if(vSpeed < 1f)
			{
				zDrawOffset = sys.getL2SystemCore().ScrollSystem.frontZPosition - actionPosition.z;
				fz = 1;
			}
			break;
		case 1: // 放置モード
			// Below y -70, the front-z draw offset is dropped. Below -96, the enemy is deleted,
			// and deleteFlag then waits for the particles to die out.
			if(actionPosition.y < -96f)
			{
				deleteEnemy();
				deleteFlag = true;
				fz = 2;
			}
			else if(actionPosition.y < -70f)
			{
				zDrawOffset = 0f;
			}
			break;
		case 2: // 見たい放置モード
			break;
		default: // 死亡中
			enemyDownColorChange();
			break;
		}
		
		return true;
	}

	//------------------------------------------------------------------------------------
	// 死亡色変化
	protected override void enemyDownColorChange()
	{
		SpriteStudioContainer tmSs = SSContainers[0];
		float tmAlp = tmSs.alpha;
		if(tmAlp > 0)
		{
			// Same fade as the homing enemy: 0.034 alpha and 0.08 red per frame, then deleteFlag.
			tmAlp -= 0.034f;
			if(tmAlp > 0)
			{
				float tmRed = tmSs.red;
				if(tmRed > 0)
				{
					tmRed = tmSs.red - 0.08f;
					if(tmRed < 0)
					{
						tmRed = 0;
					}
				}
				tmSs.setColor(tmAlp, tmRed, 0f, 0f);
			}
			else
			{
				deleteFlag = true; 
			}
		}
		else
		{
			deleteFlag = true;
		}
	
	}

	//------------------------------------------------------------------------------------
	// 敵消滅処理
	public void deleteEnemy()
	{
		for(int lp =0; lp < ptclCnt; ++ lp)
		{
			mcParticles[lp].Stop();
		}
		fz = 2;
	}
	
	//------------------------------------------------------------------------------------
	// 最後の処理
	public override bool groundBack()
	{
		// The kill path runs only when a drop item is assigned. Setting fz 3 after deleteEnemy
		// selects the fade in groundFirst instead of the idle state 2.
		if(somethingHit && totalDmg > 0 && nowHp < 1 && dropitem != null)
		{
			deleteEnemy();
			fz = 3;
			hSpeed = 0;
			vSpeed = 0;
			dropitem.popDropItem();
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
