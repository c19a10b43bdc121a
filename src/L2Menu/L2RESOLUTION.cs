/*
 * Resolution choices: fullscreen 0, res1920x1080 1 and res960x540 2.
 */
namespace L2Menu {
public enum L2RESOLUTION
{
	fullscreen,
	res1920x1080,
	res960x540
}
}
