/*
 * Fills one record slot with an icon, a place line and a main text, and lets callers read or set
 * its local position. SetSlotContents branches on the record's id, from 0 to 3, to pick the icon
 * from the sprite array it is given and to build both texts through L2System text lookups; any
 * other id leaves the slot as it was. For id 0 it first runs the record's sekihi script while
 * isFontColor is registered as a callback. If that callback is invoked during the run, the
 * fontcolor flag ends false, and the flag becomes the first argument of the main-text lookup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// 各記録スロットのスクリプト
/// </summary>
public class RecordSlotSc : MonoBehaviour
{
	public Image Icon;
	public TextMeshProUGUI PlaceText;
	public TextMeshProUGUI MainText;

	public RectTransform NoText;
	public RectTransform NewText;

	/// <summary>
	/// Set true just before the id 0 script runs, and cleared by isFontColor if the script calls
	/// back; read once afterwards for the main-text lookup.
	/// </summary>
	bool fontcolor;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public Vector3 GetPosition()
	{
		return this.transform.localPosition;
	}

	public void SetPositon(Vector3 pos)
	{
		this.transform.localPosition = pos;
	}

	/// <summary>
	/// Passed to setDontColorCallBack in SetSlotContents; each call clears fontcolor, and the
	/// method returns true.
	/// </summary>
	public bool isFontColor()
	{
		fontcolor = false;
		return true;
	}

	/// <summary>
	/// 記録スロットに記録を表示するスクリプト
	/// </summary>
	public void SetSlotContents(L2Menu.BUNSYOEMON bun,Sprite[] IconSp,L2Base.L2System sys)
	{
		string place;
		string main;
		string work1,work2;

		place = string.Empty;
		main = string.Empty;
		work1 = string.Empty;
		work2 = string.Empty;

		// The place line is always built as field name, colon, view name, space, then a type
		// label; with field "A", an empty view name and label "B" it reads "A: B".
		switch (bun.id)
		{
			case 0:
				// Array.Find yields null when no sprite has that name, so the icon is then left
				// without a sprite.
				Icon.sprite = System.Array.Find(IconSp, (Sprite) => Sprite.name.Equals("record thum1"));

				work1 = sys.getMojiText(false, "fieldname", sys.SceenNoToFieldID(bun.field_no), GarvoZa.mojiScriptType.mapname);

				// Trim makes a whitespace-only sheet name count as empty, so no mapname lookup is
				// tried for it.
				if(bun.view_sheet_name.Trim()==string.Empty)
				{
					work2 = string.Empty;
				}
				else
				{
				    // The view name row id is "rName" followed by view_id, so view_id 3 looks up
				    // row "rName3" in the named sheet of the mapname script.
				    work2 = sys.getMojiText(false
					, sys.mojiSheetNameToNo(bun.view_sheet_name, sys.getMojiScript(GarvoZa.mojiScriptType.mapname))
					, sys.mojiIdToNo(bun.view_sheet_name, "rName" + bun.view_id, sys.getMojiScript(GarvoZa.mojiScriptType.mapname))
					, sys.getNowLangage(), sys.getMojiScript(GarvoZa.mojiScriptType.mapname));
				}

				place = sys.getMojiText(false, "system", "record8", GarvoZa.mojiScriptType.system);		// "文章右衛門の石碑"
				PlaceText.text = work1 + ":" + work2 + " " + place;
				
                int sheetNo;
                int idNo;
                sheetNo = sys.mojiSheetNameToNo(bun.main_sheet, sys.getMojiScript(GarvoZa.mojiScriptType.sekihi));
                idNo = sys.mojiIdToNo(bun.main_sheet, bun.main_id, sys.getMojiScript(GarvoZa.mojiScriptType.sekihi));
                // The order matters: the flag must be true and the callback registered before
                // script_run, and the main text is fetched only after the script has had its
                // chance to clear the flag.
                fontcolor = true;
                sys.setDontColorCallBack(isFontColor);
                script_run(sheetNo, idNo, sys);

				main = sys.getMojiText(fontcolor
				, bun.main_sheet
				, bun.main_id
				, GarvoZa.mojiScriptType.sekihi);

				MainText.text = main;
				break;

			case 1:
				// Storyteller records take the icon whose name equals the record's name_sheet,
				// unlike ids 0 and 3, which use a fixed sprite name.
				Icon.sprite = System.Array.Find(IconSp, (Sprite) => Sprite.name.Equals(bun.name_sheet)); 

				work1 = sys.getMojiText(false, "fieldname", sys.SceenNoToFieldID(bun.field_no), GarvoZa.mojiScriptType.mapname);

				if (bun.view_sheet_name.Trim() == string.Empty)
				{
					work2 = string.Empty;
				}
				else
				{
					work2 = sys.getMojiText(false
					, sys.mojiSheetNameToNo(bun.view_sheet_name, sys.getMojiScript(GarvoZa.mojiScriptType.mapname))
					, sys.mojiIdToNo(bun.view_sheet_name, "rName" + bun.view_id, sys.getMojiScript(GarvoZa.mojiScriptType.mapname))
					, sys.getNowLangage(), sys.getMojiScript(GarvoZa.mojiScriptType.mapname));
				}

				place = sys.getMojiText(false
					, bun.main_sheet
					, "talkName"	// 属性名
					, GarvoZa.mojiScriptType.kataribe);

				PlaceText.text = work1 + ":" + work2 + " " + place;
				
				// Only the first entry of kataribe_text is shown; an empty array would throw here.
				main = sys.getMojiText(true
				, bun.main_sheet
				, bun.kataribe_text[0]
				, GarvoZa.mojiScriptType.kataribe);
				
				MainText.text = main;
				break;

			case 2:
				Icon.sprite = System.Array.Find(IconSp, (Sprite) => Sprite.name.Equals(bun.name_sheet));

				work1 = sys.getMojiText(false, "fieldname", sys.SceenNoToFieldID(bun.field_no), GarvoZa.mojiScriptType.mapname);

				// Unlike the other ids, shop records look up the view name even when
				// view_sheet_name is blank.
				work2 = sys.getMojiText(false
					, sys.mojiSheetNameToNo(bun.view_sheet_name, sys.getMojiScript(GarvoZa.mojiScriptType.mapname))
					, sys.mojiIdToNo(bun.view_sheet_name, "rName" + bun.view_id, sys.getMojiScript(GarvoZa.mojiScriptType.mapname))
					, sys.getNowLangage(), sys.getMojiScript(GarvoZa.mojiScriptType.mapname));

				place = sys.getMojiText(false
					, bun.main_sheet
					, "shopname"
					, GarvoZa.mojiScriptType.shop);
				PlaceText.text = work1 + ":" + work2 + " " + place;

				// The shop's "s-welcome" row becomes the main text.
				main = sys.getMojiText(true
					, bun.main_sheet
					, "s-welcome"
					, GarvoZa.mojiScriptType.shop);
				MainText.text = main;
				break;

			case 3:
				Icon.sprite = System.Array.Find(IconSp, (Sprite) => Sprite.name.Equals("record thum4"));
				
				work1 = sys.getMojiText(false, "fieldname", sys.SceenNoToFieldID(bun.field_no), GarvoZa.mojiScriptType.mapname);

				if (bun.view_sheet_name.Trim() == string.Empty)
				{
					work2 = string.Empty;
				}
				else
				{
					work2 = sys.getMojiText(false
					, sys.mojiSheetNameToNo(bun.view_sheet_name, sys.getMojiScript(GarvoZa.mojiScriptType.mapname))
					, sys.mojiIdToNo(bun.view_sheet_name, "rName" + bun.view_id, sys.getMojiScript(GarvoZa.mojiScriptType.mapname))
					, sys.getNowLangage(), sys.getMojiScript(GarvoZa.mojiScriptType.mapname));
				}

				place = sys.getMojiText(false, "system", "record9", GarvoZa.mojiScriptType.system);		// "文章右衛門のスナップショット"
				PlaceText.text = work1 + ":" + work2 + " " + place;

				// Snapshots read their main text from the sekihi script like id 0, but run no
				// script first and always pass true.
				main = sys.getMojiText(true
				, bun.main_sheet
				, bun.main_id
				, GarvoZa.mojiScriptType.sekihi);
				
				MainText.text = main;

				break;
		}
	}


        /// <summary>
        /// スクリプトデータを解析する
        /// </summary>
        private bool script_run(int sheet_no, int id_no,L2Base.L2System sys)
        {

            string getSt;
            string retSt;

            getSt = "";
            retSt = "";

            // Any exception thrown while the script line runs is caught, printed and turned into a
            // false result; getSt and retSt are only filled for the call and then dropped.
            try
            {
                sys.runScriptLineBunsyou(sys.getMojiScriptData(sheet_no, id_no, sys.getMojiScript(GarvoZa.mojiScriptType.sekihi))
                   , sheet_no, id_no, ref getSt, ref retSt);
            }
            catch(System.Exception)
            {
                print("文章右衛門の石碑スクリプトエラー");
                
                return false;
            }

            return true;
        }

}
