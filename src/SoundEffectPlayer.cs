/*
 * Plays one clip at a time through the AudioSource on this object. While sound plays, it moves
 * itself to follow a chosen GameObject, and it exposes the priority of the current sound, with -1
 * meaning none is tracked.
 */
using UnityEngine;

public class SoundEffectPlayer : MonoBehaviour {

	private AudioSource audioSource;
	private GameObject currentGO;
    private int	pri;

    /// <summary>
    /// Must run before Update or playSE, because both read audioSource. Setting pri to -1 marks the
    /// player idle.
    /// </summary>
    public void initSePlayer() {
        pri = -1;
        audioSource = GetComponent<AudioSource>();
    }

	void Update () {
		if ( audioSource.isPlaying && currentGO != null ){
			transform.position = currentGO.transform.position;
		}
	}

	public bool isPlaying
	{
		get
		{
			return audioSource.isPlaying;
		}
	}

    public int Priority
    {
        get
        {
            return (pri);
        }
    }

	public void playSE(
	                   GameObject		gameObj,
	                   AudioClip		sourceData,
	                   int				priority,
	                   float			vol,
	                   float			pitch,
	                   float			pan,
	                   float			blend,
	                   float			rebZone
	                   ){
		// A sound that is still playing is cut off, and stopSE resets pri until it is set again
		// below.
		if ( audioSource.isPlaying ){
			stopSE();
		}

        currentGO = gameObj;
		// With no object to follow, the sound sits at the origin and blend is forced to 0, so it
		// plays as fully 2D.
		if ( currentGO == null ){
			transform.position = Vector3.zero;
			blend = 0.0f;
		}else{
           	transform.position = currentGO.transform.position;
		}

        audioSource.clip = sourceData;
        audioSource.priority = priority;
        audioSource.volume = vol;
        audioSource.pitch = pitch;
        audioSource.panStereo = pan;
        audioSource.spatialBlend = blend;
        audioSource.reverbZoneMix = rebZone;
        audioSource.Play();

        pri = priority;
    }

	/// <summary>
	/// Playback continues, but Update no longer moves the player.
	/// </summary>
	public void releaseGameObject(){
		currentGO = null;
	}

	public void stopSE(){
		audioSource.Stop();
        pri = -1;
    }

    void onDestroy() {
        if ( audioSource != null ){
            audioSource.Stop();
            audioSource = null;
        }
        currentGO = null;
    }
}
