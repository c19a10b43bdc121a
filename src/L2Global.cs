/// <summary>
/// Shared constants. SYSTEM_ORDER_MF and SYSTEM_ORDER_PS are the MuginAndFuninBase orders 5 (flying
/// in the target pose, actionMF) and 2 (diving to the target), as Fugin writes them.
/// </summary>
public static class L2Global
{
    public const float PI2 = (float)(System.Math.PI * 2.0);

    public const float DegToRad = (float)(System.Math.PI / 180.0);

    public const int SYSTEM_ORDER_MF = 5;

    public const int SYSTEM_ORDER_PS = 2;
}
