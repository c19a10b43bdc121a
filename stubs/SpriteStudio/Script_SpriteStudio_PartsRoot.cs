// Stand-in for the SpriteStudio player's part root (Script_SpriteStudio_PartsRoot), written for this project's callers.
using System;
using UnityEngine;
using Library_SpriteStudio;

// Plays the named animations of ListInformationPlay by frame count; nothing is drawn.
public class Script_SpriteStudio_PartsRoot : MonoBehaviour
{
    public enum PlayStyle { NO_CHANGE }

    // One animation: its name and its frame range, FrameStart to FrameEnd, both shown.
    public class InformationPlay
    {
        public string Name;
        public int FrameStart;
        public int FrameEnd;
        // The user data keys of the animation: the frame (from FrameStart) and the part that carries each.
        public UserDataKey[] UserData = new UserDataKey[0];
    }

    public class UserDataKey
    {
        public int Frame;
        public string PartsName = "";
        public KeyFrame.ValueUser.Data Data = new KeyFrame.ValueUser.Data();
    }

    public class DataReferenced
    {
        public AnimationData[] ListNodeAnimationData = new AnimationData[0];
    }

    public class ColorBlendOverwrite
    {
        public KindColorOperation Operation;
        public Color Color;

        public void SetOverall(KindColorOperation operation, ref Color color)
        {
            Operation = operation;
            Color = color;
        }
    }

    // Milliseconds of animation per engine frame; 16 is the callers' normal step, one animation frame.
    private static float frameAddMillSecs = 16f;

    public static void setFrameAddMillSecs(float millSecs) { frameAddMillSecs = millSecs; }

    public InformationPlay[] ListInformationPlay = new InformationPlay[0];
    public DataReferenced SpriteStudioDataReferenced = new DataReferenced();
    public FunctionCallBackPlayEnd FunctionPlayEnd;
    // Raised for each frame that the animation reaches and that carries user data (InformationPlay.UserData).
    public FunctionCallBackUserData FunctionUserData;
    public bool FlagHideForce;

    private ColorBlendOverwrite colorBlend;
    private bool playing;
    private bool paused;
    private float frame;
    private float rate = 1f;
    private int timesPlay;
    private int timesLeft;
    private float mixFrame;
    private int mixFrames;

    public bool startFinished { get; private set; }
    public int AnimationNo { get; private set; }
    public int FrameNoNow { get { return AnimationNo < ListInformationPlay.Length ? ListInformationPlay[AnimationNo].FrameStart + (int)frame : 0; } }
    public bool MotionMixMode { get; private set; }

    public void startCommand() { startFinished = true; }

    public void forceUpdateCommand() { }

    public void resetUpdateCancelMode() { }

    public void refreshRootObject() { }

    public void setRenderActive(bool active) { }

    public void initUserDataArray(int size) { }

    public void setActivate(bool active) { enabled = active; }

    public void setHideForce(bool hide) { FlagHideForce = hide; }

    public void HideSetForce(bool hide, bool setChild, bool setInstance) { FlagHideForce = hide; }

    public ColorBlendOverwrite DataGetColorBlendOverwrite()
    {
        if (colorBlend == null) colorBlend = new ColorBlendOverwrite();
        return colorBlend;
    }

    public void DataReleaseColorBlendOverwrite() { colorBlend = null; }

    public int AnimationGetIndexNo(string name)
    {
        for (int i = 0; i < ListInformationPlay.Length; i++)
        {
            if (ListInformationPlay[i].Name == name) return i;
        }
        return -1;
    }

    // times: 0 loops for ever, n plays n times. startFrame counts from the animation's first frame.
    // The range labels and offsets name labels this stand-in's data don't have; callers pass the whole range.
    public bool AnimationPlay(int no, int times, int startFrame, float speed, PlayStyle style = PlayStyle.NO_CHANGE,
        string labelStart = "", int offsetStart = int.MinValue, string labelEnd = "", int offsetEnd = int.MaxValue)
    {
        if (no < 0 || no >= ListInformationPlay.Length) return false;
        timesPlay = times;
        Begin(no, startFrame, speed);
        MotionMixMode = false;
        return true;
    }

    // Blends into animation no over mixFrames frames, holding its startFrame meanwhile, reports the end of the blend, then plays it
    // with the last loop setting.
    public bool AnimationCompletionPlay(int no, int startFrame, int mixFrames, float speed)
    {
        if (no < 0 || no >= ListInformationPlay.Length) return false;
        Begin(no, startFrame, speed);
        this.mixFrames = mixFrames;
        mixFrame = 0f;
        MotionMixMode = mixFrames > 0;
        return true;
    }

    public int getMotionMixFrame() { return (int)mixFrame; }

    public void AnimationStop()
    {
        playing = false;
        paused = false;
        MotionMixMode = false;
    }

    public void AnimationPause(bool pause) { paused = playing && pause; }

    public bool AnimationCheckPlay() { return playing; }

    public bool AnimationCheckPause() { return paused; }

    private int Length() { return ListInformationPlay[AnimationNo].FrameEnd - ListInformationPlay[AnimationNo].FrameStart + 1; }

    private void Begin(int no, int startFrame, float speed)
    {
        AnimationNo = no;
        frame = Mathf.Clamp(startFrame, 0, Length() - 1);
        rate = speed;
        timesLeft = timesPlay;
        playing = true;
        paused = false;
        RaiseUserData((int)frame, (int)frame);
    }

    // Raises the user data keyed at frames from..to of the playing animation.
    private void RaiseUserData(int from, int to)
    {
        if (FunctionUserData == null) return;
        InformationPlay play = ListInformationPlay[AnimationNo];
        foreach (UserDataKey key in play.UserData)
            if (key.Frame >= from && key.Frame <= to)
                FunctionUserData(gameObject, Part(key.PartsName), key.PartsName, null, AnimationNo, play.FrameStart + key.Frame,
                    play.FrameStart + key.Frame, key.Data, false);
    }

    // The part object that carries a user data key: the part of that name under the root, else the root.
    private GameObject Part(string name)
    {
        if (name != "")
            foreach (Transform t in GetComponentsInChildren<Transform>(true))
                if (t.name == name) return t.gameObject;
        return gameObject;
    }

    private void Update()
    {
        if (!playing || paused) return;
        float step = rate * frameAddMillSecs / 16f;
        if (MotionMixMode)
        {
            mixFrame += step;
            if (mixFrame < mixFrames) return;
            MotionMixMode = false;
            if (FunctionPlayEnd != null) FunctionPlayEnd(gameObject); // the blend is complete
            return;
        }
        int before = (int)Mathf.Floor(frame);
        frame += step;
        int length = Length();
        RaiseUserData(before + 1, Math.Min((int)Mathf.Floor(frame), length - 1));
        if (frame >= 0f && frame < length) return;
        if (timesLeft > 0 && --timesLeft == 0)
        {
            frame = frame < 0f ? 0f : length - 1;
            playing = false;
            if (FunctionPlayEnd != null) FunctionPlayEnd(gameObject);
            return;
        }
        frame -= Mathf.Floor(frame / length) * length;
    }
}
