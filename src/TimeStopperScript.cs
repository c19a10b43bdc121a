/*
 * Runs a timed effect with a particle, a system flag and a music fade. startTimeStop only proceeds
 * when flag (2,5) reads 2; it sets TIMESTOP, writes flags, lowers the music, and sets sta to 1
 * with a counter. Farst follows the camera while sta is not 0 and steps the state machine. State 1
 * counts down, state 2 is a short wind-down after breakTimeStop, state 3 holds during the system
 * stop bits, and state 4 holds during the event bits. Player HP below 1 sets sta to 5, which no
 * case handles, so the effect stays until resetTimeStopper.
 */
using UnityEngine;
using L2Base;

public class TimeStopperScript : L2Task.L2TaskSystemBase
{

	public WindZone breakWind;
	public ParticleSystem baseParticle;


	// スリープ用のフラグビット値(L2SysのSYSTEMFLAG参照)
	uint systemStopFlg	= 24u;
	/// <summary>
	/// Checked separately from systemStopFlg so these bits move to state 4 without pausing the
	/// particle.
	/// </summary>
	uint eventStopFlg	= 5152u;	// この辺りと一緒にスリープになるが、Baseではスリープしないで欲しい


	L2SystemCore	sysCore;

	int sta;						// 状態値
	int count;						// 継続カウンター

	NewPlayer pl;

	// システムセットアップ
	public void setSystem( L2Base.L2System sysref )
	{
		// Core preparation of L2 system.
		setL2System( sysref );
		sysCore = sys.getL2SystemCore ();
		transform.SetParent( sysCore.transform );
		
	}

	// タイムストップ開始
	public	void startTimeStop()
	{
		if( sta != 0 ) return;

		short checkFlag = 0;
		sys.getFlag( 2, 5, ref checkFlag );

		// 発動装備を着けていなければ何もしない。
		if( checkFlag != 2 ) return;

		// 稼働時間設定
		baseParticle.gameObject.SetActive( true );
		// State 1 decrements before testing, so an SE plays at 540, 480, ... 60 (nine times), and
		// the effect ends when the count reaches 0.
		count = 600;

		sta = 1;
		traceCamera();

		sys.setSysFlag( SYSTEMFLAG.TIMESTOP );
		sys.setFlagData( 0, 40, (short)1 );
		// Writing 1 here means the next start fails the check until something sets the flag back
		// to 2.
		sys.setFlagData( 2, 5, (short)1 );

		// SE
		sysCore.seManager.playSE( null, 45 );

		// 背景楽曲削減
		sysCore.musicManager.masterMusicVolumeFade( 0.25f, 30 );

		// 発動
		baseParticle.Play();

	}

	// 解除シグナル
	public	void breakTimeStop()
	{
		count = 0;
		breakWind.gameObject.SetActive( true );

		sysCore.musicManager.setBaseBGMVolume( 1.0f, 60, false );

		// count is reset to 0, so state 2 ends on the 61st tick, when count first exceeds 60.
		sta = 2;
	}

	// タイムストップ停止
	void endTimeStop( bool bgmFade )
	{
		breakWind.gameObject.SetActive( false );
		baseParticle.Stop( true );
		baseParticle.Clear( true );

		sys.delSysFlag( SYSTEMFLAG.TIMESTOP );
		sys.setFlagData( 0, 40, (short)0 );
		sys.updateUseIcon();

		// Returning to 0 allows startTimeStop to run again.
		sta = 0;

		// 背景楽曲削減解除
		if( bgmFade )
		{
			sysCore.musicManager.masterMusicVolumeFade( 1.0f, 60 );
		}

		// 再配置の次に来い
		baseParticle.gameObject.SetActive( false );
	}
	
	// タスクのリセット
	public void resetTimeStopper()
	{
		sys.delSysFlag( SYSTEMFLAG.TIMESTOP );
		breakWind.gameObject.SetActive( false );
		baseParticle.Stop( true );
		baseParticle.Clear( true );
		baseParticle.gameObject.SetActive( false );
		sys.setFlagData( 0, 40, (short)0 );

		count = 0;

		sta = 0;
		
	}
	
	// パーティクル初期化
	public	override void Init()
	{
		// Init uses the full reset, so it leaves no flag or particle active.
		resetTimeStopper();
	}



	// タイムストップトレースカメラ
	void traceCamera()
	{
		// カメラ位置で固定
		Vector3 pos = sysCore.ScrollSystem.bgCamera.gameObject.transform.position;
		// Keeps the camera's x and y but places the object 5 units in front of frontZPosition.
		pos.z = sysCore.ScrollSystem.frontZPosition - 5.0f;
		transform.position = pos;
	}


	// 前処理
	public	override bool Farst()
	{
		pl = sys.getPlayer();

		if( pl == null ) return( false );
		// This runs before the state switch; while the system stop bits are set, it returns early
		// and skips the camera trace.
		if( sys.getPlayerHP() < 1 )
		{
			sta = 5;

			// スリープチェック
			if( sys.checkSysFlag( (SYSTEMFLAG)systemStopFlg ) != 0 ) return( true );
		}

		// カメラトレース
		if( ( sta != 0 ) && ( sysCore.ScrollSystem != null ) )
		{
			traceCamera();
		}

		switch( sta )
		{
		case 0:	
			// 何もしない
			break;

		case 1:	// フィールドでタイムストップ発動中
			if( sys.checkSysFlag( (SYSTEMFLAG)systemStopFlg ) != 0 )
			{
				// Pauses the particle instead of stopping it, so resuming in state 3 continues
				// where it left off.
				baseParticle.Pause(true);
				sta = 3;
			}
			else if( sys.checkSysFlag( (SYSTEMFLAG)eventStopFlg ) != 0 )
			{
				sta = 4;
			}
			else
			{
				count--;
				if( count < 1 )
				{	// 継続カウンターが切れたことで終了
					endTimeStop( true );
				}
				else
				{
					// 1秒ごとにシグナル
					if( ( count % 60 ) == 0 )
					{
						sysCore.seManager.playSE( null, 45 );
					}
				}
			}
			break;

		case 2:	// 敵を倒したので
			count++;
			if( count > 60 )
			{
				endTimeStop( false );
			}
			break;
		case 3:	// ホールド中の待機
			if( sys.checkSysFlag( (SYSTEMFLAG)systemStopFlg ) == 0 )
			{
				// サスペンド解除
				baseParticle.Play(true);
				sta = 1;
			}
			break;
		case 4:	// イベント中の待機
			if( sys.checkSysFlag( (SYSTEMFLAG)eventStopFlg ) == 0 )
			{
				sta = 1;
				// BGM 復活
				sysCore.musicManager.setBaseBGMVolume( 0.25f, 1, false );
			}
			break;
		default:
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





	// 停止処理
	public	override void Final()
	{
		sysCore = null;
		transform.SetParent(null);
	}



	// Pause処理
	public override void pause( int level )
	{
		return;
	}


}
