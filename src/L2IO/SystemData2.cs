/*
 * System data keys with implicit values: clothbox1 to clothbox10 take 0 to 9, Getclothkey0 to
 * Getclothkey5 take 21 to 26, and allClearFQ ends at 29.
 */
namespace L2IO {
public enum SystemData2
{
	clothbox1,
	clothbox2,
	clothbox3,
	clothbox4,
	clothbox5,
	clothbox6,
	clothbox7,
	clothbox8,
	clothbox9,
	clothbox10,
	ClothKeyNum,
	ClearNum,
	GetKeyNum,
	Sound1,
	Sound2,
	Sound3,
	Resolution,
	Quality,
	language,
	KeyConfigMode,
	Inportbuckerskey,
	Getclothkey0,
	Getclothkey1,
	Getclothkey2,
	Getclothkey3,
	Getclothkey4,
	Getclothkey5,
	allClear,
	allClearHard,
	allClearFQ
}
}
