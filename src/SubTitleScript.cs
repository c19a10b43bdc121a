/*
 * Shows a field name or a boss name once activeFlags hold. fz is 0 while waiting, 1 while waiting
 * for the draw to finish, 2 while waiting for restartFlags, and 3 when done. An empty restartFlags
 * array makes the title show once; otherwise, after the draw it waits in state 2 and returns to 0
 * when restartFlags hold.
 */
using UnityEngine;
using L2MobTask;
using L2Flag;

// フィールド名や、ボス名を画面中央に表示
public class SubTitleScript : MoveCharacterBase
{
	[Tooltip("フィールドIDだったりボスのチップIDだったりします。")]
	public	int 	id;
	public	L2FlagBoxParent[]	activeFlags;
	public	L2FlagBoxParent[]	restartFlags;

	public	LabelMode			labelMode;
	bool						resetOn;


	public	float	planeDistance = 130;	// 表示レイヤー深度
	[Tooltip("フィールドの時の背景マークIDになります。-1だとフィールドIDと同じです。")]
	public	int	subId = -1;


	// 動作フレーム制御
	public override bool ActionCharacterBack()
	{
		// 何もしない
		return( true );
	}


	// 初期化
	public override void Init ()
	{
		systemStopFlg = 66584u;

		// Decided once in Init, so later changes to restartFlags have no effect.
		if( restartFlags.Length > 0 )
		{
			resetOn = true;
		}
		else
		{
			resetOn = false;
		}
	}

	public override bool ActionCharacterFarst ()
	{
		switch( fz )
		{
		case	0:
			if( sys.checkStartFlag( activeFlags ) )
			{
				fz = 1;

				switch( labelMode )
				{
				case LabelMode.BOSS_NAME:
					sys.startDrawBossName( id );
					sys.getL2SystemCore().ScrollSystem.recoverPlayerTraceAnchorMode();	// 背景を固定
					break;
				case LabelMode.FIELD_NAME:
					if( subId < 0 )
					{
						// A negative subId is passed on as -100.
						sys.startFieldNameCanvas( id, -100 );
					}
					else
					{
						sys.startFieldNameCanvas( id, subId );
					}
					break;
				// Any other mode goes straight to done.
				default:
					// 未対応のモードは動作終了
					fz = 3;
					break;
				}
			}
			break;
		case	1:	// 描画終了待ち
			switch( labelMode )
			{
			// The boss name moves on the next tick, while the field name waits for FIELDNAMEDRAW
			// to clear.
			case LabelMode.BOSS_NAME:
				if( resetOn )
				{
					fz = 2;
				}
				else
				{
					fz = 3;
				}
				break;
			case LabelMode.FIELD_NAME:
				// フィールドテキスト描画が完了するまで待機
				if( sys.getSysFlag( L2Base.SYSTEMFLAG.FIELDNAMEDRAW ) == 0 )
				{
					if( resetOn )
					{
						fz = 2;
					}
					else
					{
						fz = 3;
					}
				}
				break;
			}
			break;
		case	2:	// リセット待ち。
			if( sys.checkStartFlag( restartFlags ) )
			{
				fz = 0;
			}
			break;
		default:		// 動作終了
			break;
		}

		return( true );
	}



	public override void resetActionCharacter( bool total_reset )
	{
		// 何もしない

	}

	public enum LabelMode
	{
		FIELD_NAME	= 0,
		BOSS_NAME	= 1,
	}
}
