/*
 * Callback that gets a HITRET by ref, so changes it makes reach the caller's struct, and returns
 * bool.
 */
namespace L2Hit {
public delegate bool hitCallBack(ref HITRET data);
}
