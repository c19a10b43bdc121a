/*
 * Holds the player's tuning values, runtime state and equipment flags, plus the methods that
 * switch sub-weapon overrides, scripted-input mode and equipment seals. checkEquipItem reads the
 * equipped-item list from sys and sets the ...On flags and several public debug flags. For Anchor,
 * Feather, G Claw, G Band, Glove and Clay Doll, it first checks the seal flags. setEquipmentSeal
 * raises one seal per successful call and then runs checkEquipItem itself, so the sealed item
 * turns off at once. releaseEquipSeal clears every seal and rechecks. setEventDummyInputMode parks
 * dashOn in fiburaEqpFlg on entry and puts it back on exit, so its true and false calls must come
 * in pairs.
 */
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;
 
/********************************************************************/
//
// プレイヤが自分自身で行う処理関連
//
/********************************************************************/
public partial class NewPlayer : L2Task.L2TaskSystemBase
{
    // エラー記録用のログ数
    protected int errlogcount = 0;
    
    // エラー記録連番
    protected int errseri = 0;

    // アニメエラー記録
    protected ANIMEERR[] anierr;
    /// <summary>
    /// checkEquipItem overwrites this with whether G Claw is equipped and unsealed, so a value set
    /// in the inspector only lasts until the first equipment check.
    /// </summary>
    [TooltipAttribute("強制的にかぎ爪が使用できる状態用DEBUGフラグ")]
    public bool getKagitume = false;
    /// <summary>
    /// Also overwritten by checkEquipItem from the "Gauntlet" equip state; no seal applies to it.
    /// </summary>
    [TooltipAttribute("強制的にガントレットを所持するDEBUGフラグ")]
    public bool guntlet = false;
    /// <summary>
    /// checkEquipItem sets this from "Feather", and forces it false while featherSeal is set, even
    /// when Feather is equipped.
    /// </summary>
    [TooltipAttribute("二段ジャンプが出来るDEBUGフラグ")]
    public bool dubleJump = false;
    
    // 二段ジャンプ用のフラグ
    protected bool dubleJumpFlag = false;
    [TooltipAttribute("HPが０に成ったら回復する無敵のフラグ")]
    public bool HP_Muteki = false;
    [TooltipAttribute("敵の攻撃判定を無視するフラグ")]
    public bool HIT_Mutei = false;
    [TooltipAttribute("歩行スピード")]
    public float WALKSPEEDBASE = 3.6000001f;
    [TooltipAttribute("梯子昇降時のスピード")]
    public float LADDERSPEED = 1.55f;
    protected float currentWalkSpd;
    [TooltipAttribute("ジャンプ力")]
    public float JUMP_POW = 6.9600005f;
    [TooltipAttribute("ジャンプ力がこの数値まで下がると頂点近くと判定する")]
    public float JUMP_TOPNIER = 1.5f;
    protected float waterflag = 1.0f;
    [TooltipAttribute("重力、１フレーム毎にジャンプ力を削る力")]
    public float JUURYOKU = 0.15f;
    [TooltipAttribute("最大重力、これ以上主人公の落下速度は上がらない")]
    public float JUURYOKU_MAX = 9;
    [TooltipAttribute("重力係数、重力に掛ける数値、海や宇宙だと小さくなるﾊｽﾞ")]
    public float JUURYOKU_KEI = 2.5f;
    protected float currentJumpBreak;
    [TooltipAttribute("ジャンプ方向と逆のキーを押した時に掛かる力、歩行速度ーこれ")]
    public float JUMP_MOVE_BREAK_BASE = 1.0f;
	[TooltipAttribute("主人公の壁判定の高さ")]
	public float PLAYERHEIGHT = 12f;
    [TooltipAttribute("しゃがみ中主人公の壁判定の高さ")]
    public float PLAYERSQHEIGHT = 6f;
    [TooltipAttribute("主人公の横幅（ただし中心点から左右に延びる片方分）、実際はこの値の２倍になる")]
    public float PLAYERWIDTH = 2f;
    [Space(5)]
    [TooltipAttribute("梯子サーチ幅")]
    public float PLAYERLADDESERCHRWIDTH = 5.0f;
    protected float PLAYERLADDERWIDTH = 5.0f;

    protected float MUCHILENGTH = 25f;
    [TooltipAttribute("細い床の上を歩く時に歩行スピードに掛ける係数、値が小さい程遅くなる")]
    public float narrow_keisuu = 0.3f;
    [TooltipAttribute("斜め階段昇降時に歩行スピードに掛ける係数、値が小さい程遅くなる")]
    public float stair_keisuu = 0.2f;
    [TooltipAttribute("かぎ爪ジャンプの横移動量 これは歩行速度に倍率としてかかります。")]
    public float glap_jump_move = 3;
    [TooltipAttribute("雪面歩行係数。値が小さい程遅くなります。")]
    public float snow_ratio = 0.7f;
    [TooltipAttribute("氷面摩擦係数。値が小さいほど滑ります。小さいほど停止状態からの加速も遅くなります。")]
    public float ice_ratio = 0.03f;
    [Space]
    [TooltipAttribute("高所落下の転倒状態維持フレームです。")]
    public int dropDownFrame = 120;
    [TooltipAttribute("ダメージ無敵時間のフレームです。")]
    public int mutekiFrame = 120;
    [Space]
    [TooltipAttribute("ダッシュブーツの最大速度です。")]
    public float dashSpeed = 8;
    [TooltipAttribute("ダッシュブーツの加速力です。")]
    public float dashAccel = 0.03f;
    [HeaderAttribute("------ここから下はダメージ設定----------------")]
	[TooltipAttribute("革の鞭")]
	public int DMG_LWhip = 2;
	[TooltipAttribute("鎖鞭")]
	public int DMG_MWhip = 4;
	[TooltipAttribute("鉄球の鞭")]
	public int DMG_HWhip = 6;
	[TooltipAttribute("ナイフ")]
	public int DMG_Knife = 3;
	[TooltipAttribute("レイピア")]
	public int DMG_Rapier = 4;
	[TooltipAttribute("斧")]
	public int DMG_Axe = 5;
	[TooltipAttribute("剣")]
	public int DMG_Sword = 5;
	[TooltipAttribute("パンチ")]
	public int DMG_Punch = 4;
	[Space(10)]
	[TooltipAttribute("手裏剣")]
	protected int SUB_DMG_SYURIKEN = 2;
	[TooltipAttribute("車手裏剣")]
	protected int SUB_DMG_KURUMA = 2;
	[TooltipAttribute("大地の槍")]
	protected int SUB_DMG_DAICHI = 3;
	[TooltipAttribute("発弾筒")]
	protected int SUB_DMG_HATUDAN = 3;
	[TooltipAttribute("マキビシ")]
	protected int SUB_DMG_MAKIBI = 1;
	[TooltipAttribute("チャクラム")]
	protected int SUB_DMG_CHAKURA = 4;
	[TooltipAttribute("銃")]
	protected int SUB_DMG_GUN = 8;
	[TooltipAttribute("爆弾")]
	protected int SUB_DMG_BOM = 4;
    protected int SUB_DMG_BEAM = 4;
	[TooltipAttribute("赤")]
	[HeaderAttribute("------ダメージ時の減算設定（0.0～1.0）----------------")]
	public float dec_red = 0.1f;
	[TooltipAttribute("緑")]
	public float dec_green = 1.0f;
	[TooltipAttribute("青")]
	public float dec_bule = 1.0f;
	[Space(10)]
	[HeaderAttribute("------ダメージ時の色変わりタイミング設定（フレーム）----------------")]
	[TooltipAttribute("ダメージ点滅時に切り替わるタイミング（フレーム数）")]
	public int colorChangeWaitFrame = 3;
	[HeaderAttribute("------水中ジャンプボタンフリーズフレーム----------------")]
	public int swimFreezFrame = 30;
	[TooltipAttribute("手裏剣")]
	public GameObject ShurikenObj;
	[TooltipAttribute("車手裏剣")]
	public GameObject WheelShurikenObj;
	[TooltipAttribute("発弾筒")]
	public GameObject FlareLauncherObj;
	[TooltipAttribute("マキビシ")]
	public GameObject MakibishiObj;
	[TooltipAttribute("チャクラム")]
	public GameObject ChakuramObj;
	[TooltipAttribute("大地の槍")]
	public GameObject JaberinObj;
	[TooltipAttribute("爆弾")]
	public GameObject GranadeObj;
	[TooltipAttribute("銃")]
	public GameObject GunObj;
	[TooltipAttribute("Beam")]
	public GameObject DoguBeamObj;
	protected int subweaponBufferSize = 16;
	[Space(5)]
	[TooltipAttribute("アイテムシンボル用ターゲット")]
	public SpriteRenderer itemRenderer;

    /// <summary>
    /// Starts empty and is replaced by setGetItem together with raising needDialogueOpen.
    /// </summary>
    protected string getItemName = string.Empty;

    /// <summary>
    /// Read and written only through setAnuFloorR and getAnuFloorR in this code, so it stays 243
    /// until the setter runs.
    /// </summary>
    protected float anuFloorR = 243f;

    protected bool playerInitRequireFlag = true;

	// 主人公のパラメータ格納用クラス
    protected PLAYER_MST sta;
    
    // 歩行一時停止用ベクトル（無いので作った
    protected Vector3 move_normal;

    // 前回の移動方向ベクトル
    protected Vector3 old_move_normal;

    // 床の傾きノーマルを格納しておくベクトル
    protected Vector3 yuka_normal;

    // 重力ベクトル
    protected Vector3 rakka;
    
    // ジャンプ中フラグ、用途不明
    protected bool jumpup;

    // 斜め床上フラグ
    protected bool nanameyuka_f;

    // 主人公移動タイプ
    protected MOVE_MODE move_type;

    // 主人公の向きタイプ
    protected LOOK_MODE look_type;
    
    // ジャンプタイプ
    protected JUMP_MODE jump_type;
    
    // ジャンプ時アニメタイプ
    protected JUMP_ANIME jump_anime;
    
    // 移動不可フラグ
    protected bool move_key_break;

    protected bool ladder_stoper;

    // 梯子移動中フラグ
    protected bool lader_move;

    
    [TooltipAttribute("スプライトスタジオデータを入れる所エレメント順に、頭、体、足、盾")]
    public GameObject[] AnimeData;
	
	[TooltipAttribute("メニュー時プレイヤアニメのPrefab。Unityアニメなので注意")]
	public GameObject menuAnime;
	
	[TooltipAttribute("ポーズ時プレイヤアニメのPrefab。Unityアニメなので注意")]
	public GameObject pauseAnime;

	[TooltipAttribute("聖杯メニュー時プレイヤアニメのPrefab。Unityアニメなので注意")]
	public GameObject warpWaitAnime;
	
	[TooltipAttribute("ワープ時プレイヤアニメのPrefab。Unityアニメなので注意")]
	public GameObject warpActionAnime;

	[TooltipAttribute("土偶服用アニメセット")]
	public CostumeSet doGooSet;

	[TooltipAttribute("その他のカスタムコスチューム")]
	public CostumeSet[] costumes;

	protected bool onTrayGetAnimetion = false;

    protected L2SystemCore sysMain;

    protected Camera cam;
    
    protected L2Base.Charcter.PlayerAnimetion pani;

    // アニメフレームを行うかどうか。
    protected bool nowitemusing = false;

    protected L2Hit.MAINWEAPON attackflag = L2Hit.MAINWEAPON.NON;
    protected L2Hit.SUBWEAPON subattackflag = L2Hit.SUBWEAPON.NON;
    protected L2Hit.USEITEM itemuseflag = L2Hit.USEITEM.NON;

    protected bool usingAnimeActive = false;

    // 弾管理の数
    protected const int flyingSubNum = 10;
    // 弾の種類(ランプのアイコン選択)
    protected int flyingSubType = 0;

    // 床判定レイの方向(L2Math.MyRayCastの下)
    protected const int hitCheckDir = L2Base.RAY_8_DIR.DOWN;

    // 追加ダメージ
    protected int hitdamege = 0;
    
    // 盾防御が効いた時のダメージ量
    protected int shieldDamage = 0;
    
    // 盾の耐久力
    protected int shieldHP = 0;

    // 壁とかすり抜けフラグ
    protected bool cantPush = false;
    
    // 上を向いてるかのフラグ
    protected bool lookUp = false;

    // ダメージ処理のフレーム処理カウンタ、　値を入れた後は常に０に戻っていく
    protected int mutekitime = 0;
    
    // トラップダメージクールタイム
    protected int trapMutekiTime = 0;

    // ダメージ点滅時用、カウントしている数
    protected int preMuteki;
    
    // 攻撃カウンタ
    protected int attack_count = 0;
    
    // 梯子に行くための鞭モーション中判定用
    protected bool ladderwhip = false;

    // 梯子から飛び降りた時に琥珀と同じ高さの床が無いと、主人公が別な床に引っかかるのを軽減する処理用ベックアップ
    protected Vector3 pos_backup;

	// 開始（ゲーム開始、ステージ開始）時の座標を保存する。
	protected Vector3 inipos;

	// スタート地点記録フラグ
	protected bool iniposflag = false;
        
	// ダメージの具合によって投げ飛ばされるヂカラ
	protected float huttobi = 0f;

	// 死亡から復活までの時間を計るカウンタ
	protected int deadcounter = 0;

    // 細い床を歩いているフラグ
    protected bool narrow_mode;

    // 細い床状態が変化した時フラグ
    protected bool change_narrow;

	[Space]
	[TooltipAttribute("ミョルニルで発射する雷のPrefabです。基本天罰サンダーと同じ仕組みですがパーティクル変えるなりすると良いと思います")]
	public GameObject mjornirThunderPrefab;
    
    // 摩擦係数（元々は定数だが氷の状態で変化）
    protected float icepow;
    
    // 氷に初めて接地したかのフラグ
    protected bool firstIce;
    
    // 前フレームの移動ベクトル
    protected Vector2 preMoveVect;
        
    // 逆Ｙベクトルに掛けてやる事で、Ｙ方向をプレイヤーから見た垂直に運ぶベクトル
    protected float v_adjust;

    // 氷滑りのSEを鳴らすかカウンタ
    protected bool slipSeFlg;
    
    // 氷滑りのカウンタ目標値
    protected int slipSeCounter;
    
    // ダッシュモードフラグ
    protected byte dashMode;
    
    // ダッシュのSEを鳴らすかどうかのフラグ
    protected bool dashSeStart;
    
    // 前フレームの壁床接地フラグ
    protected bool wallFloorCheck;

	// 重力値
	protected float gravity;

    // サブウェポンのオーバーライドフラグ
    protected bool subOverride = false;
    
    // サブウェポンのオーバーライドに使用するゲームオブジェクト
    protected GameObject orWheelShuriken = null;
    /// <summary>
    /// Like orWheelShuriken, these stay null until setSubOverride fills them and return to null in
    /// deleteSubOverride.
    /// </summary>
    protected GameObject orMakibishi = null;
    protected GameObject orGrenade = null;

    // ポーズアニメ用オブジェクト
    protected GameObject menuAnimeObj = null;
    
    // ポーズアニメ用オブジェクト
    protected GameObject pauseAnimeObj = null;

    // ポーズアニメ用オブジェクト
    protected GameObject warpWaitAnimeObj = null;

    // ポーズアニメ用オブジェクト
    protected GameObject warpActionAnimeObj = null;

    // 現在使用しているアニメーターコンポーネントを保存する
    protected Animator currentAnimator = null;

    // 接地状態取得用
    protected FOOT_CONDITION footCon;
    
    // 斜面タイプ
    protected SLOPE_TYPE slopeType;
    
    // 高所落下の硬直カウンタ
    protected int dropdownCounter = 0;

	// ダメージ時のアニメ暗号
	protected L2Base.Charcter.PLAYERANIME dmgAnime;

	// 水面通過の判定を、２回に１回でやるための判定用
	protected bool surfaceCheck = false;

    protected ENV_MODE preEnvType;
    
    protected ENV_MODE nowEnvType;
	
	
	// 水中でジャンプしていない時に、落下し続けた時の力を記録
	protected float fallEnergy;
	
	// 着地している雪床のY座標、離れたらリセット
	protected float snowFloorY = 0;

    [HeaderAttribute("------水中エフェクト----------------")]
	[Space(10)]
	// 水泡しぶきのオブジェクト
	public GameObject waterSplashEfx;
	public GameObject bubbleEfx;
	
    [HeaderAttribute("------マグマエフェクト----------------")]
	// マグマしぶきのオブジェクト
	public GameObject magmaSplashEfx;

    // プレイヤーに付随するパーティクル
    protected ParticleSystem ptcl_smoke;
    protected ParticleSystem ptcl_jump;
    protected ParticleSystem ptcl_down;
    protected ParticleSystem ptcl_2jump;
    protected ParticleSystem ptcl_snow;
    protected ParticleSystem ptcl_shieldBreakL;
    protected ParticleSystem ptcl_shieldBreakR;
    protected ParticleSystem ptcl_fireDamage;
    protected ParticleSystem ptcl_crossBarrier;
    protected ParticleSystem ptcl_pepper;
    protected ParticleSystem ptcl_spark1;
    protected ParticleSystem ptcl_spark2;
    protected ParticleSystem ptcl_spark3;
    protected ParticleSystem ptcl_EggSkin;
    protected ParticleSystem ptcl_InfSub;
    protected ParticleSystem ptcl_mantraOut;
    protected ParticleSystem ptcl_thunderHit;
    protected ParticleSystem ptcl_revenge;
    protected ParticleSystem ptcl_reviveRom;
    protected ParticleSystem ptcl_reviveSoma;
    protected ParticleSystem ptcl_lastAttack;
    protected ParticleSystem ptcl_anchJewel;

    // 各パーティクルの回転値
    protected Quaternion qtrn_smoke;
    protected Quaternion qtrn_jump;
    protected Quaternion qtrn_down;
    protected Quaternion qtrn_2jump;
    protected Quaternion qtrn_snow;
    protected Quaternion qtrn_shieldBreakL;
    protected Quaternion qtrn_shieldBreakR;
    protected Quaternion qtrn_fireDamage;
    protected Quaternion qtrn_crossBarrier;
    protected Quaternion qtrn_pepper;
    protected Quaternion qtrn_spark1;
    protected Quaternion qtrn_spark2;
    protected Quaternion qtrn_spark3;
    protected Quaternion qtrn_eggskin;
    protected Quaternion qtrn_infsub;
    protected Quaternion qtrn_mantraOut;
    protected Quaternion qtrn_thunderHit;
    protected Quaternion qtrn_revenge;
    protected Quaternion qtrn_reviveRom;
    protected Quaternion qtrn_reviveSoma;
    protected Quaternion qtrn_lastAttack;
    protected Quaternion qtrn_anchJewel;
	
	// 環境エフェクトの管理用カウンタ
	protected int envCount;
	
	// 火床のエフェクトタイミング生成用のカウンタ
	protected int fireEfxCount;
	// ワープのフェードアウトタイミング管理カウンタ
	protected int warpFadeCounter;
	
    // 強制移動のパワー
    protected Vector2 forceMovePower;
    
    // 強制移動の上限値
    protected Vector2 maxForce;
    
    // 強制維持の変化速度
    protected Vector2 forceAccl;
    
    // 水中でジャンプボタンを押した時のキー入力受け付け状態を変化させるフレームタイマー
    protected int hpControlFrame;
    
    // HP加速度制御値
    protected float hpControlValue;
    
    // HP加速度制御モード  0 は登り。　1は落下
    protected byte hpControlMode;
    
    // 加速度制御カウンタ
    protected int hpControlCount;
    
    // 前フレームのプレイヤー座標。イベント差し込み用
    protected Vector3 prePlayerPos;
    
    // 梯子にくっつくためのGameObject
    protected Transform ladderTarget = null;
    
    // 梯子の箇所での位置の前回値
    protected Vector3 preLadderPosition;
    
    // 現在の速度メモリ、ダッシュブーツの加減速も込めた値
    protected float currentMoveSpeed;

    // 垂れ下がっている時の座標
    protected Vector3 glipPosition;

    // 垂れ下がっている時の回転値
    protected Vector3 glipRot;

    // 武器IDの最大数
    protected const int wid_max = 20;
    protected WEAPONID[] wid;
    
    // 水平空中ジャンプのフレームカウンタ
    protected bool revengeCounter = false;
    
    // アニメーションが終了したか記録するフラグ
    protected bool animeModeEndFlag;

	//ガントレットのアニメ、に使用
	protected bool knifeStopFlg;
    
    
    // ワープ前のプレイヤー位置と向きを記録する
    protected Vector3 floatPosBuffer;
    
    // プレイヤーの中心座標
    protected Vector3 playerCenterPos;
    
    // プレイヤーの半分の高さ
    protected Vector3 playerHalf;
    
    // 当たり判定結果を格納するタイプ
    protected L2Base.L2TRANSFORM moveyuka;
    
    // 本格的な当たり判定の前に行う当たり判定の結果を格納しておくバックアップ
    protected RaycastHit hitbackup = new RaycastHit();
    
    // システムが監視している状態のシールド状態
    protected bool shield_on = false;
    
    // 刃物を持つアニメーションモード
    protected byte gripMode = 0;
    
    // 刃物を握ったプリミティブのxオフセット
    protected float gripX;
    
    
    // ワープ中にアニメーションを終了させたか暗記
    protected bool finishLifeRecover = false;

    protected bool itemRenderBackup;
    protected bool aoGrCheck;
    protected int seCounter;
    protected L2Base.L2TRANSFORM slideStartFloor;
    protected int slideCounter;
    protected bool fullMantraOut;

    // イベント中のダッシュブーツ装備状態の退避用
    protected bool fiburaEqpFlg;
    protected Vector3 centerCheckPosition;
    protected bool jumpScrlOn;
    
    
    // 追加アイテムの状態
    protected bool dashOn = false;
    /// <summary>
    /// Like dashOn, these are recomputed by checkEquipItem from the equipped-item names on each
    /// call, so direct writes last only until the next check.
    /// </summary>
    protected bool snowShoesOn = false;
    protected bool ringOn = false;
    protected bool fireOn = false;
    protected bool groveOn = false;
    protected bool icecapeOn = false;
    protected bool scaleSphereOn = false;
    protected bool anchorOn = false;
    protected bool spaulderOn = false;
    protected bool doubleShotOn = false;
    protected bool bookOfDeathOn = false;
    protected bool dogooOn = false;
    protected bool scriptureOn = false;
    protected bool furOn = false;
    // スパイダーロンドの状態
    protected bool spaHealOn = false;
    protected bool spaSubOn = false;
    protected bool spaEggOn = false;
    protected int spaTimer = 0;
    
    
    protected bool uraOn = false;
    protected bool xeleputterOn = false;
    protected bool mapOn = false;
    protected bool streetOn = false;
    protected bool uemonOn = false;
    protected bool zukanOn = false;
    protected bool mantraOn = false;
    protected bool guildOn = false;
    
    // 胴田貫状態
    protected bool kosugiOn = false;
    
    // フル音楽試聴
    protected bool musicaOn = false;

    // ベオセイフ
    protected bool beoOn = false;
    
    // 見切りスナップ
    protected bool alarmOn = false;
    protected bool snapOn = false;
    protected bool skullOn = false;

    // 競鴉レース時間調整用エンブレム
    protected bool raceOn = false;
    
    //渋川メッセージ
    protected bool gMapOn = false;
    
    // miniGMap
    protected bool musicMode2On = false;
    
    // gMapLv2
    protected bool gmapLv2On = false;
    
    // damageTime
    protected bool dmgTimeOn = false;
    
    // extWhip
    protected bool extWhipOn = false;
    
    // extBlade
    protected bool extBladeOn = false;
    
    // secretMSG
    protected bool secretMsgOn = false;
    
    // extLife
    protected bool extLifeOn = false;
    
    // fairyWeapon
    protected bool fairyWeaponOn = false;
    
    // fairyTreasure
    protected bool fairyTreasureOn = false;
    
    // fairyKey
    protected bool fairyKeyOn = false;
    
    // extTime
    protected bool extTimeOn = false;

    // スリップシールド
    protected bool slipShieldOn = false;
    
    // エクストラ御船
    protected bool extMotOn = false;

    // ファイナル
    protected bool finalModeOn = false;
    
    // マップ合図用
    protected byte mapMode = 0;

    // エクステンドを取るためのフラグ
    protected bool extLifeUseFlag = false;

    
    // ダメージのランクが上がったのかを派キかフラグ
    protected float dmgKaku = 0f;
    
    protected GameObject[] hitObjects;
    
    // ミョルニルが光を放っているかどうか
    protected bool myornirAttack = false;
    
    // ミョルニルのオーラ溜め具合
    protected byte myornirChage = 0;
    
    protected GameObject itemRenderObj;
    
    // 聖杯菩薩からワープから、通常ステージに戻る時に使用するプレイヤー情報バックアップ
    protected PLAYER_MST returnSta;

    // 使用中のアイコン画像
    protected Sprite[] useIcons;
    
    // ポップアップウィンドウ
    protected ItemPopUpController popupController;
    
    // サブウェポンの最大数(フレーム毎検査を軽くするにはこの程度の定数設定上書き方式配列が必要
    protected SubWeaponBase[] subweaponBuffer;
    
    // ワープ第二形態フラグ
    protected byte specialStageMode = 0;
    
    // タイム制御
    protected TimeStopperScript timeStopper;
    
    // ホーリーチェック用
    protected bool timestopActive;
    
    // 蜘蛛の念システムが生きているかどうか
    protected MantraEffectSystemScript mantrasys;
    
    // 岩に押しつぶされたかのフラグ制御
    protected bool pressFlg = false;

    // 真言チップ
    protected bool chipDialogue = false;
    
    /// <summary>
    /// Raised by setGetItem. setDialogueChip leaves it untouched, so a chip dialogue depends on
    /// this being raised by some other path.
    /// </summary>
    protected bool needDialogueOpen = false;
    
    /// <summary>
    /// Holds the number passed to setDialogueChip; chipDialogue is raised at the same time.
    /// </summary>
    protected int dialogueChipId = 0;
	
    // 破片パーティクル情報ガード
    protected ParticleSystem[] ptcls;
    
    // ptcls配列要素のインスタンス数
    protected int ptclsCount = 0;
    
    // ミョルニルバー回収した数
    protected int thunderHitCount = 0;

    
    // 圧死完了までの検査用フレーム
    private int pressDeathCounter;
    
    
    // アイテム封印
    protected bool crawSeal;
    /// <summary>
    /// Each seal flag is set by setEquipmentSeal at its own level. It makes checkEquipItem report
    /// the matching item as off even when equipped. releaseEquipSeal clears all of them at once.
    /// </summary>
    protected bool dashSeal;
    protected bool dogoSeal;
    protected bool featherSeal;
    protected bool anchorSeal;
    protected bool groveSeal;
    /// <summary>
    /// Counts successful seal steps: 0 after releaseEquipSeal, one higher after each
    /// setEquipmentSeal that returns true, up to 7. At 7 the seal loop no longer runs, so every
    /// further call takes the failure path.
    /// </summary>
    protected byte sealLevel;

    // 押し潰されそう状態
    private Vector3 presssize;
    private Vector3 presssize_bk;
    private Vector3 presssize_def;
    
    // 地震のダメージ処理用ベクトル
    protected Vector2 damageVect;
    
    // 滑りによるダメージ量の増減フラグ計算用
    protected float slipDmgBuff;
    
    // 滑りによる加速を初めて起こくらおう時に使用する判定
    protected bool firstRan;
    
    // 滑りによる加速力ベクトル
    protected Vector3 slipForceVect;
    
    // 水中での移動力ベクトル
    protected Vector3 swimVect;

    // ぶら下がり移動一時停止までに必要なカウンタ値
    protected int swimFreezCount = 0;

    protected int preHangDir;
    
    // ぶら下がり移動中の慣性力
    protected int totalHangPower;

    // ぶら下がり移動中のダメージ計算用一時記録
    protected float hangDmg;
    protected Light playerLight;
    
    private Rect revengeRect = new Rect();
    protected const float bhitzsabun = 0f;
    protected const float bhitzsabun_p = -2f;
    
    // ブラックアウト
    protected bool actionHide;
    
    protected bool liveCheckBackup;

    protected byte subShotStance = 0;
    
    /// <summary>
    /// checkEquipItem ties value 1 to the Clay Doll. When dogooOn ends up false while this is 1,
    /// the doll is unequipped and costume 0 is applied.
    /// </summary>
    protected byte nowCosId;
    
    protected bool nextjump = false;
    
    // スローになっている時の表示を一時停止させる
    protected bool timestoppause = false;
    protected bool particlePauseFlag = false;

    /// <summary>
    /// Fixed at 10 here; nothing shown in this file reads it.
    /// </summary>
    protected int LOGMAX = 10;

	/// <summary>
	/// Only forwards to the base constructor; every field keeps its declared default until Unity or
	/// other code sets it.
	/// </summary>
	public NewPlayer() : base()
	{
	}

    /// <summary>
    /// No range check: any float, negative or zero included, replaces the stored value.
    /// </summary>
    public void setAnuFloorR(float r)
    {
        anuFloorR = r;
    }
    
    /// <summary>
    /// Returns 243 until setAnuFloorR has been called.
    /// </summary>
    public float getAnuFloorR()
    {
        return anuFloorR;
    }
    /// <summary>
    /// サブウェポンを強制的に差し替える処理
    /// </summary>
    /// <param name="wheelShuriken">車手裏剣</param>
    /// <param name="makibishi">マキビシ</param>
    /// <param name="grenade">爆弾</param>
    public void setSubOverride(GameObject wheelShuriken, GameObject makibishi, GameObject grenade)
    {
        // The flag is raised even when some arguments are null, so an active override may hold a
        // null slot for one of the three weapons.
        subOverride = true;
        this.orWheelShuriken = wheelShuriken;
        this.orMakibishi = makibishi;
        this.orGrenade = grenade;
    }
    
    // サブウェポンの強制差し替えを解除する
    public void deleteSubOverride()
    {
        // Flag and all three references are cleared together, so no override object stays
        // referenced after the override ends.
        subOverride = false;
        this.orWheelShuriken = null;
        this.orMakibishi = null;
        this.orGrenade = null;
    }

    // ダッシュフラグ他を無効化して人操作を入れられないようにするメソッド。
    public void setEventDummyInputMode(bool evMode)
    {
        // Entering scripted-input mode turns off the dash boots and hands input to the dummy key
        // system. Leaving restores both in reverse order.
        if (evMode) {
            // ダッシュブーツフラグを０にしてブーツの処理が出来ないようにする。
            this.fiburaEqpFlg = this.dashOn;
            this.dashOn = false;
            // Only when a dash is in progress is dashMode reset to 0 and the horizontal part of
            // rakka zeroed; otherwise rakka is left as it is.
            if (dashMode != 0) {
                dashMode = 0;
                rakka.x = 0;
            }
            // The DUMMYINPUT flag is set before the dummy key system starts; the false branch ends
            // the key system first and then removes the flag.
            sys.setSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT);
            sys.startDummyKeySystem(false);
        }
        else {
            sys.endDummyKeySystem();
            sys.delSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT);
            // Restores the value saved on entry rather than rereading equipment, so an equipment
            // change during the event is not reflected until checkEquipItem runs again.
            this.dashOn = this.fiburaEqpFlg;
        }
    }

    /// <summary>
    /// Applies one more equipment seal. It returns true and advances sealLevel only when the item
    /// for the current level is held. Otherwise it stores a large added damage and returns false
    /// without advancing.
    /// </summary>
    public bool setEquipmentSeal()
    {
        // Becomes true only when the item checked for the current sealLevel is held (item count
        // above 0).
        bool able = false;
        // The switch reads sealLevel, which the loop does not change, so each pass repeats the
        // same case. The loop ends on the first pass that finds the item held, or after the
        // remaining passes up to index 6.
        for (byte i = this.sealLevel; i < 7; i++) {
            switch (sealLevel) {
            case 0:
                // Level 0 has no seal flag of its own; it turns holy live off through sys, and
                // releaseEquipSeal turns it back on.
                sys.setHolyLive(false);
                if (sys.getItemNum(L2SystemCore.getItemData(ItemDatabaseSystem.ItemNames.HolyGrail).getItemId()) >0) {
                    able = true;
                }
                break;
            case 1:
                // The seal flag is set before the held-item check, so it stays set even when the
                // call fails and sealLevel does not advance.
                this.crawSeal = true;
                if (sys.getItemNum(L2SystemCore.getItemData(ItemDatabaseSystem.ItemNames.GClaw).getItemId()) > 0) {
                    able = true;
                }
                break;
            case 2:
                this.dashSeal = true;
                if (sys.getItemNum(L2SystemCore.getItemData(ItemDatabaseSystem.ItemNames.GBand).getItemId()) > 0) {
                    able = true;
                }
                break;
            case 3:
                this.dogoSeal = true;
                if (sys.getItemNum(L2SystemCore.getItemData(ItemDatabaseSystem.ItemNames.ClayDoll).getItemId()) > 0) {
                    able = true;
                }
                break;
            case 4:
                this.featherSeal = true;
                if (sys.getItemNum(L2SystemCore.getItemData(ItemDatabaseSystem.ItemNames.Feather).getItemId()) > 0) {
                    able = true;
                }
                break;
            case 5:
                this.anchorSeal = true;
                if (sys.getItemNum(L2SystemCore.getItemData(ItemDatabaseSystem.ItemNames.Anchor).getItemId()) > 0) {
                    able = true;
                }
                break;
            case 6:
                this.groveSeal = true;
                if (sys.getItemNum(L2SystemCore.getItemData(ItemDatabaseSystem.ItemNames.Glove).getItemId()) > 0) {
                    able = true;
                }
                break;
            }
            if (able) {
                // Plays sound effect 242 on the player's object and hands the returned object back
                // to the SE manager, then leaves the loop.
                sysMain.seManager.releaseGameObjectFromPlayer(sysMain.seManager.playSE(base.gameObject, 242));
                break;
            }
        }
        // シール事前確認をして術者がシール可能主体を喪失した場合は呪いを失敗させる
        if (!able) {
            // Failure path, taken when the item for this level is not held or when sealLevel is
            // already 7. It clears mutekitime, stores 0xFFFF (65535) in hitdamege and zeroes
            // damageVect, so the added damage comes with no knock-back.
            mutekitime = 0;
            hitdamege = 0xFFFF;
            this.damageVect.x = 0;
            this.damageVect.y = 0;
            return false;
        }
        // Example: at sealLevel 2 with a G Band held, dashSeal is set and the loop breaks. This
        // call turns dashOn false, sealLevel becomes 3, and the method returns true.
        this.checkEquipItem();
        this.sealLevel++;
        return true;
    }

    /// <summary>
    /// Resets every seal in one step and sets sealLevel back to 0, so the next setEquipmentSeal
    /// starts again from level 0.
    /// </summary>
    public void releaseEquipSeal()
    {
        this.sealLevel = 0;
        sys.setHolyLive(true);
        this.crawSeal = false;
        this.dashSeal = false;
        this.dogoSeal = false;
        this.featherSeal = false;
        this.anchorSeal = false;
        this.groveSeal = false;
        // Must follow the flag resets: checkEquipItem then turns equipped Anchor, Feather, G Claw,
        // G Band, Glove and Clay Doll back on.
        checkEquipItem();
    }
    
    public byte getEquipmentSealLevel()
    {
        // Ranges from 0 to 7 as driven by setEquipmentSeal and releaseEquipSeal.
        return this.sealLevel;
    }

    // アイテム取得時のダイアログ表示をここから行う
    public void setGetItem(ref string itemname)
    {
        // The ref argument is only read; the caller's string is not changed.
        getItemName = itemname;
        needDialogueOpen = true;
        // Clearing this means a chip dialogue requested earlier is dropped. setDialogueChip must
        // come after setGetItem for the chip flag to survive.
        chipDialogue = false;
    }
    
    // 真言チップ取得時用。真言チップの数値を渡す
    public void setDialogueChip(int chip)
    {
        // Does not raise needDialogueOpen; only the id and chipDialogue change.
        dialogueChipId = chip;
        chipDialogue = true;
    }

    // 装備を調べる
    public void checkEquipItem()
    {
        // Item names are matched as exact strings by sys.isEquipItem. Each branch writes both true
        // and false, so every flag here is fully recomputed on each call.
        if (sys.isEquipItem("Ice Cape") == true) 
        {
            icecapeOn = true;
        } else {
            icecapeOn = false;
        }
        if (sys.isEquipItem("Spaulder") == true) 
        {
            spaulderOn = true;
        } else {
            spaulderOn = false;
        }
        if (sys.isEquipItem("Scalesphere") == true) 
        {
            scaleSphereOn = true;
        } else {
            scaleSphereOn = false;
        }
        if (sys.isEquipItem("Anchor") == true) 
        {
            // Seal-aware items follow one pattern: on only when equipped and the matching seal
            // flag is clear. An unequipped item is off whatever its seal says.
            if (this.anchorSeal) {
                anchorOn = false;
            }
            else {
                anchorOn = true;
            }
        } else {
            anchorOn = false;
        }
        if (sys.isEquipItem("Gauntlet") == true) 
        {
            // This writes the public inspector flag, so a debug value set there is replaced on
            // every equipment check.
            guntlet = true;
        } else {
            guntlet = false;
        }
        if (sys.isEquipItem("Feather") == true) // 装備されているか調べる
        {
            if (this.featherSeal) {
                dubleJump = false;
            } 
            else {
                dubleJump = true;
            }
        } else {
            dubleJump = false;
        }
        if (sys.isEquipItem("G Claw") ==  true) 
        {
            if (this.crawSeal) {
                getKagitume = false;
            }
            else {
                getKagitume = true;
            }
        } else {
            getKagitume = false;
        }
        if (sys.isEquipItem("G Band") == true) 
        {
            // dashOn is recomputed here, so calling this during scripted-input mode turns the
            // boots back on before setEventDummyInputMode(false) restores its saved value.
            if (this.dashSeal) {
                dashOn = false;
            }
            else {
                dashOn = true;
            }
        } else {
            dashOn = false;
        }
        if (sys.isEquipItem("Ring") == true) 
        {
            ringOn = true;
        } else {
            ringOn = false;
        }
        if (sys.isEquipItem("Snow Shoes") == true) 
        {
            snowShoesOn = true;
        } else {
            snowShoesOn = false;
        }
        if (sys.isEquipItem("F Torque") == true) 
        {
            fireOn = true;
        } else {
            fireOn = false;
        }
        if (sys.isEquipItem("Glove") == true) 
        {
            if (this.groveSeal) {
                groveOn = false;
            } 
            else {
                groveOn = true;
            }
        } else {
            groveOn = false;
        }
        if (sys.isEquipItem("Vajra") == true) 
        {
            doubleShotOn = true;
        } else {
            doubleShotOn = false;
        }
        if (sys.isEquipItem("Book") == true) 
        {
            bookOfDeathOn = true;
        } else {
            bookOfDeathOn = false;
        }
        if (sys.isEquipItem("Clay Doll") == true) 
        {
            if (this.dogoSeal) {
                dogooOn = false;
            } 
            else {
                dogooOn = true;
            }
        } else {
            dogooOn = false;
        }
        
        // 土偶を外した時強制的に衣装を戻す
        if (!this.dogooOn && this.nowCosId == 1) {
            // Runs after the Clay Doll check so that a sealed or removed doll immediately unequips
            // it, sets clothes number 0 in sys and applies costume 0.
            sys.unEquipItem("Clay Doll");
            sys.setNowClothesNo(0);
            changeCostume(0);
        }
        
        if (sys.isEquipItem("Scriptures") == true) 
        {
            scriptureOn = true;
        } else {
            scriptureOn = false;
        }
        if (sys.isEquipItem("Fur") == true) 
        {
            furOn = true;
        } else {
            furOn = false;
        }
        
        // 炎獣の角武器状態の設定
        pani.setWeaponMode(fireOn, spaulderOn);
        
        // ミョルニル必要発雷数があれば設定
        short val = 0;
        // When flag (2, 2) can be read, the charge is set to one less than its value. Example: a
        // stored 3 gives myornirChage 2. A stored 0 wraps to 255 in the default unchecked
        // conversion, which matches no case in recoverMyornirEffect.
        if (sys.getFlag(2, 2, ref val))
        {
            myornirChage = (byte)(val-1);
            // The use icons are refreshed only when the flag read succeeds; otherwise myornirChage
            // keeps its previous value.
            sys.updateUseIcon();
        }
    }
    
    // 記録済みのものを利用して、ミョルニルのエフェクトを再生する
    public void recoverMyornirEffect()
    {
        // Shows as many of the three spark effects as myornirChage counts. Values above 3 match no
        // case and leave the particles as they are.
        switch (myornirChage) {
            case 0:
                // パーティクルの一時停止
                this.ptcl_spark1.Stop();
                this.ptcl_spark2.Stop();
                this.ptcl_spark3.Stop();
                break;
            case 1:
                // Each higher case activates and plays one more spark system and stops the rest.
                // For example, charge 2 plays spark1 and spark2 and stops spark3.
                this.ptcl_spark1.gameObject.SetActive(true);
                this.ptcl_spark1.Play();
                this.ptcl_spark2.Stop();
                this.ptcl_spark3.Stop();
                break;
            case 2:
                this.ptcl_spark1.gameObject.SetActive(true);
                this.ptcl_spark2.gameObject.SetActive(true);
                this.ptcl_spark1.Play();
                this.ptcl_spark2.Play();
                this.ptcl_spark3.Stop();
                break;
            case 3:
                this.ptcl_spark1.gameObject.SetActive(true);
                this.ptcl_spark2.gameObject.SetActive(true);
                this.ptcl_spark3.gameObject.SetActive(true);
                this.ptcl_spark1.Play();
                this.ptcl_spark2.Play();
                this.ptcl_spark3.Play();
                break;
        }
    }

    public bool isDogooOn()
    {
        // Reflects the last checkEquipItem result: true only when the Clay Doll is equipped and
        // dogoSeal is clear.
        return dogooOn;
    }

    public bool isScriptureOn()
    {
        // Reflects the last checkEquipItem result for "Scriptures"; no seal applies to it.
        return scriptureOn;
    }

}
