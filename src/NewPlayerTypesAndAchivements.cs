/*
 * Declares the nested enums and structs that the partial player class uses to track floor
 * condition, jump phase, movement direction, environment, motion state and facing, plus three
 * player helpers: clearing particles, a per-frame update that skips its first frame, and editor
 * gizmos that outline the hit box. AchivementManager builds its achievement list from the ACH_ID
 * enum names and sets each flag from l2sys.readZissekiData. When Steam is initialized, it
 * registers Steam callbacks and requests current stats, and the reply overwrites the local flags
 * and values. setAchivement and setUserStats write through to Steam and store immediately.
 * CommentComponent only holds a multiline text note on a GameObject.
 */
using System;
using System.IO;
using UnityEngine;
using Steamworks;

using L2Base;
using L2Base.Charcter;
using L2Task;

/// <summary>
/// プレイヤー情報(アニメーション・移動・姿勢変化など,プレイヤーキャラ制御)
/// </summary>
public partial class NewPlayer : L2TaskSystemBase
{
	//Enum member
	/*
	 * 地形・移動情報
	 * 
	 * 主に移動と床状態の整合に使用
	 * 
	 * NORMAL:通常
	 * ICE:滑る
	 * SNOW:遅くなる
	 */
	protected enum FOOT_CONDITION
	{
		NORMAL,
		ICE,
		SNOW,
		WATER,
		POISON,
	}

	/*
	 * ジャンプ状態
	 * 
	 * NON:通常(ジャンプしていない)
	 * START:ジャンプ始まり
	 * UP1:上昇前半
	 * UP2:上昇後半
	 * TOP:最上部
	 * DOWN:下降中(たた)
	 * END:着地モーション
	 */
	protected enum JUMP_ANIME
	{
		NON,
		START,
		UP1,
		UP2,
		TOP,
		DOWN,
		END
	}

	/*
	 * ジャンプ状態
	 * 
	 * JP_NON:ジャンプ目前(ジャンプしていない)
	 * JP_UP:上昇中
	 * JP_TOP:上下境目
	 * JP_DOWN:下降中
	 */
	protected enum JUMP_MODE
	{
		NON,
		UP,
		TOP,
		DOWN,
	}


	/*
	 * 移動情報
	 * 
	 * STOP:移動してない
	 * LEFT:左へ移動中
	 * RIGHT:右へ移動中
	 * UP:上へ移動中(梯子内にいる状態のみ変更)
	 * DOWN:下へ移動中(梯子内にいる状態のみ変更)
	 */
	protected enum MOVE_MODE
	{
		STOP,
		LEFT,
		RIGHT,
		UP,
		DOWN,
	}

	// 環境ステータス
	protected enum ENV_MODE
	{
		NORMAL,	//通常マップ
		WATER,	//水中

		MAGMA,	//X:溶岩ダメージ
		SNOW,	//X:雪地帯(スロー)

		P_WATER,//X:水中(エアー)
		P_MAGMA,//X:溶岩(パワー)
		POISON,	//X:ポイズン

		GUS,	//X:風フィールド
		BARRIAR,//X:壁

		DEATH_BEAM,//X:ビーム(ダメージ)

		ZERO_G,	//X:無重力(ジャンプ回数増)
		CURRY,	//ごく微少の確率で辛いモードになる。一定時間で戻る

		LOW_GUS,//X:スロー風フィールド
		LOW_AIR,//X:低気圧
		POISON_GUS,//X:致死性低気圧

		LOW_TEMP,//X:低温
	}



	//プレイヤーのモーション情報
	public enum PLAYER_MST
	{
		WALK,//歩き
		DOWN,//しゃがみ
		DROPDOWN,//落下攻撃
		LADDER,//梯子
		LADDERTOP,// 梯子上
		JUMP,// ジャンプ
		SCROLL,// 魔法詠唱
		SQW,//状態ごとの攻撃モーション
		DMG,//ダメージ
		DEAD,//倒れる
		GATE,//ゲート使用
		WEIGHT, // フックショット重量演出
		WATER,	// 水面かがみ
		STAIRS,	// 階段
		GLAP, // グラ
		GLAPWAIT,
		GLAPJUMP,
		GLAPSLID,
		SLIDE,	// スライディング(床タイプすでに変更済み)
		SLIP,	// スリップダメージ(床タイプ変更はここまで)
		GETITEM,// 取得(ここまでは毎回リセットされる位置情報ではない)
		USEITEM,// 道具使用
		GRAILWARP,// グラルワープ
		PRESS,// 圧縮


		HANGMAN,
		ANIME_MODE,
		LADDER_TOP_WAIT,
		EVENTWAIT,
		UNITY_MODE,
		WARP_ACTION,
		WARP_ACTION_FADE,
		GETITEM_J,
		BARRIER_DEAD,
		POP,
	};
	public enum LOOK_MODE
	{
		LEFT,
		RIGHT,
		UD,
	}

	protected enum SLOPE_TYPE
	{
		NONE,
		LEFT,
		RIGHT,
		UP,
	}

	public delegate void playerSetHit(int no);
	protected struct WEAPONID
	{
		public uint w_id;
		public playerSetHit sethit;
		public int serial;
	}

	protected struct ANIMEERR
	{
		public PLAYERANIME animERR;
		public bool attack;
		public bool block;
		public bool sqw;
		public bool whip;
		public LOOK_MODE look;
		public int serial;
	}

	[Serializable]
	public struct CostumeSet
	{
		public GameObject head;
		public GameObject body;
		public GameObject leg;
		public GameObject shield;
		[Space]
		public GameObject menuAnime;
		public GameObject pauseAnime;
		public GameObject warpWaitAnime;
		public GameObject warpActionAnime;
	};

	/// <summary>
	/// Stops and clears the first ptclsCount entries of ptcls, passing true so child particle
	/// systems are included, then calls sysMain.initFairySystem.
	/// </summary>
	public void clearAllParticles()
	{
		for (int i = 0; i < ptclsCount; i++)
		{
			ptcls[i].Stop(true);
			ptcls[i].Clear(true);
		}
		sysMain.initFairySystem();
	}
	// 使用中?
	public bool isUsingAnimeActive() { return usingAnimeActive; }

	private void Update()
	{
		// firstRan makes the first Update call return early, so pani.callAdherePart first runs on
		// the second frame.
		if (firstRan)
		{
			firstRan = false;
			return;
		}
		pani.callAdherePart();
	}



	//デバッグ用ー当たり判定描画
	private void OnDrawGizmos()
	{
		//保険表示
		Vector3 vv = transform.position;
		// The cube is raised by playerHalf.y, so it is centred half a body height above
		// transform.position and spans the full playerHalf * 2 box.
		vv.y += playerHalf.y;
		Gizmos.color = new Color(0.5f, 1.0f, 0.0f, 0.8f);
		Gizmos.DrawCube(vv, playerHalf * 2);

		//normalライン表示
		Gizmos.color = new Color(0.5f, 0.0f, 1.0f, 0.8f);
		Vector3 v1, v2;
		// Both ends share each x value, so every segment is vertical and runs from
		// floatPosBuffer.y up to y + 10. The z offset of -2 draws it in front of the player. The
		// first line marks the right edge (x + playerHalf.x) and the second marks the left edge.
		v1 = v2 = floatPosBuffer;
		v1.x = floatPosBuffer.x + playerHalf.x;
		v2.x = floatPosBuffer.x + playerHalf.x;
		v1.y += 10f;
		v1.z += -2f;
		v2.z += -2f;
		Gizmos.DrawLine(v1, v2);

		v1.x = floatPosBuffer.x - playerHalf.x;
		v2.x = floatPosBuffer.x - playerHalf.x;
		Gizmos.DrawLine(v1, v2);
	}


}

public class AchivementManager
{
	Steamworks.CGameID m_GameID;
	protected Steamworks.Callback<UserStatsReceived_t> m_UserStatsReceived;
	protected Steamworks.Callback<UserStatsStored_t> m_UserStatsStored;
	protected Steamworks.Callback<UserAchievementStored_t> m_UserAchievementStored;
	protected Achivements[] achList;
	protected UserStats[] staList;
	protected int achNums;
	protected int staNums;

	protected L2SystemCore sysCore;
	protected L2System l2sys;

	public AchivementManager(L2SystemCore l2syscore)
	{
		sysCore = l2syscore;
		l2sys = sysCore.L2Sys;

		// The lists are built before the Steam check, so getAchivementData and getAchivementFlag
		// still work from local data when Steam is not available.
		makeAchivementList();
		makeStatsList();

		// Without Steam, no callbacks are registered and no stats are requested, and setAchivement
		// and setUserStats return false.
		if (!SteamManager.Initialized) { return; }
		m_GameID = new Steamworks.CGameID(Steamworks.SteamUtils.GetAppID());

		m_UserStatsReceived = Steamworks.Callback<Steamworks.UserStatsReceived_t>.Create(new Steamworks.Callback<Steamworks.UserStatsReceived_t>.DispatchDelegate(OnUserStatsReceived));
		m_UserStatsStored = Steamworks.Callback<Steamworks.UserStatsStored_t>.Create(new Steamworks.Callback<Steamworks.UserStatsStored_t>.DispatchDelegate(OnUserStatsStored));
		m_UserAchievementStored = Steamworks.Callback<Steamworks.UserAchievementStored_t>.Create(new Steamworks.Callback<Steamworks.UserAchievementStored_t>.DispatchDelegate(OnAchievementStored));
		// Stats are requested only if a GameObject named "SteamAPI" exists. Its SteamManager is
		// enabled first, and the reply arrives asynchronously in OnUserStatsReceived.
		GameObject o = GameObject.Find("SteamAPI");
		if (o != null)
		{
			SteamManager s = o.GetComponent<SteamManager>();
			s.enabled = true;
			SteamUserStats.RequestCurrentStats();
		}
	}

	public class Achivements
	{
		public string ach_id;
		public bool achieved;
	};
	/// <summary>
	/// Declaration order sets each value's index, and that index is used both as the achList slot
	/// and as the readZissekiData argument. Each name string is passed to Steam as the achievement
	/// API name, so reordering or renaming a member changes both mappings.
	/// </summary>
	public enum ACH_ID
	{
		ACH_B1_FAFNIL,
		ACH_B2_VRITLA,
		ACH_B3_KUYATA,
		ACH_B4_ATENLA,
		ACH_B5_JORMUNGAND,
		ACH_B6_ANU,
		ACH_B7_SULTR,
		ACH_B8_ECHIDNA,
		ACH_B9_HEL,
		AHC_B10_LASTBOSS,

		ACH_I1_HOLYGRAIL,
		ACH_I2_CRAW,
		ACH_I3_FEATHER,
		ACH_I4_LAMP,
		ACH_I5_PICTORIAL,
		ACH_I6_FEATURE,
		ACH_I7_FEBRA,
		ACH_I8_CLAYDOLL,

		ACH_C1_ITEMCOMP,
		ACH_C2_KEYFAIRY,
		ACH_C3_SOFTWARE,
		ACH_C4_CATALOGUE,

		ACH_E1_PANISH,
		ACH_E2_HARD,
		ACH_E3_HARDACTIVE,
		ACH_E4_MOLBULK,
		ACH_E5_FAIRY,
		ACH_E6_IGLANAMAP,
		ACH_E7_LAGNAROK,
		ACH_E8_CLOTHBOX,
		ACH_E9_FAIRYQUEEN,
		ACH_E10_SPACE,
		ACH_E11_FUNERAL,
		ACH_E12_RESCUE,
		ACH_E13_BEYOND,
		ACH_E14_ENTERBEYOND,
		ACH_E15_BLOOD,
		ACH_E16_CLEAR,
		ACH_E17_CLEARHARD,
		ACH_E18_ALLCOMPLETE,

		ACH_A1_ONEHAND,
		ACH_A2_ONEHANDHARD,

		ACH_J1_NEBLU1,
		ACH_J2_NEBLU2,
		ACH_J4_HEIMDALL,
		ACH_J5_WIG,
		ACH_J6_PICTURE,
	};

	public class UserStats
	{
		public string sta_id;
		public float sta_value;
	}
	/// <summary>
	/// Only NONE is declared, so makeStatsList creates one entry at index 0 with id "NONE" and
	/// value -1.
	/// </summary>
	public enum STA_ID
	{
		NONE = -1,
	}

	public void makeAchivementList()
	{
		string[] names = Enum.GetNames(typeof(AchivementManager.ACH_ID));

		achNums = names.Length;
		achList = new Achivements[achNums];

		for (int i = 0; i < achNums; i++)
		{
			achList[i] = new Achivements();
			achList[i].ach_id = names[i];
			// Any nonzero value counts as achieved, and zero counts as not achieved.
			if (l2sys.readZissekiData(i) != 0)
			{
				achList[i].achieved = true;
			}
			else
			{
				achList[i].achieved = false;
			}
		}
	}
	public void makeStatsList()
	{
		string[] names = Enum.GetNames(typeof(STA_ID));

		staNums = names.Length;
		staList = new UserStats[staNums];

        for (int i = 0; i < staNums; i++)
        {
			staList[i] = new UserStats();
            staList[i].sta_id = names[i];
			// -1 marks a value that has not been read from Steam, and it is also the value used
			// when GetStat fails.
			staList[i].sta_value = -1;
        }
	}

	/// <summary>
	/// Returns null for an id outside 0..achList.Length-1 instead of throwing an exception.
	/// </summary>
	public Achivements getAchivementData(int id)
	{
		if(id<0 || id >= achList.Length)
		{
			return null;
		}
		return achList[id];
	}



	void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if (!SteamManager.Initialized)
			return;
		// Callbacks for other app IDs are ignored.
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			if (pCallback.m_eResult == EResult.k_EResultOK)
			{
				Debug.Log("Received stats and achievements from Steam\n");

				if (achList != null)
				{
					foreach (Achivements achievement in achList)
					{
						// The Steam value overwrites the local flag either way. An achievement
						// that readZissekiData marked as achieved becomes false if Steam reports
						// it as not achieved or the lookup fails.
						bool ret = SteamUserStats.GetAchievement(achievement.ach_id, out achievement.achieved);
						if (!ret)
						{
							achievement.achieved = false;
						}
					}
				}
				if (staList != null)
				{
					foreach (UserStats stats in staList)
					{

						bool ret = SteamUserStats.GetStat(stats.sta_id, out stats.sta_value);
						if (!ret)
						{
							stats.sta_value = -1;
						}
					}
				}
				// Runs only after both lists reflect the values Steam returned.
				sysCore.checkAllAchevements();
            }
			else
			{
				Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
			}
		}
	}
	void OnUserStatsStored(UserStatsStored_t pCallback)
	{
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			if (pCallback.m_eResult == EResult.k_EResultOK)
			{
				Debug.Log("StoreStats - success");
			}
			else if (pCallback.m_eResult == EResult.k_EResultInvalidParam)
			{
				Debug.Log("StoreStats - some failed to validate");
				// If Steam rejects some stored values, a successful received callback is built
				// here so that the current Steam values are read back into achList and staList.
				UserStatsReceived_t callback = new UserStatsReceived_t();
				callback.m_eResult = EResult.k_EResultOK;
				callback.m_nGameID = (ulong)m_GameID;
				OnUserStatsReceived(callback);
			}
			else
			{
				Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
			}
		}
	}
	void OnAchievementStored(UserAchievementStored_t pCallback)
	{
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			// A max progress of zero indicates a full unlock; any other value is a progress
			// notification.
			if (pCallback.m_nMaxProgress == 0)
			{
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			}
			else
			{
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
	}



	public bool setAchivement(int achId)
	{
		if (achList == null || achId < 0 || achId >= achList.Length) { return false; }
		if (!SteamManager.Initialized) { return false; }
		bool get;
		bool result = SteamUserStats.GetAchievement(achList[achId].ach_id, out get);
		if (result)
		{
			// The local flag is set whenever Steam knows the achievement, even if it was already
			// unlocked. For example, if index 3 is already unlocked on Steam, achList[3].achieved
			// becomes true but the method returns false, so true means only a new unlock that has
			// been sent and stored.
			achList[achId].achieved = true;
			//二回同じものはいらない
			if (get) { return false; }

			SteamUserStats.SetAchievement(achList[achId].ach_id);
			SteamUserStats.StoreStats();
			return true;
		}
		// If Steam does not recognise the achievement name, the local flag is left unchanged.
		return false;
	}

	/// <summary>
	/// Indexes achList directly, so id must be between 0 and achList.Length - 1.
	/// </summary>
	public bool getAchivementFlag(int id)
	{
		return achList[id].achieved;
	}

	public bool setUserStats(int statsId, float stat)
	{
		if (staList==null || statsId < 0 || statsId >= staList.Length) { return false; }
		if (!SteamManager.Initialized) { return false; }
		// The local value is updated before the Steam lookup, so it changes even when GetStat
		// fails and the method returns false.
		staList[statsId].sta_value = stat;

		float statget;
		bool result = SteamUserStats.GetStat(staList[statsId].sta_id, out statget);
		if (result)
		{
			SteamUserStats.SetStat(staList[statsId].sta_id, stat);
			SteamUserStats.StoreStats();
			return true;
		}
		return false;
	}
}

/// <summary>
/// Holds free text that is edited in the Unity inspector through a multiline field.
/// </summary>
public class CommentComponent : MonoBehaviour
{
	[Multiline]
	public string comment;
}
