/*
 * Turns keyboard and gamepad input names into localized display text for the key configuration
 * screen, and reads the current gamepad axis or button state as a name string. Keyboard names go
 * through ChangeKeyStringText, which sends a fixed set of names to sys.getMojiText in the
 * "KeyConfigList" table and passes the others through. Pad names come from GetStickNow or
 * GetInputPadNow. DrawTextJoyPad turns them into layout names such as "PadButton0" or "PadLow_6",
 * and ChangePadStringText looks those up in the same table. Both polling methods return the
 * literal text "null" when nothing is active. Input comes from Unity's Input class, while L2System
 * supplies the text lookup and the compareAxisBuff axis check.
 */
using UnityEngine;
using System.Collections.Generic;
using L2Base;

public class ChangeKeyStrings
{

    static Dictionary<string, int> keyCode;
    static Dictionary<string, int> padCode;

    /// <summary>
    /// キーコンフィグ用 preference にあるキー名の
    /// 表示を GarvoZa から取得します
    /// </summary>
    /// <param name="sys">システム.</param>
    /// <param name="kc">キーコード.</param>
    public static string ChangeKeyString(L2System sys, KeyCode kc)
    {
        // The whole conversion is done by L2Math.getKeyCodeToStrings and its result is returned as
        // is, with no table lookup; names that need translated text are handled by
        // ChangeKeyStringText.
        string k_str=L2Math.getKeyCodeToStrings(kc);

        return k_str;
    }

    ///  <summary>
    /// L2Base.L2Math にある変換関数では エラーするものだけ
    /// キー名を変換して キーボードコンフィグに渡します.
    /// キーボードコンフィグ側の表示専用メソッドです.
    /// </summary>
    /// <returns>The key string.</returns>
    /// <param name="sys">システム.</param>
    /// <param name="st">キー名</param>
    public static string ChangeKeyStringText(L2System sys, string st)
    {
        string s;

        // A string switch matches exactly and is case-sensitive, which is why the semicolon name
        // appears in two spellings below; a name that matches no case falls to default.
        switch (st)
        {
            // L2Math.getKeyCodeToStrings(kc) で戻ることがないもの

        case "KetUp":
        case "KeyUp":
        case "KeyDown":
        case "KeyLeft":
        case "KeyRight":
        case "Backspace":
        case "Delete":
        case "Tab":
        case "Return":
        case "Pause":
        case "Escape":
        case "Space":
        case "KeypadDivide":
        case "KeypadEnter":
        case "KeypadEquals":
        case "KeypadMinus":
        case "KeypadMultiply":
        case "KeypadPeriod":
        case "KeypadPlus":
        case "UpArrow":
        case "DownArrow":
        case "LeftArrow":
        case "RightArrow":
        case "Insert":
        case "Home":
        case "End":
        case "PageUp":
        case "PageDown":
        case "Comma":
        case "Minus":
        case "Period":
        case "Slash":
        case "Colon":
        case "Carat":
        case "RightShift":
        case "LeftShift":
        case "RightAlt":
        case "LeftAlt":
        case "Alpha0":
        case "Alpha1":
        case "Alpha2":
        case "Alpha3":
        case "Alpha4":
        case "Alpha5":
        case "Alpha6":
        case "Alpha7":
        case "Alpha8":
        case "Alpha9":
        case "Keypad0":
        case "Keypad1":
        case "Keypad2":
        case "Keypad3":
        case "Keypad4":
        case "Keypad5":
        case "Keypad6":
        case "Keypad7":
        case "Keypad8":
        case "Keypad9":
        case "CapsLock":
        case "ScrollLock":
            // Each listed name is passed unchanged as the entry key, so "Alpha1" is looked up as
            // the "Alpha1" entry of KeyConfigList with the system script type; a key added here
            // must have a table entry with that exact name.
            s = sys.getMojiText(false, "KeyConfigList", st, GarvoZa.mojiScriptType.system);
            break;

        case "At":
        case "BackQuote":
            // Two different input names share one entry, so both display the text stored under
            // "At".
            s = sys.getMojiText(false, "KeyConfigList", "At", GarvoZa.mojiScriptType.system);
            break;

        case "Semicolon":
        case "semicolon":
            // Both capitalisations arrive here and use the lowercase "semicolon" entry.
            s = sys.getMojiText(false, "KeyConfigList", "semicolon", GarvoZa.mojiScriptType.system);
            break;

        default:
            // Unlisted names, such as single letters, are returned as raw text without any lookup;
            // a null st also lands here and comes back null.
            s = st;
            break;
        }

        return s;
    }

    /// <summary>
    /// キー名文字列を返す（ジョイパッド表記）.
    /// ゲーム中で使う場合は、この関数の代わりに
    /// L2Script.getText_ButtonNumberで各言語用のボタン表記を
    /// 返している
    /// </summary>
    /// <param name='st'>
    /// キー名文字列
    /// </param>
    public static string ChangePadStringText(L2System sys, string st)
    {
        // The incoming name is first turned into a layout name, for example "JB1" into
        // "PadButton0", and the switch below runs on that layout name, not on st.
        string str_s = DrawTextJoyPad(st);

        string ret_s;

        // Each case passes its own label as the table key, so the switch only decides which layout
        // names get a text lookup.
        switch (str_s)
        {
        case "PadUp":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadUp", GarvoZa.mojiScriptType.system);
            break;
        case "PadDown":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadDown", GarvoZa.mojiScriptType.system);
            break;
        case "PadLeft":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadLeft", GarvoZa.mojiScriptType.system);
            break;
        case "PadRight":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadRight", GarvoZa.mojiScriptType.system);
            break;
        case "PadUp2":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadUp2", GarvoZa.mojiScriptType.system);
            break;
        case "PadDown2":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadDown2", GarvoZa.mojiScriptType.system);
            break;
        case "PadLeft2":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadLeft2", GarvoZa.mojiScriptType.system);
            break;
        case "PadRight2":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadRight2", GarvoZa.mojiScriptType.system);
            break;
        case "PadLow_4":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadLow_4", GarvoZa.mojiScriptType.system);
            break;
        case "PadHigh_4":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadHigh_4", GarvoZa.mojiScriptType.system);
            break;
        case "PadLow_5":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadLow_5", GarvoZa.mojiScriptType.system);
            break;
        case "PadHigh_5":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadHigh_5", GarvoZa.mojiScriptType.system);
            break;

        case "PadLow_6":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadLow_6", GarvoZa.mojiScriptType.system);
            break;
        case "PadHigh_6":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadHigh_6", GarvoZa.mojiScriptType.system);
            break;

        case "PadLow_7":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadLow_7", GarvoZa.mojiScriptType.system);
            break;
        case "PadHigh_7":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadHigh_7", GarvoZa.mojiScriptType.system);
            break;


        case "PadLow_8":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadLow_8", GarvoZa.mojiScriptType.system);
            break;
        case "PadHigh_8":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadHigh_8", GarvoZa.mojiScriptType.system);
            break;

        case "PadLow_9":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadLow_9", GarvoZa.mojiScriptType.system);
            break;
        case "PadHigh_9":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadHigh_9", GarvoZa.mojiScriptType.system);
            break;
        case "PadLow_10":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadLow_10", GarvoZa.mojiScriptType.system);
            break;
        case "PadHigh_10":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadHigh_10", GarvoZa.mojiScriptType.system);
            break;
        case "padLow_11":
            ret_s = sys.getMojiText(false, "KeyConfigList", "padLow_11", GarvoZa.mojiScriptType.system);
            break;
        case "PadHigh_11":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadHigh_11", GarvoZa.mojiScriptType.system);
            break;
        case "PadLow_12":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadLow_12", GarvoZa.mojiScriptType.system);
            break;
        case "PadHigh_12":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadHigh_12", GarvoZa.mojiScriptType.system);
            break;

        case "PadButton0":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton0", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton1":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton1", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton2":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton2", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton3":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton3", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton4":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton4", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton5":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton5", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton6":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton6", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton7":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton7", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton8":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton8", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton9":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton9", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton10":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton10", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton11":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton11", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton12":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton12", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton13":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton13", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton14":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton14", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton15":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton15", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton16":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton16", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton17":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton17", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton18":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton18", GarvoZa.mojiScriptType.system);
            break;
        case "PadButton19":
            ret_s = sys.getMojiText(false, "KeyConfigList", "PadButton19", GarvoZa.mojiScriptType.system);
            break;

        // A name DrawTextJoyPad does not know leaves str_s null, and null matches no case. The
        // method then returns the original st, not null: "AX4L" from GetStickNow comes back as
        // "AX4L". A layout name with no case here is also replaced by st, the raw input name.
        default:
            ret_s = st;
            break;
        }

        return ret_s;

    }

    /// <summary>
    /// キーコンフィグ向けジョイパッド表記.
    /// 入力名を表示用の配置名に置換した表記
    /// を返しています
    /// </summary>
    /// <returns>The text joy pad.</returns>
    /// <param name="str_s">String_s.</param>
    private static string DrawTextJoyPad(string	str_s)
    {
        // The chain compares exact, case-sensitive strings in order and returns at the first
        // match, for example "AX6L" to "PadLow_6" and "LB" to "PadButton4". Any other input,
        // including "AX4L", "AX5H" and the "null" text from the polling methods, reaches the final
        // branch and yields a real null.
        if (str_s == "HORIZONTALLEFT") { return "PadLeft"; }
        else if (str_s == "HORIZONTALRIGHT") { return "PadRight"; }
        else if (str_s == "VERTICALDOWN") { return "PadDown"; }
        else if (str_s == "VERTICALUP") { return "PadUp"; }
        else if (str_s == "LT") { return "PadLeft2"; }
        else if (str_s == "RT") { return "PadRight2"; }
        else if (str_s == "LB") { return "PadButton4"; }
        else if (str_s == "RB") { return "PadButton5"; }
        else if (str_s == "ItemLeft") { return "PadButton8"; }
        else if (str_s == "ItemRight") { return "PadButton9"; }
        else if (str_s == "JB1") { return "PadButton0"; }
        else if (str_s == "JB2") { return "PadButton1"; }
        else if (str_s == "JB3") { return "PadButton2"; }
        else if (str_s == "JB4") { return "PadButton3"; }
        else if (str_s == "JB6") { return "PadButton6"; }
        else if (str_s == "JB7") { return "PadButton7"; }
        else if (str_s == "JB8") { return "PadButton8"; }
        else if (str_s == "JB11") { return "PadButton11"; }
        else if (str_s == "JB12") { return "PadButton12"; }
        else if (str_s == "JB13") { return "PadButton13"; }
        else if (str_s == "JB14") { return "PadButton14"; }
        else if (str_s == "JB15") { return "PadButton15"; }
        else if (str_s == "JB16") { return "PadButton16"; }
        else if (str_s == "JB17") { return "PadButton17"; }
        else if (str_s == "JB18") { return "PadButton18"; }
        else if (str_s == "JB19") { return "PadButton19"; }
        else if (str_s == "AX6L") { return "PadLow_6"; }
        else if (str_s == "AX6H") { return "PadHigh_6"; }
        else if (str_s == "AX7L") { return "PadLow_7"; }
        else if (str_s == "AX7H") { return "PadHigh_7"; }
        else if (str_s == "AX8L") { return "PadLow_8"; }
        else if (str_s == "AX8H") { return "PadHigh_8"; }
        else if (str_s == "AX9L") { return "PadLow_9"; }
        else if (str_s == "AX9H") { return "PadHigh_9"; }
        else if (str_s == "AX10L") { return "PadLow_10"; }
        else if (str_s == "AX10H") { return "PadHigh_10"; }
        else if (str_s == "AX11L") { return "PadLow_11"; }
        else if (str_s == "AX11H") { return "PadHigh_11"; }
        else if (str_s == "AX12L") { return "PadLow_12"; }
        else if (str_s == "AX12H") { return "PadHigh_12"; }
        else return null;
    }


    /// <summary>
    /// アナログスティックの入力を
    /// チェックして値を返す 
    /// </summary>
    /// <param name="sys">L2Base.L2System 取得元.</param>
    public static	string	GetStickNow(L2System	sys)
    {
        float	dump;

        // Axes are checked in a fixed order, D-Pad X first. The first axis past the dead zone
        // whose compareAxisBuff check passes decides the result, and the axes after it are not
        // read in that call.
        dump	=Input.GetAxis("D-Pad X Axis");
        // The threshold is strict on both sides, so a reading of exactly ±0.35 counts as centred.
        // Both directions of an axis call compareAxisBuff with the same index, which is the number
        // in the returned name (6 here). If the check fails, control moves on instead of
        // returning. Example: X at -0.5 with compareAxisBuff(6) true gives "AX6L". With it false,
        // the positive test is also skipped, since -0.5 is not above 0.35, and D-Pad Y is read
        // next.
        if ( dump < -0.35f){if(sys.compareAxisBuff(6)	){
                            return "AX6L";}}
        if ( dump >  0.35f){if(sys.compareAxisBuff(6)	){
                            return "AX6H";}}

        dump	=Input.GetAxis("D-Pad Y Axis");
        if ( dump < -0.35f){if(sys.compareAxisBuff(7)	){
                            return "AX7L";}}
        if ( dump >  0.35f){if(sys.compareAxisBuff(7)	){
                            return "AX7H";}}

        // The LRA axis uses compareAxisBuff index 3 and reports "RT" for its negative side and
        // "LT" for its positive side; DrawTextJoyPad turns these into "PadRight2" and "PadLeft2".
        dump	=Input.GetAxis("LRA");
        if ( dump < -0.35f){if(sys.compareAxisBuff(3)	){
                            return "RT";}}
        if ( dump >  0.35f){if(sys.compareAxisBuff(3)	){
                            return "LT";}}

        // Axes 4 and 5 give AX4L/AX4H and AX5L/AX5H, which DrawTextJoyPad has no entry for, so
        // ChangePadStringText shows these names unchanged.
        dump	=Input.GetAxis("AX4");
        if ( dump < -0.35f){if(sys.compareAxisBuff(4)	){
                            return "AX4L";}}
        if ( dump >  0.35f){if(sys.compareAxisBuff(4)	){
                            return "AX4H";}}

        dump	=Input.GetAxis("AX5");
        if ( dump < -0.35f){if(sys.compareAxisBuff(5)	){
                            return "AX5L";}}
        if ( dump >  0.35f){if(sys.compareAxisBuff(5)	){
                            return "AX5H";}}

        dump	=Input.GetAxis("AX8");
        if ( dump < -0.35f){if(sys.compareAxisBuff(8)	){
                            return "AX8L";}}
        if ( dump >  0.35f){if(sys.compareAxisBuff(8)	){
                            return "AX8H";}}

        dump	=Input.GetAxis("AX9");
        if ( dump < -0.35f){if(sys.compareAxisBuff(9)	){
                            return "AX9L";}}
        if ( dump >  0.35f){if(sys.compareAxisBuff(9)	){
                            return "AX9H";}}

        dump	=Input.GetAxis("AX10");
        if ( dump < -0.35f){if(sys.compareAxisBuff(10)	){
                            return "AX10L";}}
        if ( dump >  0.35f){if(sys.compareAxisBuff(10)	){
                            return "AX10H";}}

        dump	=Input.GetAxis("AX11");
        if ( dump < -0.35f){if(sys.compareAxisBuff(11)	){
                            return "AX11L";}}
        if ( dump >  0.35f){if(sys.compareAxisBuff(11)	){
                            return "AX11H";}}

        dump	=Input.GetAxis("AX12");
        if ( dump < -0.35f){if(sys.compareAxisBuff(12)	){
                            return "AX12L";}}
        if ( dump >  0.35f){if(sys.compareAxisBuff(12)	){
                            return "AX12H";}}

        // When no axis qualifies, the four-letter text "null" is returned, not a null reference,
        // so callers must compare against that text.
        return "null";
    }

    /// <summary>
    /// 各ボタンの現在のON/OFFを返す
    /// </summary>
    public static	string	GetInputPadNow()
    {
        // Buttons are read in a fixed priority order and only the first held one is reported, so
        // holding LB and JB1 together returns "LB". GetButton is true on every frame the button is
        // held, not only on the frame it is pressed.
        if(Input.GetButton("LB")){ return "LB";}
        if(Input.GetButton("RB")){ return "RB";}
        if(Input.GetButton("ItemLeft")){ return "ItemLeft";}
        if(Input.GetButton("ItemRight")){ return "ItemRight";}

        if(Input.GetButton("JB1")){ return "JB1";}
        if(Input.GetButton("JB2")){ return "JB2";}
        if(Input.GetButton("JB3")){ return "JB3";}
        if(Input.GetButton("JB4")){ return "JB4";}
        if(Input.GetButton("JB6")){ return "JB6";}
        if(Input.GetButton("JB7")){ return "JB7";}
        if(Input.GetButton("JB8")){ return "JB8";}
        if(Input.GetButton("JB11")){ return "JB11";}
        if(Input.GetButton("JB12")){ return "JB12";}
        if(Input.GetButton("JB13")){ return "JB13";}
        if(Input.GetButton("JB14")){ return "JB14";}
        if(Input.GetButton("JB15")){ return "JB15";}
        if(Input.GetButton("JB16")){ return "JB16";}
        if(Input.GetButton("JB17")){ return "JB17";}
        if(Input.GetButton("JB18")){ return "JB18";}
        if(Input.GetButton("JB19")){ return "JB19";}
        // This is the same "null" text that GetStickNow returns when no button in the list is
        // held.
        return "null";
    }

}
