namespace L2Base.Db {
/// <summary>
/// Flag numbers in the "00system" sheet. BOSS3_HARD is row 9, G_Difficulty (getGameLevel):
/// nonzero above the lowest difficulty.
/// </summary>
public enum SYSTEMFLAGNO
{
	BOSS3_HARD = 9
}
}
