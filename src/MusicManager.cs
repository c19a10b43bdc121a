/*
 * Mixes a set of looping background music players under one master music level and one
 * environmental level on an AudioMixer. MusicPlayer children are gathered in child order, and
 * their index is the music number used everywhere. setBaseBGM records a change of the track set,
 * and Update applies it after a fade-out wait and once the clips have loaded, starting all new
 * tracks together. Each frame, Update also runs the base-volume and master-volume fades and a
 * step-by-step state machine that fades music out, pauses every playing player, and later restores
 * them. A track's final level is its own volume times baseVolume.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour
{

    /// <summary>
    /// Must expose the parameters "MusicControlVolume" and "EnvironmentalControlVolume", which the
    /// volume properties read and write.
    /// </summary>
    public AudioMixer masterMixer;

    // BGM関係
    private MusicPlayer[] MusicList;
    /// <summary>
    /// Current base track set; a list position is a track number, and each entry's musicNo indexes
    /// MusicList.
    /// </summary>
    private List<BaseTrackContainer> baseTracks;

    /// <summary>
    /// baseVolume steps toward targetBaseVolume by baseFadeValue per frame for baseFadeCount frames
    /// while baseFadeMode is 1; mode 0 means no base fade is running.
    /// </summary>
    private float baseVolume;
    private float targetBaseVolume;
    private byte baseFadeMode;
    private float baseFadeValue;
    private int baseFadeCount;

    /// <summary>
    /// Frames still to wait before a pending base change starts its new tracks; it counts down
    /// below zero while the clips are still loading.
    /// </summary>
    private int baseChangeWait;
    private bool baseChangeFlag;
    private int numOfMusics;
    /// <summary>
    /// Set when the base tracks were paused because baseVolume reached 0, or when there are no base
    /// tracks.
    /// </summary>
    private bool baseBgmPaused;

    private bool musicaOn = false;
    /// <summary>
    /// 0 normal, 1 fading out to enter the mode, 2 pausing players, 3 held, 4 fading out to leave,
    /// 5 restoring players.
    /// </summary>
    private int musicaSta;
    /// <summary>
    /// Master music level saved on entering the mode and restored in state 5.
    /// </summary>
    private float musicaVolBackUp;

    /// <summary>
    /// 0 means no master fade; 1 means musicVolume moves by masterFadeValue each frame toward
    /// targetMasterVolume.
    /// </summary>
    private int masterFadeSta = 0;
    private float targetMasterVolume = 1f;
    private int masterFadeFrames;
    private float masterFadeValue;
    private L2SystemCore sysMain;
    private L2Base.L2System sys;
    private bool bgmReady = false;
    /// <summary>
    /// Music number that base-volume requests are redirected to; -1 means none.
    /// </summary>
    private int bgmOR;

    private float envVol = 1f;

    /// <summary>
    /// Frames left in the environmental fade-in started when the BGM becomes ready.
    /// </summary>
    private int seFadeCount = 0;

    /// <summary>
    /// Must run before Update or any play call, because every other method indexes MusicList and
    /// reads sys or sysMain.
    /// </summary>
    public void initMusicManager(){

        bgmOR = -1;
        sysMain = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
        sys = sysMain.L2Sys;

        // Each player is initialised and its reverb zone mix is set to 0 before any playback.
        MusicList = GetComponentsInChildren<MusicPlayer>();
        {
            foreach(MusicPlayer music in MusicList){
                music.initMusicPlayer();
                music.setReverZoneMix(0);
            }

        }
        numOfMusics = MusicList.Length;

        // An existing track list is kept, so calling this again does not forget the current base
        // tracks.
        if(baseTracks == null){
            baseTracks = new List<BaseTrackContainer>();
        }
        baseVolume = 1;
        targetBaseVolume = 1;
        baseFadeMode = (byte) 0;
        baseFadeValue = 0;
        envVol = 1f;
    }

    /// <summary>
    /// Only the most recent override is held; a later call replaces the earlier one.
    /// </summary>
    public void setBGMOverrideNo(int orNo){

        bgmOR = orNo;

    }

    /// <summary>
    /// Clears the override only if orNo is still the active one, so a stale owner cannot remove a
    /// newer override.
    /// </summary>
    public void deleteBGMOverrideNo(int orNo){

        if (bgmOR == orNo){
            bgmOR = -1;
        }
    }

    public int getBGMOverrideNo(){

        return bgmOR;

    }

    /// <summary>
    /// Each frame, the environmental fade runs first; then the music state machine either processes
    /// base changes and fades (state 0) or steps the pause/restore sequence.
    /// </summary>
    void Update()
    {
        // SE Fade Control
        if(seFadeCount > 0){
            // Fades the environmental level back in over 15 frames: at count 14 it is envVol × (1
            // − 14/15) = envVol/15, at count 1 it is 14/15 of envVol, and at 0 it snaps to envVol.
            seFadeCount--;
            if(seFadeCount < 1){
                environmentalVolume = envVol;
            }
            else{
                float rata = ((float) seFadeCount) / 15;  // SEFADE_TURN
                environmentalVolume = envVol * (1 - rata);
            }
        }

        switch (musicaSta){
        case 0:  // NORMAL
            // A change waits here until both the fade-out wait has run out and isBgmReady reports
            // every clip loaded.
            if (baseChangeFlag){
                baseChangeWait--;
                if (baseChangeWait < 1 && isBgmReady()){
                    baseChangeWait = 0;
                    baseChangeFlag = false;
                    // Requests full master level in one frame; masterMusicVolumeFade ignores this
                    // if a master fade is already running.
                    masterMusicVolumeFade(1, 1);
                    int trackNum = baseTracks.Count;
                    MusicPlayer bgmPl;
                    BaseTrackContainer bbgs;
                    // All new tracks are scheduled on the DSP clock at one shared time 0.16 s
                    // ahead, so they start in sync.
                    double dtime = AudioSettings.dspTime + 0.16f;  // 延長 後で調整しやすいように
                    for (int i = 0; i < trackNum; i++){
                        bbgs = baseTracks[i];
                        bgmPl = MusicList[bbgs.musicNo];
                        bgmPl.Volume = bbgs.volume * baseVolume;
                        // Tracks kept from the previous set are already playing and are not
                        // restarted; new tracks at volume 0 are not started.
                        if (bbgs.sameFlag == false && bbgs.volume > 0){
                            // Playback begins at the player's current seek point, which stop()
                            // resets to startPoint.
                            bgmPl.play(bgmPl.CurrentFramePosition, dtime);
                        }
                    }

                    // Starts the base-volume fade toward the requested level, using the fade-in
                    // frame count stored by setBaseBGM.
                    setBaseBGMVolume(targetBaseVolume, baseFadeCount);
                }
            }

            // Base and master fades advance only in state 0, so they freeze while the
            // pause/restore sequence runs.
            updateBaseBGMVolume();
            switch (masterFadeSta){
            case 0:  // なし
                break;
            case 1:  // フェード
                // The volume steps linearly and snaps to the target on the last frame. For
                // example, 0.2 to 1 over 4 frames steps by 0.2 per frame; crossing the target ends
                // the fade early.
                masterFadeFrames--;
                if (masterFadeFrames < 1){
                    musicVolume = targetMasterVolume;
                    masterFadeSta = 0;
                }
                else{
                    float temp = musicVolume;
                    temp += masterFadeValue;
                    if(masterFadeValue>0){
                        if (temp >= targetMasterVolume){
                            temp = targetMasterVolume;
                            masterFadeSta = 0;
                        }
                    }
                    else{
                        if(temp <= targetMasterVolume){
                            temp = targetMasterVolume;
                            masterFadeSta = 0;
                        }
                    }
                    musicVolume = temp;
                }
                break;
            default:
                break;
            }

            break;
        // Fades the master music level down by 0.05 per frame, about 20 frames from full, before
        // pausing.
        case 1:  // MUSICAON
            float temp1 = musicVolume;
            temp1 -= 0.05f;  //MUSICA_FADE_VALUE;
            if (temp1 < 0){
                musicVolume = 0;
                musicaSta = 2;
            }
            else{
                musicVolume = temp1;
            }
            break;
        case 2:
            // Only players that are playing are paused, so state 5 restarts only those.
            for (int i = 0; i < MusicList.Length; i++){
                if (MusicList[i].isPlaying()){
                    MusicList[i].setMusicaPause();
                }
            }
            // Resets the mixer music level to full while all players are stopped.
            musicVolume = 1;
            musicaSta = 3;
            musicaOn = true;
            break;
        case 3:
            break;
        // Leaves the mode with a slower fade of 0.016 per frame, about 63 frames from full.
        case 4:  // MUSICAOFF
            float temp2 = musicVolume;
            temp2 -= 0.016f;  //MUSICA_FADE_VALUE;
            if (temp2 < 0){
                musicVolume = 0;
                musicaSta = 5;
            }
            else{
                musicVolume = temp2;
            }
            break;
        case 5:
            // Every player is asked to restore, but only those paused in state 2 act on it.
            for (int i = 0; i < MusicList.Length; i++){
                MusicList[i].recoverMusicaPause();
            }
            musicVolume = musicaVolBackUp;
            musicaOn = false;
            musicaSta = 0;

            break;
        }

    }


    /// <summary>
    /// The result is cached until setBaseBGM clears it, so the side effects at the end run once per
    /// change.
    /// </summary>
    public bool isBgmReady(){
        if (bgmReady){
            return true;
        }

        // Scans the tracks in order and stops at the first one still loading or unloaded.
        int numOfBgms = baseTracks.Count;
        bool ddsload = false;
        bgmReady = true;
        for (int i = 0; i < numOfBgms; i++){
            switch (MusicList[baseTracks[i].musicNo].BGM.loadState){
            // A failed load is only logged and does not block readiness.
            case AudioDataLoadState.Failed:
                Debug.LogError("BGM Load Failed:" + baseTracks[i].musicNo);
                break;
            case AudioDataLoadState.Loading:
                bgmReady = false;
                ddsload = true;
                break;
            // An unloaded clip is asked to load here, so a track set can become ready even if it
            // was never preloaded.
            case AudioDataLoadState.Unloaded:
                bgmReady = false;
                MusicList[baseTracks[i].musicNo].loadAudioData();
                ddsload = true;
                break;
            default:
                break;
            }
            if (ddsload){
                break;
            }
        }

        // On becoming ready, task running mode is turned on, the loading animation is hidden, and
        // the 15-frame environmental fade-in starts.
        if (bgmReady){
			sys.setTaskRuningMode(true);
            seFadeCount = 15;// SEFADE_TURN
            sysMain.hideLoadingAnime();
        }

        return bgmReady;
    }


    /// <summary>
    /// Stops every base track at once and forgets the set; no fade or unload is done here.
    /// </summary>
    public void clearBaseBGM(){
        if (baseTracks != null){
            for (int i = baseTracks.Count, j = 0; j < i; j++){
                MusicList[baseTracks[j].musicNo].stop();
            }
            baseTracks.Clear();
        }
    }

    /// <summary>
    /// Forces a stop on every player, which resets each seek point to its startPoint.
    /// </summary>
    public void resetAllBGMPosition(){
        for (int i = MusicList.Length, j = 0; j < i; j++){
            MusicList[j].stop(true);
        }
    }


    /// <summary>
    /// Compares the requested tracks with the current ones. Tracks in both sets keep playing.
    /// Tracks only in the old set fade out over fadeOutFrame, or stop at once if a master fade is
    /// running. The new set is recorded and left for Update to start.
    /// </summary>
    public void setBaseBGM(BaseBGMObject baseobj){
        bool[] same;
        int nbm = baseobj.bgmTracks.Length;
        int finF = (int)baseobj.fadeInFrame;
        int fotF = (int)baseobj.fadeOutFrame;
        baseChangeWait = 0;
        baseChangeFlag = true;
        baseBgmPaused = false;

        targetBaseVolume = baseobj.targetVolume;

        // Reads the mixer music level, not baseVolume; 0 means the previous music was silent.
        float oldBaseVol = musicVolume;
        // Forces isBgmReady to check the new clips again.
        bgmReady = false;

        if (baseTracks == null){
            baseTracks = new List<BaseTrackContainer>();
        }

        // With no requested tracks, the else branch only removes the old set.
        if (nbm > 0){
            int oldnum = baseTracks.Count;
            same = new bool[nbm];
            // New tracks wait for the old ones to fade out before they start.
            baseChangeWait = fotF;

            // sameFlag on old entries marks which ones survive into the new set.
            for (int j = 0; j < oldnum; j++){
                baseTracks[j].sameFlag = false;
            }
            // Loading starts early here only when there is an old set to compare against;
            // otherwise isBgmReady starts it.
            if (oldnum > 0){
                int newnum = baseobj.bgmTracks.Length;
                BaseBGMObject.BaseMusicTracks bgmtr;
                for (int j = 0; j < newnum; j++){
                    bgmtr = baseobj.bgmTracks[j];
                    // Loading starts now, during the fade-out wait.
                    MusicList[bgmtr.musicNo].loadAudioData();
                    same[j] = false;
                    for (int i = 0; i < oldnum; i++){
                        if (baseTracks[i].musicNo == bgmtr.musicNo){
                            same[j] = true;
                            baseTracks[i].sameFlag = true;
                            break;
                        }
                    }
                }
            }

            // The old tracks are faded out and then stopped and unloaded.
            if (masterFadeSta == 0){  // master_fade が行われている場合はそちらを優先する
                for (int j = 0; j < oldnum; j++){
                    if (baseTracks[j].sameFlag == false){
                        MusicList[baseTracks[j].musicNo].fadeOut(fotF, 0, true, true);
                    }
                }
            }
            else{
                // A master fade is running, so the old tracks are cut immediately instead of
                // fading.
                for (int j = 0; j < oldnum; j++){
                    if (baseTracks[j].sameFlag == false){
                        MusicList[baseTracks[j].musicNo].stop();
                        MusicList[baseTracks[j].musicNo].unloadAudioData();
                    }
                }
            }

            // When nothing was playing before, there is nothing to wait for, so the wait is zero.
            if (masterFadeSta == 0){
                if (baseTracks.Count < 1){
                    baseChangeWait = 0;
                }
                baseFadeCount = finF;
            }
            else{
                // The running master fade is cancelled, so masterMusicVolumeFade can start a new
                // fade to full level over the fade-in frames, with no extra wait.
                baseChangeWait = 0;
                baseFadeCount = 0;
                masterFadeSta = 0;
                masterMusicVolumeFade(1, finF);
            }
            baseTracks.Clear();

            int j1 = 0;

            // Rebuilds the track list in request order, so track numbers follow the order of
            // baseobj.bgmTracks.
            for (j1 = 0; j1 < baseobj.bgmTracks.Length; j1++){
                BaseBGMObject.BaseMusicTracks btt = baseobj.bgmTracks[j1];
                BaseTrackContainer bbgs = new BaseTrackContainer();
                bbgs.musicNo = btt.musicNo;
                bbgs.volume = btt.startVolume;
                bbgs.sameFlag = same[j1];
                baseTracks.Add(bbgs);

                if (bbgs.sameFlag){  // 前と同じものはそのままスルー
                    if (oldBaseVol == 0){  // 前回無音の場合は音量を再設定
                        float newvol = baseVolume * btt.startVolume;
                        MusicList[btt.musicNo].Volume = newvol;
                        if (newvol == 0){
                            MusicList[btt.musicNo].stop();
                        }
                    }
                }
                else{
                    // A new track that starts at volume 0 is kept stopped; Update also skips
                    // starting it.
                    if (btt.startVolume <= 0){
                        MusicList[btt.musicNo].stop();
                    }
                }
            }
        }
        else{
            // Empty request: each old track fades out with stop and unload, or is silenced,
            // stopped and unloaded at once when music was already at level 0.
            for (int i = baseTracks.Count, j = 0; j < i; j++){
                if (oldBaseVol != 0){
                    MusicList[baseTracks[j].musicNo].fadeOut(fotF, 0, true, true);
                }
                else{
                    MusicList[baseTracks[j].musicNo].Volume = 0;
                    MusicList[baseTracks[j].musicNo].stop();
                    MusicList[baseTracks[j].musicNo].unloadAudioData();
                }
            }
            baseTracks.Clear();
        }
    }


    public int NumberOfMusics{
        get{
            return numOfMusics;
        }
    }

    /// <summary>
    /// Returns null for ids at or past the number of players.
    /// </summary>
    public MusicPlayer getMusicPlayer(int id){
        if (id < NumberOfMusics){
            return MusicList[id];
        }
        else{
            return null;
        }
    }

    /// <summary>
    /// Requests are accepted only from the resting states: entering from state 0 and leaving from
    /// state 3. Requests made during a transition are ignored.
    /// </summary>
    public void setMusicaMode(bool flg){
        if (flg != musicaOn){
            if (flg && musicaSta == 0){
                musicaVolBackUp = musicVolume;
                musicaSta = 1;
            }
            else if (flg == false && musicaSta == 3){
                musicaSta = 4;
            }
        }

    }

    public bool isMusicaOn(){
        return musicaOn;
    }




    /// <summary>
    /// Maps the mixer parameter linearly between -80 and 0 onto 0..1; for example, -20 reads as
    /// 0.75.
    /// </summary>
    public float musicVolume{
        get{
            float val;
            masterMixer.GetFloat("MusicControlVolume", out val);
            val = (val + 80)/80;
            return val;
        }
        set{
            if (value < 0){
                value = 0;
            }
            else if(value > 1){
                value = 1;
            }

            // The setter clamps to 0..1 and then maps back; for example, 0.25 becomes -60.
            float val = 80 * (value - 1);
            masterMixer.SetFloat("MusicControlVolume", val);
        }
    }


    /// <summary>
    /// Same linear mapping as musicVolume, applied to the environmental parameter.
    /// </summary>
    public float environmentalVolume{
        get{
            float val;
            masterMixer.GetFloat("EnvironmentalControlVolume", out val);
            val = (val + 80) / 80;
            return val;
        }
        set{
            if (value < 0){
                value = 0;
            }
            else if (value > 1){
                value = 1;
            }

            float val = 80 * (value - 1);
            masterMixer.SetFloat("EnvironmentalControlVolume", val);
        }
    }

    /// <summary>
    /// Skips the mixer write when the level is unchanged; the stored envVol is also the level the
    /// 15-frame fade-in ramps toward.
    /// </summary>
    public void setEnvironmentalVolume(float vol){
        if (vol != envVol){
            envVol = vol;
            environmentalVolume = envVol;
        }

    }



    /// <summary>
    /// A negative trackNo resets every base track's seek point to its startPoint; an out-of-range
    /// trackNo does nothing.
    /// </summary>
    public void setBaseBGMPosInit(int trackNo){
        if (trackNo < 0){
            for (int i = baseTracks.Count, j = 0; j < i; j++){
                MusicList[baseTracks[j].musicNo].initMusicBuffer();
            }
        }
        else if (baseTracks.Count > trackNo){
            MusicList[baseTracks[trackNo].musicNo].initMusicBuffer();
        }

    }

    /// <summary>
    /// While an override music is set and forceBaseBGM is false, the request fades that single
    /// player to vol instead of changing baseVolume.
    /// </summary>
    public void setBaseBGMVolume(float vol, int fadeFrames, bool forceBaseBGM = false){

        if(forceBaseBGM || bgmOR < 0){
            targetBaseVolume = vol;
            if (targetBaseVolume == baseVolume){
                finishBaseVolumeFade();
            }
            else{
                baseFadeMode = (byte) 1;
                // The step is spread evenly over the frames. For example, 1 to 0.5 over 10 frames
                // steps by -0.05; 0 frames is treated as 1.
                baseFadeCount = (fadeFrames < 1) ? 1 : fadeFrames;
                baseFadeValue = (targetBaseVolume - baseVolume) / baseFadeCount;
            }
        }
        else{
            fadeInMusic(bgmOR, fadeFrames, vol);
        }
    }

    public float getTargetBaseBGMVolume(){

        return targetBaseVolume;
    }

    public float getBaseBGMVolume(){
        return baseVolume;
    }


    /// <summary>
    /// Returns -1 when the track number is past the end of the list.
    /// </summary>
    public float getBaseTrackVolume(int trackNo){
        if (baseTracks.Count > trackNo){
            return baseTracks[trackNo].volume;
        }
        return -1;
    }

    /// <summary>
    /// Stops the player without changing the stored track volume.
    /// </summary>
    public void stopBaseBGMTrack(int trackNo){

        if (baseTracks.Count > trackNo){
            MusicList[baseTracks[trackNo].musicNo].stop();
        }
    }

    /// <summary>
    /// Does nothing if the player is already playing and not paused.
    /// </summary>
    public void playBaseBGMTrack(int trackNo){
        if (baseTracks.Count > trackNo){
            MusicList[baseTracks[trackNo].musicNo].play(0, 0);
        }
    }

    public MusicPlayer getBaseBGMPlayer(int trackNo){
        if (baseTracks.Count > trackNo){
            return MusicList[baseTracks[trackNo].musicNo];
        }
        return null;
    }

    /// <summary>
    /// Stores vol as the track's relative volume and fades the player to vol × baseVolume; fadeIn
    /// also starts the player if it is stopped and vol is above 0.
    /// </summary>
    public void setBaseTrackVolume(int trackNo, float vol, int fadeFrames){

        if (baseTracks.Count > trackNo){
            baseTracks[trackNo].volume = vol;
            MusicList[baseTracks[trackNo].musicNo].fadeIn(fadeFrames, vol * baseVolume, 0);
        }
    }

    /// <summary>
    /// Returns the first track position using that music number, or -1 if none does.
    /// </summary>
    public int getBaseBGMTrackNoFromMusicId(int musicId){
        int ret = -1;
        for (int i = 0; i < baseTracks.Count; i++){
            if (musicId == baseTracks[i].musicNo){
                ret = i;
                break;
            }
        }
        return ret;
    }

    //==============================================================================
    // Base Volume

    private void finishBaseVolumeFade(){

        // Snaps baseVolume to its target and pushes the result to every base track.
        baseFadeMode = (byte) 0;
        baseFadeCount = 0;
        baseFadeValue = 0;
        baseVolume = targetBaseVolume;
        changeAllBaseTrackVolume();
    }

    /// <summary>
    /// Ignored while another master fade is running or when the level is already at the target.
    /// </summary>
    public void masterMusicVolumeFade(float targetVol, int frames){
        if (masterFadeSta == 0){
            float dVal = targetVol - musicVolume;
            if(dVal == 0){
                return;
            }
            masterFadeSta = 1;
            targetMasterVolume = targetVol;
            // Zero or negative frame counts become 1, so the fade completes on the next frame.
            masterFadeFrames = (frames < 1) ? 1 : frames;
            masterFadeValue = dVal / masterFadeFrames;
        }

    }

    /// <summary>
    /// True when no master fade is in progress.
    /// </summary>
    public bool isMasterVolumeFixed(){
        return (masterFadeSta == 0);
    }

    /// <summary>
    /// At base level 0 the tracks are paused once; when the level rises again, paused tracks resume
    /// and every track is retargeted to its volume × baseVolume.
    /// </summary>
    private void changeAllBaseTrackVolume(){
        if (baseTracks.Count > 0){
            if (baseVolume != 0){
                if (baseBgmPaused == true){
                    int i = 0;

                    for (i = 0; i < baseTracks.Count; i++){
                        BaseTrackContainer bb = baseTracks[i];
                        MusicPlayer mPl = MusicList[bb.musicNo];
                        if (mPl.isPaused()){
                            // Resumes a player paused by the zero-volume branch before setting its
                            // new target.
                            mPl.play(((int)(mPl.CurrentFramePosition - mPl.startPoint)), 0.016);
                        }
                        float finalVol = bb.volume * baseVolume;
                        // Keeps the player's remaining fade frames and only changes where it is
                        // heading.
                        mPl.changeFadeTarget(finalVol);
                    }

                    baseBgmPaused = false;
                }
                else{
                    int i = 0;
                    for (i = 0; i < baseTracks.Count; i++){
                        BaseTrackContainer bb = baseTracks[i];
                        MusicPlayer mPl = MusicList[bb.musicNo];
                        float finalVol = bb.volume * baseVolume;
                        mPl.changeFadeTarget(finalVol);
                    }
                }
            }
            else{
                if (!baseBgmPaused){
                    int i = 0;
                    for (i = 0; i < baseTracks.Count; i++){
                        BaseTrackContainer bb = baseTracks[i];
                        MusicPlayer mPl = MusicList[bb.musicNo];
                        mPl.pause();
                    }
                    baseBgmPaused = true;
                }
            }
        }
        else{
            // With no tracks, the flag is set so the next non-zero level takes the resume path.
            baseBgmPaused = true;
        }
    }

    /// <summary>
    /// Runs one step of the base fade and retargets all tracks on every step.
    /// </summary>
    void updateBaseBGMVolume()
    {
        if (baseFadeMode == 0)
            return;

        baseFadeCount--;
        if (baseFadeCount < 1){
            finishBaseVolumeFade();
        }
        else{
            // Clamps overshoot in the direction of travel so baseVolume never passes its target.
            baseVolume += baseFadeValue;
            if (baseFadeValue < 0){
                if (baseVolume < targetBaseVolume){
                    baseVolume = targetBaseVolume;
                }
            }
            else{
                if (baseVolume > targetBaseVolume){
                    baseVolume = targetBaseVolume;
                }
            }
            changeAllBaseTrackVolume();
        }
    }





    /// <summary>
    /// Starts from startPoint when stopped, resumes from the saved point when paused, and does
    /// nothing when already playing.
    /// </summary>
    public void playMusic(int music_no){
        MusicList[music_no].play(0, 0);
    }

    public void stopMusic(int music_no){
        MusicList[music_no].stop();
    }

    public void stopAllMusics(){
        for(int i = MusicList.Length, j = 0;j < i; j++){
            MusicList[j].stop();
        }
    }

    public void pauseMusic(int music_no){
        MusicList[music_no].pause();
    }

    /// <summary>
    /// Only a paused player is resumed; a stopped or playing one is left alone.
    /// </summary>
    public void restartMusic(int music_no){
        if(MusicList[music_no].isPaused()){
            MusicList[music_no].play(0, 0);

        }
    }

    /// <summary>
    /// Fades the player to 0 and, by default, stops it at the end; the clip's audio data is not
    /// unloaded.
    /// </summary>
    public void fadeOutMusic(int music_no, int fadeout_frames, bool stopFlg = true){

        MusicList[music_no].fadeOut(fadeout_frames, 0.0f, stopFlg);
    }

    public void fadeInMusic(int music_no, int fadein_frames, float vol = 1.0f){

        // Starts a stopped player before fading, unless the target is 0.
        if (vol > 0.0f && MusicList[music_no].isPlaying() == false){
            playMusic(music_no);
        }
        MusicList[music_no].fadeIn(fadein_frames, vol, 0);

    }

    /// <summary>
    /// Default fade-out length is 120 frames.
    /// </summary>
    public void fadeOutMusic(int music_no){
        fadeOutMusic(music_no, 120);  // MUSIC_FADEOUT_DEFAULT
    }

    public void fadeInMusic(int music_no){
        fadeInMusic(music_no, 120, 1.0f);  // MUSIC_FADEIN_DEFAULT
    }


    /// <summary>
    /// Both fades start in the same frame; the outgoing player stops when its fade ends.
    /// </summary>
    public void crossFadeMusics(int fadeout_music_no, int fadein_music_no, int fadeout_frames, int fadein_frames){
        fadeOutMusic(fadeout_music_no, fadeout_frames, true);
        fadeInMusic(fadein_music_no, fadein_frames, 1.0f);
    }

    public void crossFadeMusics(int fadeout_music_no, int fadein_music_no){
        crossFadeMusics(fadeout_music_no, fadein_music_no, 180, 180);
    }

    /// <summary>
    /// Per-track entry: musicNo indexes MusicList, volume is relative to baseVolume, and sameFlag
    /// marks a track also present in the previous set during a change.
    /// </summary>
    private class BaseTrackContainer{
        public int musicNo;
        public float volume;
        public bool sameFlag;
    }
}
