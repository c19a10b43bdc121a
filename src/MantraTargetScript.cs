/*
 * A mantra check area. While awakeFlags are on, it compares the key from the player's mantra
 * system with a bit mask built from its ten bool fields, and applies correctFlags or panishFlags
 * when the checked position is inside the area. The first ActionCharacterBack call only fetches
 * the mantra system. A key below 0 means nothing is checked that frame. fz 1 waits for awakeFlags
 * to turn back on.
 */
using System;
using UnityEngine;
using L2Hit;
using L2Flag;

using L2MobTask;

public class MantraTargetScript :AreaCheckBase
{
	[Tooltip("このフラグがONの時マントラチェックを行う")]public L2FlagBoxParent[] awakeFlags;
	[Tooltip("不正解時フラグ")]public L2FlagBoxEnd[] panishFlags;
	[Tooltip("正解時フラグ")]public L2FlagBoxEnd[] correctFlags;
	//マントラフラグ
	public bool Heaven;
	public bool Earth;
	public bool Sol;
	public bool Moon;
	public bool Sea;
	public bool Fire;
	public bool Wind;
	public bool Mother;
	public bool Born;
	public bool Night;

	private int mantraKey;
	private MantraEffectSystemScript mantraSys;

	public override bool ActionCharacterBack() {
		if (mantraSys == null) {
			mantraSys = sys.getPlayer ().getMantraSystem ();
		} else {
			//プレイヤーが掴んでいる場合無視する
			switch (sys.getPlayer ().getSta ()) {
			case NewPlayer.PLAYER_MST.WARP_ACTION:
			case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
			case NewPlayer.PLAYER_MST.GETITEM_J:
			case NewPlayer.PLAYER_MST.GATE:
			case NewPlayer.PLAYER_MST.GETITEM:
				return true;
			}
			switch (fz) {
			case 0://アクティブ
				if (sys.checkStartFlag (awakeFlags)) {
					int key=mantraSys.getMantraKey();
					// The result is applied on every frame that a valid key is present and the
					// position is inside the area.
					if(key >= 0){
						refreshHitArea(ref hitRect);
						Vector3 checkPos;
						// With no bools set (mantraKey 0), the player's position is tested;
						// otherwise the mantra system object's position is used. Both are raised
						// 10 units.
						if(mantraKey==0){
							checkPos = sys.getPlayer ().gameObject.transform.position;
						}else{//マントラ盤を持っている場合だけ深刻な問題だけどこうする
							checkPos = mantraSys.transform.position;
						}
						checkPos.y += 10.0f;
						if (hitRect.Contains (checkPos)) {
							if (key == mantraKey) {
								sys.setEffectFlag (correctFlags);
							} else {
								sys.setEffectFlag (panishFlags);
							}
						}
					}
				} else {
					fz = 1;
				}
				break;
			case 1://アクティブ状態なのにフラグが立った＝【誰かが捕まえていたら】オブジェクトをtakenの状態にして待機
				if (sys.checkStartFlag (awakeFlags)) {
					fz = 0;
				}
				break;
			default:
						
				break;
			}
			return true;;
		}
		return true;
	}
	//初期化処理
	public override void Init()
	{
		// 何もシステムを停止しない
		mantraKey = 0;
		mantraSys = null;
		initAreaCheck ();
		// Each bool sets one bit, from Heaven 1 up to Night 512. For example, Sol and Fire give 4
		// | 32 = 36.
		if (Heaven) {
			mantraKey |= 1;
		}
		if (Earth) {
			mantraKey |= 2;
		}
		if (Sol) {
			mantraKey |= 4;
		}
		if (Moon) {
			mantraKey |= 8;
		}
		if (Sea) {
			mantraKey |= 16;
		}
		if (Fire) {
			mantraKey |= 32;
		}
		if (Wind) {
			mantraKey |= 64;
		}
		if (Mother) {
			mantraKey |= 128;
		}
		if (Born) {
			mantraKey |= 256;
		}
		if (Night) {
			mantraKey |= 512;
		}
	}

	public override void resetActionCharacter(bool total_reset)
	{
		fz = 0;
	}
	/*このオブジェクトはPlayerに当たらない*/
	public override void Hit()
	{}
}
