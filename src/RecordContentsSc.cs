/*
 * Fills a record detail panel from one BUNSYOEMON entry, with a layout chosen by its id. Id 0
 * shows a sekihi text with an optional picture, race mark and place mark. Id 1 joins a list of
 * kataribe lines. Id 2 runs a shop script whose item callbacks collect up to three items, listed
 * under a welcome text. Id 3 shows a sekihi text alone. Scripts report back through callbacks
 * registered on the system object: isFontColor clears the flag later passed to getMojiText, and
 * ShopItemCallBack records items. SetContents returns the main text's RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RecordContentsSc : MonoBehaviour
{
    public Image RaceMark;
    public TextMeshProUGUI RaceText;
    public RawImage RawImg;
    public Image PlaceMark;
    public Scrollbar ScrBar;
    public RectTransform TextBase;
    public TextMeshProUGUI MainText;

    /// <summary>
    /// Items collected by ShopItemCallBack during a shop script run. item_counter is the next index
    /// and is reset before each run.
    /// </summary>
    string[] ItemId = new string[3];
    string[] ItemSheet = new string[3];
    int item_counter;

    /// <summary>
    /// First argument to getMojiText for the id 0 text. It is set true before the script runs and
    /// cleared if the script calls isFontColor.
    /// </summary>
    bool fontcolor;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public RectTransform SetContents(L2Menu.BUNSYOEMON bun , L2Base.L2System sys)
    {
        int i;
        string s;
        string Race;
        string Place;
        string Message;
        int sheet_no;
        int id_no;

        switch (bun.id)
        {
            case 0:
                fontcolor = true;
                // Converts the sheet and id names to numbers so that script_run2 can fetch that
                // entry's script.
                sheet_no =  sys.mojiSheetNameToNo(bun.main_sheet, sys.getMojiScript(GarvoZa.mojiScriptType.sekihi));
                id_no = sys.mojiIdToNo(bun.main_sheet, bun.main_id, sys.getMojiScript(GarvoZa.mojiScriptType.sekihi));
                // Registered before script_run2 so that the script can clear fontcolor before the
                // text below is fetched.
                sys.setDontColorCallBack(new GarvoZa.dontColorFont(isFontColor));
                script_run2(sheet_no, id_no, sys);
                MainText.text = sys.getMojiText(fontcolor, bun.main_sheet, bun.main_id, GarvoZa.mojiScriptType.sekihi);
                // The literal string NULL marks an unset field in these entries.
                if (bun.bg_name != "NULL")
                {
                    RawImg.gameObject.SetActive(true);
                    RawImg.texture = Resources.Load("Textures/tablets/" + bun.bg_name) as Texture;
                }
                else
                {
                    RawImg.gameObject.SetActive(false);
                }

                if (bun.race_name != "NULL")
                {
                    // Race mark and race text appear only when index 13 of
                    // getSoftLive(isNowSoftSet()) is true.
                    if (sys.getSoftLive(sys.isNowSoftSet())[13] == true)
                    {
                        Race = sys.getMojiText(false, "menu", bun.race_name, GarvoZa.mojiScriptType.system);
                        RaceText.text = Race;
                        RaceMark.sprite = L2Base.L2Math.Load("Textures/tablet/race_markGS", bun.race_name);
                        RaceMark.gameObject.SetActive(true);
                        RaceText.gameObject.SetActive(true);
                    }
                    else
                    {
                        RaceMark.gameObject.SetActive(false);
                        RaceText.gameObject.SetActive(false);
                    }
                }
                else
                {
                    RaceMark.gameObject.SetActive(false);
                    RaceText.gameObject.SetActive(false);
                }

                if (bun.place_name != "NULL")
                {
                    // When a place exists, its sprite is set and PlaceMark is shown again.
                    PlaceMark.sprite = L2Base.L2Math.Load("Textures/tablet/place_markGS", bun.place_name);
                    PlaceMark.gameObject.SetActive(true);
                }
                else
                {
                    PlaceMark.gameObject.SetActive(false);
                }

            break;
            case 1:


                // Index 0 is read without a check. Further lines are appended, each after a line
                // break, until an entry equals NULL.
                Message = sys.getMojiText(true, bun.main_sheet, bun.kataribe_text[0], GarvoZa.mojiScriptType.kataribe);
                i = 1;
                while (bun.kataribe_text[i] != "NULL")
                {
                    Message = Message + "\n" + sys.getMojiText(true, bun.main_sheet, bun.kataribe_text[i], GarvoZa.mojiScriptType.kataribe);
                    i++;
                    
                }
                MainText.text = Message;

               RaceMark.gameObject.SetActive(false);
               RawImg.gameObject.SetActive(false);
               RaceText.gameObject.SetActive(false);
               PlaceMark.gameObject.SetActive(false);

            break;
            case 2:
                //場所
               Place = sys.getMojiText(false,"fieldname", sys.SceenNoToFieldID(bun.field_no), GarvoZa.mojiScriptType.mapname);
               // The header joins the field name, a colon, the view entry and the shop name.
               Race = sys.getMojiText(false, sys.mojiSheetNameToNo(bun.view_sheet_name ,sys.getMojiScript(GarvoZa.mojiScriptType.mapname)), bun.view_id, sys.getNowLangage(), sys.getMojiScript(GarvoZa.mojiScriptType.mapname));
               s = sys.getMojiText(false, bun.main_sheet, "shopname" ,GarvoZa.mojiScriptType.shop);
              RaceText.text = Place + ":" + Race + " " + s;

               // Resets the item list and registers the callback before the shop script runs, so
               // each item the script reports lands in the next of the three slots.
               item_counter = 0;
                    sys.setMojiItemCallBack(new GarvoZa.itemCallBack(ShopItemCallBack));
                    // The run starts at the shop sheet's system entry. bun.main_sheet is passed by
                    // ref, so runScriptLine can change which sheet the welcome text below is read
                    // from.
                    script_run(sys, ref bun.main_sheet, "system");
                    string s1 = sys.getMojiText(true, ItemSheet[0], ItemId[0], GarvoZa.mojiScriptType.item);
                    string s2 = sys.getMojiText(true, ItemSheet[1], ItemId[1], GarvoZa.mojiScriptType.item);
                    string s3 = sys.getMojiText(true, ItemSheet[2], ItemId[2], GarvoZa.mojiScriptType.item);

MainText.text = sys.getMojiText(true, bun.main_sheet, "s-welcome", GarvoZa.mojiScriptType.shop) + "\n\n" + s1 + "\n" + s2 + "\n" + s3;

               RaceMark.gameObject.SetActive(false);
               RawImg.gameObject.SetActive(false);
               RaceText.gameObject.SetActive(false);
               PlaceMark.gameObject.SetActive(false);

               break;
            case 3:
               RaceText.text = bun.race_name;
               MainText.text = sys.getMojiText(true, bun.main_sheet, bun.main_id, GarvoZa.mojiScriptType.sekihi);

               RaceMark.gameObject.SetActive(false);
               RawImg.gameObject.SetActive(false);
               RaceText.gameObject.SetActive(false);
               PlaceMark.gameObject.SetActive(false);
               break;
        }

        // Every id returns this same main text transform.
        RectTransform r = MainText.GetComponent<RectTransform>();
        Vector2 v = r.sizeDelta;


        return r;

    }

    /// <summary>
    /// Runs the shop script line by line. Each pass resolves the current sheet and id names to
    /// numbers and runs that line. runScriptLine returns true to continue and can rewrite both
    /// names through ref, which is how the script moves between entries. Any exception prints a
    /// message and returns false.
    /// </summary>
    bool script_run(L2Base.L2System sys,ref string sheet_name, string id_name)
    {
        int sheet_no;
        int id_no;

        try
        {
            do
            {



                sheet_no = sys.mojiSheetNameToNo(sheet_name, sys.getMojiScript(GarvoZa.mojiScriptType.shop));
                id_no = sys.mojiIdToNo(sheet_name, id_name, sys.getMojiScript(GarvoZa.mojiScriptType.shop));

            }
            while (sys.runScriptLine(sys.getMojiScriptData(sheet_no, id_no, sys.getMojiScript(GarvoZa.mojiScriptType.shop)), sheet_no, id_no, ref sheet_name, ref id_name));
        }
        catch (System.Exception)
        {
            print("文章右衛門のショップでのスクリプトエラー");
            return false;
        }
        return true;
    }

    


    /// <summary>
    /// Runs one script line for a sekihi entry through runScriptLineBunsyou. An exception is
    /// printed and makes it return false.
    /// </summary>
    bool script_run2(int sheet_no, int id_no, L2Base.L2System sys)
    {
        string fontColor = string.Empty;
        string Face = string.Empty;

        try
        {
                sys.runScriptLineBunsyou(sys.getMojiScriptData(sheet_no, id_no, sys.getMojiScript(GarvoZa.mojiScriptType.sekihi)), sheet_no, id_no, ref fontColor, ref Face);

        }
        catch (System.Exception)
        {
            print("文章右衛門の石碑詳細スクリプトエラー");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Maps numbered Ankh Jewel and Map names to a shared base name, then stores the name and tab
    /// at item_counter. Example: Map7 is stored as Map.
    /// </summary>
    public bool ShopItemCallBack(string tab, string name, int vale, int num)
    {
        if (isAnkJewel(name) == true)
        {
            name = "Ankh Jewel";
        }
        else if (isMap(name) == true)
        {
            name = "Map";
        }

        ItemId[item_counter] = name;
        ItemSheet[item_counter] = tab;
        item_counter++;

        return true;
    }

    /// <summary>
    /// Reached from a script through the callback set in SetContents. It makes the id 0 text be
    /// fetched with false.
    /// </summary>
    public bool isFontColor()
    {
        fontcolor = false;
        return true;
    }

    /// <summary>
    /// True only for Ankh Jewel1 through Ankh Jewel9.
    /// </summary>
    public bool isAnkJewel(string name)
    {
        bool ret = false;
        switch (name)
        {
            case "Ankh Jewel1":
            case "Ankh Jewel2":
            case "Ankh Jewel3":
            case "Ankh Jewel4":
            case "Ankh Jewel5":
            case "Ankh Jewel6":
            case "Ankh Jewel7":
            case "Ankh Jewel8":
            case "Ankh Jewel9":
                ret = true;
                break;
        }

        return ret;

    }


    /// <summary>
    /// True only for Map1 through Map20.
    /// </summary>
    public bool isMap(string name)
    {
        bool ret = false;
        switch (name)
        {
            case "Map1":
            case "Map2":
            case "Map3":
            case "Map4":
            case "Map5":
            case "Map6":
            case "Map7":
            case "Map8":
            case "Map9":
            case "Map10":
            case "Map11":
            case "Map12":
            case "Map13":
            case "Map14":
            case "Map15":
            case "Map16":
            case "Map17":
            case "Map18":
            case "Map19":
            case "Map20":
                ret = true;
                break;
        }

        return ret;

    }

}
