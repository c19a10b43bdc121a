using System;
using UnityEngine;
using TMPro;

namespace L2Menu
{
	/// <summary>
	/// フォントアセットセッティングコンポーネント
	/// </summary>
	[System.Serializable]
	public class FontSetObjectTMP:MonoBehaviour
    {
		/// <summary>
		/// 国ごとのフォットセット
		/// </summary>
		public TMPSets[] fonntAssets;
    }

	/// <summary>
	/// 国ごとのフォント用クラス
	/// </summary>
	[System.Serializable]
	public class TMPSets
	{
		/// <summary>
		/// TextMeshPROのアセット
		/// </summary>
		[Tooltip("TextMeshPROのアセット")]
		public TMP_FontAsset tmpassets;
		/// <summary>
		/// アラビア文字かのフラグ。チェックでアラビア文字（内部で右書きにするためのもの
		/// </summary>
		[Tooltip("アラビア文字かのフラグ。チェックでアラビア文字（内部で右書きにするためのもの")]
		public bool Arabian;
	}
}
