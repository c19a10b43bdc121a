/*
 * Void callback receiving one int data value and returning nothing.
 */
namespace L2Base {
public delegate void endTitleMet(int data);
}
