/*
 * Drives a homing enemy through the phase counter fz. It first moves while vSpeed decays, then
 * waits a level-scaled number of frames. It then locks onto the player's position and flies along
 * that fixed line, while its sprite turns to face the target over 180 frames. Leaving the camera
 * view, or being killed in groundBack, sends it to the fade-out phase. Once the sprite alpha
 * reaches zero, deleteFlag makes groundFirst wait for the particles before returning false. The
 * sprite container's color blend is released in Final before the base cleanup.
 */
using UnityEngine;
using L2Hit;
using L2MobTask;

//==========================================================================================
//VritraEnemy_1
//==========================================================================================
public class VritraEnemy : GroundCharacter
{
	/// <summary>
	/// 0 selects the enemy1 animation; any other value selects enemy2.
	/// </summary>
	public int enType;
	public int baseWaitFrame = 180;
	public int hardestWaitFrame = -1;
	//------------------------------------------------------------------------------------
	private bool deleteFlag;
	private SpriteStudioContainer mySS;
	private float nowDeg;
	private float moveH;
	private float moveV;
	private float targetDeg;
	private float addDeg;
	private VritraScrollController scCon;
	private Vector3 targetPos;
	private float topSpeed;
	private float moveSpeed;
	// wait時間
	private int count;
	
	//------------------------------------------------------------------------------------
	// 初期化
	public override void groundInit()
	{
		width = 20f;
		height = 18f;
		gravity = 0f;
		locMode = preLocMode = LocationMode.WORLDVIEW_OUT_ALIVE;
		setCenterHeightMode(1);
		// SSの取得
		mySS = SSContainers[0];
		mySS.initSSData();
		mySS.startColorBlend();
		mySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mySS.setColor(1f, 0f, 0f, 0f);
		
		resetParameter();
		
		// Ceiling for moveSpeed during the flight phase, scaled by the character's Speed.
		topSpeed = 4f * Speed;
		
		weaponAttackPower = bodyAttackPower;
		
		switch(enType)
		{
		case 0:
			mySS.setAnime(mySS.getAnimeIndexNo("enemy1"));
			break;
		default:
			mySS.setAnime(mySS.getAnimeIndexNo("enemy2"));
			break;
		}
		
		mySS.setAnimeActive(true);
		
		vSpeed = 4f;
		hSpeed = 0f;
		// nowDeg is an angle in degrees about Vector3.back; the aiming code negates the atan2
		// result to match this axis.
		nowDeg = -90f;
		fz = 0;
		mySS.MyObject.transform.rotation = Quaternion.AngleAxis(nowDeg, Vector3.back);
	}

	//------------------------------------------------------------------------------------
	public void setScrollController(VritraScrollController sc)
	{
		scCon = sc;
	}

	//------------------------------------------------------------------------------------
	// パラメータ設定
	protected override bool resetParameter()
	{
		if(base.resetParameter())
		{
			count = getLevelModValue(baseWaitFrame, hardestWaitFrame);
			return true;
		}
		return false;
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
			// While deleting, the phase logic below still runs every frame until all particle
			// systems report zero particles.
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

		// メイン処理
		switch(fz)
		{
		case 0:	// 発射中
			// Starting from 4 and losing 0.25 per frame, vSpeed first drops below zero on frame
			// 17, which starts the aiming wait.
			vSpeed -= 0.25f;
			if(vSpeed < 0)
			{
				vSpeed = 0f;
				fz = 1;
				zDrawOffset = sys.getL2SystemCore().ScrollSystem.frontZPosition - actionPosition.z;
			}
			break;
		case 1: // 照準中
			count--;
			if(count < 1)
			{
				fz = 2;

				// The target is sampled only once, so later player movement does not change the
				// flight line.
				targetPos = sys.getPlayer().gameObject.transform.position;
				
				float rad = Mathf.Atan2(targetPos.y - actionPosition.y, targetPos.x - actionPosition.x);
			// 自分の現在位置と、プレイヤーの位置から、目標角度を求める
				targetDeg = rad * 57.29578f * -1;
				// そこから、現在の角度の差分を求める
				float diffDeg = targetDeg - nowDeg;
				// Wraps the turn into -180..180 so the sprite takes the shorter way. nowDeg -90
				// and targetDeg 170 give 260, which is corrected to -100, so addDeg becomes about
				// -0.56 per frame over the 180 frames set in count.
				if(diffDeg < -180.0f)
				{
					diffDeg += 360.0f;
				}
				else if(diffDeg > 180.0f)
				{
					diffDeg -= 360.0f;
				}
				// 180だけ動かしたいので（時計回りしないよう）、３６０から１８０の比を計算してかけ算
				addDeg = diffDeg / 180;
				// 弾の切り替えカウンターセット
				count = 180;
				// 移動量の計算
				moveH = Mathf.Cos(rad);
				moveV = Mathf.Sin(rad);
				moveSpeed = 0;
			}
			break;
		case 2: // 発射中
			// 移動量の更新
			moveSpeed += 0.015f;
			// moveSpeed grows by 0.015 per frame up to topSpeed; with topSpeed 4 that takes about
			// 267 frames.
			if(moveSpeed > topSpeed)
			{
				moveSpeed = topSpeed;
			}
			
			if(count > 0)
			{
				count--;
				nowDeg += addDeg;
			}
			else
			{
				count = 0;
				// After the 180 turning frames, the angle is pinned to targetDeg so accumulated
				// float steps do not leave it short.
				nowDeg = targetDeg;
			}
			// 計算した目標角度に近づけて回転
			mySS.MyObject.transform.rotation = Quaternion.AngleAxis(nowDeg, Vector3.back);
			// 弾移動量の計算
			hSpeed = moveSpeed * moveH;
			vSpeed = moveSpeed * moveV;
			// カメラ画面外に出たらdelete
			if(!currentView.isInView(actionPosition.x, actionPosition.y))
			{
				// Leaving the view uses the same fade-out as being killed, through fz 3.
				deleteEnemy();
			}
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
		float tmAlp = mySS.alpha;
		if(tmAlp > 0)
		{
			// Alpha falls 0.034 per frame, so a fully opaque sprite needs 30 frames. Red falls
			// 0.08 per frame and stops at zero.
			tmAlp -= 0.034f;
			if(tmAlp > 0)
			{
				float tmRed = mySS.red;
				if(tmRed > 0)
				{
					tmRed = mySS.red - 0.08f;
					if(tmRed < 0)
					{
						tmRed = 0;
					}
				}
				mySS.setColor(tmAlp, tmRed, 0f, 0f);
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
		for(int lp = 0; lp < lightCnt; ++ lp)
		{
			mcLights[lp].enabled = false;
		}
		
		// Zeroes both attack powers for the rest of the fade-out.
		bodyAttackPower = weaponAttackPower = 0;
		fz = 3;
	}
	
	//------------------------------------------------------------------------------------
	// 最後の処理
	public override bool groundBack()
	{
		// Death is handled only after a hit that dealt damage and left nowHp below 1. Motion
		// stops, and the drop item is released if one is assigned.
		if(somethingHit && totalDmg > 0 && nowHp < 1)
		{
			deleteEnemy();
			hSpeed = 0;
			vSpeed = 0;
			if(dropitem != null)
			{
				dropitem.popDropItem();
			}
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
