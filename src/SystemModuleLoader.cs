/*
 * Drives the boot screen. After wait_time milliseconds it applies the resolution and starts the
 * logo; while waiting, stop_flag can hold back the rest of Update. When the logo ends, a coroutine
 * loads scene index 1 with activation held. Completion animations play once loading and Steam init
 * are both done, and the scene activates when they finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SystemModuleLoader : MonoBehaviour {
	public Animator logoAnime;
	public Animator progressBar;
	public AudioSource logoSound;
	public RenderTexture[] textures;
	private int sta;
	private L2SystemCore sysCore;
	private L2Base.L2System sys;
	private bool loadStart;
	private AsyncOperation aop;

	private void Awake () {
		sta = 0;
		loadStart = false;
		Cursor.visible = false;
		progressBar.speed = 0.0f;
		logoAnime.speed = 0.0f;
		Application.targetFrameRate = 60;

		ils = new InitLOadSupport (out wait_time, out stop_flag);
		initScreenSize = false;
		start_time = System.DateTime.Now.Ticks;
	}

	//ローディングスタート
	public void startModuleLoading(L2SystemCore sc) {
		sysCore = sc;
		sys = sysCore.L2Sys;
		loadStart = true;
	}

	private InitLOadSupport ils;
	private bool initScreenSize;
	private long start_time;
	private int wait_time;
	private bool stop_flag;

	// Update is called once per frame
	void Update () {
		if (!initScreenSize) {
			// Ticks are 100 nanoseconds, so dividing by 10000 gives milliseconds.
			if ((System.DateTime.Now.Ticks - start_time) / 10000 > wait_time) {
				ils.setLoadL2Resolution ();
				initScreenSize = true;
				logoAnime.speed = 1.0f;
				logoSound.Play ();
			}
			if (stop_flag) {
				return;
			}
		}
		switch (sta) {
		//ロゴ表示
		case 0:
			AnimatorStateInfo ani = logoAnime.GetCurrentAnimatorStateInfo (0);
			if (ani.normalizedTime >= 1.0f) {
				logoAnime.Play ("logoWait");
				progressBar.speed = 1.0f;
				StartCoroutine ("loadingSystem");
				sta++;
			}
			break;
		//ローディング中
		case 1:
			break;
		case 2:
			if (!SteamManager.Initialized) break;
			StopCoroutine ("loadingSystem");
			logoAnime.Play ("logoComp");
			progressBar.Play ("loadComp");
			sta++;
			break;
		//シーン切り替え
		case 3:
			AnimatorStateInfo anib = logoAnime.GetCurrentAnimatorStateInfo (0);
			if (anib.normalizedTime >= 1.0f) {
				// Activation was held so the new scene waits for the completion animation to
				// finish.
				aop.allowSceneActivation = true;
				sta++;
			}
			break;
		default:
			break;
		}
	}

	IEnumerator loadingSystem () {
		aop = SceneManager.LoadSceneAsync (1);
		aop.allowSceneActivation = false;
		
		int count = textures.Length;
		for (int i = 0; i < count; i++) {
			// Clears each render texture to black, one every 0.1 seconds.
			Graphics.SetRenderTarget (textures [i]);
			GL.Clear (true, true, Color.black);
			yield return new WaitForSeconds (0.1f);
		}

		// With activation held, Unity stops load progress at 0.9, so this marks loading as done.
		while (aop.progress < 0.9f) {
			yield return new WaitForSeconds (0.1f);
		}
		sta = 2;
		yield return null;
	}
}
