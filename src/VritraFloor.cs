/*
 * Runs one breakable floor segment that scrolls with VritraScrollController and wraps to the left
 * like the background strips, but moves by the controller's full step, not a scaled one. While
 * intact, it registers a hitbox every frame. When a hit from an object carrying VritraRollingFire
 * or Vritra takes nowHp below 1, groundBack disables the collider and plays a sound, and the next
 * groundFirst hides the mesh. A wrap through resetFloor restores the collider, mesh and health;
 * this is also how a floor with wakeUpActive off first appears.
 */
using UnityEngine;
using L2Hit;

//====================================================================================
// VritraFloor
// ブリトラ戦闘画面床オブジェクト
//====================================================================================
public class VritraFloor : L2MobTask.GroundCharacter
{
	//------------------------------------------------------------------------------------
	// public プロパティ
	//------------------------------------------------------------------------------------
	public VritraScrollController VritraScroller;
	[Tooltip("床側の食らい判定の幅です。")]
	public float floorWidth = 60f;
	[Tooltip("床側の食らい判定の高さです。")]
	public float floorHeight = 8f;
	[Tooltip("ブリトラの攻撃で破壊されるかどうか。")]
	public bool crashAble = true;
	[Tooltip("最初から床として設置します。チェックを外すと一度スクロールアウトするまで出現しません。")]
	public bool wakeUpActive = true;
	
	//------------------------------------------------------------------------------------
	// プロパティ
	//------------------------------------------------------------------------------------
	BoxCollider myCollider;
	MeshRenderer meshR;
	Rect hitRect;
	float leftLimit;

	//------------------------------------------------------------------------------------
	// 初期化
	public override void groundInit()
	{
		systemStopFlg = 1080u;

		width = floorWidth;
		height = floorHeight;
		
		myCollider = GetComponent<BoxCollider>();
		meshR = GetComponent<MeshRenderer>();
		// bodyAttackPower is copied again in Hit every frame, so changes to it take effect while
		// the floor is intact.
		hitbox.dmg = bodyAttackPower;
		hitbox.element = HITELEMENT.ATK_NORMAL;
		hitbox.flag = HITELEMENT.HIT|HITELEMENT.MAIN_WEAPON|HITELEMENT.PLAYER;
		hitbox.go = gameObject;
		hitRect.x = actionPosition.x;
		hitRect.y = actionPosition.y;
		hitRect.width = width;
		hitRect.height = height;

		startPosition = actionPosition = transform.position;

		// Read once at init from the controller, so VritraScroller must be assigned before
		// groundInit runs.
		leftLimit = VritraScroller.left_limit;
		
		locMode = preLocMode = LocationMode.WORLDVIEW_OUT_ALIVE;
		
		if(wakeUpActive)
		{
			nowHp = 1;
			fz = 0;
		}
		else
		{
			fz = 1;
			nowHp = 0;
			meshR.enabled = false;
			myCollider.enabled = false;
		}
		
		return;
	}

	//------------------------------------------------------------------------------------
	// 食らい判定の登録
	public override void Hit()
	{
		totalDmg = 0;
		totalHit = 0;
		totalGuard = 0;
		totalShield = 0;
		hitResCount = 0;
		
		// Registration is skipped when crashAble is off, after the floor has broken (fz not 0), or
		// while currentView is null.
		if(crashAble && fz == 0 && currentView != null)
		{
			// 食らい判定ボックスのセット
			hitRect.x = actionPosition.x - width * 0.5f;
			hitRect.y = actionPosition.y - height * 0.5f;
			// hitRect holds the lower-left corner of a box centered on actionPosition; with width
			// 60 at x 100, the box spans x 70 to 130.
			hitbox.hit = hitRect;
			hitbox.dmg = bodyAttackPower;
			
			sys.setHitData(ref hitbox);
		}
		return;
	}
	
	//------------------------------------------------------------------------------------
	// 一部リセット
	public override void resetActionCharacter(bool total_reset)
	{
		return;
	}
	//------------------------------------------------------------------------------------
	// 床リセット
	private void resetFloor()
	{
		// 位置を調整
		actionPosition.x = leftLimit + (actionPosition.x - 208) + width * 0.5f;
		
		// Restores a broken or initially hidden floor; the x shift keeps the overshoot past 208
		// plus width.
		myCollider.enabled = true;
		meshR.enabled = true;
		nowHp = 1;
		fz = 0;
		return;
	}
	//------------------------------------------------------------------------------------
	// ブリトラフロア最初の処理
	public override bool groundFirst()
	{
		switch(fz)
		{
		case 0:	// 万能床状態
			break;
		case 1: // 破壊された時の処理
			// fz 1 lasts a single frame: groundBack sets it, and this case turns it into 2 and
			// hides the mesh.
			fz = 2;
			meshR.enabled = false;
			break;
		case 2: // 消滅中
			// 特に処理はなし
			break;
		}

		// スクロール位置の追加
		actionPosition.x += VritraScroller._frameAddPos;

		if(actionPosition.x > (208 + width))
		{
			resetFloor();
		}
		
		return true;

	}

	//------------------------------------------------------------------------------------
	// 背景色・床色リカバリー
	protected override void recoverEnemyDamageColor()
	{
		return;
	}

	//------------------------------------------------------------------------------------
	// 背景色・床色チェンジ
	protected override void changeEnemyDamageColor()
	{
		return;
	}

	//------------------------------------------------------------------------------------
	// 二重ヒット回避
	public override bool MoveCharacterHitCallBack(ref HITRET data)
	{
		// Hits from any object without a VritraRollingFire or Vritra component are ignored: the
		// method returns false without calling the base handler.
		if(data.go.GetComponent<VritraRollingFire>() != null)
		{
			return base.MoveCharacterHitCallBack(ref data);
		}
		if(data.go.GetComponent<Vritra>() != null)
		{
			return base.MoveCharacterHitCallBack(ref data); 
		}
		return false;
	}
	
	//------------------------------------------------------------------------------------
	// ブリトラフロア終了処理
	public override bool groundBack()
	{
		// Breaks only once, because fz leaves 0, so later frames neither repeat this step nor
		// register a hitbox.
		if(fz == 0 && nowHp < 1)
		{
			fz = 1;
			myCollider.enabled = false;
			
			// "スカッとしたSE"
			int se_index = sys.getL2SystemCore().seManager.playSE(gameObject, 83, 0.9f, 1.0f); // 相手敵のSE
		}
		return true;
	}
	
}
