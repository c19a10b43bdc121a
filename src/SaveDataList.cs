/// <summary>
/// Byte positions in system file 2 of the option settings.
/// </summary>
public static class SaveDataList
{
    public const int BGM = 13;
    public const int SE = 14;
    public const int AmbientSound = 15;
    public const int DisplaySizeStatus = 16;
    public const int QualityStatus = 17;
    public const int Language = 18;
    public const int KeyConfig = 19;
}
