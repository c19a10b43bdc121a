/*
 * Positions the player at this object when its scene task initialises, creating the player there
 * if none exists. It registers in the ANCHOR order and does no per-frame work.
 */
using UnityEngine;
using L2Base;

public class PlayerAnchor :L2Task.L2TaskSystemBase {
		NewPlayer plObj = null;

		private void Start() {
				sys = GameObject.Find("GameSystem").GetComponent<L2System>();
				sys.setSceneTask(this,SCENE_ORDER.ANCHOR ,true);  //最低でも１回実行される
		}

		public override void Init() {
				plObj = sys.getPlayer();
				if (plObj==null) {
						sys.createPlayer(transform.position);
						plObj = sys.getPlayer();
				}else{
						// An existing player is only moved; it is not recreated.
						plObj.transform.position = transform.position;          //アンカー設置してる前提でちまちま設定する
				}
		}
		/// <summary>
		/// Returns false from both per-frame calls.
		/// </summary>
		public override bool Farst() {
               return false;
		}

		public override void Hit() {               //被ダメやめる
		}

		public override bool Back() {				//呼び出し順位２
				return false;
		}

		public override void Final() {
				plObj = null;
		}

		public override void pause(int level) {

		}
}
