/*
 * Parameterless callback with no return value, declared as void here.
 */
namespace L2Base {
public delegate void startBGM();
}
