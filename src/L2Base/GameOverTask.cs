/*
 * Runs the game-over screen: an intro animation, a choice between continuing from the in-memory
 * save or returning to title, and the shutdown for each choice. Init hides the object far off
 * screen. gameOverStart attaches it under the system object, blocks input with MENUOPEN, saves
 * play time and system data, and starts music track 52. Farst then steps through state 0 (intro
 * animation), 10 (input), 80/81 (continue: short wait, then wait for the async load) or 90 (title:
 * close animation, then reinit), and idles in 100. Meanwhile a counter blinks the selected text.
 */
using UnityEngine;
using UnityEngine.UI;
using L2Task;
using TMPro;



namespace L2Base
{
	// ゲームシステムキーズに依存しないで完結するようにコーディング
	public class GameOverTask : L2Task.L2TaskSystemBase 
	{
		private int deadcounter;			//!< 死亡後の経過フレーム
		private int sta;					//!< ステータス

		private TextMeshProUGUI gameover;	//!< ゲームオーバー文字
		private TextMeshProUGUI conti;		//!< コンテニュー文字
		private TextMeshProUGUI titile;		//!< タイトルに戻る文字
		private Animator gameover_anim;		//!< アニメーター

		private int choice;					//!< 選択肢

		/// <summary>
		/// color_counter moves between 0 and 255 by canimespeed each frame and reverses at each
		/// end; at 4.25, one full sweep takes 60 frames.
		/// </summary>
		private bool color_ud_flag;			//!< 色が上がるか下がるかを切り替え
		private float color_counter;		//!< 色のパターン
		private float canimespeed = 4.25f;		//!< 点滅するスピード

		private int fade_wait_time;				//!< フェード待ち時間用

		private PLAYTIMES ps;				//!< プレイ時間構造体

		private uint cup;

		private Color gray_color = new Color( 0.5f , 0.5f , 0.5f , 1.0f );
		private Color white_color = new Color( 1.0f , 1.0f , 1.0f , 1.0f );


		private const float stop_color = 0.5f;		//!< このカラー分で停止させる
		
		
		public override void Init()
		{
			// 表示カメラのチャンゲ
			GetComponentInChildren<Canvas>().worldCamera = sys.getMenuCamera();

			deadcounter = 0;
			// State 100 idles, so Farst does nothing until gameOverStart sets state 0.
			sta = 100;

			// 選択肢初期化
			choice = 0;

			// 各オブジェクトを取得
			this.gameover_anim = gameObject.transform.Find( "GameOverAnime" ).GetComponent< Animator > ();		//!< アニメーター取得

			Transform t = gameObject.transform.Find( "GameOverAnime" ).transform.Find( "texts" );
			this.gameover = t.Find( "GameoverText" ).GetComponent<TextMeshProUGUI>();
			this.conti = t.Find( "continueText" ).GetComponent<TextMeshProUGUI>();
			this.titile = t.Find( "titleText" ).GetComponent<TextMeshProUGUI>();

			// 所定の位置に隠す
			Vector3 position = this.transform.position;
			// Moved to 30000 on every axis so it stays out of view until started.
			position.x = position.y = position.z = 30000;
			this.transform.position = position;
		}


		
		/// <summary>
		/// ゲームオーバータスク開始
		/// ゲームオーバータスクの流れ
		/// 0.死亡後死亡演出中
		/// 1.ゲームオーバータスクの呼び出し及びセットアップ
		/// 2.システムのセットアップ
		/// 3.SEのフェードアウトともとの親データは削除せず親本体のゲームオブジェクトのoffにしてメニューシステムのゲームオーバーは親本体を読み込んで描いて動かす
		/// </summary>
		public void gameOverStart()
		{
			// ゲームオーバーのセットアップ
			// ゲームオーバーオブジェクトを親に登録
			gameObject.transform.SetParent( sys.gameObject.transform );
			gameObject.SetActive( true );
			this.gameover_anim.Play( "GameOverAnime" , 0 , 0 );
			this.sta = 0;
			this.color_counter = 255f;
			this.color_ud_flag = false;

			// 操作をさせないようにする
			sys.setSysFlag( L2Base.SYSTEMFLAG.MENUOPEN );

			// メモリー読み込みの場合の処理
			if ( sys.isMemSave() == true )
			{
				choice = 0;
				this.conti.color = white_color;
			}
			else
			{
				choice = 1;
				this.conti.color = gray_color;
				
			}

			this.titile.color = this.white_color;

			// プレイ時間を保存
			sys.saveContinuePlayTimes();
			
			// Xelpptor停止
			sys.stopXelptter();

			// 音楽停止
			MusicManager mm = sys.getL2SystemCore().musicManager;

			mm.stopAllMusics();
			mm.clearBaseBGM();
			mm.musicVolume = 1.0f;
			// Track 52 fades in here and is faded out by either choice in state 10.
			mm.fadeInMusic( 52 , 1 , 1.0f );

			// システムセーブ
			sys.saveSystemFile();

			// ポップアップウィンドウ削除
			sys.callPopupInit();

			// ゲームオーバー前処理
			// ゲームオーバーになった時に点滅していたHPゲージのエフェクト等、
			// 今後増える予定のものの解除やエフェクトの削除等の処理を行うために書いている

			// HPゲージの表示を解除
			sys.setDrawBossHPFlag( false, 0 );
		}



		/// <summary>
		/// システムループの最初に呼び出される処理。UpdateとかLateUpdateがれ
		/// </summary>
		public override bool Farst()
		{
			deadcounter++;

			switch ( this.sta )
			{
				case 0:
					if ( this.gameover_anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f )
					{
						this.gameover_anim.Play( "GameOverAnimeWait" , 0 , 0 );
						this.sta = 10;
					}

				break;


				case 10:
					
					// キー操作
					this.checkKey();

					switch ( choice )
					{
						case 0:
							// Tints the selected text from white (counter 255) to red (counter 0);
							// the other text stays white from earlier assignments.
							this.conti.color = new Color( 1.0f , this.color_counter / 255f , this.color_counter / 255f , 1.0f );

							if ( sys.getL2Keys( L2Base.L2KEYS.ok,L2Base.KEYSTATE.DOWN) )
							{
								sys.getL2SystemCore().seManager.playSE( null , 0 );

								// 待ち時間
								sys.getL2SystemCore().gameScreenFadeOut( 10 );
								this.fade_wait_time = 0;
								this.sta = 80;

								// BGMフェード切り替え!!!
								MusicManager mm = sys.getL2SystemCore().musicManager;
								mm.fadeOutMusic( 52 , 10 , true );
								
								// The system is reinitialized without going to title, then the
								// memory save is loaded, play time restored and the load run;
								// state 81 waits for that load.
								sys.reInitSystem(false);

								sys.memLoad();
								sys.setContinuePlayTIme();
								sys.runLoad();
							}
						break;


						case 1:
							this.titile.color = new Color( 1.0f , this.color_counter / 255f , this.color_counter / 255f , 1.0f );

							if ( sys.getL2Keys( L2Base.L2KEYS.ok,L2Base.KEYSTATE.DOWN ) )
							{
								sys.getL2SystemCore().seManager.playSE( null , 0 );

								
								this.gameover_anim.Play("GameOverAnimeClose", 0 , 0);
								this.sta = 90;

								// BGMフェード
								MusicManager mm = sys.getL2SystemCore().musicManager;
								mm.fadeOutMusic( 52 , 10 , true );

								sys.getL2SystemCore().gameScreenFadeOut( 30 );
							}
						break;
					}
				break;
				
				
				case 80:
					fade_wait_time++;

					// Counts frames after the screen fade starts; the object hides when
					// fade_wait_time becomes 13.
					if ( fade_wait_time > ( 12 ) )
					{
						this.gameObject.SetActive( false );
						this.sta = 81;
					}
					break;

				case 81:

					if ( sys.getL2SystemCore().isAsyncLoadDone() == true )
					{
						// システムフラグ初期化
						sys.reSetIntSysFlag();

						// ゲームオーバー後始末
						// ゲームオーバーオブジェクトを非表示
						this.gameObject.SetActive( false );

						// BGMクリア
						sys.getL2SystemCore().musicManager.clearBaseBGM();

						// メニューフラグを解除
						sys.delSysFlag( L2Base.SYSTEMFLAG.MENUOPEN );

						this.sta = 100;

						// MENUOPEN is cleared only after the async load completes, so input stays
						// blocked during loading.
						sys.getL2SystemCore().setAsyncScene( true );
					}

				break;

				
				case 90:

					// アニメ終了したら終わりにする
					if ( this.gameover_anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f )
					{
						// Passes true here where continue passes false, and then TITLENOW marks
						// the title state.
						sys.reInitSystem( true );

						this.gameObject.SetActive( false );

						// BGMクリア
						sys.getL2SystemCore().musicManager.clearBaseBGM();

						sys.setSysFlag( L2Base.SYSTEMFLAG.TITLENOW );

						sta = 100;
					}

				break;

				// 待機
				case 100:
					break;
			}

			// 点滅処理
			if ( color_ud_flag == true )
			{
				color_counter += canimespeed;

				if ( color_counter >= 255f )
				{
					color_counter = 255f;
					color_ud_flag = false;
				}
			}
			else
			{
				color_counter -= canimespeed;

				if ( color_counter < 0f )
				{
					color_counter = 0f;
					color_ud_flag = true;
				}

			}

			return true;
		}

		
		// キー操作関係を行う
		private void checkKey()
		{
			// 退避側が記録済みの時入力を受け付ける
			if ( sys.isMemSave() == true )
			{
				// 十字下選択
				if ( this.sys.getL2Keys( L2Base.L2KEYS.down , KEYSTATE.DOWN ) )
				{
					sys.getL2SystemCore().seManager.playSE( null , 18 );

					// Restarting the blink at 0 and rising makes the newly selected text start
					// from full red.
					this.color_counter = 0;
					this.color_ud_flag = true;

					// Up and down both toggle between the only two choices.
					if ( choice == 0 )
					{
						// 色変更
						this.conti.color = white_color;
						this.titile.color = white_color;

						choice = 1;
					}
					else if ( choice == 1 && sys.isMemSave() == true )	// コンティニュー選択が出現禁止の場合のお約束
					{
						// 色変更
						this.conti.color = white_color;
						this.titile.color = white_color;

						choice = 0;
					}
				}

				// 十字上選択
				else if ( this.sys.getL2Keys( L2Base.L2KEYS.up , KEYSTATE.DOWN ) )
				{
					sys.getL2SystemCore().seManager.playSE( null , 18 );

					this.color_counter = 0;
					this.color_ud_flag = true;

					if ( choice == 0 )
					{
						// 色変更
						this.conti.color = white_color;
						this.titile.color = white_color;

						choice = 1;
					}
					else if ( choice == 1 && sys.isMemSave() == true )	// コンティニュー選択が出現禁止の場合のお約束
					{
						// 色変更
						this.conti.color = white_color;
						this.titile.color = white_color;

						choice = 0;
					}
				}
			}
		}

        // 命令文
        public override void Hit()
        {

        }


        // 戻る
        // falseを返すとdelTaskが実行される
        public override bool Back()
        {
            return true;
        }


		/// <summary>
        /// 終了処理
        /// </summary>
        public override void Final()
        {
        }

		
		/// <summary>
		/// ポーズ時の処理
		/// </summary>
		/// <param name="level"></param>
		public override void pause( int level )
		{
		}
	}
}
