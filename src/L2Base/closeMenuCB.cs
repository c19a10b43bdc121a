/*
 * Void callback receiving a single flag string and returning nothing.
 */
namespace L2Base {
public delegate void closeMenuCB(string flag);
}
