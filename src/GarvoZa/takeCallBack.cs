/*
 * Callback taking an itemId and a sheet string, returning bool.
 */
namespace GarvoZa {
public delegate bool takeCallBack(string itemId, string sheet);
}
