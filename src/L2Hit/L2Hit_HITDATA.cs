using System;
using UnityEngine;

/// <summary>
/// HITデータとゲームシステムのやり取りバッファ
/// </summary>
namespace L2Hit
{
	/// <summary>
	/// ヒットバッファ（構造体
	/// </summary>
	public struct HITBUFFER
    {
		/// <summary>
		/// ヒットデータ保存用
		/// </summary>
        public HITDATA[] data;

		/// <summary>
		/// バッファの最大数用変数
		/// </summary>
        public int max;
		/// <summary>
		/// ヒットバッファのカウンター
		/// </summary>
        public int count;

		/// <summary>
		/// 構造体のコンストラクタ
		/// </summary>
		/// <param name="num"></param>
		public HITBUFFER(int num)
        {
            // count starts at 0 and max equals the array length; callers must keep count within
            // max.
            max = num;
            count = 0;
            data = new HITDATA[num];
        }
    }

	/// <summary>
	/// ヒットオブジェクトのフラグ保存用定数
	/// </summary>
	public static class HITELEMENT
	{
		/// <summary>
		/// プレイヤーヒットオブジェクトのフラグ
		/// </summary>
		public static UInt32 PLAYER { get { return 0x10000000; } }
		/// <summary>
		/// 敵ヒットオブジェクトのフラグ
		/// </summary>
		public static UInt32 ENEMY { get { return 0x20000000; } }
		/// <summary>
		/// イベントヒットオブジェクトのフラグ
		/// </summary>
		public static UInt32 EVENT { get { return 0x40000000; } }


		/// <summary>
		/// ヒット判定の有無確認フラグ
		/// </summary>
		public static UInt32 HIT { get { return 0x00000001; } }
		/// <summary>
		/// 攻撃ステータスのフラグ（テレポート防止。未使用）
		/// </summary>
		public static UInt32 ATTACK { get { return 0x00000002; } }
		/// <summary>
		/// 防御ステータスのフラグ（テレポート防止。未使用）
		/// </summary>
		public static UInt32 DEFNSE { get { return 0x00000004; } }
		/// <summary>
		/// 通常の攻撃ステータス
		/// </summary>
		public static UInt32 ATK_NORMAL { get { return 0x00000008; } }
		/// <summary>
		/// 雷撃攻撃
		/// </summary>
		public static UInt32 ATK_THUNDER { get { return 0x00000010; } }
		/// <summary>
		/// 燃撃攻撃
		/// </summary>
		public static UInt32 ATK_FIRE { get { return 0x00000020; } }
		/// <summary>
		/// thornオブジェクトの棘が出ている状態
		/// </summary>
		public static UInt32 NEEDLE_UP { get { return 0x00000040; } }
		/// <summary>
		/// thornオブジェクトの棘が引っ込んでる状態
		/// </summary>
		public static UInt32 NEEDLE_DOWN { get { return 0x00000080; } }
		/// <summary>
		/// 左に引っ込んでる状態（未使用）
		/// </summary>
		public static UInt32 NEEDLE_LEFT { get { return 0x00000100; } }
		/// <summary>
		/// 右に引っ込んでる状態（未使用）
		/// </summary>
		public static UInt32 NEEDLE_RIGHT { get { return 0x00000200; } }
		/// <summary>
		/// プレイヤーの攻撃オブジェクトの区別（未使用）
		/// </summary>
		public static UInt32 MAIN_WEAPON { get { return 0x00000400; } }
		/// <summary>
		/// プレイヤーの攻撃オブジェクトの区別（未使用）
		/// </summary>
		public static UInt32 SUB_WEAPON { get { return 0x00000800; } }
		/// <summary>
		/// 地形すり抜けイベントに発動させない
		/// </summary>
		public static UInt32 DONT_OPPCALL { get { return 0x00001000; } }
		/// <summary>
		/// プレイヤーダメージタイプの選択
		/// </summary>
		public static UInt32 TRAP_DAMAGE { get { return 0x00002000; } }
		/// <summary>
		/// エリアヒットオブジェクトのフラグ
		/// </summary>
		public static UInt32 AREA { get { return 0x00004000; } }
		/// <summary>
		/// フラグ無し
		/// </summary>
		public static UInt32 NONE { get { return 0x00000000; } }

	}

}
