using UnityEngine;

namespace L2Base
{
	//デバッグ用の音を鳴らす
	public class L2DebugSounds : MonoBehaviour {
		[SerializeField]public AudioClip[] sounds;
		AudioSource soundPLayer;

		// Use this for initialization
		void Start () {
		}

		// Update is called once per frame
		void Update () {
		}

		/// <summary>
		/// Must run before playL2DebugSE, otherwise soundPLayer is null.
		/// </summary>
		public void Init () {
			soundPLayer = this.GetComponent<AudioSource> () as AudioSource;
		}
		/// <summary>
		/// no must be a valid index into sounds, or an IndexOutOfRangeException is thrown. Setting
		/// the clip restarts playback from the beginning.
		/// </summary>
		public void playL2DebugSE(int no)
		{
			soundPLayer.clip = sounds [no];
			soundPLayer.Play ();
		}
	}
}
