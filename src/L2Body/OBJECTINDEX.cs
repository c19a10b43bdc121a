namespace L2Body {
/// <summary>
/// Index into NewPlayer.hitObjects, which runs in the L2Math ray order 0 up, 1 right, 2 down,
/// 3 left (getCollHitObject). FLOOR is the object under the feet.
/// </summary>
public enum OBJECTINDEX
{
	FLOOR = 2
}
}
