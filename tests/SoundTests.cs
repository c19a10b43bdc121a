/*
 * Checks that the sound-effect manager prefab carries 32 player children, plays an id on a free
 * one and returns -1 when the same id is asked for again in one frame.
 */
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    // Job: sound effects play by id on the pool that L2SystemCore instantiates from seManagerPrefab.
    [Fact]
    public void SoundEffectPlaysOnAFreePlayerAndARepeatInTheSameFrameIsDropped()
    {
        GameObject go = Object.Instantiate(Resources.Load<GameObject>("SystemMain/SEManager"));
        Host.Frame();
        SoundEffectManager se = go.GetComponent<SoundEffectManager>();
        Assert.Equal(32, go.transform.childCount);

        // The result is the pool index used: id 1 gets child 0, id 2 then gets child 1.
        Assert.Equal(0, se.playSE(null, 1));
        AudioSource source = go.transform.GetChild(0).GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        Assert.Equal("se001", source.clip.name);
        Assert.Equal(-1, se.playSE(null, 1));
        Assert.Equal(1, se.playSE(null, 2));
        Assert.Equal(-1, se.playSE(null, 290));
    }
}
