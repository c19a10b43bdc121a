namespace L2MobTask
{
    /// <summary>当たり判定位置の定義</summary>
    public static class HitPoint
    {
        /// <summary>GroundCharacter.setCenterHeightModeに渡すCHモード値</summary>
        public static class CenterHeightMode
        {
            /// <summary>高さの半分だけ判定中心を下げる(1:border)</summary>
            public const byte LOCATION_CENTER = 1;
        }
    }
}
