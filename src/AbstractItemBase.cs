/*
 * Implements a collectible item whose life is governed by the `finished` field. `groundFirst`
 * decides whether the item exists under its `itemActiveFlag` conditions, then moves it according
 * to its position type, counts down drop items and scales speed in magma or water. `groundBack`
 * tests a fixed-size player box against the item's hit box and, on contact, awards the item
 * through `sys.setItem` and sets `itemGetFlags`. `groundInit` must run first: it captures the
 * start position, configures motion per `PositionType` and fetches the `SpriteRenderer` that the
 * fade and blink code later use. Subclasses supply `landingAction` and `itemGetAction`.
 */
using UnityEngine;

public abstract class AbstractItemBase : L2MobTask.GroundCharacter
{
	/// <summary>
	/// Chooses how `groundInit` sets up motion: FIX and FLOAT stay `CANNOT_MOVING` with no gravity
	/// or environment check, FLOAT also bobs around its start height, and GRAVITY starts in FALL
	/// with gravity 0.25 and environment checks on.
	/// </summary>
	public enum PositionType
	{
		FIX,
		GRAVITY,
		FLOAT,
	}

	public PositionType positionType = PositionType.FIX;


	[Tooltip( "アイテムのラベル名です。これを元にアイテム取得命令を発行します。グラフィクスとは連動しないのでウソアイテムも作れます。" )]
	public string itemLabel = "WHITE";
	[Tooltip( "アイテムの量です。お金など消費物以外ではまず１以外使わないと思います。" )]
	public int itemValue = 1;
	[Tooltip( "取得判定の大きさです。" )]
	public float hitWidth = 32;
	public float hitHeight = 16;
	[Tooltip( "チェックするとドロップアイテム扱いになり、画面外に出ると消えます。")]
	public bool dropItem;
	[Tooltip( "チェックするとGameObjectの座標が判定の中心点になります。チェックしない場合は底辺の中央になります。")]
	public bool centerBase;
	[Tooltip( "チェックすると出現時フェードインします。" )]
	public bool enterColor;
	[Tooltip( "アイテムが出現出来るかどうかのフラグです。サブの弾などの制御に使います。" )]
	public L2Flag.L2FlagBoxParent[] itemActiveFlag;
	[Tooltip( "アイテム取得時に操作するフラグです。" )]
	public L2Flag.L2FlagBoxEnd[] itemGetFlags;
	[Tooltip( "強制最前面モード" )]
	public bool forceFront;
	[Tooltip( "チェックを入れるとスキャナで調べないと取れないアイテムになります。" )]
	public bool scanItem;

	protected bool itemGet;
	/// <summary>
	/// Hit boxes whose sizes are set once in `groundInit` (player 16 by 20, item `hitWidth` by
	/// `hitHeight`); `groundBack` only moves their centers.
	/// </summary>
	protected Rect playerRect, myRect;
	/// <summary>
	/// Phase angle in degrees for FLOAT bobbing, advanced by 1.5 on each `groundFirst` call.
	/// </summary>
	protected float deg;
	protected float baseY;
	/// <summary>
	/// Remaining life of a drop item, set to 600 in `groundInit` and decremented in `groundFirst`;
	/// the item is removed once it goes below zero.
	/// </summary>
	protected int extCnt;
	/// <summary>
	/// True while the item is hidden or already collected; `groundFirst` revives it when
	/// `itemActiveFlag` passes again, except for drop items.
	/// </summary>
	protected bool finished;
	/// <summary>
	/// Per-spawn copy of `enterColor`, cleared once the fade-in reaches full opacity.
	/// </summary>
	protected bool enterColorEffect;
	protected SpriteRenderer mySprite;

	/// <summary>
	/// Called by `groundFirst` for GRAVITY items only on the call where `locMode` is GROUND and
	/// `preLocMode` was FALL.
	/// </summary>
	abstract protected void landingAction();

	/// <summary>
	/// Called from `groundBack` on contact, before `sys.setItem` and the hit effect.
	/// </summary>
	abstract protected void itemGetAction();

	public override void skipFirst()
	{
		base.skipFirst();
	}
    
	protected void hideItemSymbol()
	{
		gameObject.SetActive( false );
	}

	/// <summary>
	/// Undoes what hiding and `groundFirst` stopped: particles get their forced-active state reset
	/// and replay, lights and the sprite are re-enabled, and every `SSContainers` entry loses
	/// forced hiding.
	/// </summary>
	protected void showItemSymbol()
	{
		gameObject.SetActive( true );
		if ( ptclControll ) {
			for ( int i = 0; i < ptclCnt; i++ ) {
				particlesActiveFlg[i].resetForceActiveFlag();
				particlesActiveFlg[i].recoverActiveFlag();
				mcParticles[i].Play();
			}
		}
		for ( int i = 0; i < lightCnt; i++ ) {
			mcLights[i].enabled = true;
		}
		for ( int i = 0; i < SSContainers.Length; i++ ) {
			SSContainers[i].setForceHide( false );
		}
		if ( mySprite != null ) {
			mySprite.enabled = true;
		}
	}


	/// <summary>
	/// Only the awarded label and amount change, so the item can grant something other than what
	/// its graphics show.
	/// </summary>
	public void setItemParameter( string item_code, int item_value )
	{
		itemLabel = item_code;
		itemValue = item_value;
	}


	public override void groundInit()
	{
		itemGet = false;
		pl = sys.getPlayer();
		systemStopFlg = 1048;
		playerRect.width = 16;
		playerRect.height = 20;
		myRect.width = hitWidth;
		myRect.height = hitHeight;
		hSpeed = 0;
		vSpeed = 0;
		width = hitWidth;
		height = hitHeight;
		backUpStartPositon = startPosition = actionPosition = transform.position;
		switch ( positionType ) {
		case PositionType.FIX:
			locMode=preLocMode=LocationMode.CANNOT_MOVING;
			gravity = 0f;
			envCheck = false;
			break;
		case PositionType.FLOAT:
			locMode=preLocMode=LocationMode.CANNOT_MOVING;
			gravity = 0;
			baseY = actionPosition.y;
			deg = 0;
			envCheck = false;
			break;
		case PositionType.GRAVITY:
			locMode=preLocMode=LocationMode.FALL;
			gravity = 0.25f;
			envCheck = true;
			// Samples the environment once at spawn, so the speed scaling in `groundFirst` starts
			// from a known mode.
			preEnvMode = envMode = getEnvMode( ref actionPosition, height );
			break;
		}
		// Items whose flags fail start finished; `groundFirst` revives them once the flags pass.
		if ( sys.checkStartFlag( itemActiveFlag ) ) {
			finished = false;
		} else {
			finished = true;
		}

		mySprite = GetComponent<SpriteRenderer>();

		if ( dropItem ) {
			extCnt = 600;
		}
		enterColorEffect = enterColor;
		// Alpha starts at 0 so `groundFirst` can add 0.02 per call, reaching full opacity after 50
		// calls.
		if ( enterColor ) {
			Color col = mySprite.color;
            col.a = 0;
			mySprite.color = col;
		}
		if ( forceFront ) {
			// `zDrawOffset` becomes the distance from the item's z to the scroll system's
			// `frontZPosition`.
			zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
		}
		// ANYWHERE items run the reset logic at once, which hides them if they are finished.
		if ( startAreaMode == ActionstartAreaMode.ANYWHERE ) {
			resetActionCharacter( true );
		}
		pl = sys.getPlayer();
	}

	/// <summary>
	/// Moves the item onto the player's z plane and applies a fixed draw offset of -10.
	/// </summary>
	public virtual void setTreasureBoxOut()
	{
		startPosition.z = actionPosition.z = sys.getPlayer().transform.position.z;
		zDrawOffset = -10;
	}

	public bool isItemActive()
	{
		return sys.checkStartFlag( itemActiveFlag );
	}

	public override void resetActionCharacter( bool total_reset )
	{
		if ( dropItem ) {
			// 回復アイテムやお金はもうだめー
			finished = true;
		} else {
			if ( sys.checkStartFlag( itemActiveFlag ) ) {
				// 条件を満たしてたら起動出来る
				finished = false;
			} else {
				// 起動不可能
				finished = true;
			}
			// Alpha is reset only while the fade is still pending, since `groundFirst` clears
			// `enterColorEffect` at full alpha.
			if ( enterColorEffect ) {
				Color col = mySprite.color;
				col.a = 0;
				mySprite.color = col;
			}
		}
		if ( finished ) {
			hideItemSymbol();
		}
	}

	/// <summary>
	/// Returns false only for drop items: when already finished, after the countdown runs out, or
	/// when outside the view room.
	/// </summary>
	public override bool groundFirst()
	{
		if ( finished && dropItem ) {
			return false;
		}
		// When the flags fail, the first call hides the item and later calls keep stopping any
		// particles still playing; either way the rest of the update is skipped.
		if ( sys.checkStartFlag( itemActiveFlag ) ) {
			if ( finished ) {
				// 規定フラグを満たしたので復活する。
				finished = false;
				showItemSymbol();
			}
		} else {
			if ( ! finished ) {
				finished = true;
				hideItemSymbol();
			} else {
				if ( ptclControll ) {
					for ( int i = 0; i < ptclCnt; i++ ) {
						if ( mcParticles[ i ].isPlaying ) {
							mcParticles[ i ].Stop( true );
						}
					}
				}
			}
			return true;
		}
		// Example: alpha rises from 0 by 0.02 per call; the call that would pass 1 clamps it to 1
		// and ends the fade.
		if ( enterColorEffect ) {
			Color col = mySprite.color;
			if ( col.a < 1 ) {
				float a = col.a + 0.02f;
				if ( a > 1 ) {
					a = 1;
					enterColorEffect = false;
				}
				col.a = a;
				mySprite.color = col;
			}
		}
		switch ( positionType ) {
		case PositionType.FLOAT:
			deg += 1.5f;
			deg = ( deg > 360 ) ? deg - 360 : deg;
			// The item bobs up to 4 units above and below `baseY`, completing one cycle every 240
			// calls (360 / 1.5).
			actionPosition.y = baseY + ( Mathf.Sin( deg * Mathf.Deg2Rad ) * 4 );
			break;
		case PositionType.GRAVITY:
			switch ( locMode ) {
			case LocationMode.GROUND:
				// landingAction runs only on the frame the item goes from FALL to GROUND.
				switch ( preLocMode ) {
				case LocationMode.FALL:
					landingAction();
					break;
				}
				break;
			}
			break;
		// Only FIX reaches here; it follows its transform in x and y but keeps its own z, so a z
		// set by `setTreasureBoxOut` survives.
		default:
			float col2 = actionPosition.z;
			actionPosition = transform.position;
			actionPosition.z = col2;
			break;
		}
		// From 600 the item shows normally until `extCnt` drops below 120, then its sprite toggles
		// on odd and even counts, and the item ends once the count is negative.
		if ( dropItem ) {
			extCnt--;
			if ( extCnt < 120 ) {
				if ( extCnt < 0 ) {
					return false;
				} else if ( extCnt % 2 == 0 ) {
					// 半分だけ表示させて点滅と見せることにした。
					mySprite.enabled = false;
				} else {
					mySprite.enabled = true;
				}
			}
		}
		// Leaving the view removes drop items; other items call `taskOut` only when `viewTaskFlag`
		// is set.
		if ( ! myView.isInViewRoom( actionPosition.x, actionPosition.y ) ) {
			if ( dropItem ) {
				return false;
			}
			if ( viewTaskFlag ) {
				taskOut();
			}
		}
		// Magma gives 0.6, water 0.7 and anything else 1; velocity is scaled only when `Speed`
		// changes, so entering water multiplies `hSpeed` and `vSpeed` by 0.7 once.
		if ( envCheck ) {
			float newSpeed = 1;
			switch ( envMode ) {
			case EnvironmentalMode.MAGMA:
				newSpeed = 0.6f;
				break;
			case EnvironmentalMode.WATER:
				newSpeed = 0.7f;
				break;
			}
			if ( Speed != newSpeed ) {
				Speed = newSpeed;
				hSpeed *= newSpeed;
				vSpeed *= newSpeed;
			}
		}
		return true;
	}

	public override bool groundBack()
	{
		// Nothing is collected when finished, when the player has no HP left, or during the listed
		// warp, gate and item-get states.
		if ( finished || sys.getPlayerHP() < 1 ) {
			return true;
		}
		switch ( pl.getSta() ) {
		case NewPlayer.PLAYER_MST.WARP_ACTION:
		case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
		case NewPlayer.PLAYER_MST.GETITEM_J:
		case NewPlayer.PLAYER_MST.GATE:
		case NewPlayer.PLAYER_MST.GETITEM:
			return true;
		}
		if ( sys.getSysFlag( L2Base.SYSTEMFLAG.NOTICE ) != 0 ) {
			// おしらせ表示中はだめだよ。
			return true;
		}

        // The player box is centered 15 units above the player position, and the item box is
        // centered half its height above `actionPosition`, so `actionPosition` is the box's bottom
        // edge (for example 8 units for `hitHeight` 16).
        Vector3 plPos = pl.getPlayerPositon();
        Vector3 myPos = actionPosition;
		plPos.y += 15;
		playerRect.center = plPos;
		myPos.y += hitHeight * 0.5f;
		myRect.center = myPos;
		if ( playerRect.Overlaps( myRect ) ) {
			// アイテムを取った。
			if ( scanItem && sys.getPlayer().getUsingItem() != L2Hit.USEITEM.USE_SCANA ) {
				return true;
			}
			itemGet = true;
			itemGetAction();
			sys.setItem( itemLabel, itemValue, false, false, true );
			if ( HitEffect != null ) {
				GameObject go = Instantiate( HitEffect, actionPosition, Quaternion.identity ) as GameObject;
				AbstractEffectBase ef = go.GetComponent<AbstractEffectBase>();
				if ( ef != null ) {
					ef.setEffectParameter( ObjectDirection.LEFT, true, 0, 0 );
					ef.initTask(5);
				}
			}
			sys.setEffectFlag( itemGetFlags );
			if ( dropItem ) {
				// かいふくやおかねをとったらもういらないので消えます
				return false;
			}
			// Software items and other items each trigger their own completion check; a label with
			// no `ItemData` skips both.
			ItemData data = L2SystemCore.getItemData( itemLabel );
			if ( data != null ) {
				if ( data.isSoftWare() ) {
					sys.softCompleteCheck();
				} else {
					sys.itemCompleteCheck();
				}
			}
			finished = true;
			hideItemSymbol();
		}
		return true;
	}
}
