/// <summary>
/// Two dialog message kinds with implicit values: Dialog_OneLine is 0 and Dialog_Choice is 1.
/// </summary>
public enum DialogMessageState
{
	Dialog_OneLine,
	Dialog_Choice
}
