namespace L2Base {
/// <summary>
/// Ray directions for the int dir of L2Math.MyRayCast and MyRayCastOnTag: 1 right, 2 down, 3 left.
/// </summary>
public static class RAY_8_DIR
{
	public const int RIGHT = 1;
	public const int DOWN = 2;
	public const int LEFT = 3;
}
}
