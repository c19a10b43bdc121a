/*
 * Handles sound animation events by matching the event's string against the GameObject names of
 * EnvSEPlayer components on this object and its children. Every player with that name then has its
 * volume set, or is played, stopped or faded. The list is gathered at Start and gathered again by
 * any call while it is empty, and OnDestroy stops all players and clears the list.
 */
using UnityEngine;
using UnityEngine.UI;
using L2MobTask;
using L2Task;
using L2Base;

public class AnimatorSEManager : MonoBehaviour {
	private EnvSEPlayer[] envSeContainer;
	private int seCnt;

	void Start () {
		envSeContainer = this.GetComponentsInChildren<EnvSEPlayer> ();
		seCnt = envSeContainer.Length;
	}
	private void _setsevol(EnvSEPlayer env, float sevol) {
		env.Volume = sevol;
	}
	/// <summary>
	/// Re-scans only while no player has been found, so an event that fires before Start, or after
	/// players appear under an object that had none, still finds them; a non-empty list is not
	/// refreshed.
	/// </summary>
	private void checkSeInit() {
		if (seCnt == 0) {
			envSeContainer = this.GetComponentsInChildren<EnvSEPlayer> ();
			seCnt = envSeContainer.Length;
		}
	}

	public void setSeVol(AnimationEvent anmEv) {
		string	seIDstr = anmEv.stringParameter;
		float vol = anmEv.floatParameter;

		checkSeInit ();

		for (int i=0; i<seCnt; i++) {
			EnvSEPlayer player = envSeContainer [i];
			if (player.name.Equals (seIDstr)) {
				_setsevol (player, vol);
			}
		}
	}
	public void playSE(string seName) {

		checkSeInit ();

		for (int i=0; i<seCnt; i++) {
			EnvSEPlayer player = envSeContainer [i];
			if (player.name.Equals(seName)) {
				player.play ();
			}
		}
	}
	public void stopSE(string seName) {

		checkSeInit ();

		for (int i=0; i<seCnt; i++) {
			EnvSEPlayer player = envSeContainer [i];
			if (player.name.Equals (seName)) {
				player.stop ();
			}
		}
	}
	private void _fadeinSe(EnvSEPlayer env, int fade_time, float targetVol) {
		if (env.isFadingIn()) {
			//	既にフェードイン中。2重にフェードインしない
			return;
		}
		env.fadeIn (fade_time, targetVol, 0);
	}

	/// <summary>
	/// From the event, the string picks the player, the int is the fade time and the float the
	/// target volume. A player already fading in is left alone so its fade is not restarted.
	/// </summary>
	public void fadeinSe(AnimationEvent anmEv) {
		string	seIDstr = anmEv.stringParameter;
		int fade_time = anmEv.intParameter;
		float targetVol = anmEv.floatParameter;

		checkSeInit ();

		for (int i = 0; i < seCnt; i++) {
			EnvSEPlayer player = envSeContainer [i];
			if (player.name.Equals (seIDstr)) {
				_fadeinSe (player, fade_time, targetVol);
			}
		}
	}
	private void _fadeoutSe(EnvSEPlayer env, int fade_time, float targetVol) {
		if (env.isFadingOut()) {
			//	既にフェードアウト中。2重にフェードアウトしない
			return;
		}
		env.fadeOut (fade_time, targetVol, true, false);
	}
	public void fadeoutSe(AnimationEvent anmEv) {
		string	seIDstr = anmEv.stringParameter;
		int fade_time = anmEv.intParameter;
		float targetVol = anmEv.floatParameter;

		checkSeInit ();

		for (int i = 0; i < seCnt; i++) {
			EnvSEPlayer player = envSeContainer [i];
			if (player.name.Equals (seIDstr)) {
				_fadeoutSe (player, fade_time, targetVol);
			}
		}
	}
	public void stopAllSe() {
		checkSeInit ();

		for (int i = 0; i < seCnt; i++) {
			EnvSEPlayer player = envSeContainer [i];
			player.stop ();
		}
	}

	private void OnDestroy()
	{
		stopAllSe ();
		for (int i = 0; i < seCnt; i++) {
			envSeContainer [i] = null;
		}
	}

	public void startScreenShake(int prmId) {
		//	なにもできない
	}
}
