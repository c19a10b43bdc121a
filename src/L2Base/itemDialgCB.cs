/*
 * Parameterless callback that returns nothing at all to its caller.
 */
namespace L2Base {
public delegate void itemDialgCB();
}
