/*
 * Serializable entry pairing an object with the flag sheet and ID that gate its appearance.
 */
using UnityEngine;

[System.Serializable]
public class OBJECTDATA
{
    public GameObject go;
    [Tooltip("出現条件フラグ　シート＆ID名")]
    public int flag_sheet_no;
    public int flag_id_no;
}
