/*
 * Builds a rotating ring of four fire objects around a moving core.
 * VritraRollingCore.setBulletParameter sets the core's velocity, spawns four VritraRollingFire
 * instances from rollingFirePrefab and places them 90° apart. Each frame, ActionCharacterFarst
 * moves the core, spins and widens the ring up to radius 20, and repositions every fire through
 * setMyPosition. The core ends once it is far enough past the view edge, and it tells each fire to
 * finish. Each fire handles its own hits and particle fade, and removes its task only after
 * finishFire, so a fire hit early stays hidden until then.
 */
using UnityEngine;
using L2MobTask;
using L2Hit;

//==============================================================
// VritraRollingCore
// 回転する攻撃用のコア
//==============================================================
public class VritraRollingCore : MoveCharacterBase
{
	//------------------------------------------------------------------------------------
	// public プロパティ
	//------------------------------------------------------------------------------------
	public GameObject rollingFirePrefab;

	//------------------------------------------------------------------------------------
	// private プロパティ
	//------------------------------------------------------------------------------------
	private VritraRollingFire fire1;
	private VritraRollingFire fire2;
	private VritraRollingFire fire3;
	private VritraRollingFire fire4;
	private VritraScrollController scCon;
	private float moveSpeed;
	private float animeSpeed;
	private int atkpow;
	
	/// <summary>
	/// rotRad is the ring angle in radians and fireDist its radius; both advance in
	/// ActionCharacterFarst.
	/// </summary>
	private float rotRad;
	private float addRad;
	private float fireDist;
	private float addDist;

	//------------------------------------------------------------------------------------
	// パラメータセット
	public void setBulletParameter(VritraScrollController sc, int atk, float move_speed, float anime_speed, float rad)
	{
		scCon = sc;
		moveSpeed = move_speed;
		animeSpeed = anime_speed;
		hSpeed = moveSpeed;
		atkpow = atk;
		hSpeed = moveSpeed * Mathf.Cos(rad);
		vSpeed = moveSpeed * Mathf.Sin(rad);
		
		bodyAttackPower = atkpow;
		weaponAttackPower = atkpow;
		
		// A horizontal speed of zero counts as LEFT.
		if(hSpeed > 0)
		{
			MoveDirection = ObjectDirection.RIGHT;
		}
		else
		{
			MoveDirection = ObjectDirection.LEFT;
		}
		
		// Each fire gets initTask and then initRollingFire. The core holds the four references
		// until Final clears them.
		GameObject useObj = (GameObject)Instantiate(rollingFirePrefab, actionPosition, Quaternion.identity);
		fire1 = useObj.GetComponent<VritraRollingFire>();
		fire1.initTask();
		fire1.initRollingFire(scCon, this, atkpow);
		useObj = (GameObject)Instantiate(rollingFirePrefab, actionPosition, Quaternion.identity);
		fire2 = useObj.GetComponent<VritraRollingFire>();
		fire2.initTask();
		fire2.initRollingFire(scCon, this, atkpow);
		useObj = (GameObject)Instantiate(rollingFirePrefab, actionPosition, Quaternion.identity);
		fire3 = useObj.GetComponent<VritraRollingFire>();
		fire3.initTask();
		fire3.initRollingFire(scCon, this, atkpow);
		useObj = (GameObject)Instantiate(rollingFirePrefab, actionPosition, Quaternion.identity);
		fire4 = useObj.GetComponent<VritraRollingFire>();
		fire4.initTask();
		fire4.initRollingFire(scCon, this, atkpow);
		
		// Starting at 0.25 and growing by 0.25 × animeSpeed, the radius reaches its cap of 20
		// after 79 frames at animeSpeed 1.
		fireDist = 0.25f;
		// 20f / 80f
		addDist = 0.25f * animeSpeed;
		// The ring starts at a random multiple of 45° and turns 12° × animeSpeed per frame, which
		// is one full turn every 30 frames at animeSpeed 1.
		rotRad = getRandom(8) * 45f * Mathf.Deg2Rad;
		addRad = 12f * animeSpeed * Mathf.Deg2Rad;
		setRollingPosition();
		fz = 0;
	}
	
	//------------------------------------------------------------------------------------
	// 炎登場位置セット
	private void setRollingPosition()
	{
		// 炎登場位置計算
		Vector2 myPos;
		// 1つ目
		float calcRad = rotRad;
		// This local addRad shadows the field: it is the fixed quarter-turn spacing between the
		// four fires, not the spin rate.
		float addRad = Mathf.PI * 0.5f;
		myPos.x = actionPosition.x + fireDist * Mathf.Cos(calcRad);
		myPos.y = actionPosition.y + fireDist * Mathf.Sin(calcRad);
		fire1.setMyPosition(ref myPos);
		// 2つ目
		calcRad += addRad;
		myPos.x = actionPosition.x + fireDist * Mathf.Cos(calcRad);
		myPos.y = actionPosition.y + fireDist * Mathf.Sin(calcRad);
		fire2.setMyPosition(ref myPos);
		// 3つ目
		calcRad += addRad;
		myPos.x = actionPosition.x + fireDist * Mathf.Cos(calcRad);
		myPos.y = actionPosition.y + fireDist * Mathf.Sin(calcRad);
		fire3.setMyPosition(ref myPos);
		// 4つ目
		calcRad += addRad;
		myPos.x = actionPosition.x + fireDist * Mathf.Cos(calcRad);
		myPos.y = actionPosition.y + fireDist * Mathf.Sin(calcRad);
		fire4.setMyPosition(ref myPos);
	}
	
	//------------------------------------------------------------------------------------
	// 食らい判定
	public override void Hit(){ }
	
	//------------------------------------------------------------------------------------
	// 初期化
	public override void Init()
	{
		systemStopFlg = 1080u;
		
		return;
	}
	
	//------------------------------------------------------------------------------------
	// 非アクティブ化のための処理
	public override void resetActionCharacter(bool total_reset)
	{
		// 255 falls into the default case of ActionCharacterFarst, which returns false; this path
		// does not call finishFire on the fires.
		fz = 255;
		return;
	}
	
	//------------------------------------------------------------------------------------
	// ActionCharacterの最初の実行
	// return true:実行　false:強制終了
	public override bool ActionCharacterFarst()
	{
		// scCon may be null here, and only positive scroll steps are applied. After that, the core
		// moves itself by its own speed.
		if(scCon != null && scCon._frameAddPos > 0)
		{
			actionPosition.x += scCon._frameAddPos;
		}
		
		actionPosition.x += hSpeed;
		actionPosition.y += vSpeed;
		
		switch(fz)
		{
		case 0:
			// Phase 0 lasts until the core first leaves the view; only then does the distance
			// check run.
			if(!myView.isInView(actionPosition.x, actionPosition.y))
			{
				fz = 1;
			}
			break;
		case 1:
			float tmSqOver = actionPosition.x * actionPosition.x + actionPosition.y * actionPosition.y;
			// The overshoot is measured only along the dominant axis of motion, against the
			// matching view limit. For example, a core moving mostly left is compared with
			// LimitLeft.
			if(Mathf.Abs(hSpeed) > Mathf.Abs(vSpeed))
			{
				if(hSpeed < 0)
				{
					tmSqOver = myView.LimitLeft - actionPosition.x;
				}
				else
				{
					tmSqOver = actionPosition.x - myView.LimitRight;
				}
			}
			else
			{
				if(vSpeed < 0)
				{
					tmSqOver = myView.LimitBottom - actionPosition.y;
				}
				else
				{
					tmSqOver = actionPosition.y - myView.LimitTop;
				}
			}
			// The core must pass the ring radius plus 20, so with radius 20 it ends 40 units past
			// the edge. It returns false only after all four fires are told to finish.
			if(tmSqOver > (fireDist + 20f))
			{
				fire1.finishFire();
				fire2.finishFire();
				fire3.finishFire();
				fire4.finishFire();
				return false;
			}
			break;
		default:
			return false;
		}

		// 炎の動作
		rotRad += addRad;
		// Subtracting 2π once keeps rotRad in range as long as the per-frame step stays below 2π.
		if(rotRad > Mathf.PI * 2)
		{
			rotRad -= Mathf.PI * 2;
		}
		fireDist += addDist;
		if(fireDist > 20)
		{
			fireDist = 20f;
		}
		// The fires follow the core only through this call; no code in the fire reads the core's
		// position.
		setRollingPosition();
		
		return true;
	}
	
	//------------------------------------------------------------------------------------
	// ActionCharacterの最後の実行
	// return true:実行　false:強制終了
	public override bool ActionCharacterBack()
	{
		return true;
	}
	
	//------------------------------------------------------------------------------------
	// 終了
	public override void Final()
	{
		fire1 = null;
		fire2 = null;
		fire3 = null;
		fire4 = null;
		base.Final();
	}
}

//==============================================================
// VritraRollingFire
//==============================================================
public class VritraRollingFire : GroundCharacter
{
	//------------------------------------------------------------------------------------
	// private プロパティ
	//------------------------------------------------------------------------------------
	private VritraRollingCore rollingCore;
	private SpriteStudioContainer mySS;
	private VritraScrollController scCon;
	private bool finishFlag;
	/// <summary>
	/// Set by finishFire; a faded fire waits in phase 2 until this is true.
	/// </summary>
	private bool parentDelete;

	//------------------------------------------------------------------------------------
	// 初期化
	public void initRollingFire(VritraScrollController sc, VritraRollingCore core, int atkPow)
	{
		rollingCore = core;
		scCon = sc;
		// mySS must already hold the container assigned in groundInit.
		resetParameter();
		mySS.setAnime(mySS.getAnimeIndexNo("fire2"));
		mySS.setAnimeActive(true);
		finishFlag = false;
		bodyAttackPower = weaponAttackPower = atkPow;
		fz = 0;
	}
	
	//------------------------------------------------------------------------------------
	// 炎消滅
	public void deleteFire()
	{
		// fz 1 starts the wait for particles to die out; lights and animation stop at once.
		fz = 1;
		
		if(ptclCnt > 0)
		{
			for(int lp = 0; lp < ptclCnt; ++ lp)
			{
				mcParticles[lp].Stop();
			}
		}
		for(int lp = 0; lp < lightCnt; ++ lp)
		{
			mcLights[lp].enabled = false;
		}
		mySS.setAnimeActive(false);
	}
	
	//------------------------------------------------------------------------------------
	// 位置のセット
	public void setMyPosition(ref Vector2 pos)
	{
		actionPosition.x = pos.x;
		actionPosition.y = pos.y;
	}
	
	//-----------------------------------------------------------------------------------
	// ヒット後処理
	public override bool groundBack()
	{
		// Any registered hit ends an active fire; fires that are already fading ignore further
		// hits.
		if(fz == 0 && somethingHit)
		{
			deleteFire();
		}
		return true;
	}

	//------------------------------------------------------------------------------------
	// 炎終了指令
	public void finishFire()
	{
		// A fire that is already fading or faded is left as it is. parentDelete lets its own phase
		// logic remove it once its particles are gone.
		if(fz == 0)
		{
			deleteFire();
		}
		parentDelete = true;
	}
	
	//------------------------------------------------------------------------------------
	public override bool groundFirst()
	{
		// Set by resetActionCharacter: the task is killed and removed on the next frame, without
		// waiting for the particles.
		if(finishFlag)
		{
			taskDead();
			taskOut();
			return false;
		}
		// スクローラの処理
		if(scCon != null)
		{
			// Scroll steps of either sign are applied here.
			int tmAdd = scCon._frameAddPos;
			actionPosition.x += tmAdd;
		}
		switch(fz)
		{
		case 0:
			break;
		case 1: // 消滅中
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
				fz = 2;
			}
			break;
		default: // 消滅後
			if(parentDelete)
			{
				taskDead();
				taskOut();
				return false;
			}
			break;
		}
		return true;
	}
	//------------------------------------------------------------------------------------
	// 初期化
	public override void groundInit()
	{
		mySS = SSContainers[0];
		mySS.initSSData();
		mySS.startColorBlend();
		mySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mySS.setColor(1f, 0f, 0f, 0f);
		
		systemStopFlg = 1080u;
	}
	
	//------------------------------------------------------------------------------------
	// 食らい判定
	public override void Hit()
	{
		// Off screen, the base Hit is skipped and the totals are cleared instead.
		if(myView.isInView(actionPosition.x, actionPosition.y))
		{
			base.Hit();
		}
		else
		{
			totalDmg = 0;
			totalHit = 0;
			totalGuard = 0;
			totalShield = 0;
			hitResCount = 0;
		}
	}

	//------------------------------------------------------------------------------------
	// 非アクティブ化する時の処理
	public override void resetActionCharacter(bool total_reset)
	{
		deleteFire();
		finishFlag = true;
		return;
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
