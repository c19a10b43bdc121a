using UnityEngine;

/// <summary>
/// フォントアセットセッティングコンポーネント
/// </summary>
public class FontSetObject:MonoBehaviour
{
	/// <summary>
	/// フォット
	/// </summary>
    public Font[] fonts;
}
