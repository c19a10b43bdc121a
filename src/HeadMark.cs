/*
 * Holds shared save-format constants: marker strings with their header version numbers, and the
 * file names for system data and present-key saves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

/// <summary>
///		セーブ関連の便利な固定値
/// </summary>
public static class HeadMark
{
    // L2のセーブバージョンマーク
	// セーブの冒頭にこれがついている場合は新しいセーブフォーマットにしている
    public static string BriretixL2VerMark = "NL2VM";                   // マーク文字列
    /// <summary>
    /// Each version integer is the header version paired with the mark string declared just before
    /// it.
    /// </summary>
    public static int BriretixL2VerMark_version = 2;					// ヘッダーバージョン
    public static string BriretixL2SD1VM = "NL2SD1VM";                  // マーク文字列
    public static int BriretixL2SD1VM_version = 1;                    // ヘッダーバージョン
    public static string BriretixL2SD2VM = "NL2SD2VM";                  // マーク文字列
    public static int BriretixL2SD2VM_version = 1;                    // ヘッダーバージョン
    public static string BriretixL2SD3VM = "NL2SD3VM";                  // マーク文字列
    public static int BriretixL2SD3VM_version = 1;                    // ヘッダーバージョン
    public static string BriretixL2SD4VM = "NL2SD3VM";                  // マーク文字列
    public static int BriretixL2SD4VM_version = 1;                    // ヘッダーバージョン


    // セーブファイルの名前　拡張子も含む
    public static string system1data_name = "system1.dat";
    public static string system2data_name = "system2.dat";
    public static string system3data_name = "system3.dat";
    public static string system4data_name = "system4.dat";



    // プレゼントキーのセーブ名
    public static string backerskey_name_1 = "presentkeys1.pre";
    /// <summary>
    /// Present-key save names use the .pre extension, alongside the .dat system data names above.
    /// </summary>
    public static string backerskey_name_2 = "presentkeys2.pre";
    public static string backerskey_name_4 = "presentkeys4.pre";


}
