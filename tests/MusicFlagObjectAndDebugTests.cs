using L2Base;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class MusicTests : GameTest
{
    static L2SystemCore Title()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "420" });
        return GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
    }

    static AudioSource Source(MusicManager music, int no) => music.getMusicPlayer(no).GetComponent<AudioSource>();

    static float Mixer(AudioMixer mixer, string name)
    {
        float value;
        Assert.True(mixer.GetFloat(name, out value));
        return value;
    }

    // Job: the title's BaseBGMObject sets the base BGM that plays; a cross fade hands over to another track; the option
    // volume (system2 byte 13) reaches the mixer.
    [Fact]
    public void TitleBaseBgmPlaysCrossFadesAndTakesTheOptionVolume()
    {
        L2SystemCore core = Title();
        MusicManager music = core.musicManager;
        Assert.True(Source(music, 1).isPlaying);
        Assert.Equal("bgm01", Source(music, 1).clip.name);
        Assert.False(Source(music, 0).isPlaying);

        music.crossFadeMusics(1, 0, 10, 20);
        GameHost.Run(new[] { "5" });
        Assert.InRange(Source(music, 1).volume, 0.4f, 0.6f);
        GameHost.Run(new[] { "20" });
        Assert.False(Source(music, 1).isPlaying);
        Assert.True(Source(music, 0).isPlaying);
        Assert.Equal(1f, Source(music, 0).volume);

        L2System sys = core.L2Sys;
        sys.writeSystem2Data(13, 50);
        sys.loadSoundVolume();
        Assert.Equal(-30f, Mixer(music.masterMixer, "MusicMasterVolume"), 3);
        sys.writeSystem2Data(14, 0);
        sys.loadSoundVolume();
        Assert.Equal(-100f, Mixer(music.masterMixer, "SoundEffectMasterVolume"), 3);
    }

    // Musica mode fades the music out and pauses the playing tracks, then restores them and the saved master volume;
    // a master fade reaches its target on the mixer.
    [Fact]
    public void MusicaModePausesAndRestoresAndMasterFadeReachesTarget()
    {
        MusicManager music = Title().musicManager;
        music.masterMusicVolumeFade(0.5f, 10);
        GameHost.Run(new[] { "12" });
        Assert.Equal(-40f, Mixer(music.masterMixer, "MusicControlVolume"), 3);

        music.setMusicaMode(true);
        GameHost.Run(new[] { "15" });
        Assert.True(music.isMusicaOn());
        Assert.False(Source(music, 1).isPlaying);
        music.setMusicaMode(false);
        GameHost.Run(new[] { "70" });
        Assert.False(music.isMusicaOn());
        Assert.True(Source(music, 1).isPlaying);
        Assert.Equal(0.5f, music.musicVolume, 3);
    }
}

public class FlagObjectTests : GameTest
{
    static L2System Title()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "420" });
        return GameObject.Find("GameSystem").GetComponent<L2System>();
    }

    // Job: flag boxes drive the scene objects: a BGMOverrideScript placed into the title plays its track as the override,
    // an AnimatorFlagController's effect sets (L2FlagBoxEnd: EQR, ADD) write their flags.
    [Fact]
    public void OverrideTrackPlaysAndAnimatorEffectFlagsAreWritten()
    {
        L2System sys = Title();
        MusicManager music = sys.getL2SystemCore().musicManager;
        GameHost.Place("Rest/BGMOverride", Vector3.zero);
        GameObject animFlags = GameHost.Place("Rest/AnimatorFlags", Vector3.zero);
        GameHost.Run(new[] { "30" });
        Assert.True(music.getMusicPlayer(0).isPlaying());
        Assert.Equal(1f, music.getMusicPlayer(0).GetComponent<AudioSource>().volume);
        Assert.Equal(0, music.getBGMOverrideNo());

        AnimatorFlagController ctrl = animFlags.GetComponent<AnimatorFlagController>();
        ctrl.setEffectFlag(0);
        Assert.Equal(7, Flag(sys, 1, 2));
        ctrl.setEffectFlag(1);
        Assert.Equal(10, Flag(sys, 1, 2));
        Assert.Equal(1, Flag(sys, 1, 3));
    }

    // Job: items are set, counted, used up and equipped through L2System, and ItemNameConnection mirrors them in the
    // item flags (sheet "02Items").
    [Fact]
    public void ItemsAreSetCountedDecreasedAndMirroredInFlags()
    {
        L2System sys = Title();
        sys.setItem("Lamp", 1);
        Assert.Equal(1, sys.getItemNum("Lamp"));
        short v = -1;
        Assert.True(sys.getFlag("02Items", "Lamp", ref v));
        Assert.Equal(1, v);
        Assert.True(sys.decItem("Lamp", 1));
        Assert.Equal(0, sys.getItemNum("Lamp"));
        // Coins live in the status; ItemNameConnection mirrors them in the "Gold" flag.
        sys.setItem("Gold", 30);
        sys.setItem("Gold", 12);
        Assert.Equal(42, sys.getItemNum("Gold"));
        Assert.True(sys.getFlag("00system", "Gold", ref v));
        Assert.Equal(42, v);
    }

}

public class DebugAndAchievementTests : GameTest
{
    // Job: the debug build's SystemMain (L2DebugCore) runs the start-up to the title like the release core; its flag
    // menu lists the flags of a sheet and sets a flag's value from its input field.
    [Fact]
    public void DebugCoreReachesTheTitleAndItsFlagMenuSetsAFlag()
    {
        GameHost.DebugBuild = true;
        try
        {
            GameHost.Boot();
            GameHost.Run(new[] { "420" });
        }
        finally { GameHost.DebugBuild = false; }
        Assert.Contains("scene: Title", GameHost.Report()); // no player yet: no hit box line
        L2DebugCore core = Object.FindObjectOfType<L2DebugCore>();
        Assert.NotNull(core);
        Assert.NotNull(core.musicManager);

        core.menuPanel.openSubMenu(); // F12 opens the panel only beside a player (its hit check menu reads it): the flag menu is opened as its button does
        L2DebugFlagMenu menu = Object.FindObjectOfType<L2DebugFlagMenu>();
        Assert.Equal("00system", menu.txtSheetName.text);
        L2DebugFlagPanelA first = menu.GetComponentsInChildren<L2DebugFlagPanelA>()[0];
        Assert.Equal("playtimeH", first.transform.Find("TxtFlagName").GetComponent<UnityEngine.UI.Text>().text);
        first.GetComponentInChildren<UnityEngine.UI.InputField>().text = "9";
        first.setFlagValue();
        short v = -1;
        Assert.True(core.L2Sys.getFlag(0, 0, ref v));
        Assert.Equal(9, v);
    }

    // Job: behind the Steam check no achievement opens and no cloth key comes from one.
    [Fact]
    public void WithoutSteamNoAchievementOpensAndNoClothKeyComes()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "300" });
        L2SystemCore core = Object.FindObjectOfType<L2SystemCore>();
        core.openAchivement(AchivementManager.ACH_ID.ACH_C1_ITEMCOMP);
        Assert.False(core.isAchivementOpened((int)AchivementManager.ACH_ID.ACH_C1_ITEMCOMP));
        Assert.Equal(0, core.L2Sys.readZissekiData((int)AchivementManager.ACH_ID.ACH_C1_ITEMCOMP));
        Assert.Equal(0, core.L2Sys.getClothesKeyNum());
    }

    // With the stand-in set initialized by this test's own call, an achievement opens through Steam stats, is written
    // to the system4 record and brings its cloth key; opening it again brings nothing new.
    [Fact]
    public void BehindTheSteamCheckAnAchievementOpensRecordsAndBringsItsClothKey()
    {
        SteamManager.SetInitializedForTest(true);
        try
        {
            GameHost.Boot();
            GameHost.Run(new[] { "300" });
            L2SystemCore core = Object.FindObjectOfType<L2SystemCore>();
            int id = (int)AchivementManager.ACH_ID.ACH_C4_CATALOGUE;
            core.openAchivement(AchivementManager.ACH_ID.ACH_C4_CATALOGUE);
            bool achieved;
            Steamworks.SteamUserStats.GetAchievement("ACH_C4_CATALOGUE", out achieved);
            Assert.True(achieved);
            Assert.True(core.isAchivementOpened(id));
            Assert.Equal(1, core.L2Sys.readZissekiData(id));
            Assert.Equal(1, core.L2Sys.getClothesKeyNum());
            core.openAchivement(AchivementManager.ACH_ID.ACH_C4_CATALOGUE);
            Assert.Equal(1, core.L2Sys.getClothesKeyNum());
        }
        finally { SteamManager.SetInitializedForTest(false); }
    }
}
