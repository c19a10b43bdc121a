/*
 * Steps the final boss stage through its transformations. It watches one game flag, and when the
 * flag equals the next stage's changeFlagValue it plays that stage's Animator state and can
 * temporarily resize the boss view. sta alternates between odd waiting states and even
 * transforming states across three stages, and callLastBossStart lifts it from 0 to 1. When a
 * stage triggers, Farst calls The9ThChild.callNextAction. The9ThChild polls isStageMoving and
 * holds off the next fight until the animation ends, at which point setFlagValue is written back
 * and the post-transform view size applied. It also spawns LastBoss3 power-up effects on request.
 */
using UnityEngine;


/**
	LastBossの第三段階等の変形演出を制御する
**/
public class LastBossStageController : L2Task.L2TaskSystemBase{
	
	[System.Serializable]
	public struct LastBossViewSetting{
		[Tooltip("変形アニメステートラベル")]
		public string animeLabel;
		[Tooltip("変形後アニメステートラベル。設定が不要な場合は空でOKです。")]
		public string animeEndLabel;
		
		[Space]
		[Tooltip("変形アニメ中ビューサイズ変更。チェックを入れると変形アニメ中だけ別のビューサイズにします。（落下するので縦二画面等")]
		public bool inTransformSizeChange;
		[Tooltip("変形アニメ中ビュー幅")]
		public float transformWidth;
		[Tooltip("変形アニメ中ビュー高")]
		public float transformHeight;
		[Tooltip("変形アニメ中ビューサイズ変更時に動かさない位置を指定。TOP,RIGHT,BOTTOM,LEFT,CENTERが選べます。落下演出で縦に伸ばす時はFixがTOPになるハズです。")]
		public BossViewProperty2.BossViewFixType transformFixType;
		
		[Space]
		[Tooltip("変形アニメ後のビュー幅")]
		public float viewWidth;
		[Tooltip("変形アニメ後のビュー高")]
		public float viewHeight;
		[Tooltip("ビューサイズ変更時に動かさない位置を指定。TOP,RIGHT,BOTTOM,LEFT,CENTERが選べます。")]
		public BossViewProperty2.BossViewFixType fixType;
		
		[Space]
		[Tooltip("変形開始になるフラグ値")]
		public short changeFlagValue;
		[Tooltip("変形終了時にセットするフラグ値。変更が必要ない場合はChangeFlagValueと同じ値で良いです。")]
		public short setFlagValue;
	}
	
	[Header("----監視フラグ設定----")]
	[Tooltip("ステージ制御を動かすフラグのシート名")]
	public string controllSheet;
	[Tooltip("ステージ制御を動かすフラグのフラグ名")]
	public string controllFlag;
	
	[Header("----各ステージパラメータ設定----")]
	[Tooltip("第二段階のステージ設定。第一段階は初期のパラメータが使われ、変形もGurdianStarterが行います。横が広がるハズ。")]
	public LastBossViewSetting secondStage;
	[Tooltip("第三段階のステージ設定。横が縮まり縦が広がる、ハズ。")]
	public LastBossViewSetting thirdStage;
	[Tooltip("最終段階。縦が縮まり元のサイズになる？")]
	public LastBossViewSetting finalStage;
	
	[Header("----制御ターゲット----")]
	[Tooltip("FieldDataBaseのViewProperty。BossViewProperty2は後からビューサイズの変更が出来ます。")]
	public BossViewProperty2 bossView;	//ボス戦ではBGMとボスの流動でスクロールを止めるので、ボスビューは自動で変更しないと思います。が流動に頼らずに自分でスクロールを止めれる様に変更する経路を用意しておきます
	[Tooltip("変形アニメを持っているアニメーター本体。一つのアニメーターで全変形ステートを制御する構造を想定しています。")]
	public Animator stageAnimator;	//LastBoss2, LastBoss3をアタッチするGameObjectに付けてあるAnimatorをアサインして下さい。（一つのアニメーターに二つある想定）
	
	
	[Header("----LastBoss3パワーアップ演出----")]
	public GameObject[] gurdianCallPrefab;
	
	private int 					sta;			//ステージ制御フラグ
	private bool					onStageMoving;	//ステージ変形中フラグ
	
	/// <summary>
	/// Used without a null check in Farst, so set9thChiled must run before a stage can trigger.
	/// </summary>
	private The9ThChild				bossControll;	//The9ThChildの制御用インスタンス
	
	
	public LastBossStageController(){
	}
	
	//----StageController----
	public override void Init() {
		sta = 0;
		onStageMoving = false;
	}
	
	public void set9thChiled( The9ThChild boss ){
		bossControll = boss;
	}
	
	public void callBoss3PowerUp( LastBoss3 lb3,int powerLevel ){
		// Levels at or beyond the prefab array length spawn nothing.
		if( powerLevel >= gurdianCallPrefab.Length ){
			return;
		}
		// Spawns at the controller's own position. initTask runs before the boss is handed over.
		Boss3PowerUpEffect	bpue = GameObject.Instantiate( gurdianCallPrefab[powerLevel], transform.position, Quaternion.identity ).GetComponent<Boss3PowerUpEffect>();
		bpue.initTask();
		bpue.setLastBossObject( lb3 );
	}
	
	
	private void checkNextScene( ref LastBossViewSetting vset ){
		// The flag is read fresh every frame. The stage triggers only on an exact match with
		// changeFlagValue.
		short	flagValue = 0;
		sys.getFlag( controllSheet,controllFlag, ref flagValue );
		if( flagValue == vset.changeFlagValue ) {
			// Advancing sta here is how Farst detects that the stage triggered.
			sta++;
			onStageMoving = true;
			if( stageAnimator != null ){
				stageAnimator.enabled = true;
				stageAnimator.Play( vset.animeLabel );
			}
			if( vset.inTransformSizeChange ){
				sys.getL2SystemCore().ScrollSystem.setScrollSpeedLimitMode( 60 );
				// This resize applies only while the transformation plays. checkAnimeEnd replaces
				// it with the final size.
				bossView.changeViewSize( vset.transformWidth,vset.transformHeight,vset.transformFixType );
				
			}
		}
	}
	
	private void checkAnimeEnd( ref LastBossViewSetting vset ){
		bool anime_end = false;
		// With no Animator assigned, the transformation finishes on the next frame.
		if( stageAnimator == null ){
			anime_end = true;
		}else if( stageAnimator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 1.0f ){
			anime_end = true;
		}
		if( anime_end ) {
			sys.setFlagData( controllSheet,controllFlag, vset.setFlagValue );	//次変身フラグを戻しすたてる
			if( vset.animeEndLabel != string.Empty && stageAnimator != null ){
				stageAnimator.enabled = true;
				stageAnimator.Play( vset.animeEndLabel ); //完了後ポーズのアニメを再生する用に。特に何も設定がない場合は変形アニメのStateの最後のフレームを静止画で良いです。
			}
			// The post-transform size is applied whether or not a temporary size was used.
			bossView.changeViewSize( vset.viewWidth,vset.viewHeight,vset.fixType );	//ビューサイズを変更する
			
			onStageMoving = false;
			
			sta++;
		}
	}
	
	public void callLastBossStart(){
		// Sets the stage outright, so calling it again restarts the watch for the second stage.
		sta = 1;
	}
	
	public void callBossFinish(){
	}
	
	public bool isStageMoving(){
		return onStageMoving;
	}
	

	
	/// <summary>
	/// Driven by the L2 task system, not Update. Example: in sta 1, when the flag equals
	/// secondStage.changeFlagValue, sta becomes 2 and the boss coordinator advances in the same
	/// frame.
	/// </summary>
	public override bool Farst(){
		switch( sta ){
			case 0:
				//ダミー
				break;
			
			case 1:
				//第二段階
				checkNextScene( ref secondStage );
				// sta only changes when checkNextScene triggered, so the boss is told exactly once
				// per stage.
				if( sta != 1 ){
					bossControll.callNextAction();
				}
				break;
				
			case 2:
				//第二段階変形中
				checkAnimeEnd( ref secondStage );
				break;
				
			case 3:
				//第三段階
				checkNextScene( ref thirdStage );
				if( sta != 3 ){
					bossControll.callNextAction();
				}
				break;
				
			case 4:
				//第三段階変形中
				checkAnimeEnd( ref thirdStage );
				break;
							
			case 5:
				//最終段階
				checkNextScene( ref finalStage );
				if( sta != 5 ){
					bossControll.callNextAction();
				}
				break;
				
			case 6:
				//最終段階変形中
				checkAnimeEnd( ref finalStage );
				break;
				
			// Final state. No further flag values are acted on.
			case 7:
				//全処理終わり
				break;
		}
		return true;
	}
	public override bool Back(){ return true; }
	public override void Final(){}
	
	public override void Hit(){	}
	public override void pause( int level ){}

	
		
	//----MonoBehaviour----
	void Start () {
		getAndSetL2System();		//ポーズ用登録
		// Registers with the scene task list so that Farst runs and pause calls reach it.
		sys.setSceneTask( this, 31,true);
	}
	
	void Update () {
	}
}
