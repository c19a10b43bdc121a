using UnityEngine;

/// <summary>
/// A set of base BGM tracks that MusicManager.setBaseBGM switches to, with the fade frames and
/// the base volume to reach.
/// </summary>
public class BaseBGMObject : MonoBehaviour
{
    public BaseMusicTracks[] bgmTracks;
    public float fadeInFrame;
    public float fadeOutFrame;
    public float targetVolume;

    public class BaseMusicTracks
    {
        public int musicNo;
        public float startVolume;
    }
}
