/*
 * Keeps a fixed pool of sound effect players, created as children from one prefab, and starts
 * effects on them by slot. playSE searches round-robin from just after the last slot used, and
 * takes a slot that is idle or playing at lower priority. Each effect played is logged with its
 * pitch; a second request with the same effect and pitch in the same frame is dropped, and Update
 * clears the log every frame. Callers get back the slot index, or -1 when nothing was played.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Audio;

public class SoundEffectManager : MonoBehaviour
{

    public AudioMixer masterMixer;

    /// <summary>
    /// Pool size; it is read only in Start, so later changes do not resize the pool.
    /// </summary>
    public int maxSE = 32;
    public List<AudioClip> SoundEffect;

    private List<SoundEffectPlayer> sePlayers;
    /// <summary>
    /// Slot where the next search starts.
    /// </summary>
    private int listpositon;

    /// <summary>
    /// Effect numbers and pitches played this frame; only the first orderCnt entries are in use.
    /// </summary>
    private OrderCash[] orders;
    private int orderCnt;
    // Use this for initialization
    void Start()
    {
        listpositon = 0;
        sePlayers = new List<SoundEffectPlayer>();
        {
            for (int i = 0; i < maxSE; i++){
                // Each player is a copy of the "Audio/SE/SEPlayer" resource, named by its slot
                // number.
                GameObject gb = GameObject.Instantiate(Resources.Load<GameObject>("Audio/SE/SEPlayer"));
                gb.transform.SetParent(this.transform);
                gb.name = "sePlayer"+i;
                SoundEffectPlayer sePl = gb.GetComponent<SoundEffectPlayer>();
                sePl.initSePlayer();
                sePlayers.Add(sePl);
            }
        }
        // The per-frame list starts at the pool size and grows if more plays succeed in one frame.
        orders = new OrderCash[maxSE];
        orderCnt = 0;
        Debug.Log("SE SYSTEM OK");
    }
	
    /// <summary>
    /// Works on the raw mixer value, clamped to -80..0, not on a 0..1 scale like MusicManager.
    /// </summary>
    public float seVolume{
        get{
            float vol;
            masterMixer.GetFloat("SoundEffectControlVolume", out vol);
            return vol;
        }

        set{
            if (value < -80){
                value = -80;
            }
            else if(value > 0){
                value = 0;
            }
            masterMixer.SetFloat("SoundEffectControlVolume", value);
        }
    }

    /// <summary>
    /// Clears this frame's play log, so duplicates are blocked only within one frame.
    /// </summary>
    void Update()
    {
        orderCnt = 0;
    }

    public AudioClip getAudioData(int num)
    {
        return SoundEffect[num];
    }

    private void setSECash(int seNum, float pitch)
    {
        // Doubles the capacity when full; Math.Max keeps a zero-length array from staying at zero.
        if (orderCnt >= orders.Length){
            Array.Resize(ref orders, Math.Max(1, orders.Length * 2));
        }
        orders[orderCnt].seNo = seNum;
        orders[orderCnt].pitch = pitch;
        orderCnt++;
    }


    public int playSE(GameObject source, int seNum, int pri, float vol, float pitch, float pan, float blend, float rebZone)
    {
        int ret = -1;
        // An out-of-range effect number returns -1 without touching the pool.
        if (seNum < 0 || seNum >= SoundEffect.Count){
            return -1;
        }
        // Pitch must match exactly for a request to count as a duplicate, so random-pitch plays
        // rarely collide.
        for (int i = 0; i < orderCnt; i++){
            if (orders[i].seNo == seNum && orders[i].pitch == pitch){
                return -1;
            }

        }

        // First pass searches from the start slot to the end of the pool.
        int i1 = listpositon;
        SoundEffectPlayer sePl;
        for (; i1 < maxSE; i1++){
            sePl = sePlayers[i1];
            // A playing slot is taken over only by strictly higher priority; equal priority never
            // preempts.
            if ((sePl.isPlaying == false || sePl.Priority < pri)){
                sePl.playSE(source, SoundEffect[seNum], pri, vol, pitch, pan, blend, rebZone);
                ret = i1;
                listpositon = i1 + 1;
                setSECash(seNum, pitch);
                return ret;
            }
        }

        // Second pass wraps around to the slots before the start position.
        i1 = 0;
        for (; i1 < listpositon; i1++){
            sePl = sePlayers[i1];
            if (sePl.isPlaying == false || sePl.Priority < pri){
                sePl.playSE(source, SoundEffect[seNum], pri, vol, pitch, pan, blend, rebZone);
                ret = i1;
                listpositon = i1 + 1;
                break;
            }
        }
        // A failed search records nothing, so the same effect may be retried in the same frame.
        if (ret > -1){
            setSECash(seNum, pitch);
        }
        return ret;
    }

    public int playSE(GameObject source, int seNum, float vol, float pitch = 1.0f)
    {
        return playSE(source, seNum, 128, vol, pitch, 0, 1.0f, 1);

    }

    public int playSE(GameObject source, int seNum)
    {
        return playSE(source, seNum, 128, 1.0f, 1.0f, 0f, 1.0f, 1);

    }

    /// <summary>
    /// Picks a pitch uniformly between the bounds at default priority 128.
    /// </summary>
    public int playSERandomPitch(GameObject source, int seNum, float vol = 1.0f, float minPitch = 0.8f, float maxPitch = 1.2f)
    {
        float df = 0;
        // Swapped bounds are accepted: min 1.2 and max 0.8 still give a range of 0.8..1.2.
        if (maxPitch >= minPitch){
            df = maxPitch - minPitch;
        }
        else{
            df = minPitch - maxPitch;
            minPitch = maxPitch;
        }
        float tuneRand = minPitch + df * UnityEngine.Random.value;

        return playSE(source, seNum, 128, vol, tuneRand, 0, 1.0f, 1);

    }

    public void releaseGameObjectFromPlayer(int slotNo)
    {
        // Ignores -1, the value playSE returns when nothing was played.
        if (slotNo < 0){
            return;
        }
        sePlayers[slotNo].releaseGameObject();
    }


    void onDestroy()
    {
        sePlayers.Clear();
    }

    /// <summary>
    /// One play-log entry: effect number and the pitch it was played at.
    /// </summary>
    protected struct OrderCash{
        public int seNo;
        public float pitch;
    }
}
