namespace L2Base.Db {
/// <summary>
/// Flag sheet numbers for getFlag/setFlagData: SYSTEMFLAG is "00system" (it holds "guardians");
/// ACHIVEMENTFLAG is the counter sheet indexed by AchivementManager.ACH_ID, sheet 24 as Demos reads it.
/// </summary>
public enum CHARACTORTYPE
{
	SYSTEMFLAG = 0,
	ACHIVEMENTFLAG = 24
}
}
