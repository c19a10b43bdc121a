/*
 * Twenty-four software ids with implicit values 0 to 23, set purely by declaration order.
 */
namespace L2Menu {
public enum SOFTID
{
	Xelputter,
	GMap,
	GStreet,
	TextTrax,
	RBook,
	Mantra,
	Guild,
	Research,
	EngaMusica,
	BeoEgLana,
	Alarm,
	Snapshots,
	Skull,
	RaceReader,
	DeathVillage,
	RoseAndCameria,
	CapstarII,
	LonelyHouseMoving,
	MekuriMaster,
	BounceShot,
	MiracleWitch,
	FutureDC,
	LaMulana,
	LaMulana2
}
}
