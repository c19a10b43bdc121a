/*
 * Plays a timed demo or ending sequence driven by the music playback position. Start sets TITLENOW
 * and clears player particles. When a play-time display is assigned, it also writes system2 data
 * entries and saves them. It then registers itself as the scene task. Farst does one-time setup on
 * its first call and then runs a state machine: 0 raises the music volume, 10 fires each ddata
 * animation once the BGM sample position reaches its Time, 20 waits for a key or final_time after
 * the last entry, 30 waits for the fade mask and loads nextScene, and 100 idles.
 */
using UnityEngine;
using UnityEngine.UI;
using L2Base;
using L2Task;
using System;
using TMPro;

public class Demos : L2Task.L2TaskSystemBase
{
	[Tooltip("DEMO進行用")]
	public DEMODATA[] ddata;					//!< デモ用
	[Tooltip("DEMOとり用")]
	public DEMODATA lastdata;					//!< デモの撮り用偽データ

	[Tooltip("最終タイム(ミリ秒）")]
	public long final_time;						//!< これ以下になったら終わり

	private long start_time;					//!< 始めたてたタイム

	[Tooltip("フラグ条件ありオブジェクト")]
	public OBJECTDATA[] objects;				//!< 指定フラグと合致しているか確認するオブジェクト。デモ撮影時はNoneにすること

	[Tooltip("ゲーム時間表示オブジェクト")]
	public GameObject GameTime;					//!< デモ撮影時だけにしておくこと

	[Tooltip("このデモが終わるとシステムがリセットされます（エンディング用）")]
	public bool resetSystem;					//!< システムをリセットする場合

	private TextMeshProUGUI time_text;			//!< 時間表示スクリプト
	private Animator fademaskanime;				//!< フェードマスクアニメ

	private int sta;							//!< プログラムステータス
	private int data_count;						//!< データカウンタ

	private MusicPlayer e2mp;					//!< 音楽再生スクリプト

	
	public Animator anim;               //!< デモアニメーション格納用
	public string nextScene;            //!< 次に行くシーン
	
	private bool last_now;
	/// <summary>
	/// Set in Start and cleared by the first Farst call, so setup that needs the music player and
	/// fade mask runs exactly once.
	/// </summary>
	private bool first_run;


	// Use this for initialization
	void Start () 
	{
		sys = GameObject.Find( "GameSystem" ).GetComponent<L2System>();		

		// フェードマスクの取得
		fademaskanime = GameObject.Find( "FadeQuad" ).GetComponent<Animator>();

		sys.setSysFlag( L2Base.SYSTEMFLAG.TITLENOW );

		first_run = true;

		// プレイヤーがもし何かしらパーティクル持ってたら消してやる
		NewPlayer player = sys.getPlayer();
		if ( player != null )
		{
			player.clearAllParticles();
		}
		

		// エンディングだったら色々記述
		if ( GameTime != null )
		{
			short i = 0;

			// クリアフラグ
			sys.writeSystem2Data( 27, 1 );

			// 半分以上
			sys.getFlag( 3, 97, ref i );
			if ( i >= 1 )
			{
				sys.writeSystem2Data( 29, 1 );
			}

			// 全部
			sys.getFlag( 24, 1, ref i );
			if ( i > 9 )
			{
				sys.writeSystem2Data( 28, 1 );
			}

			// 要素保存
			sys.saveSystemFile2();
		}


		sys.setSceneTask( this, -1, true );
	}



	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init()
	{
		sta = 0;
	}


	/// <summary>
	/// システムループの最初で呼び出される処理。UpdateとかLateUpdateがれ。
	/// </summary>
	public override bool Farst()
	{
		// デモ画面に入ったときの初回の処理
		if ( first_run )
		{
			first_run = false;
			// 音楽プレイヤーの取得
			e2mp = sys.getL2SystemCore().musicManager.getBaseBGMPlayer( 0 );

			data_count = 0;

			// フェードマスク解除
			fademaskanime.Play("FadeQuadIn");
			sys.getL2SystemCore().gameScreenFadeIn( 10 );

			// el退避
			last_now = false;

			// オブジェクトチェック
			{
				short i = 0;
				for ( int j = 0; j < objects.Length; j++ )
				{
					// An object's active state changes only when getFlag reports success;
					// otherwise it keeps the state the scene gave it.
					if ( sys.getFlag( objects[ j ].flag_sheet_no , objects[ j ].flag_id_no , ref i ) == true )
					{
						if ( i > 0 )
						{
							objects[ j ].go.SetActive( true );
						}
						else
						{
							objects[ j ].go.SetActive( false );
						}
					}
				}
			}
			

			// ゲーム時間表示オブジェクトを見る
			if ( GameTime != null )
			{
				time_text = GameTime.GetComponent<TextMeshProUGUI>();

				int i = 0;
				// Each part below is zero-padded to two digits, e.g. 7 hours 5 minutes 42 seconds
				// becomes 07:05:42.
				short hour = (short)i, min = (short)i, sec = (short)i;

				// ゲームの時間を取得
				sys.getFlag( "00system", "playtimeH", ref hour );
				sys.getFlag( "00system", "playtimeM", ref min );
				sys.getFlag( "00system", "playtimeS", ref sec );

				string s_hour, s_min, s_sec;

				// 時間
				if ( hour < 10 )
				{
					s_hour = "0" + hour;
				}
				else
				{
					s_hour = hour.ToString();
				}

				// 分
				if ( min < 10 )
				{
					s_min = "0" + min;
				}
				else
				{
					s_min = min.ToString();
				}

				// 秒
				if ( sec < 10 )
				{
					s_sec = "0" + sec;
				}
				else
				{
					s_sec = sec.ToString();
				}


				// 時間代入
				string str = s_hour + ":" + s_min + ":" + s_sec;

				// エンディングだったら色々記述
				short bFlag = 0;

				// グロウスキップチェック
				sys.getFlag( 0, 42, ref bFlag );

				// When the flag on sheet 0, id 42 is 1 or more, the same time is wrapped in a
				// TextMeshPro color tag.
				time_text.text = ( bFlag < 1 ) ? s_hour + ":" + s_min + ":" + s_sec : "<color=#4444FFFF>" + s_hour + ":" + s_min + ":" + s_sec + "</color>";
			}
		}

		switch ( sta )
		{
			case 0:
				sys.getL2SystemCore().musicManager.masterMusicVolumeFade( 1f, 1 );
				sta = 10;
				break;


			// デモアニメを流す処理
			case 10:

				// デモデータ分見る
				if ( ddata.Length <= data_count )
				{
					// 終わったら消える
					// keycheckがfalseじゃないと終わらない
					if ( !last_now && lastdata.keycheck && sys.isAnyKey( L2Base.KEYSTATE.DOWN ) )
					{
						// Exit path: fade the mask out, fade the music to 0 and move to state 30,
						// which waits for the fade to finish.
						last_now = true;
						fademaskanime.Play("FadeQuadOut");
						sys.getL2SystemCore().musicManager.masterMusicVolumeFade( 0f, 100 );				// 終わる時の
						sta = 30;
						
					}
					else if ( lastdata.Time <= e2mp.getCurrentSamples() )
					{
						// Moving to state 20 stops further lastdata checks, and start_time begins
						// the final_time countdown.
						anim.Play( lastdata.ID, 0 );
						sta = 20;
						start_time = DateTime.Now.Ticks;
					}
				}
				else
				{
					// 待ち処理
					if ( !last_now && ddata[ data_count ].keycheck && sys.isAnyKey( L2Base.KEYSTATE.DOWN ) )
					{
						last_now = true;
						fademaskanime.Play("FadeQuadOut");
						sys.getL2SystemCore().musicManager.masterMusicVolumeFade( 0f, 100 );				// 終わる時の
						sta = 30;
						
					}
					else
					{

						// そのアニメを見る
						if ( ddata[ data_count ].Time <= e2mp.getCurrentSamples() )
						{
							// 最後の文言でscoreファイルに記録
							if ( GameTime != null && ddata[ data_count ].ID == "partF" )
							{
								// Runs when the partF entry fires, and only when GameTime is set.
								sys.gameClearZisseki();
							}

							// 条件付き再生
							if ( GameTime != null && ( ddata[ data_count ].ID == "partD1" || ddata[ data_count ].ID == "partD2" ) )
							{
								// partD1 and partD2 are skipped, not delayed, when the flag is
								// below 1; data_count still advances, so later entries proceed.
								short i = 0;
								// 見た目フラグができていたら文言表示
								sys.getFlag( 3, 97, ref i );
								if ( i >= 1 )
								{
									anim.Play( ddata[ data_count ].ID, 0 );
								}
							}
							else
							{
								anim.Play( ddata[ data_count ].ID, 0 );
							}
							
							data_count++;
						}
					}
				}
				break;

			// 待機
			case 20:
				// Ticks count 100-nanosecond units, so dividing by 10000 gives milliseconds; e.g.
				// 25,000,000 elapsed ticks is 2500 ms.
				if ( sys.isAnyKey( L2Base.KEYSTATE.DOWN ) || ( ( DateTime.Now.Ticks - start_time ) / 10000 ) > final_time )
				{
					last_now = true;
					fademaskanime.Play("FadeQuadOut");

					
					sys.getL2SystemCore().musicManager.masterMusicVolumeFade( 0f, 100 );				// 終わる時の
					sta = 30;
				}
				break;


			
				
			
			// 終わる終了
			case 30:

				// アニメがフェードアウト終わったらシーン切り替え
				if ( fademaskanime.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f )
				{
					// システムを削除する場合
					if ( resetSystem )
					{
						// With resetSystem, the player's camera trace task and the player are
						// removed before the next scene loads.
						NewPlayer player = sys.getPlayer();
						if ( player != null )
						{
							BGCharacterTraceCamera cam = player.GetComponent<BGCharacterTraceCamera>();
							sys.delTask( cam );

							player.deletePlayer();
							sys.deletePlayer();
						}
						
					}
					sys.getL2SystemCore().loadDemoSceane( nextScene );

					// State 100 makes later Farst calls do nothing, so the scene load is requested
					// only once.
					sta = 100;
				}
				break;


			// フェードが全部終わったら
			case 100:
				break;
		}

		return true;
	}



	/// <summary>
	/// 命令文
	/// </summary>
	public override void Hit()
	{

	}


	/// <summary>
	/// 戻る
	/// </summary>
	/// <returns></returns>
	public override bool Back()
	{
		return true;
	}


	public override void pause( int level )
	{

	}


	public override void Final()
	{
	}
}
