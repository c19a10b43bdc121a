/*
 * Runs system startup as a coroutine started on the first Update. It steps through awakeInit,
 * startInit and firstLoadingFunc every 0.1 seconds, retrying each until it returns true. While
 * awakeInit fails, its response code selects the dialog input Update handles. setSystemObject must
 * be called before the first Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using L2Base;

public class L2SystemInitializer : MonoBehaviour {
	private L2System sys;
	private L2SystemCore syscore;
	private int initSta;
	private int sta, dialogSta;
	// Use this for initialization
	public void setSystemObject(L2System l2system, L2SystemCore l2syscore) {
		sys = l2system;
		syscore = l2syscore;
		initSta = 0;
		dialogSta = 0;
	}
	IEnumerator initL2System() {
		bool initloop = true;
		while (initloop) {
			switch (initSta) {
			case 0:
				if (sys.awakeInit ()) {
					initSta++;
					dialogSta = 0;
				} else {
					// 1 means a dialog any ok or cancel answers with 0; 2 means a two-choice
					// dialog.
					dialogSta = sys.getAwakeInitResponse ();
				}
				break;
			case 1:
				if (sys.startInit ()) {
					initSta++;
				}
				break;
			case 2:
				if (syscore.firstLoadingFunc ()) {
					initSta++;
					// Moving sta past 1 makes Update stop this coroutine and destroy the object.
					sta++;
				}
				break;
			default:
				initloop = false;
				break;
			}
			yield return new WaitForSeconds (0.1f);
		}
		//終了処理
		yield return null;
	}
	void Update () {
		switch (sta) {
		case 0:
			sta++;
			StartCoroutine ("initL2System");
			break;
		case 1:
			switch (dialogSta) {
			case 0:
				break;
			case 1:
				if (sys.getL2Keys (L2KEYS.ok, KEYSTATE.DOWN) || sys.getL2Keys (L2KEYS.cancel, KEYSTATE.DOWN)) {
					sys.setAwakeInitResponse (0);
				}
				break;
			// Left, right and ok go to getErrorDialogue2KeyRet; when it returns true, the current
			// choice answers 1 or 0. Cancel answers 0 at once.
			case 2:
				bool kret = false;
				if (sys.getL2Keys (L2KEYS.left, KEYSTATE.DOWN)) {
					kret = sys.getErrorDialogue2KeyRet (L2KEYS.left);
				} else if (sys.getL2Keys (L2KEYS.right, KEYSTATE.DOWN)) {
					kret = sys.getErrorDialogue2KeyRet (L2KEYS.right);
				} 
				if (sys.getL2Keys (L2KEYS.ok, KEYSTATE.DOWN)) {
					kret = sys.getErrorDialogue2KeyRet (L2KEYS.ok);
				} else if (sys.getL2Keys (L2KEYS.cancel, KEYSTATE.DOWN)) {
					sys.setAwakeInitResponse (0);
				}
				if (kret) {
					if (sys.getErrorDialogue2Choice()) {
						sys.setAwakeInitResponse (1);
					} else {
						sys.setAwakeInitResponse (0);
					}
				}
				break;
			}
			break;
		default:
			//コルーチンの停止
			StopCoroutine ("initL2System");
			Destroy (gameObject);
			break;
		}
	}
}
