namespace mapDataControl
{
    /// <summary>
    /// 背景メッシュの定義です。
    /// </summary>
    public class BGMeshController
    {
        /// <summary>
        /// メッシュの属性フラグ(L2Math.MyBoxCastのlayerに渡す値)
        /// </summary>
        public enum MESHATTRIBUTEFLAG : uint
        {
            BLOCK = 8192,   // 地形(layer 13)
        }
    }
}
