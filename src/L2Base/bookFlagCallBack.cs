/*
 * Void callback receiving a name string and a short data value.
 */
namespace L2Base {
public delegate void bookFlagCallBack(string name, short data);
}
