/*
 * Sets the player's Z depth when the player enters a rectangular area, and sets it again on
 * leaving, based on the side they left from. fz holds the state, 0 outside and 1 inside, and is
 * checked on each back-phase tick. An exit through the left or top gives upOrLeftZ, any other exit
 * gives downOrRightZ, and an unknown checkType gives 0.
 */
using UnityEngine;

public class PlayerZMoveScript : AreaCheckBase
{
	
	public CheckType checkType;
	public float upOrLeftZ;
	public float enterZ;
	public float downOrRightZ;

	NewPlayer pl;
	

	public override bool ActionCharacterBack ()
	{
		refreshHitArea( ref hitRect );

		// In warp, gate and item-pickup states the area is ignored and fz is left unchanged.
		switch( sys.getPlayer().getSta() )
		{
		case NewPlayer.PLAYER_MST.WARP_ACTION:
		case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
		case NewPlayer.PLAYER_MST.GETITEM_J:
		case NewPlayer.PLAYER_MST.GATE:
		case NewPlayer.PLAYER_MST.GETITEM:
			return( true );
		}

		Vector3 pos = pl.getPlayerPositon();

		switch( fz )
		{
		case	0:
			// 外側状態
			if( hitRect.Contains( pos ) )
			{
				// 範囲内に入ったので、内側状態に
				fz = 1;
				pl.setPlayerZ( enterZ );
			}
			break;
		case	1:
			// 内側状態
			if( !hitRect.Contains( pos ) )
			{
				// 範囲外に出たので戻る
				fz = 0;

				// 上か下で判定
				switch( checkType )
				{
				case	CheckType.LEFT_RIGHT:
					{
						float outZ = 0.0f;
						// Compares with the area's actionPosition, so a point exactly level with
						// it counts as right or down.
						if( pos.x < actionPosition.x )
						{
							outZ = upOrLeftZ;
						}
						else{
							outZ = downOrRightZ;
						}
						pl.setPlayerZ( outZ );
					}
					break;
				case	CheckType.UP_DOWN:
					{
						float outZ = 0.0f;
						if( pos.y > actionPosition.y )
						{
							outZ = upOrLeftZ;
						}
						else
						{
							outZ = downOrRightZ;
						}
						pl.setPlayerZ( outZ );
					}
					break;
				default:
					pl.setPlayerZ( 0.0f );
					break;
				}
			}
			break;
		default:
			break;
		}

		return( true );
	
	}



	public override void Init ()
	{
		pl = sys.getPlayer();

		// 初期高さ補正
		Height += 2.0f;
		
		// Runs after Height is raised by 2, so the area is built with the enlarged height.
		initAreaCheck();

		// 初期化のみ追加
		fz = 0;
	}
	
	public override void Hit ()
	{
	}



	public override void resetActionCharacter( bool total_reset )
	{
	}

	public enum CheckType
	{
		LEFT_RIGHT	= 0,
		UP_DOWN		= 1,
	}
}
