using UnityEngine;

/// <summary>
/// A set of base BGM tracks that MusicManager.setBaseBGM switches to, with the fade frames and
/// the base volume to reach. Placed in a scene, it hands itself to the music manager when the scene starts.
/// </summary>
public class BaseBGMObject : MonoBehaviour
{
    public BaseMusicTracks[] bgmTracks;
    public float fadeInFrame;
    public float fadeOutFrame;
    public float targetVolume;

    void Start()
    {
        GameObject.Find("SystemMain").GetComponent<L2SystemCore>().musicManager.setBaseBGM(this);
    }

    public class BaseMusicTracks
    {
        public int musicNo;
        public float startVolume;
    }
}
