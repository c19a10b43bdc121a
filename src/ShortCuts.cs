/*
 * Holds inspector-editable jump targets. Each SetShortJump pairs an anchor name with a file
 * number. ShortCuts exposes thirty-five such slots as public fields: ten for the digit keys and
 * twenty-five with the shiftAdd prefix.
 */
using UnityEngine;

/// <summary>
/// Serializable lets Unity show and save these nested fields inside the ShortCuts component.
/// </summary>
[System.Serializable]
public class SetShortJump
{
    public string AnchorName = string.Empty;
    /// <summary>
    /// Defaults to -1 and an empty anchor name until the slot is filled in the inspector.
    /// </summary>
    public int FileNo = -1;
}

/// <summary>
/// L2SystemDebugKeys obtains an instance of this through L2System.Scdata().
/// </summary>
public class ShortCuts : MonoBehaviour
{
    public SetShortJump key_1;
    public SetShortJump key_2;
    public SetShortJump key_3;
    public SetShortJump key_4;
    public SetShortJump key_5;
    public SetShortJump key_6;
    public SetShortJump key_7;
    public SetShortJump key_8;
    public SetShortJump key_9;
    public SetShortJump key_0;
    public SetShortJump key_shiftAdd1;
    public SetShortJump key_shiftAdd2;
    public SetShortJump key_shiftAdd3;
    public SetShortJump key_shiftAdd4;
    public SetShortJump key_shiftAdd5;
    public SetShortJump key_shiftAdd6;
    public SetShortJump key_shiftAdd7;
    public SetShortJump key_shiftAdd8;
    public SetShortJump key_shiftAdd9;
    public SetShortJump key_shiftAdd0;
    public SetShortJump key_shiftAdd11;
    public SetShortJump key_shiftAdd12;
    public SetShortJump key_shiftAdd13;
    public SetShortJump key_shiftAdd14;
    public SetShortJump key_shiftAdd15;
    public SetShortJump key_shiftAdd16;
    public SetShortJump key_shiftAdd17;
    public SetShortJump key_shiftAdd18;
    public SetShortJump key_shiftAdd19;
    public SetShortJump key_shiftAdd20;
    public SetShortJump key_shiftAdd21;
    public SetShortJump key_shiftAdd22;
    public SetShortJump key_shiftAdd23;
    public SetShortJump key_shiftAdd24;
    public SetShortJump key_shiftAdd25;
}
