/*
 * Callback receiving two id strings, id1 and id2, and returning bool.
 */
namespace GarvoZa {
public delegate bool metaCallBack(string id1, string id2);
}
