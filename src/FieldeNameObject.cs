/*
 * Shows a field banner made of a mark sprite, a name sprite and a subtitle text, and queues
 * further requests so they play one after another. Init builds the canvas from a Resources prefab
 * and hides it. Requests enter a small ring buffer through bufferingFieldNameCanvas. In state 0,
 * Farst pops one and startFieldNameCanvas shows it and moves to state 1; when the animation ends,
 * nextFieldNameCanvas hides it and returns to state 0 with the queue kept. FIELDNAMEDRAW stays set
 * while a banner shows. While MENUOPEN is set, the banner is frozen and pushed behind.
 */
using System;
using UnityEngine;
using TMPro;
using L2Base;
using L2Task;
using System.Collections.Generic;



public class FieldeNameObject : L2Task.L2TaskSystemBase
{
	
	private int sta;				//!< ステータス
	private GameObject fieldnameobj;
	private GameObject moveobject;

	private SpriteRenderer race_sp;
	private SpriteRenderer field_sp;
	private TextMeshProUGUI field_tx;

	private Animator canvasanime;	//!< アニメ取得

	private bool isLive;			//!< アニメが動いてるか

	// FIFO用
	private const int fifo_max_buff = 10;	//!< ローコード退避用
	/// <summary>
	/// Write index for the next push; fifo_pointer is the read index. isFIFO marks the buffer as
	/// non-empty, and getFIFO returns nothing while it is false.
	/// </summary>
	private int fifo_addr;					//!< 次のアドレス
	/// <summary>
	/// Row 0 holds field names and row 1 field marks, one column per queued request.
	/// </summary>
	private int[,] fifo_buffer;				//!< バッファの内容
	private int fifo_pointer;				//!< ポインタ
	private bool isFIFO;					//!< FIFO buff flag

	private bool menuopen;					//!< メニューオープンか
	private Vector3 buffposition;

	private static Dictionary<String, int> en;

	// 起動
	void Start()
	{
		getAndSetL2System();
		sys.setTask( this, -1, true );
	}


	/// <summary>
	/// 初期化
	/// </summary>
	// Use this for initialization
	public override void Init()
	{
		sta = 0;

		fifo_buffer = new int[2, fifo_max_buff];

		fifo_addr = 0;
		fifo_pointer = 0;


		// ゲームオブジェクト生成
		fieldnameobj = (GameObject)GameObject.Instantiate( Resources.Load( "Draderia/fieldnameCanvas" ) , Vector3.zero ,  Quaternion.identity );
		fieldnameobj.transform.SetParent( sys.transform );


		// ムーブオブジェクト取得
		moveobject = fieldnameobj.transform.Find( "moveobj" ).gameObject;



		// ムーブオブジェクトの座標を奥にやる
		Vector3 moveposition = moveobject.GetComponent<RectTransform>().localPosition;
		// z 1500 is the normal depth; Farst switches it to -1000 while a menu is open and back to
		// 1500 afterwards.
		moveposition.z = 1500f;
		moveobject.GetComponent<RectTransform>().localPosition = moveposition;


		// 各オブジェクトを取得
		canvasanime = moveobject.transform.Find( "fieldNameBG" ).GetComponent< Animator > ();							//!< アニメーター取得

		race_sp = moveobject.transform.Find( "fieldNameBG" ).transform.Find( "field mark" ).GetComponent<SpriteRenderer>();			//!< race画像
		field_sp = moveobject.transform.Find( "fieldNameBG" ).transform.Find( "field name" ).GetComponent<SpriteRenderer>();			//!< フィールド画像
		field_tx = moveobject.transform.Find( "fieldNameBG" ).transform.Find( "fieldNameSub" ).GetComponent<TextMeshProUGUI>();			//!< フィールドテキスト

		race_sp.sprite = null;
		field_sp.sprite = null;

		field_tx.text = String.Empty;


		// カメラを取得
		fieldnameobj.GetComponent< Canvas >().worldCamera = sys.getL2SystemCore().mainCamera;

		// プレーン設定
		fieldnameobj.GetComponent< Canvas >().renderMode = RenderMode.ScreenSpaceCamera;
		// The canvas renders through the main camera in screen-space-camera mode at plane distance
		// 0.
		fieldnameobj.GetComponent< Canvas >().planeDistance = 0f;

		isLive = false;	// アニメが動いてない場合

		isFIFO = false;
		menuopen = false;

		// Hidden until startFieldNameCanvas activates it.
		fieldnameobj.SetActive(false);
	}


	// FIFOクリア
	private void clearFIFO()
	{
		// アドレス初期化
		fifo_addr = 0;
		fifo_pointer = 0;

		isFIFO = false;
	}


	// FIFOのバッファにプッシュ
	private void setFIFO( int field_name , int field_mark )
	{
		// バッファに突っ込む
		this.fifo_buffer[ 0 , this.fifo_addr ] = field_name;
		this.fifo_buffer[ 1 , this.fifo_addr ] = field_mark;

		this.fifo_addr++;


		// 上限を超えたら最初からにする
		if ( this.fifo_addr >= fifo_max_buff )
		{
			this.fifo_addr = 0;
		}

		// アドレスが一致した場合ポインタを次にする
		if ( this.fifo_addr == this.fifo_pointer )
		{
			this.fifo_pointer++;

			if ( this.fifo_pointer >= fifo_max_buff )
			{
				this.fifo_pointer = 0;
			}
		}

		isFIFO = true;
	}


	// FIFOのバッファからポップ
	private bool getFIFO( out int field_name , out int field_mark )
	{
		if ( this.isFIFO == true )
		{
			// 取得
			field_name = this.fifo_buffer[ 0, this.fifo_pointer];
			field_mark = this.fifo_buffer[ 1, this.fifo_pointer];

			// ポインタを増やす
			this.fifo_pointer++;

			// 上限を超えたら最初からにする
			if ( this.fifo_pointer >= fifo_max_buff )
			{
				this.fifo_pointer = 0;
			}


			// アドレス一致→クリア
			if ( this.fifo_addr == this.fifo_pointer )
			{
				this.clearFIFO();
			}

			return true;
		}

		// Empty result; Farst starts a banner only when the return value is true, so these values
		// are not shown.
		field_name = -1;
		field_mark = -100;

		return false;
	}


	/// <summary>
	/// 退避用のFieldNameCavnasを削除削除
	/// </summary>
	public void clearFieldNameCanvasBuffer()
	{
		this.clearFIFO();
	}


	/// <summary>
	/// FieldNameCanvasをバッファに積んで順番に起動
	/// </summary>
	/// <param name="field_name">指定したフィールド名</param>
	/// <param name="field_mark">指定したフィールドマーク</param>
	public void bufferingFieldNameCanvas( int field_name , int field_mark )
	{
		this.setFIFO( field_name , field_mark );
	}


	/// <summary>
	/// FieldNameCanvasを外部から設定される変数(field_name,field_mark)で起動
	/// </summary>
	/// <param name="field_name">指定したフィールド名</param>
	/// <param name="field_mark">指定したフィールドマーク</param>
	public void startFieldNameCanvas( int field_name , int field_mark )
	{
		this.fieldnameobj.SetActive( true );

		// Restarts the banner animation from normalized time 0, so a reused animator does not
		// resume a finished state.
		this.canvasanime.Play( "fieldNameBG" , 0 , 0 );

		// フィールドマークの取得
		if ( field_mark == -100 )
		{
			// フィールド名が0～15の場合
			if ( field_name > -1 && field_name < 16 )
			{
				this.race_sp.sprite = null;
				this.race_sp.sprite = L2Base.L2Math.Load( "Textures/field mark" , "field mark_" + field_name );
			}
			// 16以上の場合は何もしない
			else
			{
				this.race_sp.sprite = null;
			}
		}
		// -1の場合は情報が無い
		else if ( field_mark == -1 )
		{
			this.race_sp.sprite = null;
		}
		// それ以外の場合
		else
		{
			this.race_sp.sprite = null;
			this.race_sp.sprite = L2Base.L2Math.Load( "Textures/field mark" , "field mark_" + field_mark );
		}



		// フィールド名が10000を超える場合特殊処理
		this.field_sp.sprite = null;
		// Names above 10000 are offset ids: 10005 loads name sprite "5" and subtitle entry 5 from
		// the field sheet resolved for the map-name script; other values go through
		// SceenNoToFieldID.
		if (field_name > 10000)
		{
			this.field_sp.sprite = L2Base.L2Math.Load("Textures/field name", "" + (field_name - 10000));
			this.field_tx.text = sys.getMojiText(false, sys.mojiSheetNameToNo("field" , sys.getMojiScript(GarvoZa.mojiScriptType.mapname)), field_name - 10000, sys.getNowLangage(), sys.getMojiScript(GarvoZa.mojiScriptType.mapname));


		}
		else
		{
			this.field_sp.sprite = L2Base.L2Math.Load( "Textures/field name" , this.sys.SceenNoToFieldID( field_name ) );
			this.field_tx.text = this.sys.getMojiText( false , "field" , this.sys.SceenNoToFieldID( field_name ) , GarvoZa.mojiScriptType.mapname );
		}



		this.isLive = true;
		this.sta = 1;


		// フラグを立てて邪魔をさせない
		sys.setSysFlag( L2Base.SYSTEMFLAG.FIELDNAMEDRAW );
	}


	/// <summary>
	/// FieldNameCanvasを強制解除。ゲームオーバー時やシーンチェンジ時等で強制解除する場合に使用
	/// </summary>
	public void stopFieldNameCanvas()
	{
		// アニメが動いている場合
		if ( this.isLive == true )
		{
			// Acts only while a banner is live; when none is showing, queued entries are left in
			// place.
			this.fieldnameobj.SetActive( false );
			this.isLive = false;
			this.sta = 0;

			this.clearFIFO();

			// フラグを戻す
			this.sys.delSysFlag( L2Base.SYSTEMFLAG.FIELDNAMEDRAW );
		}
	}


	// FieldNameCanvasを通常終了させる。バッファは残す
	private void nextFieldNameCanvas()
	{
		// アニメが動いている場合
		if ( this.isLive == true )
		{
			// Unlike stopFieldNameCanvas, the queue is kept, so state 0 starts the next queued
			// banner on the following Farst.
			this.fieldnameobj.SetActive( false );
			this.isLive = false;
			this.sta = 0;

			// フラグを戻す
			this.sys.delSysFlag( L2Base.SYSTEMFLAG.FIELDNAMEDRAW );
		}
	}


	/// <summary>
	/// システムループ最初に呼び出される関数
	/// </summary>
	public override bool Farst()
	{
		// メニューが開いている間はアニメを止めて奥に下げる
		if (menuopen)
		{
			// On leaving the menu, speed and depth are restored; x and y come from the position
			// saved in buffposition when the menu opened.
			if (sys.getSysFlag(L2Base.SYSTEMFLAG.MENUOPEN) == 0)
			{
				// メニュー閉じたため戻す
				menuopen = false;
				this.canvasanime.speed = 1.0f;

				buffposition.z = 1500;
				moveobject.transform.localPosition = buffposition;
			}
		}
		else
		{
			if(sys.getSysFlag(L2Base.SYSTEMFLAG.MENUOPEN) != 0)
			{
				// メニューを開いたため後ろに描画
				menuopen = true;
				// Speed 0 freezes the animation, so state 1's normalizedTime check cannot finish
				// while the menu is open.
				this.canvasanime.speed = 0.0f;
				buffposition = moveobject.transform.localPosition;
				buffposition.z = -1000;
				moveobject.transform.localPosition = buffposition;
			}
		}

		switch( this.sta )
		{
			case 0:
				int field_name = 0;
				int field_mark = 0;
				if ( this.getFIFO( out field_name , out field_mark ) == true )
				{
					this.startFieldNameCanvas( field_name , field_mark );
				}
			break;


			case 1:
				// アニメが終わったら終わる
				if ( this.canvasanime.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f )
				{
					// 通常終了
					this.nextFieldNameCanvas();
				}
			break;
		}

		return true;
	}


	/// <summary>
	/// 戻る処理
	/// </summary>
	/// <returns></returns>
	public override bool Back()
	{
		return true;
	}


	/// <summary>
	/// 文章から番号に変更して返す
	/// </summary>
	/// <param name="field">テキスト番号</param>
	/// <returns>パターン番号</returns>
	public int changeFieldnameToNum( string field )
	{
		// Maps "field00" to "field15" onto 0 to 15; any other string, including null, returns -1.
		switch ( field )
		{
			case "field00":
				return 0;
			case "field01":
				return 1;
			case "field02":
				return 2;
			case "field03":
				return 3;
			case "field04":
				return 4;
			case "field05":
				return 5;
			case "field06":
				return 6;
			case "field07":
				return 7;
			case "field08":
				return 8;
			case "field09":
				return 9;
			case "field10":
				return 10;
			case "field11":
				return 11;
			case "field12":
				return 12;
			case "field13":
				return 13;
			case "field14":
				return 14;
			case "field15":
				return 15;

			default:
				return -1;
		}
	}

	
	/// <summary>
	/// ポーズ時の処理
	/// </summary>
	/// <param name="level"></param>
	public override void pause( int level )
	{
	}


	/// <summary>
	/// 命令文
	/// </summary>
	public override void Hit()
	{
	}



	/// <summary>
	/// 終了処理
	/// </summary>
	public override void Final()
	{

	}

}
