namespace L2Task {
/// <summary>
/// Implicit values 0 to 9; NON is last.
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
	NON
}
}
