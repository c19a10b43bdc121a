/*
 * Callback signature with no parameters that returns a bool.
 */
namespace GarvoZa {
public delegate bool dontColorFont();
}
