/*
 * Watches a point 30 units above the player while awakeFlags hold. The first time that point is
 * inside this view, it applies effectFlags and moves to state 2. With fallGameOver on, the point
 * dropping below the view's LimitBottom sets player HP to -65535. State 1 idles until awakeFlags
 * hold again.
 */
using UnityEngine;

public class ViewOutChecker : L2MobTask.MoveCharacterBase {

	
	public L2Flag.L2FlagBoxParent[] awakeFlags;
	public L2Flag.L2FlagBoxEnd[] effectFlags;
	public bool fallGameOver = false;
	private NewPlayer pl;
	private int sta=0;
	
	public override void Init() {
		getAndSetL2System();
		sta=0;
		pl = sys.getPlayer();
		systemStopFlg = 66584u;
	}
	
	public override void resetActionCharacter(bool total_reset) {
		if (total_reset) {
			// Only a total reset re-chooses between asleep (1) and active (0).
			if (!sys.checkStartFlag(awakeFlags)) {
				// 寝てるとき
				sta = 1;
			} else {
				// 出来て居る時
				sta = 0;
			}
		}
	}
	
	
	

	// 先行処理
	public override bool ActionCharacterFarst() {
		switch (sta) {
		case 0:
			if (sys.checkStartFlag(awakeFlags) == true) {
				Vector3 p = pl.getPlayerPositon();
				p.y+=30f;
				if (myView.isInView(p.x,p.y)) {
					// 出ていない
					sta=2;
					sys.setEffectFlag(effectFlags);
				} else {
					// Even before the point has entered the view, falling below the bottom limit
					// ends the game when fallGameOver is set.
					if (fallGameOver && p.y<myView.LimitBottom) {
						sys.setPLayerHP(-65535);
					}

				}
			} else {
				// 寝ているとき
				sta=1;
			}
			break;
		case 1:
			// 寝ているときはただのゴミ
			if (sys.checkStartFlag(awakeFlags) == true) {
				// 出来て居る時
				sta=0;
			}
			break;
		case 2:	// 一回でも出て居ると死が
			if (sys.checkStartFlag(awakeFlags) == true && fallGameOver) {
				Vector3 p = pl.getPlayerPositon();
				p.y+=30f;
				if (p.y<myView.LimitBottom) {
					sys.setPLayerHP(-65535);
				}
			}
			break;
		}
		return true;
	}

	// 後処理
	public override bool ActionCharacterBack() {
		return true;
	}
}
