/*
 * Serializable pair of an animation object and the depth used to show it.
 */
namespace L2Base {
    //　アニメデータベース用アニメ単位情報クラス
    [System.Serializable]
    public class AnimeBase
    {
        public UnityEngine.GameObject AnimeData;     //　アニメデータオブジェクト
        public float zpos;                           //　表示時のｚ座標（奥行き）
    }
}
