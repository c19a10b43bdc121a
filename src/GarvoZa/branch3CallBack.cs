/*
 * The three-way form of branch2CallBack: a sheet, three messages and three jumps, returning bool.
 */
namespace GarvoZa {
public delegate bool branch3CallBack(string sheet, string mess1, string mess2, string mess3, string jump1, string jump2, string jump3);
}
