/*
 * Spawns sub-weapon prefabs near the player for testing. Init caches the player's GameObject, and
 * it must run before ActionCharacterFarst, which reads it. On each frame in which bit 5 of the
 * player's actionKeys is set, the prefab chosen by sub is instantiated, and the new SubWeaponBase
 * gets initTask followed by SubWeaponInit with subLevel.
 */
using UnityEngine;
using L2Base;

public class SubWeaponTester : L2MobTask.MoveCharacterBase {
	public enum SUB_TEST {
		SHURIKEN = 0,
		WHEEL_SHURIKEN,
		FLARE_LAUNCHER,
		MAKIBISHI,
		CHAKURAM,
		JABERIN,
		GRANADE,
		GUN,
		POWER_DISK
	}

	/// <summary>
	/// POWER_DISK, like any value without a case, spawns nothing.
	/// </summary>
	public SUB_TEST sub;
	public int subLevel;

	public GameObject ShurikenObj;
	public GameObject WheelShurikenObj;
	public GameObject FlareLauncherObj;
	public GameObject MakibishiObj;
	public GameObject ChakuramObj;
	public GameObject JaberinObj;
	public GameObject GranadeObj;
	public GameObject GunObj;
	public GameObject FlyingDiscObj;

	private GameObject plObj;

	public override void resetActionCharacter(bool total_reset) {
	}

	public override bool ActionCharacterFarst() {
		PLAYEREVENT ev = sys.getPlayerEvent();
		Vector3 myVec = plObj.transform.position;
		// Only SHURIKEN is instantiated at this raised point; the other types spawn at the
		// player's position but still receive myVec, 24 units above the player, as jointPos.
		myVec.y += 24;
		// This runs on every frame in which the bit is set, so one spawn follows another for as
		// long as it stays set.
		if( (ev.actionKeys & ((uint)1 << 5) ) != 0 ) {
			switch( sub ) {
				case SUB_TEST.SHURIKEN:
					GameObject gb = (GameObject)Instantiate (ShurikenObj , myVec , Quaternion.identity);
					SubWeaponBase sb = gb.GetComponent<SubWeaponBase>();
					// initTask is called before SubWeaponInit on every spawned weapon.
					sb.initTask();
					sb.SubWeaponInit( ref myVec, subLevel );
					break;
				case SUB_TEST.WHEEL_SHURIKEN:
					gb = (GameObject)Instantiate (WheelShurikenObj , plObj.transform.position , Quaternion.identity );
					sb = gb.GetComponent<SubWeaponBase>();
					sb.initTask();
					sb.SubWeaponInit( ref myVec, subLevel );
					break;
				case SUB_TEST.FLARE_LAUNCHER:
					gb = (GameObject)Instantiate (FlareLauncherObj , plObj.transform.position , Quaternion.identity );
					sb = gb.GetComponent<SubWeaponBase>();
					sb.initTask();
					sb.SubWeaponInit( ref myVec, subLevel );
					break;
				case SUB_TEST.MAKIBISHI:
					// Here subLevel picks a pattern rather than being passed on: 0 spawns two
					// instances initialized with 0 and 1, and any other value spawns three,
					// initialized with 2, 3 and 4.
					switch( subLevel ) {
						case 0:
							gb = (GameObject)Instantiate (MakibishiObj , plObj.transform.position , Quaternion.identity );
							sb = gb.GetComponent<SubWeaponBase>();
							sb.initTask();
							sb.SubWeaponInit(ref myVec , 0 );
							gb = (GameObject)Instantiate (MakibishiObj , plObj.transform.position , Quaternion.identity );
							sb = gb.GetComponent<SubWeaponBase>();
							sb.initTask();
							sb.SubWeaponInit(ref myVec , 1 );
							break;
						default:
							gb = (GameObject)Instantiate (MakibishiObj , plObj.transform.position , Quaternion.identity );
							sb = gb.GetComponent<SubWeaponBase>();
							sb.initTask();
							sb.SubWeaponInit(ref myVec , 2 );
							gb = (GameObject)Instantiate (MakibishiObj , plObj.transform.position , Quaternion.identity );
							sb = gb.GetComponent<SubWeaponBase>();
							sb.initTask();
							sb.SubWeaponInit(ref myVec , 3 );
							gb = (GameObject)Instantiate (MakibishiObj , plObj.transform.position , Quaternion.identity );
							sb = gb.GetComponent<SubWeaponBase>();
							sb.initTask();
							sb.SubWeaponInit(ref myVec , 4 );
							break;
					}
					break;
				case SUB_TEST.CHAKURAM:
					gb = (GameObject)Instantiate (ChakuramObj , plObj.transform.position , Quaternion.identity );
					sb = gb.GetComponent<SubWeaponBase>();
					sb.initTask();
					sb.SubWeaponInit( ref myVec, subLevel );
					break;
				case SUB_TEST.JABERIN:
					gb = (GameObject)Instantiate (JaberinObj , plObj.transform.position , Quaternion.identity );
					sb = gb.GetComponent<SubWeaponBase>();
					sb.initTask();
					sb.SubWeaponInit( ref myVec, subLevel );
					break;
				case SUB_TEST.GRANADE:
					gb = (GameObject)Instantiate (GranadeObj , plObj.transform.position , Quaternion.identity );
					sb = gb.GetComponent<SubWeaponBase>();
					sb.initTask();
					sb.SubWeaponInit( ref myVec, subLevel );
					break;
				case SUB_TEST.GUN:
					gb = (GameObject)Instantiate (GunObj , plObj.transform.position , Quaternion.identity );
					sb = gb.GetComponent<SubWeaponBase>();
					sb.initTask();
					sb.SubWeaponInit( ref myVec, subLevel );
					break;
				case SUB_TEST.POWER_DISK:
					break;
				default:
					break;
			}
		}
		return true;
	}

	public override bool ActionCharacterBack() {
		return true;
	}

	public override void Init() {
		// Read every frame in ActionCharacterFarst for spawn positions.
		plObj = sys.getPlayer().gameObject;
	}
}
