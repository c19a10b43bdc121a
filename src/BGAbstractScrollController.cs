/*
 * Snaps world positions to a pixel grid shared by every scroll controller subclass.
 * setBaseParameters must run first, because it fills the static origin and grid values that
 * fixVector3ToPixelPosition and the static getters read. Each instance holds its own scroll
 * camera, which setBGScrollCamera sets before getCurrentCameraPosition is used.
 */
using UnityEngine;

/// <summary>
/// BGスクロールコントローラ抽象クラス
/// </summary>
public abstract class BGAbstractScrollController
{
    /* メンバフィールド */
    protected BGScrollCamera bgCamera = null;           // BGスクロールカメラ
    protected Camera cntCamera = null;
    protected ViewProperty nowView = null;              // 現在値を持つView情報

    // ピクセル計算用クラス変数
    private static float baseX = 0f;                    // ベースポジションX
    private static float baseY = 0f;                    // ベースポジションY
    private static int unitSize = 0;
    /// <summary>
    /// After setBaseParameters, this is the smallest power of ten above unitSize, such as 100 for
    /// 32 units. Positions are scaled by it into integers.
    /// </summary>
    private static int numCls = 0;
    private static int onePixelFormat = 0;              // 1PIXELがinnerMathのどのくらいに該当するか
    private static int screenToScrollSize = 0;

    /// <summary>
    /// 更新メソッド
    /// </summary>
    public abstract bool doScrollAction();

    public void setBGScrollCamera(ref BGScrollCamera bgsc)
    {
        bgCamera = bgsc;
        cntCamera = bgCamera.GetComponent<Camera>();
    }

    public static float BaseX
    { get { return BGAbstractScrollController.baseX; } }

    public static float BaseY
    { get { return BGAbstractScrollController.baseY; } }

    public static int NumberCls
    { get { return BGAbstractScrollController.numCls; } }

    public static int OnePixelSize
    { get { return BGAbstractScrollController.onePixelFormat; } }

    public static int ScreenToScrollSize
    { get { return BGAbstractScrollController.screenToScrollSize; } }

    public static void setBaseParameters(float x, float y, int units)
    {
        BGAbstractScrollController.baseX = x;
        BGAbstractScrollController.baseY = y;
        BGAbstractScrollController.unitSize = (units < 1) ? 1 : units;

        BGAbstractScrollController.numCls = 1;
        // Counts the decimal digits of unitSize. For 32 the loop runs twice (32, then 3), so
        // numCls becomes 100.
        for (int i = BGAbstractScrollController.unitSize; i > 0; i /= 10)
        {
            BGAbstractScrollController.numCls *= 10;
        }

        // Example: 32 units give (int)(100 / 32) = 3. numCls always exceeds unitSize, so the
        // result is at least 1 once this has run.
        BGAbstractScrollController.onePixelFormat = (int)((1.0f / BGAbstractScrollController.unitSize) * BGAbstractScrollController.numCls);
        // Integer division: 32 units give 3, and any value over 100 gives 0.
        BGAbstractScrollController.screenToScrollSize = 100 / BGAbstractScrollController.unitSize;
    }

    /// <summary>
    /// Before setBaseParameters, onePixelFormat is 0 and the integer modulo throws
    /// DivideByZeroException. Only x and y are snapped; z passes through unchanged.
    /// </summary>
    public static Vector3 fixVector3ToPixelPosition(ref Vector3 basePosition)
    {
        Vector3 result;

        result.x = basePosition.x - BGAbstractScrollController.baseX;
        result.y = basePosition.y - BGAbstractScrollController.baseY;
        result.z = basePosition.z;

        int intResultX = (int)Mathf.Round((result.x * BGAbstractScrollController.numCls));
        int intResultY = (int)Mathf.Round((result.y * BGAbstractScrollController.numCls));

        // A negative offset is mirrored so that it snaps toward the base. Example: -0.47 with
        // numCls 100 and step 3 becomes -47, then 45, then -0.45.
        if (intResultX < 0)
        {
            int opXresult = -1 * intResultX;
            opXresult -= (opXresult % BGAbstractScrollController.onePixelFormat);
            intResultX = -1 * opXresult;
        }
        else
        {
            // Example: 0.47 above the base becomes 47, and 47 % 3 = 2, so it becomes 45 and is
            // returned as 0.45 plus the base.
            intResultX -= (intResultX % BGAbstractScrollController.onePixelFormat);
        }

        if (intResultY < 0)
        {
            int opYresult = -1 * intResultY;
            opYresult -= (opYresult % BGAbstractScrollController.onePixelFormat);
            intResultY = -1 * opYresult;
        }
        else
        {
            intResultY -= (intResultY % BGAbstractScrollController.onePixelFormat);
        }

        result.x = (float)intResultX / (float)BGAbstractScrollController.numCls;
        result.y = (float)intResultY / (float)BGAbstractScrollController.numCls;

        result.x = result.x + BGAbstractScrollController.baseX;
        result.y = result.y + BGAbstractScrollController.baseY;

        return result;
    }

    public Vector3 getCurrentCameraPosition()
    {
        // Needs setBGScrollCamera to have run first, since bgCamera starts null.
        return this.bgCamera.BaseCamera.transform.position;
    }
} 
