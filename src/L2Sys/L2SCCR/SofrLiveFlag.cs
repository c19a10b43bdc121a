namespace L2Sys.L2SCCR {
/// <summary>
/// Indices into L2System.getSoftLive(): software item value minus 77. mousemode is slot 3 (the
/// help bar switch of ShopScript), racemarkset slot 13 (the race mark of RecordContentsSc).
/// </summary>
public enum SofrLiveFlag
{
	mousemode = 3,
	racemarkset = 13
}
}
