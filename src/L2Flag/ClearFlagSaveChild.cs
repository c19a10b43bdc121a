namespace L2Flag {
/// <summary>
/// Flag numbers in the L2FlagSaveParent.ClearInfo sheet.
/// </summary>
public enum ClearFlagSaveChild
{
	MELIA_ERUBIO_DAMAGE = 0
}
}
