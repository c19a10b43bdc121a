namespace L2Hit {
/// <summary>
/// Hit flag of a sprite part that marks the centre only and sends no box: the 0xff that
/// SpriteStudioContainer leaves in a slot with no category.
/// </summary>
public static class HITATTRIB
{
	public const byte CENTERPOS = 0xff;
}
}
