/// <summary>
/// Avatar choices with explicit values: lumisa1 is 0 and NONE is 1.
/// </summary>
public enum AvatarNo
{
	lumisa1 = 0,
	NONE = 1
}
