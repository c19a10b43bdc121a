/*
 * Abstract base for player animation that drives one SpriteStudioContainer and turns its per-frame
 * hit parts into hit data for the system. initAnime must run first: it builds the container, wires
 * the hit callback, resets speed, attack powers and end state, and only then calls the derived
 * init. Derived classes play animations through animetion, and narrowAnimetion swaps walk and turn
 * clips for narrow variants before calling it. callAnimetion scales every requested speed by
 * base_speed. setHit reads each active hit part, decodes its flag byte in
 * setHitContainerToTaskSystem and registers the result with sys. After deleteSSData, the methods
 * that use ssBuffer without a null check throw until initAnime runs again.
 */
using UnityEngine;

namespace L2Base.Charcter {
	public abstract class PlayerAnimetionBase {

		//=============================
		// system
		//=============================
		protected L2MobTask.SpriteStudioContainer ssBuffer;
		
		// リストの格納ID
		public PlayerAnimeIndex Index;

		// ポーズフラグ
		protected bool animepuase;

		// プレイヤー本体
		protected NewPlayer nplay;

		// 現在どういうアニメーションを実行中か
		protected PLAYERANIME buffp;
		/// <summary>
		/// Current direction and speed multiplier; changeBaseSpeed multiplies buff_speed by
		/// base_speed to get the container speed.
		/// </summary>
		protected VECTOR_TYPE buffv;
		protected float buff_speed;
		protected float base_speed;

		// システム
		protected L2System sys;
		// Pアニメーション
		protected PlayerAnimetion pa;

		// 当たり判定データ
		protected L2Hit.HITDATA hitbox;
		// 格闘攻撃力
		protected int bodyAttackPower;		
		// サブ武器攻撃力
		protected int weaponAttackPower;

		// アニメーション終了フラグ
		protected bool animeEnd;
		// 現在実行しているアニメNoの保存先
		protected int nowAnimeNo;

		#region =================================== 派生クラスごとに中身が異なる処理の先行定義 ===================================

		/// <summary> アニメーションを再生する </summary>
		public abstract void animetion (PLAYERANIME a , VECTOR_TYPE v , int loop , bool dynamic , Vector3 nor , int start = 0 , float speed = 1.0f);
		/// <summary> 初期化処理呼出 </summary>
		public abstract void init ();
		/// <summary> 指定モードでメンバ関数checkAnimeEnd()をよび、アニメーション終了フラグを設定する </summary>
		public abstract void checkAnimetionEnd (NewPlayer.LOOK_MODE look_type);
		
		#endregion

		#region =================================== アニメ情報関連定義 ===================================
		/// <summary> アニメ情報初期化 </summary>
		public void initAnime (L2System syst , L2SystemCore syscore , GameObject parent , GameObject ssData , NewPlayer np , PlayerAnimetion pap
					           , L2MobTask.SpriteStudioContainer z_ssbuff) {

			sys = syst;
			nplay = np;
			pa = pap;
			// A new container is always created here; z_ssbuff is only attached as its target
			// root, not used as the buffer.
			ssBuffer = new L2MobTask.SpriteStudioContainer(sys, syscore, parent, ssData, false, 32);
			this.Index = new PlayerAnimeIndex(ssBuffer);

			if (z_ssbuff != null) {
				ssBuffer.setTargetRoot(z_ssbuff);
			}

			// callback and go are set once here, and clearHITBOX leaves them alone, so they carry
			// over into every setHit call.
			hitbox.callback = new L2Hit.hitCallBack(nplay.hitCallBack);
			hitbox.go = nplay.gameObject;

			ssBuffer.setAnimeActive(true);
			ssBuffer.setRenderActive(true);

			animeEnd = false;
			nowAnimeNo = -1;
			base_speed = 1.0f;

			bodyAttackPower = 0;
			weaponAttackPower = 2;

			// init is called last so the derived class sees the new container, Index and reset
			// defaults.
			init();
		}

		/// <summary> アニメーション終了フラグを設定する </summary>
		public void setAnimeEndFlag(bool flag) {
			animeEnd = flag;
		}
		
		/// <summary> SpriteStudioContainerクラスのポインタを返す </summary>
		public L2MobTask.SpriteStudioContainer getssBuffer(){
			return this.ssBuffer;
		}

		/// <summary> つくったSSデータ削除関数 </summary>
		public void deleteSSData () {
			// コンテナ内SS削除
			if (ssBuffer != null) {
				ssBuffer.destroyColorBlend();
				ssBuffer.destroySSData();
			}
			// Cleared even when it was already null.
			ssBuffer = null;
		}

		/// <summary> アップデート命令 </summary>
		public void forceUpdate () {
			this.ssBuffer.forceUpdate();
		}


		/// <summary> 描写を有効にする </summary>
		public void refreshAnimeObject () {
			this.ssBuffer.refreshSpriteStudio();
			this.ssBuffer.setRenderActive(true);
		}

		/// <summary>アニメーション終了フラグを返す </summary>
		public bool isAnimeEnd () {
			// Reads the container's flag, not the animeEnd field that setAnimeEndFlag writes.
			return this.ssBuffer.AnimeEndFlag;
		}

		/// <summary>アニメーションストップ指令 </summary>
		public void puaseAnime (bool flag) {
			// Repeating the current pause state returns early, so the container gets no duplicate
			// pause calls.
			if (this.animepuase == flag) {
				return;
			}

			this.animepuase = flag;
			this.ssBuffer.pauseAnime(flag);
		}

		/// <summary>アニメーションストップ指令確認 </summary>
		public bool isAnimePuase () {
			return this.animepuase;
		}

		// アニメーションを強制的に停止させる
		public void stopAnime () {
			this.ssBuffer.stopAnime();
		}

		//現在再生しているアニメ名を返す
		public PLAYERANIME getNowAnime () {
			return this.buffp;
		}



		public VECTOR_TYPE getVector () {
			return this.buffv;
		}

		public float getSpeed () {
			return this.buff_speed;
		}
		public void changeBaseSpeed(float newSpd) {
			// Applied only on change. Example: base 1.0 changed to 0.5 with buff_speed 2 sends 1.0
			// to the container.
			if(newSpd != base_speed) {
				base_speed = newSpd;
				ssBuffer.changeAnimeSpeed(base_speed * buff_speed);
			}
		}
		#endregion

		#region =================================== アニメ再生関連定義 ===================================

		/// <summary> 再生中のアニメを変更する </summary>
		public void setNowAnime(PLAYERANIME a) {
			this.buffp = a;
		}

		/// <summary> 再生中の方向を変更する </summary>
		public void setVector(VECTOR_TYPE v) {
			this.buffv = v;
		}

		/// <summary> 現在進行中のアニメが繰り返しするかどうか </summary>
		public int getLoopSetting() {
			return ssBuffer.getCurrentLoopSetting();
		}

		/// <summary> 指定アニメ、方向が現在再生中のものと同じかチェック </summary>
		public bool isEqualAnime(PLAYERANIME pa, VECTOR_TYPE vt) {
			if (this.buffp == pa && this.buffv == vt) {
				return true;
			}
			return false;
		}

		/// <summary> 走りアニメーションと、窮屈移動フラグに応じて、narrowアニメーションを再生する </summary>
		protected void narrowAnimetion(PLAYERANIME a, VECTOR_TYPE v, int loop, bool dynamic, Vector3 nor) {
			// Without the narrow flag, or for other clips, the animation passes through unchanged.
			if (nplay.getNarrow()) {
				switch (a) {
				case PLAYERANIME.walk:
					a = PLAYERANIME.narrow;
					break;

				case PLAYERANIME.walkD:
					a = PLAYERANIME.narrowDown;
					break;

				case PLAYERANIME.walkU:
					a = PLAYERANIME.narrowUp;
					break;

				case PLAYERANIME.turn:
					a = PLAYERANIME.narrowTurn;
					break;

				default:
					break;
				}
			}

			// start and speed are not passed, so the defaults 0 and 1.0 apply.
			animetion(a, v, loop, dynamic, nor);
		}

		/// <summary> 個別アニメーションを設定する </summary>
		public void callAnimetion(int animeNo, int loop, int start, float speed) {
			nowAnimeNo = animeNo;
			// Example: speed 2 with base_speed 0.5 plays at 1.0.
			speed *= base_speed;
			ssBuffer.setAnime(animeNo, loop, start, speed);
		}
		#endregion

		/// <summary> 再生する現アニメがプレイヤーが指示している状態と違うかどうか。 </summary>
		public bool isChangeAnime (PLAYERANIME a, VECTOR_TYPE v) {
			// Always the negation of isEqualAnime.
			if (this.buffp == a && this.buffv == v) {
				return false;
			}
			return true;
		}

		#region =================================== 当たり判定データセット ===================================
		/// <summary> 当たり判定データの作成。 </summary>
		public void setHit () {
			//プレイヤーとして新規
			Rect a = new Rect();
			// ヒットボックスリスト
			this.clearHITBOX();

			Vector3 pos;
			Vector2 size;

			L2MobTask.SpriteStudioContainer.HITDATA_CONTAINER[] hitList = ssBuffer.getHitList();
			for (int i = 0; i < ssBuffer.NumHits; i++) {
				// A hitflag of 255 marks a part that is skipped for this frame.
				if (hitList[i].hitflag != 255) {
					ssBuffer.getHitPartsParameterInFrame(i, out pos, out size);
                    // pos is the part's centre, converted to the rect's corner. Example: pos
                    // (10,20), size (4,6) gives x 8, y 17.
                    a.x = pos.x - size.x * 0.5f;
					a.y = pos.y - size.y * 0.5f;

					a.width = size.x;
					a.height = size.y;

					hitbox.weapon_id = ssBuffer.AttackSerialId;
					this.setHitContainerToTaskSystem(a, hitList[i].hitflag);
					// Set after the call above, because that call zeroes vec.
					hitbox.vec = nplay.getPlayerVec();
					sys.setHitData(ref this.hitbox);

					// Only a player hurt box, such as flag byte 0x80, updates the player's centre
					// position.
					if((hitbox.flag & (L2Hit.HITELEMENT.PLAYER)) != 0 && (hitbox.flag & (L2Hit.HITELEMENT.HIT)) != 0) {
						nplay.setPlayerCenterPos(hitbox);
					}
				}
			}
		}

		/// <summary>
		/// 当たり判定オブジェクトの攻撃力など特殊なデータをあわせて登録する
		/// hit_flgの内容を見て、
		/// 情報を決定する
		/// </summary>
		protected void setHitContainerToTaskSystem (Rect hitRect, byte hit_flg) {
			// Flag byte layout: 0x70 selects side, 0x08 selects the offensive or defensive group,
			// 0x80 selects attack or hit/defence within that group, and 0x07 selects element.
			// Example: 0x81 gives PLAYER, HIT and fire.
			hitbox.hit = hitRect;
			hitbox.vec = Vector3.zero;
			hitbox.go = nplay.gameObject;

			// プレイヤー(敵、味方、攻撃範囲)
			switch (hit_flg & 0x70) {
			case 0x00:
				// プレイヤー
				hitbox.flag = L2Hit.HITELEMENT.PLAYER;
				break;

			case 0x10:
				//　敵
				hitbox.flag = L2Hit.HITELEMENT.ENEMY;
				break;

			default:
				// Other side values leave flag at 0, so only the bits added below remain.
				hitbox.flag = 0;
				break;
			}


			// 防御攻撃
			switch (hit_flg & 0x08) {
			case 0x00:
				// 攻撃
				switch (hit_flg & 0x80) {

				case 0x00:
					// メイン装備[武器，ボディ]はメソッドでダメージ値
					hitbox.flag |= L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.MAIN_WEAPON;
					hitbox.dmg = this.bodyAttackPower;
					// bodyAttackPower starts at 0 in initAnime, so by default the main weapon's
					// damage is used.
					if (hitbox.dmg == 0) {
						// @memo 体アタックが設定されていなかったら、武器のダメージ値を渡す
						hitbox.dmg = sys.getMainWeaponDamageValue(sys.getMainWeapon()); 
					}

					hitbox.debugtext = "palerattack";

					break;

				case 0x80:
					hitbox.flag |= L2Hit.HITELEMENT.HIT;
					hitbox.debugtext = "playerhit";
					break;
				}
				break;


			case 0x08:
				// 防御
				switch (hit_flg & 0x80) {
				case 0x00:
					// ダメージ操作
					hitbox.flag |= L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.SUB_WEAPON;
					// initAnime sets weaponAttackPower to 2.
					hitbox.dmg = this.weaponAttackPower;
					break;

				case 0x80:
					hitbox.flag |= L2Hit.HITELEMENT.DEFNSE;
					break;
				}
				break;

			default:
				break;
			}



			//属性
			switch (hit_flg & 0x07) {

			case 0x01:
				//火
				hitbox.element = (uint)L2Hit.HITELEMENT.ATK_FIRE;
				break;

			case 0x02:
				//通常
				hitbox.element = (uint)L2Hit.HITELEMENT.ATK_NORMAL;
				break;

			case 0x04:
				//雷
				hitbox.element = (uint)L2Hit.HITELEMENT.ATK_THUNDER;
				break;

			// Zero and bit combinations such as 0x03 fall back to normal.
			default:
				//通常
				hitbox.element = (uint)L2Hit.HITELEMENT.ATK_NORMAL;
				break;
			}
		}

		/// <summary> ヒットボックスの内容をクリアする </summary>
		protected void clearHITBOX () {
			// callback and go are deliberately left untouched.
			this.hitbox.flag = 0;
			this.hitbox.element = 0;
			this.hitbox.dmg = 0;
			this.hitbox.hit.x = 0;
			this.hitbox.hit.y = 0;
			this.hitbox.hit.width = 0;
			this.hitbox.hit.height = 0;
			this.hitbox.vec.x = 0;
			this.hitbox.vec.y = 0;
			this.hitbox.vec.z = 0;
		}
		#endregion

		/// <summary> 現在実行しているアニメ番号を返す </summary>
		public int getNowAnimeNo () {
			// Stays -1 from initAnime until callAnimetion first runs.
			return this.nowAnimeNo;
		}
	}
}
