/*
 * Plays one AudioClip on its AudioSource, looping between sample positions loopPoint and endPoint
 * while the source is looping. Volume lives in BGM_volume_now; fades and setters only change that
 * value and raise a flag, and Update writes it to the source at the end of each frame. seek_point
 * holds the playback position across pause, stop and resume. A separate set of fields saves
 * position and fade state so the player can be stopped and later restarted where it was.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicPlayer : MonoBehaviour {
    public AudioClip BGM;

    [Tooltip("このAudioClipの再生開始位置です。サンプリング数なので注意してください。")]
    public int startPoint;     // audio buffer point to playback.
    [Tooltip("このAudioClipのループ開始位置です。EndPointを越えるとこの位置に戻ります。サンプリング数なので注意してください。")]
    public int loopPoint;      // loop point.
    [Tooltip("このAudioClipの再生ループ終了位置です。この位置を越えるとLoopPointへ戻ります。サンプリング数なので注意してください。")]
    public int endPoint;       // music buffer "samples" sampling rate:48000Hz

    /// <summary>
    /// Fetched in initMusicPlayer, which must run before any other call.
    /// </summary>
    protected AudioSource au_source;
    /// <summary>
    /// Sample position used to resume; it is reset to startPoint by stop and initMusicBuffer.
    /// </summary>
    protected int seek_point;
    protected int max_sound_buffer;
    /// <summary>
    /// Number of loop jumps taken since the last start or stop.
    /// </summary>
    protected byte loopcnt;
    protected bool pauseflag;

    protected float BGM_volume_now;

    /// <summary>
    /// Set when BGM_volume_now changed and must be copied to the source in setLocalVolume.
    /// </summary>
    protected bool volumeChange_flag;
    /// <summary>
    /// When set, a fade ending at 0 stops playback.
    /// </summary>
    protected bool fadeToStop;
    /// <summary>
    /// When set, a finished fade releases the clip's audio data.
    /// </summary>
    protected bool unloadFlg;

    protected float fadeVol;
    protected float fadeTarget;


    /// <summary>
    /// 1 while a fade is running: i_fadeCounter frames remain, each adding fadeVol until fadeTarget
    /// is reached.
    /// </summary>
    protected byte fadeModeFlag;
    protected int i_fadeCounter;

    /// <summary>
    /// Fields with the musica prefix hold the position and fade state saved by setMusicaPause for
    /// recoverMusicaPause.
    /// </summary>
    protected bool musicaPause;

    protected int musicaOffset;
    protected byte musicaLoopCnt;
    protected float musicaVolume;
    protected byte musicaFadeModeFlag;
    protected bool musicaFadeToStop;
    protected float musicaFadeVol;
    protected float musicaFadeTarget;


    public void initMusicPlayer()
    {
        // 初期化
        au_source = GetComponent<AudioSource>();

        volumeChange_flag = false;
        pauseflag = false;
        unloadFlg = false;
        loopcnt = 0;
        fadeModeFlag = (byte) 0;
        i_fadeCounter = 0;
        // Without a clip the buffer length is 0, so endPoint becomes 0 too.
        if (BGM == null){
            max_sound_buffer = 0;
            Debug.Log("No audio file error :"+this.name);
        }
        else{
            // Buffer length counts samples per channel, matching the clip's timeSamples range.
            max_sound_buffer = BGM.samples;
        }
        // Playback starts from startPoint until play supplies an offset.
        seek_point = startPoint;
        au_source.clip = BGM;
        BGM_volume_now = au_source.volume;
        // An endPoint of 0 or past the clip means loop at the clip's end.
        if (endPoint == 0 ||endPoint > max_sound_buffer){
            endPoint = max_sound_buffer;
        }
    }

    public void setReverZoneMix(float val){
        au_source.reverbZoneMix = val;
    }

    /// <summary>
    /// Only clips not set to preload are loaded or unloaded here; preloaded clips are left to
    /// Unity.
    /// </summary>
    public void loadAudioData()
    {
        if (!BGM.preloadAudioData && BGM.loadState != AudioDataLoadState.Loaded){
            unloadFlg = false;
            BGM.LoadAudioData();
        }
    }

    public void unloadAudioData()
    {
        if (!BGM.preloadAudioData && BGM.loadState == AudioDataLoadState.Loaded){
            unloadFlg = false;
            BGM.UnloadAudioData();
        }
    }

    public bool isLoopClip()
    {
        return au_source.loop;
    }

    /// <summary>
    /// Applied once per frame from updateMusicPlayer.
    /// </summary>
    protected void setLocalVolume()
    {
        if (volumeChange_flag){
            au_source.volume = BGM_volume_now;
            volumeChange_flag = false;
        }
    }

    /// <summary>
    /// A target equal to the current volume finishes at once: if the target is at or below 0, the
    /// player stops when fadeToStop is set and unloads when unloadFlg is set.
    /// </summary>
    protected void setFadeParameter(int frame_count, float target_vol)
    {

        fadeTarget = target_vol;
        if (fadeTarget == BGM_volume_now){
            i_fadeCounter = 0;
            fadeModeFlag = 0;
            if (fadeTarget <= 0.0f){
                if (fadeToStop){
                    au_source.volume = 0;
                    stop(true);
                }
                if (unloadFlg){
                    unloadAudioData();
                }
            }
            return;
        }

        // For example, 1.0 to 0 over 60 frames steps by about -0.0167 per frame; frame counts
        // below 1 become 1.
        if (frame_count < 1){
            frame_count = 1;
        }
        i_fadeCounter = frame_count;
        fadeVol = (fadeTarget - BGM_volume_now) / frame_count;
        fadeModeFlag = 1;

    }

    /// <summary>
    /// On the last frame the volume snaps to the target and the stop or unload requests are carried
    /// out; on earlier frames it steps and is clamped at the target.
    /// </summary>
    protected void fadeVolumeUpdate()
    {
        switch (fadeModeFlag){

        case 1:
            if (--i_fadeCounter < 1){
                fadeModeFlag = 0;
                fadeVol = 0.0f;
                BGM_volume_now = fadeTarget;
                // Compares against 0.001 so a tiny leftover from float steps still counts as
                // silent.
                if (fadeToStop && fadeTarget <= 0.001f){
                    au_source.volume = 0;
                    stop(true);
                }
                else{
                    volumeChange_flag = true;
                }
                // Unload follows the fade whether or not the player was stopped.
                if (unloadFlg){

                    unloadAudioData();
                }
            }
            else{
                volumeChange_flag = true;
                float temp = BGM_volume_now + fadeVol;
                if (fadeVol < 0.0f){
                    if (temp < fadeTarget){
                        temp = fadeTarget;
                    }
                }
                else{
                    if (temp > fadeTarget){
                        temp = fadeTarget;
                    }
                }
                BGM_volume_now = temp;
            }
            break;
        }




    }


    //==============================================================================
    //==============================================================================
    //==============================================================================
    public void initMusicBuffer()
    {
        // Only the stored position changes; a playing source keeps its current position.
        seek_point = startPoint;
    }

    public int CurrentFramePosition
    {
        get{
            return seek_point;
        }
    }

    public float pitch
    {
        get{
            return au_source.pitch;
        }
        set{
            au_source.pitch = value;
        }
    }

    /// <summary>
    /// offsetPosition is counted from startPoint and used only when starting from stopped. A
    /// nonzero scheduleTime is an absolute AudioSettings.dspTime passed to PlayScheduled; 0 plays
    /// immediately.
    /// </summary>
    public void play(int offsetPosition = 0, double scheduleTime = 0){
        // Resume path: continues from the saved seek point, never earlier than startPoint, and
        // ignores offsetPosition.
        if (pauseflag){
            pauseflag = false;
            fadeToStop = false;
            unloadFlg = false;
            if (seek_point < startPoint){
                seek_point = startPoint;
            }
            volumeChange_flag = false;
            au_source.timeSamples = seek_point;
            if (scheduleTime == 0){
                au_source.Play();
            }
            else{
                au_source.PlayScheduled(scheduleTime);
            }
            au_source.volume = BGM_volume_now;
        }
        else if (!au_source.isPlaying){
            // Start path: loopcnt is reset and playback begins at startPoint + offsetPosition.
            loopcnt = 0;
            initMusicBuffer();
            seek_point = startPoint + offsetPosition;
            au_source.timeSamples = seek_point;
            volumeChange_flag = false;
            if (scheduleTime == 0){
                au_source.Play();
            }
            else{
                au_source.PlayScheduled(scheduleTime);
            }
            au_source.volume = BGM_volume_now;
            fadeToStop = false;
        }
    }

    /// <summary>
    /// Without force, a player that is not playing is left as is, so a paused player keeps its
    /// pause state and position.
    /// </summary>
    public void stop(bool force = false)
    {
        if (au_source.isPlaying || force){
            pauseflag = false;
            loopcnt = 0;
            au_source.Stop();
            initMusicBuffer();
            fadeToStop = false;
        }
    }

    public int getCurrentSamples()
    {
        if (au_source != null){
            return au_source.timeSamples;

        }
        else{
            return 0;
        }
    }

    public float getCurrentSeconds()
    {
        if (au_source != null){
            return au_source.time;
        }
        else{
            return 0;
        }
    }

    /// <summary>
    /// Saves the position for play to resume from; a player that is not playing is not marked
    /// paused.
    /// </summary>
    public void pause()
    {
        if (au_source.isPlaying){
            seek_point = au_source.timeSamples;
            au_source.Pause();
            pauseflag = true;
        }
    }

    /// <summary>
    /// Saves position, loop count, volume and fade state, then stops the source at full volume with
    /// no fade pending.
    /// </summary>
    public void setMusicaPause(){
        musicaPause = true;
        musicaOffset = au_source.timeSamples;
        musicaLoopCnt = loopcnt;
        musicaVolume = BGM_volume_now;
        musicaFadeModeFlag = fadeModeFlag;
        musicaFadeTarget = fadeTarget;
        musicaFadeToStop = fadeToStop;
        musicaFadeVol = fadeVol;

        fadeModeFlag = 0;
        fadeTarget = 1;
        fadeToStop = false;
        fadeVol = 0;

        // Stop rather than Pause, so recoverMusicaPause restarts from the saved sample offset.
        au_source.Stop();
        BGM_volume_now = 1;
        au_source.volume = 1;

    }

    /// <summary>
    /// Restarts from the saved offset with the saved volume, and resumes any fade that was in
    /// progress.
    /// </summary>
    public void recoverMusicaPause(){
        if (musicaPause){
            loopcnt = musicaLoopCnt;
            initMusicBuffer();
            au_source.timeSamples = musicaOffset;
            volumeChange_flag = false;
            au_source.Play();
            au_source.volume = BGM_volume_now = musicaVolume;
            fadeToStop = musicaFadeToStop;
            fadeTarget = musicaFadeTarget;
            fadeVol = musicaFadeVol;
            fadeModeFlag = musicaFadeModeFlag;
            musicaPause = false;
        }
    }

    /// <summary>
    /// A stopped player is started from offset only if the target is above 0; fading to 0 does not
    /// start playback.
    /// </summary>
    public void fadeIn(int frame_count, float target_vol, int offset = 0)
    {
        fadeModeFlag = 1;
        fadeToStop = false;
        unloadFlg = false;
        if (!au_source.isPlaying && target_vol > 0){
            play(offset);
        }
        setFadeParameter(frame_count, target_vol);
    }

    /// <summary>
    /// stop and unload are carried out when the fade ends.
    /// </summary>
    public void fadeOut(int frame_count, float target_vol, bool stop = true, bool unload = false)
    {
        fadeModeFlag = 1;
        fadeToStop = stop;
        unloadFlg = unload;
        setFadeParameter(frame_count, target_vol);
    }

    /// <summary>
    /// Reuses the remaining fade frames; with none left, the new target is reached on the next
    /// frame.
    /// </summary>
    public void changeFadeTarget(float target_vol)
    {
        setFadeParameter(i_fadeCounter, target_vol);
    }

    public bool isPaused()
    {
        return pauseflag;
    }

    public bool isPlaying()
    {
        return au_source.isPlaying;
    }


    /// <summary>
    /// Setting this bypasses any running fade; the next frame writes it to the source unless a fade
    /// step overrides it first.
    /// </summary>
    public float Volume
    {
        get{
            return BGM_volume_now;
        }
        set{
            BGM_volume_now = value;
            volumeChange_flag = true;
        }
    }


    public float FadeTargetVolume
    {
        get{
            return fadeTarget;
        }
    }


    /// <summary>
    /// Both checks read the sign of the last fade step.
    /// </summary>
    public bool isFadingIn()
    {
        return fadeVol > 0;
    }

    public bool isFadingOut()
    {
        return fadeVol < 0;
    }


    public byte LoopCount{
        get{
            return loopcnt;
        }
    }

    /// <summary>
    /// Runs every frame even when not playing, so fades and volume changes still apply to a stopped
    /// source.
    /// </summary>
    protected void updateMusicPlayer()   // run_bg_music_play_exec(void)
    {
        if (au_source.isPlaying){
            if (au_source.loop){
                // Loop jump keeps the overshoot, e.g. end 480000, loop 48000, position 480300
                // gives 48300, so no samples are lost. Only for sources set to loop.
                // The source wraps to 0 by itself at the clip's end; that wrap counts from the buffer end.
                int pos = au_source.timeSamples;
                // The current position being behind the last one means the source wrapped past the
                // clip's end.
                if (pos < seek_point){
                    pos += max_sound_buffer;
                }
                if (pos >= endPoint){
                    loopcnt++;
                    au_source.timeSamples = loopPoint + pos - endPoint;  // new_point;
                }
                seek_point = au_source.timeSamples;

            }
        }
        // Fade runs before the volume is copied, so a step takes effect in the same frame.
        fadeVolumeUpdate();
        setLocalVolume();

    }

    // Update is called once per frame
    void Update(){
        updateMusicPlayer();
    }

    // Destroyed
    void onDestroy()
    {
        // Stops the source and drops the reference so the null checks in the getters return 0.
        if (au_source != null){
            au_source.Stop();
            au_source = null;
        }
    }
}
