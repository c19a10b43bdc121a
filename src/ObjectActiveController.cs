/*
 * Turns its own GameObject on or off from the current quality level and, in camera mode, from
 * whether its position lies in the camera range. Init reads the quality threshold, fetches the
 * scroll system, and enables camera mode only when checkWidth and checkHeight are both positive.
 * activeControll runs on every front-phase tick, on skipFirst only in camera mode, and on a full
 * reset. objActiveFlg mirrors the object's active state, so SetActive is only called when the
 * state has to change.
 */
using UnityEngine;

public class ObjectActiveController : L2MobTask.MoveCharacterBase
{
	[Header("------------------------------")]
	[Tooltip( "この設定値以上のクオリティの場合のみ配下のオブジェクトがアクティブになります。" )]
	public QualityEnum		quality;
	[Header("------------------------------")]
	[Tooltip( "WidthとHeightに設定があるとANYWHEREであってもカメラ位置による動的制御を行います。" )]
	public float checkWidth;
	public float checkHeight;

	bool		objActiveFlg;
	bool		cameraMode;
	int			quality_val;
	BGScrollSystem bgSys;
	BGScrollCamera bgCam;



	private void OnDrawGizmos()
	{
		Vector3 pos = transform.position;

		if( ( checkWidth > 0.0f ) && ( checkHeight > 0.0f ) )
		{
			Gizmos.color = Color.white;
			Gizmos.DrawWireCube(pos, new Vector3(checkWidth, checkHeight, 1));
		}
	}



	// 動作空間割り当て。何もしない
	protected override void setActionPositionToTransformPosition()
	{
	}


	// 後処理
	public override bool ActionCharacterBack()
	{
		// 何もしない
		return true;
	}


	// 前処理
	public override bool ActionCharacterFarst()
	{
		// 固定判定。頻繁に切っていると負荷が重すぎるもよう
		activeControll();
		
		return( true );
	}

	/// <summary>
	/// Only camera mode needs the check during skipped ticks, because its result depends on the
	/// camera position.
	/// </summary>
	public override void skipFirst()
	{
		if( cameraMode )
		{
			activeControll();
		}
	}

	// 固定判定のアクティブ制御
	void activeControll()
	{
		// The object is allowed only when the quality index is at most the threshold. With HIGH
		// (0) only level 0 qualifies; with LOW (2), levels 0, 1 and 2 qualify.
		if( QualitySettings.GetQualityLevel() <= quality_val )
		{
			if( cameraMode )
			{
				bool inFlg = false;
				actionPosition = transform.position;

				// Passes height before width, and uses actionPosition refreshed from the transform
				// as the point tested.
				if( bgCam.isInCameraRange( ref actionPosition, checkHeight, checkWidth ) )
				{
					inFlg = true;
				}
				if( objActiveFlg != inFlg ) changeChildObjectActive( inFlg );
			}
			else
			{
				if( objActiveFlg == false )
				{
					changeChildObjectActive( true );
				}
			}
		}
		else
		{
			if( objActiveFlg == true )
			{
				changeChildObjectActive( false );
			}
		}
	}

	// タスク初期化
	public override void Init ()
	{
		ptclControll = false;
		// Replaces the inherited stop mask and turns off particle control for this object.
		systemStopFlg = 66584u;

 		objActiveFlg = gameObject.activeSelf;

		quality_val = (int)quality;

		bgSys = getL2Core().ScrollSystem;

		// Without both sizes, bgCam stays unset and camera mode stays false, so the quality level
		// alone decides.
		if( ( checkWidth > 0.0f ) && ( checkHeight > 0.0f ) )
		{
			cameraMode = true;
			bgCam = bgSys.bgCamera;
		}

		envMode = preEnvMode = EnvironmentalMode.AIR;		// Default is AIR.
	}

	// タスクリセット
	public override void resetMoveCharacter( bool total_reset )
	{
		// データ初期化
		nodropitems = false;

		// color scope initialize new routine
		shadowOutFlg = false;
		int checkCnt = numAnimes;
		renderActive = true;
		for( int cnt=0; cnt<checkCnt; cnt ++ )
		{
			SSContainers[cnt].setRenderActive( true );
		}


		if( total_reset )
		{	// ガチリセット
			// ダイアログによる強制停止解除
			eventActiveFlg = 0;

			// フィールドまたぎの場合は無条件に、同フィールド同ルームズレをチェック。あとシーン構成は考慮しない。
			ViewProperty checkView = bgSys.getCurrentView();
			// A different room gives a full stop. The same room gives a partial stop only while
			// that room is scrolling. The same view always gives a partial stop.
			if( checkView != myView )
			{	// 違うフィールドなら停止
				if( checkView.Room != myView.Room )
				{
					// 停止
					stopTask( true );
				}
				else
				{
					// ルームのスクロールをチェック
					if( myView.Room.Scrolling )
					{
						// スクロール中なら途中停止のみ
						stopTask( false );
					}
					else
					{
						// フルストップ
						stopTask( true );
					}
				}
			}
			else
			{
				// 対象キャラと同フィールドなら、途中停止のみ
				stopTask( false );
			}
		}
		else
		{	// 演出中のリセット
		
			// Event ignore flags.
			eventActiveFlg &= 253;
			// Clears the 2 bit and sets the 4 bit of eventActiveFlg for a reset during a staged
			// scene.
			eventActiveFlg |= 4;
		}

		hAdd = 0.0f;
		vAdd = 0.0f;
		actionPosition = startPosition = transform.position;
		hitstopCount = 0;
		hitstopFlg = false;
		// Animations are stopped only on a partial reset.
		if( !total_reset )
		{
			int num = numAnimes;
			for( int cnt=0; cnt<num; cnt++ ) SSContainers[cnt].stopAnime();
		}
		resetActionCharacter( total_reset );
		setActionPositionToTransformPosition();
	}

	public override void resetActionCharacter( bool total_reset )
	{
		if( total_reset )
		{	// ガチリセット
			// A full reset re-evaluates the active state right away.
			activeControll();
		}
	}


	// ゲーム起動状態変更通知受領。他から動かすのでアニメも無視
	public override void hideSpriteStudio()
	{
		base.hideSpriteStudio();
		// Hiding also deactivates the whole object if it is active.
		if( objActiveFlg )
		{
			changeChildObjectActive( false );
		}
	}

	// オブジェクト自体のアクティブ状態を切り替える
	protected void changeChildObjectActive( bool active )
	{
		objActiveFlg = active;
		gameObject.SetActive( objActiveFlg );
	}





	/// <summary>
	/// Values are quality indices: a lower number means a higher quality.
	/// </summary>
	public enum QualityEnum
	{
		LOW		=	2,
		MID		=	1,
		HIGH	=	0
	}
}
