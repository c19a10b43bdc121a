/*
 * Callback signature taking an anime name, an int start and a next string, returning bool.
 */
namespace GarvoZa {
public delegate bool animeCallBack(string anime, int start, string next);
}
