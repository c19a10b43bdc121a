/*
 * Callback receiving a single id string and returning bool.
 */
namespace GarvoZa {
public delegate bool pageCallBack(string id);
}
