/*
 * Callback taking a sheet, two message strings and two jump strings, returning bool.
 */
namespace GarvoZa {
public delegate bool branch2CallBack(string sheet, string mess1, string mess2, string jump1, string jump2);
}
