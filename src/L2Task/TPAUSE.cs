namespace L2Task {
/// <summary>
/// Implicit values 0 to 9, then RESUME 10; DELETE and STOP are BYE and PAUSE.
/// </summary>
public enum TPAUSE
{
	SYSPAUSE,
	PAUSE,
	HIDE,
	VISIBLE,
	BYE,
	SETEND,
	NOTEND,
	ONEND,
	DESTROY,
	NON,
	RESUME,
	DELETE = BYE,
	STOP = PAUSE
}
}
