/*
 * Callback signature taking nowait and meta strings and returning bool.
 */
namespace GarvoZa {
public delegate bool animeFlagCallBack(string nowait, string meta);
}
