/*
 * Runs a bloom and tonemapping transition as a four-state task kept in sta: 0 waits for CheckFlags
 * to turn true, 1 steps the BloomOptimized values and a tone multiplier toward their targets over
 * actionFrames frames, 2 holds and waits for CheckFlags to turn false, and 3 steps everything back
 * over resetFrames frames. Start looks up the system core, takes the BloomOptimized component and
 * registers the task. Init reads bloom, so it relies on Start having run first. Tone is applied by
 * scaling the key values of the Tonemapping remap curve on the target layer's extCamera.
 */
using UnityEngine;
using L2Flag;
using UnityStandardAssets.ImageEffects;

public class CameraEffectAnimator : L2Task.L2TaskSystemBase
{
	[Tooltip("フラグがONになった時にターゲットへ進むフレーム数")]
	public int actionFrames;
	[Tooltip("フラグがOFFになった時に元に戻す動きのフレーム数")]
	public int resetFrames;
	[Tooltip("発動チェックフラグ")]
	public L2FlagBoxParent[]	CheckFlags;
	[Tooltip("完了後反映フラグ")]
	public L2FlagBoxEnd[]	ActionFlags;
	[Tooltip("リセット後反映フラグ")]
	public L2FlagBoxEnd[] ResetFlags;
	[Tooltip("操作するtonemappingをもったextCameraのあるレイヤ")]
	public BGScrollLayer targetLayer;
	[Tooltip("BloomThreshHoldのターゲット値")]
	public float targetBloomThreshhold;
	[Tooltip("BloomIntensityのターゲット値")]
	public float targetBloomIntensity;
	[Tooltip("BloomSizeのターゲット値")]
	public float targetBloomBlurSize;
	[Tooltip("BloomBlurIterationsのターゲット値。これは発動と同時に反映します。")]
	public int	targetBloomBlurIterations;
	[Tooltip("Tonemappingのカラー目的値。")]
	public float targetToneLevel = 1.0f;
	[Tooltip("Tonemappingのカラー初期倍率。０で黒、１で通常色")]
	public float startToneLevel;
	[Tooltip("初期状態でCheckFlagsがTrueだった場合に終了状態になるのか、アニメをスタートさせるのか。falseでアニメスタート。trueで終了状態。")]
	public bool autoFinish;
	[Tooltip("終了時待機状態でextCameraをOFFにするかどうか。色を通常色に戻すアニメの場合はOFFにした方が良いです。")]
	public bool actedExtCameraFlg;
	[Tooltip("初期状態でextCameraはONかOFFか。色を通常色に戻すアニメの場合はONにします。")]
	public bool initExtCameraFlg = true;

	private float initThreshhold;
	private float initIntensity;
	private float initBlursize;
	private int initBlurIterations;
	private float threshhold;
	private float intensity;
	private float blursize;
	private Tonemapping tonemap;
	private float toneValue;
	private float modValue;
	private AnimationCurve tornCurve;
	private int keyCounts;
	private float[] keyValues;

	private L2SystemCore sysCore;
	private BloomOptimized bloom;
	private int sta;
	private int count;
	private bool colorFlag;

	public override void Init()
	{
		sta = 0;
		// Both frame counts are clamped to at least 1 so the per-frame step divisions in Farst
		// never divide by zero.
		actionFrames = (actionFrames < 1) ? 1 : actionFrames;
		resetFrames = (resetFrames < 1) ? 1 : resetFrames;
		// These baseline values are what state 3 snaps back to when the reset animation ends.
		initThreshhold = bloom.threshold;
		initIntensity = bloom.intensity;
		initBlursize = bloom.blurSize;
		initBlurIterations = bloom.blurIterations;
		tonemap = targetLayer.extCamera.gameObject.GetComponent<Tonemapping>();
		tornCurve = tonemap.remapCurve;
		keyCounts = tornCurve.keys.Length;
		keyValues = new float[keyCounts];
		// The unscaled key values are saved once, so setCurveValue always scales from the
		// originals instead of compounding. For example, a key of 0.8 with toneValue 0.5 gives 0.4
		// on every call, not 0.4 and then 0.2.
		for(int i = 0 ; i < keyCounts ; i++)
		{
			keyValues[i] = tornCurve.keys[i].value;
		}
		modValue = 0;
		// With autoFinish set and the flags already true, the targets are applied at once,
		// ActionFlags are set and the task starts in state 2 without animating.
		if( autoFinish && sys.checkStartFlag(CheckFlags))
		{
			targetLayer.setExtCameraActive(actedExtCameraFlg);
			toneValue = targetToneLevel;
			bloom.threshold = targetBloomThreshhold;
			bloom.intensity = targetBloomIntensity;
			bloom.blurSize  = targetBloomBlurSize;
			bloom.blurIterations = targetBloomBlurIterations;
			setCurveValue();
			sys.setEffectFlag(ActionFlags);
			sta = 2;
		}
		else
		{
			targetLayer.setExtCameraActive(initExtCameraFlg);
			toneValue = startToneLevel;
			setCurveValue();
			sta = 0;
		}
	}

	// Use this for initialization
	void Start () 
	{
		sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
		sys = sysCore.L2Sys;
		bloom = GetComponent<BloomOptimized>();
		sys.setSceneTask(this, 99, true);
	}

	public override bool Back()
	{
		return true;
	}

	private void setCurveValue()
	{
		// AnimationCurve.keys returns a copy, so the edited array has to be assigned back to the
		// curve afterwards.
		Keyframe[] keys = tornCurve.keys;
		for(int i = 0 ; i < keyCounts ; i++)
		{
			keys[i].value = keyValues[i] * toneValue;
		}
		tornCurve.keys = keys;
	}

	public override bool Farst()
	{
		switch(sta)
		{
		case 0:
			if(sys.checkStartFlag(CheckFlags))
			{
				sta = 1;
				count = 0;
				// This is the per-frame delta. For example, a threshold going from 0.5 to 1.0 over
				// 10 frames steps by 0.05.
				threshhold = (targetBloomThreshhold - initThreshhold) / actionFrames;
				intensity = (targetBloomIntensity - initIntensity) / actionFrames;
				blursize = (targetBloomBlurSize - initBlursize) / actionFrames;
				// blurIterations is an int, so it switches at once rather than being interpolated.
				bloom.blurIterations = targetBloomBlurIterations;
				modValue = (targetToneLevel - startToneLevel) / actionFrames;
				// The extCamera is switched on for the whole animation, whatever initExtCameraFlg
				// says.
				targetLayer.setExtCameraActive(true);
				toneValue = startToneLevel;
				setCurveValue();
			}
			break;
		case 1:
			count++;
			// count reaches 1 on the first frame. With actionFrames 10, frames 1 to 9 add a step
			// and frame 10 snaps to the exact targets, which discards any float drift.
			if(count < actionFrames)
			{
				bloom.threshold += threshhold;
				bloom.intensity += intensity;
				bloom.blurSize  += blursize;
				toneValue += modValue;
			}
			else
			{
				sta = 2;
				bloom.threshold = targetBloomThreshhold;
				bloom.intensity = targetBloomIntensity;
				bloom.blurSize  = targetBloomBlurSize;
				toneValue = targetToneLevel;
				targetLayer.setExtCameraActive(actedExtCameraFlg);
				sys.setEffectFlag(ActionFlags);
			}
			setCurveValue();
			break;
		case 2:
			// Reversing starts as soon as the check flags fall, and the reverse deltas are
			// computed from target back to initial.
			if(!sys.checkStartFlag(CheckFlags))
			{
				sta = 3;
				count = 0;
				threshhold = (initThreshhold - targetBloomThreshhold) / resetFrames;
				intensity = (initIntensity - targetBloomIntensity) / resetFrames;
				blursize = (initBlursize - targetBloomBlurSize) / resetFrames;
				bloom.blurIterations = initBlurIterations;
				modValue = (startToneLevel - targetToneLevel) / resetFrames;
				targetLayer.setExtCameraActive(true);
				toneValue = targetToneLevel;
				setCurveValue();
			}
			break;
		case 3:
			count++;
			if(count < resetFrames)
			{
				bloom.threshold += threshhold;
				bloom.intensity += intensity;
				bloom.blurSize  += blursize;
				toneValue += modValue;
			}
			else
			{
				// State 3 ends by restoring the captured initial values, setting ResetFlags and
				// returning to state 0 to wait again.
				sta = 0;
				bloom.threshold = initThreshhold;
				bloom.intensity = initIntensity;
				bloom.blurSize  = initBlursize;
				toneValue = startToneLevel;
				targetLayer.setExtCameraActive(initExtCameraFlg);
				sys.setEffectFlag(ResetFlags);
			}
			setCurveValue();
			break;
		default:
			break;
		}
		return true;
	}

	public override void Final()
	{
		bloom = null;
	}

	public override void Hit()
	{
	}

	public override void pause(int level)
	{
	}
}
