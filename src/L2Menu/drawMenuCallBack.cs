/*
 * Parameterless void callback, taking no arguments and returning nothing.
 */
namespace L2Menu {
public delegate void drawMenuCallBack();
}
