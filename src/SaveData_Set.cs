/// <summary>
/// Save slot summary: a use flag, character, anchor number, save date and time, and play time;
/// f_keyFlg stays null until an array is assigned.
/// </summary>
public struct SaveData_Set
{
	public bool SlotUseFlg;

	public int UseCharacter;

	public int SaveAncherNo;

	public int SaveDataY;

	public int SaveDataM;

	public int SaveDataD;

	public int SaveDataH;

	public int SaveDataMi;

	public int SaveDataS;

	public int SaveDataPT_H;

	public int SaveDataPT_M;

	public int SaveDataPT_S;

	public bool[] f_keyFlg;
}
