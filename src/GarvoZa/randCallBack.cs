/*
 * Callback taking a sheet plus stid and endid strings, returning bool.
 */
namespace GarvoZa {
public delegate bool randCallBack(string sheet, string stid, string endid);
}
