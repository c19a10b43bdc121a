/*
 * Runs a scripted camera event as a task. When the start flags turn on, it puts the scroll system
 * into event camera mode and plays the cameraParameters sections in order. Each section moves the
 * background camera in a straight line from startPos to endPos, with optional fades and flag
 * effects. Farst drives the outer state in sta; setCameraAction loads the next section;
 * cameraAction steps that section through fade-in, travel, braking and fade-out using actionSta.
 * When no section is left, normal camera mode is restored according to recoverFadeIn, then the
 * task waits for the finish flags, and later for them to clear, before it can start again.
 */
using UnityEngine;
using L2Flag;

public class EventCameraModeChangeScript : L2Task.L2TaskSystemBase {
    [System.Serializable]
    public class EventCameraControllParameter {
        [Tooltip("カメライベントの初期カメラ座標です。")]
        public Vector3 startPos;
        [Tooltip("カメライベントの移動先カメラ座標です。")]
        public Vector3 endPos;
        [Tooltip("カメライベントの初期移動速度です。")]
        public float startSpeed;
        [Tooltip("カメライベントの最終移動速度です。減速も出来ます。")]
        public float targetSpeed;
        [Tooltip("初期速度から最終速度へ移行する際の速度変化率です。0.0から1.0になります。0.0だと速度変化なし、1.0だと１フレームで変化完了です。")]
        public float accelRatio;
        [Tooltip("移動先座標に近づいた時に減速させたい場合に設定する減速率です。0.0から1.0になり、1.0だといきなり止まります。0.0だと減速しません。")]
        public float brakeRatio;
        [Tooltip("このイベントデータ開始時にフェードインするかどうかの設定です。NONE なし、WAIT フェードインしてからスクロール、ACTIVE　フェードインしつつスクロール")]
        public FadeActionType fadeIn;
        [Tooltip("フェードイン処理のフレーム数です。")]
        public int fadeInFrames;
        [Tooltip("このイベントデータ終了時にフェードアウトするかどうかの設定です。NONE なし、WAIT フェードアウトしてから次のイベントへ、ACTIVE　フェードアウトしながら減速")]
        public FadeActionType fadeOut;
        [Tooltip("フェードアウト処理のフレーム数です。")]
        public int fadeOutFrames;
        [Tooltip("このイベントデータを開始する時に反映するフラグです。")]
        public L2FlagBoxEnd[] eventStartEffectFlags;
        [Tooltip("このイベントデータが終了する時に反映するフラグです。")]
        public L2FlagBoxEnd[] eventEndEffectFlags;
        [Tooltip("このイベントデータをスキップ（中断）するフラグです。")]
        public L2FlagBoxParent[] eventSkipFlags;

        public enum FadeActionType {
            NONE,
            WAIT,
            ACTIVE
        };
    }

    [Tooltip("カメライベントスタートのフラグです。")]
    public L2FlagBoxParent[] eventStartFlags;
    [Tooltip("カメライベント終了のフラグです。フィールド突入時に終了が成立していると、終了フラグがOFFになるまでスタートは出来ません。")]
    public L2FlagBoxParent[] eventFinishFlags;
    [Tooltip("カメライベント終了フラグがONになってイベントが終わって戻る時に反映されるフラグです。")]
    public L2FlagBoxEnd[] eventFinishEffectFlags; 

    [Tooltip("カメライベントデータです。円運動はサポートしていません。カメライベントデータを全て終了しても、カメライベント終了フラグがONにならないと通常モードに戻らないので注意してください。")]
    public EventCameraControllParameter[] cameraParameters;

    /// <summary>
    /// Read only after the last section has ended, with recoveryFrames as the length of the fade-in
    /// that brings normal camera mode back.
    /// </summary>
    public EventCameraControllParameter.FadeActionType recoverFadeIn;
    public int recoveryFrames;

    private L2SystemCore sysCore;

    private EventCameraControllParameter currentAct;
    /// <summary>
    /// Squared xy distance from endPos at which braking starts; zero means the section has no
    /// braking.
    /// </summary>
    private float brakeDist;
    private int actId;
    /// <summary>
    /// Outer state for Farst: 0 waits for the start flags, 1 plays sections, 2 waits for the finish
    /// flags, 3 waits for the recovery fade-in, and 255 waits for the finish flags to turn off.
    /// </summary>
    private int sta;
    /// <summary>
    /// Section state for cameraAction: 0 fade-in wait, 1 travel, 2 braking, 3 fade-out wait, and
    /// any higher value ends the section.
    /// </summary>
    private int actionSta;
    /// <summary>
    /// Frame counter shared by the fade waits of both state machines and by the braking phase.
    /// </summary>
    private int count;
    private float spd;
    private float acl;
    private float brk;
    private float rad;
    /// <summary>
    /// vSpd and hSpd are the sine and cosine of the travel angle rad, a unit direction that spd
    /// scales each frame.
    /// </summary>
    private float vSpd;
    private float hSpd;
    private float zSpd;
    private float nowZ;

    /// <summary>
    /// Frame counters used only for the debug logs.
    /// </summary>
    private int totalFrame;
    private int sectionFrame;
    private bool evSkipFlg;

	/// <summary>
	/// Registers this object as a scene task on layer 99. Init and Farst read sys, so they depend
	/// on this having run.
	/// </summary>
	void Start () {
        sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
        sys = sysCore.L2Sys;
        sys.setSceneTask(this, 99, true);
        
    }

    public override bool Back()
    {
        return true;
    }

    /// <summary>
    /// Returns false once every section has been used. Otherwise it loads cameraParameters[actId],
    /// advances actId, sets the per-frame speed, acceleration, brake and z step, and applies the
    /// section's start flags. It then jumps the camera to startPos and picks the first actionSta
    /// from fadeIn.
    /// </summary>
    protected bool setCameraAction() {
        if (actId >= cameraParameters.Length)
        {
            return false;
        }
        currentAct = cameraParameters[actId];
        evSkipFlg = currentAct.eventSkipFlags.Length > 0;
        if (actId > 0) {
            // Logged before sectionFrame is cleared, so the count is that of the section just
            // finished.
            Debug.Log("Event Camera ["+name+"] / Section " + actId + " /frame count =" + sectionFrame);
        }
        ++actId;
        count = 0;
        sectionFrame = 0;

        spd = currentAct.startSpeed;
        // acl is a fixed per-frame share of the speed gap. Start 2, target 10 and ratio 0.5 give
        // acl 4, so speed goes 6, then 10, and cameraAction then holds it at the target.
        acl = (currentAct.targetSpeed - spd) * currentAct.accelRatio;

        // The direction uses x and y only.
        rad = Mathf.Atan2(currentAct.endPos.y - currentAct.startPos.y, currentAct.endPos.x - currentAct.startPos.x);

        vSpd = Mathf.Sin(rad);
        hSpd = Mathf.Cos(rad);

        if (currentAct.brakeRatio != 0)
        {
            // Per-frame speed loss during braking, negative for a positive targetSpeed.
            brk = currentAct.targetSpeed * currentAct.brakeRatio * -1;
            // fm is the number of brake frames; e.g. target 10, ratio 0.25 gives brk -2.5, fm 4
            // and brakeDist 10*4 + 0.5*-2.5*4*5 = 15. It is compared below against a squared
            // distance, so the result is stored squared.
            int fm = Mathf.RoundToInt(currentAct.targetSpeed / -brk);
            brakeDist = currentAct.targetSpeed * fm + 0.5f * brk * fm * (fm + 1);
            brakeDist *= brakeDist;
            if (currentAct.startPos.z == currentAct.endPos.z)
            {
                zSpd = 0;
            }
            else {
                if (fm < 1)
                {
                    fm = 1;
                }
                // With braking, z reaches endPos.z over the brake frames.
                zSpd = (currentAct.endPos.z - currentAct.startPos.z) / fm;
            }
        }
        else {
            brk = 0;
            brakeDist = 0;
            // Without braking, the z change is spread over the frames the xy trip takes at
            // targetSpeed. A distance of 100, target 10 and a z change of 5 give fm 10 and zSpd
            // 0.5.
            int fm = Mathf.RoundToInt(Vector2.Distance(currentAct.startPos, currentAct.endPos) / currentAct.targetSpeed);
            if (fm < 1)
            {
                fm = 1;
            }
            zSpd = (currentAct.endPos.z - currentAct.startPos.z) / fm;
        }

        sys.setEffectFlag(currentAct.eventStartEffectFlags);

        Vector3 mpos = currentAct.startPos;
        sysCore.ScrollSystem.bgCamera.setTargetPosition(ref mpos);
        sysCore.ScrollSystem.bgCamera.forceJumpToTargetPosition();
        nowZ = currentAct.startPos.z;
        sysCore.ScrollSystem.setCameraZPosition(nowZ);

        // Any value other than NONE or WAIT takes the default branch, fading in while the camera
        // moves.
        switch (currentAct.fadeIn) {
            case EventCameraControllParameter.FadeActionType.NONE:
                actionSta = 1;
                break;
            case EventCameraControllParameter.FadeActionType.WAIT:
                sysCore.screenController.startFadeIn(currentAct.fadeInFrames);
                actionSta = 0;
                break;
            default:
                sysCore.screenController.startFadeIn(currentAct.fadeInFrames);
                actionSta = 1;
                break; 
        }

        return true;
    }

    /// <summary>
    /// Runs one frame of the current section, starting from the camera's present position. It
    /// returns false when the section ends or its skip flags are on, and Farst then loads the next
    /// section.
    /// </summary>
    protected bool cameraAction() {
        Vector3 mPos = sysCore.ScrollSystem.bgCamera.transform.position;
        bool nextFlg;
        switch (actionSta) {
            case 0: //cameraのフェードインを待つ。
                count++;
                // Because the test is count > fadeInFrames, fadeInFrames 30 waits 31 calls before
                // travel begins.
                if (count > currentAct.fadeInFrames) {
                    actionSta++;
                }
                break;
            case 1:     //移動

                //移動速度を計算
                spd += acl;
                // Speed is clamped at targetSpeed from whichever side it approaches; acl 0 leaves
                // it unchanged.
                if (acl > 0)
                {
                    if (spd > currentAct.targetSpeed)
                    {
                        spd = currentAct.targetSpeed;
                    }
                }
                else if (acl < 0)
                {
                    if (spd < currentAct.targetSpeed)
                    {
                        spd = currentAct.targetSpeed;
                    }
                }

                //座標へ反映
                float chx = (spd * hSpd);
                float chy = (spd * vSpd);
                mPos.x += chx;
                mPos.y += chy;

                //移動先に近づいたら減速
                nextFlg = false;
                // With braking, travel ends once the squared distance to endPos is within
                // brakeDist.
                if (brakeDist != 0)
                {
                    float lx = currentAct.endPos.x - mPos.x;
                    float ly = currentAct.endPos.y - mPos.y;
                    float ld = (lx * lx) + (ly * ly);
                    if (ld <= brakeDist)
                    {
                        nextFlg = true;
                    }
                }
                else {
                    // Without braking, travel ends when the angle from the camera to endPos
                    // differs from the travel angle by more than π/2. This is taken as the camera
                    // having passed endPos.
                    float lrad = Mathf.Atan2(currentAct.endPos.y - mPos.y, currentAct.endPos.x - mPos.x);
                    float rd = lrad - rad;
                    if (rd < -Mathf.PI / 2 || rd > Mathf.PI / 2)
                    {
                        nextFlg = true;
                    }
                }
                if(nextFlg) {
                    actionSta = 2;
                    //フェードアウトの開始
                    if (currentAct.fadeOut == EventCameraControllParameter.FadeActionType.ACTIVE)
                    {
                        sysCore.screenController.startFadeOut(currentAct.fadeOutFrames);
                        count = 0;
                    }
                }
                // z moves by zSpd during both travel and braking and is clamped to endPos.z, after
                // which zSpd is zero and z stays put.
                if (zSpd != 0) {
                    nowZ += zSpd;
                    if ((zSpd < 0 && nowZ < currentAct.endPos.z) || (zSpd > 0 && nowZ > currentAct.endPos.z)) {
                        zSpd = 0;
                        nowZ = currentAct.endPos.z;
                    }
                    mPos.z = nowZ;
                    sysCore.ScrollSystem.setCameraZPosition(nowZ);
                }
                sysCore.ScrollSystem.bgCamera.setTargetPosition(ref mPos);
                sysCore.ScrollSystem.bgCamera.updateScrollCamera();
                break;
            case 2:     //停止

                //移動速度を計算
                spd += brk;
                // Speed is clamped at zero, so braking never reverses the direction. When no brake
                // ratio was set, brk is 0 and speed keeps its travel value.
                if (brk>0) {
                    if (spd > 0) {
                        spd = 0;
                    }
                }
                else if(brk<0) {
                    if (spd < 0) {
                        spd = 0;
                    }
                }
                count++;
                //座標へ反映
                float ch2x = (spd * hSpd);
                float ch2y = (spd * vSpd);
                mPos.x += ch2x;
                mPos.y += ch2y;

                nextFlg = false;
                // With an ACTIVE fade-out, braking ends by time alone, after fadeOutFrames + 1
                // counted frames, wherever the camera is.
                if (currentAct.fadeOut == EventCameraControllParameter.FadeActionType.ACTIVE)
                {
                    if(count>currentAct.fadeOutFrames) {
                        nextFlg = true;
                    }
                }
                else {
                    // Otherwise braking ends when speed is below 0.01, or when the camera has
                    // reached or passed endPos on every axis it moves along. An axis with no
                    // movement does not block completion, and a reached axis is pinned to endPos.
                    bool compFlg = true;
                    if (hSpd < 0)
                    {
                        if (currentAct.endPos.x >= mPos.x)
                        {
                            mPos.x = currentAct.endPos.x;
                        }
                        else
                        {
                            compFlg = false;
                        }
                    }
                    else if (hSpd > 0) {
                        if (currentAct.endPos.x <= mPos.x)
                        {
                            mPos.x = currentAct.endPos.x;
                        }
                        else
                        {
                            compFlg = false;
                        }
                    }
                    if (vSpd < 0) {
                        if (currentAct.endPos.y >= mPos.y)
                        {
                            mPos.y = currentAct.endPos.y;
                        }
                        else
                        {
                            compFlg = false;
                        }
                    }
                    else if (vSpd > 0) {
                        if (currentAct.endPos.y <= mPos.y)
                        {
                            mPos.y = currentAct.endPos.y;
                        }
                        else
                        {
                            compFlg = false;
                        }
                    }

                    if (spd < 0.01f || compFlg)
                    {
                        nextFlg = true;
                    }
                }
                if(nextFlg) {
                    actionSta = 3;
                    // The section ends exactly on endPos in x and y.
                    mPos.x = currentAct.endPos.x;
                    mPos.y = currentAct.endPos.y;
                    //フェードアウトの開始
                    if (currentAct.fadeOut == EventCameraControllParameter.FadeActionType.WAIT)
                    {
                        sysCore.screenController.startFadeOut(currentAct.fadeOutFrames);
                        count = 0;
                    }
                }
                if (zSpd != 0)
                {
                    nowZ += zSpd;
                    if ((zSpd < 0 && nowZ < currentAct.endPos.z) || (zSpd > 0 && nowZ > currentAct.endPos.z))
                    {
                        zSpd = 0;
                        nowZ = currentAct.endPos.z;
                    }
                    mPos.z = nowZ;
                    sysCore.ScrollSystem.setCameraZPosition(nowZ);
                }
                sysCore.ScrollSystem.bgCamera.setTargetPosition(ref mPos);
                sysCore.ScrollSystem.bgCamera.updateScrollCamera();
                break;
            case 3:     //フェードの終了を待つ
                count++;
                if (count > currentAct.fadeOutFrames) {
                    actionSta++;
                }
                break;
            default:
                // Reached only after the fade-out wait, so the end flags and the z reset apply to
                // sections that run to completion.
                sys.setEffectFlag(currentAct.eventEndEffectFlags);
                sysCore.ScrollSystem.resetCameraZPosition();
                return false; 
        }
        // evSkipFlg is set when the section has skip flags, so a section without them is never
        // skipped.
        if (evSkipFlg && sys.checkStartFlag(currentAct.eventSkipFlags)) {
            // A skip returns false from any phase, so Farst moves to the next section without this
            // section's end flags or z reset.
            return false;
        }
        return true;
    }

    /// <summary>
    /// Steps the outer state machine on each call and always returns true.
    /// </summary>
    public override bool Farst()
    {
        switch (sta) {
            case 0:     //起動待ち
                if (sys.checkStartFlag(eventStartFlags))
                {
                    ++sta;
                    sysCore.ScrollSystem.setEventCameraMode(true);
                    actId = 0;
                    totalFrame = 0;
                    // A start with no sections goes straight to waiting for the finish flags.
                    if (setCameraAction())
                    {
                        sta = 1;
                    }
                    else {
                        sta = 2;
                    }
                }
                break;
            case 1:     //イベント制御中
                totalFrame++;
                sectionFrame++;
                // When a section finishes, the next one is loaded in the same call.
                if (!cameraAction()) {
                    if (!setCameraAction()) {

                        Debug.Log("Event Camera [" + name + "] total frame count =" + totalFrame);
                        //カメラのフェードイン設定
                        switch (recoverFadeIn) {
                            case EventCameraControllParameter.FadeActionType.ACTIVE:
                                sta = 2;
                                sysCore.screenController.startFadeIn(recoveryFrames);
                                sysCore.ScrollSystem.setEventCameraMode(false);
                                sysCore.ScrollSystem.forceResetCameraPosition();
                                break;
                            case EventCameraControllParameter.FadeActionType.WAIT:
                                count = 0;
                                sysCore.screenController.startFadeIn(recoveryFrames);
                                sysCore.ScrollSystem.forceResetCameraPosition();
                                sta = 3;
                                break;
                            default:
                                sta = 2;
                                break;
                        }
                    }
                }
                break;
            case 2: //イベント終了フラグ待ち

                if (sys.checkStartFlag(eventFinishFlags))
                {
                    sys.setEffectFlag(eventFinishEffectFlags);
                    // For ACTIVE recovery, the mode was already switched off and the camera reset
                    // when the sections ended.
                    if (recoverFadeIn != EventCameraControllParameter.FadeActionType.ACTIVE) {
                        sysCore.ScrollSystem.setEventCameraMode(false);
                        sysCore.ScrollSystem.forceResetCameraPosition();
                    }
                    sta = 255;
                }

                break;
            case 3:     //カメラのフェードイン待ち
                count++;
                if (count > recoveryFrames) {
                    sysCore.ScrollSystem.setEventCameraMode(false);
                    sta = 2;
                }
                break;
            case 255:   //リセット待ち
                // Once the finish flags clear, the start flags can begin the event again.
                if (!sys.checkStartFlag(eventFinishFlags))
                {
                    sta = 0;
                }
                break;
            default:
                break;
        }
        return true;
    }
    public override void Final()
    {
    }

    public override void Hit()
    {
    }

    public override void Init()
    {
        // Only sta is set here; the section state is set by setCameraAction when the event starts.
        if (sys.checkStartFlag(eventFinishFlags))
        {
            sta = 255;
        }
        else
        {
            sta = 0;
        }
    }

    public override void pause(int level)
    {
    }
}
