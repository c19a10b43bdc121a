/*
 * Shakes the screen once shakeFlag is satisfied, sets effectFlag when the shake stops, and then
 * rearms or parks depending on repeat and finishFlag. sta is 0 while waiting, 1 while shaking, and
 * 255 when parked. Start finds the system objects and registers this task with the scene, and
 * Farst does nothing while any of the systemStopFlg bits are set.
 */
using UnityEngine;
using L2Flag;


public class ScreenShakeSetter : L2Task.L2TaskSystemBase
{
	[Tooltip("このフラグがONになると画面が振動します。")]
	public	L2FlagBoxParent[]	shakeFlag;	// 起動フラグ

	[Tooltip("振動が終わった時に反映するフラグです。")]
	public	L2FlagBoxEnd[]	effectFlag;		// 振動終了時の反映フラグ

	[Tooltip("これをチェックしていると再び振動待機状態に戻ります。チェックしていない場合は一回きりです。チェックがなくともシーンを切り替えると復活します。" )]
	public	bool repeat;					// 繰り返し。

	[Space]
	[Tooltip("シーン切替時にこのフラグがONになっているとshakeFlagがONになっても振動しません。シーン切替時の制御用で、ゲーム全体を通して一度切りのイベントはeffectFlagでfinishFlagをセットすると確実です。\n基本はシーン切り替え時にしか判定しませんが、repeatが入っている場合、falseになるとシーン内でも復活します。")]
	public	L2FlagBoxParent[]	finishFlag;	// 終了フラグ

	[Space]
	[Tooltip("初回振動の大きさ設定です。XとY別に設定します。Unity的な値だと0.01とかになって分かりづらいのでドット単位で設定するようになっています。")]
	public	Vector2 shakeStrength;
	[Tooltip("振動の減衰率です。X,Y個別で0.0から1.0で記述して下さい。")]
	public	Vector2 fadeoutRatio;




	
	L2SystemCore			sysCore;
	GameScreenController	scCon;			// 画面制御

	int 					sta;

	// スリープ用のフラグビット値(L2SysでFlag[5]のSystemSleepMode参照)
	uint systemStopFlg	= 1112u;


	public override bool Back ()
	{
		return( true );
	}

	public override bool Farst ()
	{

		if( sys.checkSysFlag( (L2Base.SYSTEMFLAG)systemStopFlg ) != 0 ) return( true );
			

		switch( sta )
		{
		case	0:
			// Waiting
			if( sys.checkStartFlag( shakeFlag ) )
			{
				sta = 1;

				// 画面振動セット
				Vector2 ss;
				// Converts dot units to scene units. For example, a strength of 4 becomes 0.04.
				ss.x = shakeStrength.x * 0.01f;
				ss.y = shakeStrength.y * 0.01f;
				scCon.setScreenShake( ref ss, ref fadeoutRatio );
			}
			break;
		case	1:
			// 画面振動処理中待機
			if( scCon.isScreenShaking() == false )
			{
				// 終了フラグセット
				sys.setEffectFlag( effectFlag );

				// A set finishFlag parks the task even when repeat is on. An empty finishFlag
				// array skips this check.
				if( ( finishFlag.Length > 0 ) && ( sys.checkStartFlag( finishFlag ) ) )
				{
					// 終了フラグが立っている場合
					sta = 255;
				}
				else if( repeat )
				{
					//   繰り返しOnの場合は繰り返し待機状態
					sta = 0;
				}
				else
				{
					// Offの場合は終了。
					sta = 255;
				}
			}
			break;
		// A parked task rearms only if repeat is on and finishFlag is empty or no longer
		// satisfied.
		default:

			// 停止フラグクリアで繰り返す場合の繰り返し処理
			if( repeat )
			{
				if( ( finishFlag.Length <= 0 ) || ( !sys.checkStartFlag( finishFlag ) ) )
				{
					sta = 0;
				}
			}

			break;

		}
		return( true );
	}

	public override void Final ()
	{
		sysCore = null;
		sys = null;
		scCon = null;
	}

	public override void Hit ()
	{
		return;
	}

	/// <summary>
	/// Starts parked if finishFlag is already satisfied when the scene loads.
	/// </summary>
	public override void Init ()
	{
		// Finishフラグが立っていたら、振動起動では無く動作終了に送る
		if( ( finishFlag.Length > 0 ) && ( sys.checkStartFlag( finishFlag ) ) )
		{
			// Finishで終了
			sta = 255;
		}
		else
		{
			// 通常の動作
			sta = 0;
		}
	}

	public override void pause( int level )
	{
		return;
	}
	

	// Use this for initialization
	void Start()
	{
		// Finds the core object by name, then registers this task with the scene.
		sysCore = GameObject.Find( "SystemMain" ).GetComponent<L2SystemCore>();
		sys = sysCore.L2Sys;
		scCon = sysCore.screenController;

		// Taskに登録
		sys.setSceneTask( this, 6, true );
	}

}
