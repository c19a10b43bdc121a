/*
 * Callback taking a tab, an item name, an int vale and an int num, returning bool.
 */
namespace GarvoZa {
public delegate bool itemCallBack(string tab, string name, int vale, int num);
}
