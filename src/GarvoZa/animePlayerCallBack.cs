/*
 * Callback with the same parameter list as animeCallBack (anime, start, next), returning bool.
 */
namespace GarvoZa {
public delegate bool animePlayerCallBack(string anime, int start, string next);
}
