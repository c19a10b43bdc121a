/*
 * Plays a particle effect for the equipped mantras, waits for the particles to die out, and then
 * briefly exposes the mantra value through getMantraKey. Init must run first: it allocates
 * activeMantras, collects every child ParticleSystem, and binds the named ones to the ptcl_
 * fields. startMantraEffect places the object, starts the base particle and one particle per
 * equipped mantra, and queues one SE id per equipped mantra. Farst is a state machine over sta. In
 * state 1 it sums live particles and plays the queued SEs; state 2 freezes the particles while the
 * stop flag bits are set; state 3 calls resetMantra, which returns sta to 0.
 */
using UnityEngine;
using L2Base;
using L2Menu;
using L2MobTask;

public class MantraEffectSystemScript : L2Task.L2TaskSystemBase
{

	// マントラ処理用パーティクルオブジェクト
	ParticleSystem	ptcl_mantraBase;
	/// <summary>
	/// Bound in Init by child name ("Particle Mantra1" and so on); a field stays null if no child
	/// has that name.
	/// </summary>
	ParticleSystem	ptcl_mantra1;
	ParticleSystem	ptcl_mantra2;
	ParticleSystem	ptcl_mantra3;
	ParticleSystem	ptcl_mantra4;
	ParticleSystem	ptcl_mantra5;
	ParticleSystem	ptcl_mantra6;
	ParticleSystem	ptcl_mantra7;
	ParticleSystem	ptcl_mantra8;
	ParticleSystem	ptcl_mantra9;
	ParticleSystem	ptcl_mantra10;

	// スリープ用のフラグビット値(L2SysでFlag[5]のSystemSleepMode参照)
	uint systemStopFlg	= 66588u;

	// マントラ処理用状態
	int mantraKey;			// パーティクルに反映するための記録値
	/// <summary>
	/// 0 idle, 1 playing, 2 held by the system stop flag, 3 finished (reset on the same Farst).
	/// </summary>
	int sta;				// ステート遷移
	/// <summary>
	/// Count of every ParticleSystem found under the object in Init, the base one included, not
	/// only the ones started.
	/// </summary>
	int ptclCnt;			// 再生中のパーティクル数
	/// <summary>
	/// Particle total seen on the previous running tick; Farst compares it with the current total
	/// to detect the end.
	/// </summary>
	int preCount;			// 前回再生中のパーティクル数

	// マントラ処理用パーティクル配列
	ParticleSystem[] mcParticles;

	// 強制終了カウンター
	int forceOutCount;

	// L2システム関係
	L2SystemCore sysCore;

	// マントラSE再生用
	bool allMantra;			// 全開放フラグ
	/// <summary>
	/// Number of valid entries at the front of activeMantras; the SE queue stops after this many.
	/// </summary>
	int totalCalls;			// 開放しているマントラ数
	int[] activeMantras;	// 開放しているマントラリスト
	/// <summary>
	/// Index of the next entry in activeMantras to play.
	/// </summary>
	int seCount;			// 現在のコール数

	/// <summary>
	/// SE ids queued in this fixed order, one for each equipped mantra.
	/// </summary>
	const	int	MANTRASE_HIMINN	= 260;
	const	int	MANTRASE_IORO	= 261;
	const	int	MANTRASE_SOL	= 262;
	const	int	MANTRASE_MANI	= 263;
	const	int	MANTRASE_SAER	= 264;
	const	int	MANTRASE_ELDR	= 265;
	const	int	MANTRASE_VINDR	= 266;
	const	int	MANTRASE_MODHIA	= 267;
	const	int	MANTRASE_VERU	= 268;
	const	int	MANTRASE_NOTH	= 269;


	// システムセットアップ
	public void setSystem( L2Base.L2System sysref )
	{
		// Core preparation of L2 system.
		setL2System( sysref );
		sysCore = sys.getL2SystemCore ();
		transform.SetParent( sysCore.transform );
	}


	// マントラエフェクト開始
	public void startMantraEffect( ref Vector3 pos )
	{
		// Ignores a second start while an effect is running or held; sta only returns to 0 through
		// resetMantra.
		if( sta != 0 ) return;	// 既に開始していた場合は何もしない

		int idCnt = 0;

		// パーティクルの表示をキーに送る
		mantraKey = sys.getMantraEq();

		// 強制的に落とすカウンター零クリア
		forceOutCount = 0;

		allMantra = false;
		
		// 有効化
		gameObject.SetActive( true );

		// SE関係初期化
		seCount = 0;
		totalCalls = 0;
		// -1 marks an empty slot, and Farst never plays an SE for a slot holding -1.
		for( int cnt=0; cnt<10; cnt++ ) activeMantras[cnt] = -1;

		// 各マントラ有効化
		idCnt = 0;
		// A zero key skips all particles and SEs, and the effect goes straight to its end path.
		if( mantraKey != 0 )
		{
			// Starts true and is cleared by any missing mantra, so it stays true only if all ten
			// isMantraEq checks pass.
			allMantra = true;	// 全開放フラグを一旦上げておく
				// 全パーティクル手動再生
				gameObject.transform.position = pos;
				particleStart( ref ptcl_mantraBase );
				// Each block starts its particle and appends its SE id at idCnt, so the list stays
				// packed in mantra order. Example: with only Ioro and Saer equipped, activeMantras
				// becomes {MANTRASE_IORO, MANTRASE_SAER, -1, ...} and totalCalls is 2.
				if( sys.isMantraEq( L2Menu.MantraEnum.MantraHiminn ) )
				{
					particleStart( ref ptcl_mantra1 );
					activeMantras[idCnt] = MANTRASE_HIMINN;
					idCnt++;
					totalCalls++;
				}
				else
				{
					allMantra = false;	// ひとつでもなければ、全開放ではない。
				}

				if( sys.isMantraEq( L2Menu.MantraEnum.MantraIoro ) )
				{
					particleStart( ref ptcl_mantra2 );
					activeMantras[idCnt] = MANTRASE_IORO;
					idCnt++;
					totalCalls++;
				}
				else
				{
					allMantra = false;	// ひとつでもなければ、全開放ではない。
				}

				if( sys.isMantraEq( L2Menu.MantraEnum.MantraSol ) )
				{
					particleStart( ref ptcl_mantra3 );
					activeMantras[idCnt] = MANTRASE_SOL;
					idCnt++;
					totalCalls++;
				}
				else
				{
					allMantra = false;	// ひとつでもなければ、全開放ではない。
				}

				if( sys.isMantraEq( L2Menu.MantraEnum.MantraMani ) )
				{
					particleStart( ref ptcl_mantra4 );
					activeMantras[idCnt] = MANTRASE_MANI;
					idCnt++;
					totalCalls++;
				}
				else
				{
					allMantra = false;	// ひとつでもなければ、全開放ではない。
				}

				if( sys.isMantraEq( L2Menu.MantraEnum.MantraSaer ) )
				{
					particleStart( ref ptcl_mantra5 );
					activeMantras[idCnt] = MANTRASE_SAER;
					idCnt++;
					totalCalls++;
				}
				else
				{
					allMantra = false;	// ひとつでもなければ、全開放ではない。
				}

				if( sys.isMantraEq( L2Menu.MantraEnum.MantraEldr ) )
				{
					particleStart( ref ptcl_mantra6 );
					activeMantras[idCnt] = MANTRASE_ELDR;
					idCnt++;
					totalCalls++;
				}
				else
				{
					allMantra = false;	// ひとつでもなければ、全開放ではない。
				}

				if( sys.isMantraEq( L2Menu.MantraEnum.MantraVindr ) )
				{
					particleStart( ref ptcl_mantra7 );
					activeMantras[idCnt] = MANTRASE_VINDR;
					idCnt++;
					totalCalls++;
				}
				else
				{
					allMantra = false;	// ひとつでもなければ、全開放ではない。
				}

				if( sys.isMantraEq( L2Menu.MantraEnum.MantraModhia ) )
				{
					particleStart( ref ptcl_mantra8 );
					activeMantras[idCnt] = MANTRASE_MODHIA;
					idCnt++;
					totalCalls++;
				}
				else
				{
					allMantra = false;	// ひとつでもなければ、全開放ではない。
				}

				if( sys.isMantraEq( L2Menu.MantraEnum.MantraVern ) )
				{
					particleStart( ref ptcl_mantra9 );
					activeMantras[idCnt] = MANTRASE_VERU;
					idCnt++;
					totalCalls++;
				}
				else
				{
					allMantra = false;	// ひとつでもなければ、全開放ではない。
				}

				if( sys.isMantraEq( L2Menu.MantraEnum.MantraNott ) )
				{
					particleStart( ref ptcl_mantra10 );
					activeMantras[idCnt] = MANTRASE_NOTH;
					idCnt++;
					totalCalls++;
				}
				else
				{
					allMantra = false;	// ひとつでもなければ、全開放ではない。
				}
			// 手動制御開始
			preCount = 0;
			sta = 1;
			// Plays the opening SE and passes the code it returns to releaseGameObjectFromPlayer.
			sysCore.seManager.releaseGameObjectFromPlayer( (sysCore.seManager.playSE(gameObject,240)) );
		}
		else
		{
			// そもそもパーティクルを持たないのでこのままBackでよい
			preCount = 100;
			// With no particles played the first total is 0, and the stored 100 is greater than 0,
			// so the first running Farst ends the effect at once.
			sta = 1;
		}

	}

	//手動でパーティクル再生を行う
	void particleStart( ref ParticleSystem pt )
	{
		// Clears any rotation left on the particle's transform before it plays again.
		pt.transform.rotation = Quaternion.identity;	// Zローテーションをパーティクル単位でリセットしておく
		pt.Play();
	}

	// マントラキーを引き渡す
	public int getMantraKey()
	{
		int ret = -1;

		// The key is returned only while sta is 3; every other state gives -1.
		switch( sta )
		{
		case  3:
			ret = mantraKey;
			break;
		}
		return( ret );
	}

	// タスクのリセット
	public void resetMantra()
	{
		// 念のためパーティクルリセット
		sta = 0;
		// Stops and clears every collected child, including the ones that were never started.
		for( int cnt=0; cnt<ptclCnt; cnt++ )
		{
			mcParticles[cnt].Stop( true );
			mcParticles[cnt].Clear( true );
		}


		// 各SE再生用
		// 警告.コール数とIDリストは同一。すなわちIDが続かない場合は、順序を入れ替えること
		seCount = 0;
		totalCalls = 0;
		// The SE queue is emptied so the next start begins with a clean list.
		for( int cnt=0; cnt<10; cnt++ ) activeMantras[cnt] = -1;

		// 全開放だった場合は、最終形態相当を習得、HP全快の処理
		if( allMantra )
		{
			allMantra = false;
			short val = 0;
			// The full-release reward runs only when the flag read succeeds and its value is below
			// 7; allMantra is cleared either way.
			if( sys.getFlag( 2, "Beherit", ref val ) && ( val < 7 ) )
			{
				sys.getPlayer().setFullMantraEfx();
				// HP全快
				sys.setPLayerHP( -65535 );

			}
		}

		// 無効化
		gameObject.SetActive( false );
	}

	// パーティクル初期化
	public	override void Init()
	{
		sta = 0;
		mantraKey = 0;
		allMantra = false;

		// 用意するパーティクルは10種類のマントラの筈なので10
		activeMantras = new int[ 10 ];

		// 個々のパーティクルとの対応だが、画像無しもカウントしてくれるのがわかったので、入れ替え
		mcParticles = gameObject.GetComponentsInChildren<ParticleSystem>();
		// Children whose names match no case stay in mcParticles and still count toward the
		// particle totals in Farst.
		ptclCnt = mcParticles.Length;
		for( int cnt=0; cnt<ptclCnt; cnt++ )
		{
			if( mcParticles[cnt].name == "Particle MantraBase" )
			{
				ptcl_mantraBase	= mcParticles[cnt];
			}
			else if( mcParticles[cnt].name == "Particle Mantra1" )
			{
				ptcl_mantra1	= mcParticles[cnt];
			}
			else if( mcParticles[cnt].name == "Particle Mantra2" )
			{
				ptcl_mantra2	= mcParticles[cnt];
			}
			else if( mcParticles[cnt].name == "Particle Mantra3" )
			{
				ptcl_mantra3	= mcParticles[cnt];
			}
			else if( mcParticles[cnt].name == "Particle Mantra4" )
			{
				ptcl_mantra4	= mcParticles[cnt];
			}
			else if( mcParticles[cnt].name == "Particle Mantra5" )
			{
				ptcl_mantra5	= mcParticles[cnt];
			}
			else if( mcParticles[cnt].name == "Particle Mantra6" )
			{
				ptcl_mantra6	= mcParticles[cnt];
			}
			else if( mcParticles[cnt].name == "Particle Mantra7" )
			{
				ptcl_mantra7	= mcParticles[cnt];
			}
			else if( mcParticles[cnt].name == "Particle Mantra8" )
			{
				ptcl_mantra8	= mcParticles[cnt];
			}
			else if( mcParticles[cnt].name == "Particle Mantra9" )
			{
				ptcl_mantra9	= mcParticles[cnt];
			}
			else if( mcParticles[cnt].name == "Particle Mantra10" )
			{
				ptcl_mantra10	= mcParticles[cnt];
			}
		}

		// 一旦閉じておく
		gameObject.SetActive( false );
	}



	// マントラパーティクルを回転させる
	public	void rotateMantra( float rad )
	{
		// Rotates only while an effect is running or held.
		if( sta != 0 )
		{
			// パーティクル全てを回転させる。
			MoveCharacterBase.rotateParticle( ref ptcl_mantraBase, rad );
			MoveCharacterBase.rotateParticle( ref ptcl_mantra1, rad );
			MoveCharacterBase.rotateParticle( ref ptcl_mantra2, rad );
			MoveCharacterBase.rotateParticle( ref ptcl_mantra3, rad );
			MoveCharacterBase.rotateParticle( ref ptcl_mantra4, rad );
			MoveCharacterBase.rotateParticle( ref ptcl_mantra5, rad );
			MoveCharacterBase.rotateParticle( ref ptcl_mantra6, rad );
			MoveCharacterBase.rotateParticle( ref ptcl_mantra7, rad );
			MoveCharacterBase.rotateParticle( ref ptcl_mantra8, rad );
			MoveCharacterBase.rotateParticle( ref ptcl_mantra9, rad );
			MoveCharacterBase.rotateParticle( ref ptcl_mantra10, rad );
return;
		}
	
	}


	// スリープ時点・再開時点のパーティクル制御
	void pauseParticles( bool ps )
	{
		ParticleSystem.MainModule ptmain;

		if( sta != 0 )
		{
			if( ps )
			{
				// スリープ時点制御
				for( int cnt=0; cnt<ptclCnt; cnt++ )
				{
					if( mcParticles[cnt].isPlaying )
					{
						// Freezes a particle by setting its simulation speed to 0. Only particles
						// that are playing are touched, and resume sets those back to 1.
						ptmain = mcParticles[cnt].main;	// PauseなりPlayの指定は駄目なので、speedの指定で代用
						ptmain.simulationSpeed = 0.0f;
					}
				}
			}
			else
			{
				// スリープ再開制御
				for( int cnt=0; cnt<ptclCnt; cnt++ )
				{
					if( mcParticles[cnt].isPlaying )
					{
						ptmain = mcParticles[cnt].main;
						ptmain.simulationSpeed = 1.0f;
					}
				}
			}
		}
	}


	// 前処理
	public	override bool Farst()
	{
		int psCnt = 0;
		switch( sta )
		{
		case 0:	
			// 何もしない

			break;
		case 1:	// フィールドでマントラを再生中

			// ホールドチェック
			if( sys.getSysFlag( (SYSTEMFLAG)systemStopFlg ) == 0 )
			{
				// システム動作中
				psCnt = 0;
				// Counts only running ticks; ticks spent held in state 2 are not counted.
				forceOutCount++;
				// A clean end needs a total of 0 after a tick with more than 0, so a tick of 0
				// following 0 does not end the effect. Otherwise, after 132 running ticks the
				// effect is forced to end once the total stops changing from one tick to the next.
				for( int cnt=0; cnt<ptclCnt; cnt++ )
				{
					psCnt += mcParticles[cnt].particleCount;
				}

				// 全パーティクル生成放出終了、ないし、何らかの要因で最後のパーティクル生成終了に送る
				if( ( psCnt < 1 ) && ( preCount > psCnt ) )
				{
					// きっちり終了
					sta = 3;
				}
				else if( ( forceOutCount > (132) ) && ( preCount == psCnt ) )
				{
					// 強制終了
					sta = 3;
				}
				else
				{
					// 前回値更新
					preCount = psCnt;
				}



				// 各SE再生コール設定。(10frameごとに次のSE開始)
				if( ( seCount < totalCalls ) && ( forceOutCount % (10) == 0 ) && ( activeMantras[seCount] > -1 ) )
				{
					// SEs start on ticks where forceOutCount is a multiple of 10. With three
					// mantras they play at ticks 10, 20 and 30, unless the effect ends before
					// then.
					sysCore.seManager.playSE( gameObject, activeMantras[seCount] );
					seCount++;
				}
			}
			else
			{
				// パーティクル動作ストップ
				pauseParticles( true );

				// Freezes the particles and waits in state 2 until the stop flag bits clear.
				sta = 2;
			}


			break;

		case 2:	// ホールド中の待機

			// ホールドチェック
			if( sys.getSysFlag( (SYSTEMFLAG)systemStopFlg ) == 0 )
			{
				// サスペンド解除
				pauseParticles( false );
				sta = 1;
			}



			break;

		// Falls through to default: resetMantra sets sta to 0 and deactivates the object.
		case 3:	// マントラ完成。外部に通知して終了。
		
		default:

			resetMantra();

			break;
		}

		return( true );
	}

	// メイン処理
	public	override void Hit()
	{

	}

	// 状態表示
	public	override bool Back()
	{
		return( true );
	}

	// 終了処理
	public	override void Final()
	{
		// Detaches from the core transform and drops the particle array; ptclCnt is set to 0 so
		// later loops run zero times.
		transform.SetParent(null);

		ptclCnt = 0;	// パーティクル数零クリア
		mcParticles = null;	// パーティクル配列の解放
	}

	// Pause処理
	public override	void pause( int level ){}
}
