namespace L2Body {
/// <summary>
/// Values of NewPlayer.specialStageMode (a byte, 0 the plain field): AnuScrollController sets 1 on
/// the island, PlayerBikeScript sets 2 for the bike ride.
/// </summary>
public static class SPECIALSTAGEMODE
{
	public const byte ANU_ISLAND = 1;
	public const byte PUMPKINRIDE = 2;
}
}
