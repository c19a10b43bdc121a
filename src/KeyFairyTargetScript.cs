/*
 * Key target state held in fz: 0 means active, 1 means waiting while awakeFlags are off, and 2
 * means finished. ActionCharacterFarst switches only between 0 and 1, so state 2 set by keyAction
 * or by finishFlags lasts until the next reset. Init registers the object with the scroll system
 * as its key target. isTargetActive reports true only in state 0 and outside system stops and
 * events that have bit 4 set.
 */
using UnityEngine;
using L2Base;
using L2Hit;
using L2Flag;

using L2MobTask;

// レベル２の鍵の妖精を取った際のアクションスクリプトです.
// 妖精の挙動やアニメーションはこのスクリプトには含まれません。
// 使い方
// 1.Playerに請求するキーブロックに KeyFairyTargetScript を付けます
// 2.値を調整します
// 3.鍵の妖精本体の飛行加速度を 0 にします。またエフェクトフラグ１を解除状態で起動しておきます

public class KeyFairyTargetScript : MoveCharacterBase {
	[Tooltip("このフラグがONの時キーターゲットとして動作します。")]public L2FlagBoxParent[] awakeFlags;
	[Tooltip("鍵妖精が来た時に動くフラグです。")]public L2FlagBoxEnd[] effectFlags;
	[Tooltip("画面進入時このフラグがONだと、以後、フィールドを切り替えない限りどう動いてもキーターゲットとしてアクティブになりません。")]public L2FlagBoxParent[] finishFlags;

	// 達成情報を確認して、条件を満たしたら達成を表示する
	private void checkAchivement(){
		short st = 0;
		// The achievement opens once the stored counter read here is 3 or more.
		sys.getFlag (24, 3, ref st);
		if (st >= 3) {
			getL2Core().openAchivement(AchivementManager.ACH_ID.ACH_C2_KEYFAIRY,true);
		}
	}

	// Playerアクション
	public override bool ActionCharacterBack()
	{
		return true;
	}

	// このキーブロックの常時アクション
	public override bool ActionCharacterFarst(){
		switch (fz) {
		case 0://アクティブ
			if (!sys.checkStartFlag (awakeFlags)) {
				fz = 1;
			}
			break;
		case 1://アクティブ状態なのにフラグが立った＝【誰かが捕まえていたら】オブジェクトをtakenの状態にして待機
			if (sys.checkStartFlag (awakeFlags)) {
				fz = 0;
			}
			break;
		}
		return true;
	}

	// プレイヤーがキーターゲットであるオブジェクトと接触した際に呼ばれる関数です
	public void keyAction(){
		sys.setEffectFlag (effectFlags);
		checkAchivement ();
		fz = 2;
	}

	// このキーブロックがアクティブか否かをスクリプト的に返します
	public bool isTargetActive(){
		//システムストップの場合は有り得ない
		if (sys.checkSysFlag ((SYSTEMFLAG)systemStopFlg)!=0) {
			return false;
		}
		//Eventがアクティブな場合も有り得ない
		if ((eventActiveFlg & (4))!=0) {
			return false;
		}
		// States 1 and 2 both report inactive.
		return fz == 0;
	}
		
	// 初期化処理
	public override void Init(){
		systemStopFlg = (uint)(SYSTEMFLAG.STOP_GMK | SYSTEMFLAG.STOP_GMK_AREA | SYSTEMFLAG.STOP_MAP_SCROLL|SYSTEMFLAG.STOP_POSE| SYSTEMFLAG.STOP_TOP_MESSAGE_CTR);
		sys.getL2SystemCore ().ScrollSystem.setKeyTarget (this);
	}

	// リセット
	public override void resetActionCharacter (bool total_reset)
	{
		// finishFlags are checked only when the array is not empty, and they take precedence over
		// awakeFlags.
		if (finishFlags.Length > 0 && sys.checkStartFlag (finishFlags)) {
			fz = 2;
		} else if (sys.checkStartFlag (awakeFlags)) {
			fz = 0;
		} else {
			fz = 1;
		}
	}

	// このスクリプトだけはレベルルーム用につきspriteStudio関連のコードを除去
	protected override void setActionPositionToTransformPosition() {}

}
