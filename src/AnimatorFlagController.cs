/*
 * Lets animation events apply one of several stored flag sets through setEffectFlag, using the
 * L2System found on the SystemMain object at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using L2MobTask;
using L2Task;
using L2Flag;
using L2Base;

public class AnimatorFlagController : MonoBehaviour {
	[Tooltip("反映させるフラグですが、一つのコンポーネントでフラグセットを複数持つことができ、setEffectFlagで呼び出す時にセット番号を指定出来ます。")]
	public AnimatorEffectFlag[] animatorFlags;

	L2Base.L2System sys;

	void Start () {
		L2SystemCore core = GameObject.Find ("SystemMain").GetComponent<L2SystemCore> ();
		sys = core.L2Sys;
	}

	/// <summary>
	/// setNo indexes animatorFlags directly, so it must be within range.
	/// </summary>
	public void setEffectFlag(int setNo) {
		sys.setEffectFlag (animatorFlags[setNo].effectFlag);
	}

	[System.Serializable]
	public struct AnimatorEffectFlag {
		[Tooltip("何時ものエフェクトフラグです。")]
		public L2FlagBoxEnd[] effectFlag;
	}
}
