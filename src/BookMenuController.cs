/*
 * A plain holder of Inspector-assigned references to the book menu's UI. These cover text fields,
 * arrow cursors, sample cursor rects, the enemy and NPC description panels with three element-name
 * texts each, and three shared body-text lines. It has no methods, so other scripts read and write
 * these members directly, and any member left unassigned in the Inspector stays null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BookMenuController : MonoBehaviour
{
	public TextMeshProUGUI FieldName;						//フィールド名表示本文
	public GameObject ArrowR;								//右矢印移動カーソル
	public GameObject ArrowL;								//左矢印移動カーソル
	public TextMeshProUGUI HeadNum;							//インデックス表示部	
	public TextMeshProUGUI HeadBase;						//上部ヘッダー表示部(本文)			
	public RectTransform Cursol;							//メインカーソルの位置・サイズデータ見本用
	public RectTransform BookCursol;						//地図カーソルの位置・サイズデータ見本用
	public RectTransform TalkCursol;						//会話部カーソルの位置・サイズデータ見本用
	public GameObject List;									//フィールド名表示テキスト前方部
	public TextMeshProUGUI ListText;						//フィールド名表示名		
	public GameObject contents;								//基本機能データ表示部
	public GameObject CelSetEnemy;							//モンスター説明用
	public GameObject CelSetPerson;							//NPC説明用
	public TextMeshProUGUI EnemyCelName1;					//モンスター説明用、1元素名表示テキスト
	public TextMeshProUGUI EnemyCelName2;					//モンスター説明用、2元素名表示テキスト
	public TextMeshProUGUI EnemyCelName3;					//モンスター説明用、3元素名表示テキスト
	public TextMeshProUGUI PersonsCelName1;					//NPC説明用、1元素名表示テキスト
	public TextMeshProUGUI PersonsCelName2;					//NPC説明用、2元素名表示テキスト
	public TextMeshProUGUI PersonsCelName3;					//NPC説明用、3元素名表示テキスト
	public TextMeshProUGUI HeaderText;						//会話部のタイトル表記テキスト
	public TextMeshProUGUI CelText1;						//設定本文1行目
	public TextMeshProUGUI CelText2;						//設定本文2行目
	public TextMeshProUGUI CelText3;						//設定本文3行目
	public TextMeshProUGUI PanelText;						//没表記
	public RawImage BookImage;								//イメージチップのアルファ値データ
	public Image PlaceMark;									//立ち位置を示すカーソルスプライトデータ
	/// <summary>
	/// The length of HelpBar comes from the Inspector, so any code indexing it must stay within
	/// that length.
	/// </summary>
	public RectTransform[] HelpBar;							//ヘルプバー問題なし
}
