/*
 * A fullscreen flag together with res_x and res_y int values.
 */
namespace L2Menu {
public struct L2RESBUFF
{
	public bool fullscreen_flag;

	public int res_x;

	public int res_y;
}
}
