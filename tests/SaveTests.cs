using System;
using System.IO;
using System.Linq;
using L2Base;
using L2IO;
using UnityEngine;
using Xunit;

// Save and load (L2IO.L2SaveAndLoad): slot files under Save/, the memory slot 15, the system files under System/ and
// Config/, the error paths, the present-key check. Each test starts on a fresh persistent data folder (GameTest); a
// "second run" is a second GameHost.Boot on the same folder. Until a field scene is hosted, the player that a field
// would hold is an inactive NewPlayer placed at a position (memSave reads its z), and the holy tablet is a
// HolyTabretScript on an object at the tablet's position.
public class SaveTests : GameTest
{
    static L2System Sys => GameObject.Find("GameSystem").GetComponent<L2System>();
    static string Data => Application.persistentDataPath;

    static L2System BootToTitle()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600" });
        return Sys;
    }

    static void PlacePlayer(L2System sys, Vector3 pos)
    {
        GameObject go = new GameObject("Player");
        go.SetActive(false);
        go.transform.position = pos;
        sys.setPLayer(go.AddComponent<NewPlayer>());
    }

    static HolyTabretScript Tablet(L2System sys, Vector3 pos, int warpPointNo)
    {
        GameObject go = new GameObject("HolyTablet");
        go.transform.position = pos;
        HolyTabretScript tablet = go.AddComponent<HolyTabretScript>();
        tablet.warpPointNo = warpPointNo;
        tablet.setL2System(sys);
        return tablet;
    }

    // The save menu opened at a tablet: its frame animation plays, then OK saves to the selected (first empty) slot.
    static void SaveAtTablet(L2System sys, Vector3 pos, int warpPointNo)
    {
        Tablet(sys, pos, warpPointNo).openSaveMenu();
        GameHost.Run(new[] { "80", "Z", "10" });
    }

    static short Flag(L2System sys, string sheet, string name)
    {
        short v = -1;
        Assert.True(sys.getFlag(sheet, name, ref v));
        return v;
    }

    // Job: saving at a holy tablet writes the slot file: the mark, the version, the key seed, then the body encrypted
    // with Angoukun under that seed; the menu says it saved and lists the slot with the tablet's place.
    [Fact]
    public void SaveAtAHolyTabletWritesTheSlotFileEncryptedUnderItsHeaderSeed()
    {
        L2System sys = BootToTitle();
        PlacePlayer(sys, new Vector3(640, 360, 0));
        SaveAtTablet(sys, new Vector3(640, 360, 0), 4);

        string path = Path.Combine(Data, "Save", "Lamulana2_0.dat");
        Assert.True(File.Exists(path));
        byte[] file = File.ReadAllBytes(path);
        byte[] mark = System.Text.Encoding.Unicode.GetBytes(HeadMark.BriretixL2VerMark);
        Assert.Equal(mark, file.Take(mark.Length).ToArray());
        Assert.Equal(HeadMark.BriretixL2VerMark_version, BitConverter.ToInt32(file, mark.Length));
        long seed = BitConverter.ToInt64(file, mark.Length + 4);
        Angoukun angou = new Angoukun();
        angou.createAngouKey(seed);
        byte[] body = angou.hukugou(file.Skip(mark.Length + 12).ToArray());
        Assert.NotNull(body);
        Assert.Equal(320000, body.Length);
        Assert.Equal(1, body[0]); // the slot header starts with isData = true

        string report = GameHost.Report();
        Assert.Contains("text OneLineMes: <color=#ffffffff>Saved.</color>", report);
        Assert.True(sys.getDataTitles()[0].isData);
        Assert.Equal(4, sys.getDataTitles()[0].data_location_No);
        Assert.True(sys.isFileSaveData());
    }

    // Job: a save made in one run is loaded from the title's Load in a second run: the flags, items, HP and play
    // time come back, and the load asks the core to jump to the saved scene with the player at the saved position.
    [Fact]
    public void ASaveLoadedFromTheTitleInASecondRunBringsBackFlagsItemsHpAndPlayTime()
    {
        L2System sys = BootToTitle();
        PlacePlayer(sys, new Vector3(640, 360, 0));
        sys.setFlagData("00system", "guardians", 3);
        sys.setFlagData("02Items", "Holy Grail", 1);
        sys.setPlayTimes(new PLAYTIMES { playtime = 83, playtime_h = 1, playtime_m = 23, playtime_s = 45 }, 0);
        int hp = sys.getSaveHpData();
        SaveAtTablet(sys, new Vector3(640, 360, 0), 4);
        Assert.True(File.Exists(Path.Combine(Data, "Save", "Lamulana2_0.dat")));

        sys = BootToTitle();
        Assert.Equal(0, Flag(sys, "00system", "guardians"));
        Assert.True(sys.isFileSaveData()); // the title's cursor starts on Load
        GameHost.Run(new[] { "Z", "80", "Z", "10", "Left", "Z", "10" });
        Assert.Contains("text OneLineMes: <color=#ffffffff>Loaded.</color>", GameHost.Report());
        GameHost.Run(new[] { "Z", "60" });

        Assert.Equal(3, Flag(sys, "00system", "guardians"));
        Assert.Equal(1, sys.getItemNum("Holy Grail"));
        Assert.Equal(hp, sys.getSaveHpData());
        Assert.Equal(1, sys.getPlayTImes().playtime_h);
        Assert.Equal(23, sys.getPlayTImes().playtime_m);
        Assert.Equal(-3, sys.getL2SystemCore().AnchorNo); // the player goes exactly to the loaded position
    }

    // Runs frames one by one (no dialog is answered) until the report shows the text; returns whether it did.
    static bool StepUntilShown(string text, int maxFrames)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            Host.Frame();
            if (GameHost.Report().Contains(text)) return true;
        }
        return false;
    }

    static void Tamper(string path, int offsetFromEnd)
    {
        byte[] b = File.ReadAllBytes(path);
        b[b.Length - offsetFromEnd] ^= 0x40;
        File.WriteAllBytes(path, b);
    }

    // Job: a memory save at a holy tablet (with the Holy Grail and the tablet's flag set) is taken back by the title's
    // Continue: the flags as they were at the tablet return. Without the Holy Grail the tablet refuses.
    [Fact]
    public void MemorySaveAtATabletIsTakenBackByTheTitlesContinue()
    {
        L2System sys = BootToTitle();
        PlacePlayer(sys, new Vector3(640, 360, 0));
        HolyTabretScript tablet = Tablet(sys, new Vector3(640, 360, 0), 4);
        tablet.memsaveParticle = tablet.gameObject.AddComponent<ParticleSystem>();
        tablet.sheetNo = sys.SeetNametoNo("00system");
        tablet.flagNo = 0; // "playtimeH" stands for the tablet's memory-save flag
        sys.setFlagData("00system", "playtimeH", 1);

        Assert.False(tablet.memorySave()); // no Holy Grail yet
        Assert.False(sys.isMemSave());

        sys.setFlagData("02Items", "Holy Grail", 1);
        sys.setFlagData("00system", "guardians", 2);
        Assert.True(tablet.memorySave());
        Assert.True(sys.isMemSave());
        Assert.False(File.Exists(Path.Combine(Data, "Save", "Lamulana2_15.dat"))); // slot 15 lives in memory only

        sys.setFlagData("00system", "guardians", 7);
        UnityEngine.Object.Destroy(sys.getPlayer().gameObject); // back at the title, no player is left
        GameHost.Run(new[] { "Down", "Z", "30" }); // the title's cursor: Start -> Continue
        Assert.Equal(2, Flag(sys, "00system", "guardians"));
        Assert.Equal(-3, sys.getL2SystemCore().AnchorNo);
    }

    // Job: the system files are written when changed and read at the next start: book bits (system1), options
    // (system2), book-open bits (system3), the achievements record (system4) and the key config (Config/keyconfig.xml).
    [Fact]
    public void SystemFilesWrittenInOneRunAreReadAtTheNextStart()
    {
        L2System sys = BootToTitle();
        foreach (string f in new[] { "system1.dat", "system2.dat", "system3.dat", "system4.dat" })
            Assert.True(File.Exists(Path.Combine(Data, "System", f)));
        Assert.False(sys.isBooksData());
        sys.inportBookFlags(5);
        sys.saveSystemFile1();
        sys.writeSystem2Data(13, 40); // BGM volume, as the config menu writes it
        sys.saveSystemFile2();
        sys.openBookNo(9);
        sys.saveSystemFile3();
        sys.writeZissekiData(3, 1); // as L2SystemCore.openAchivement records one
        sys.saveZissekiFile();
        KeyCodeData[] keys = sys.getKeyCodeData();
        KeyCodeData ok = keys.First(k => k.Lamulana2Key == "ok");
        ok.element.keycode1 = "C";
        sys.saveConfigData();

        sys = BootToTitle();
        Assert.True(sys.isBooksData());
        short book = -1;
        Assert.True(sys.getFlag(sys.SeetNametoNo("20book"), 5, ref book));
        Assert.Equal(1, book);
        Assert.Equal(40, sys.readSystem2Data(13));
        Assert.True(sys.isBookOpen(9));
        Assert.False(sys.isBookOpen(8));
        Assert.Equal(1, sys.readZissekiData(3));
        Assert.Equal("C", sys.getKeyCodeData().First(k => k.Lamulana2Key == "ok").element.keycode1);
    }

    // Error path: a slot listed at the start whose file is gone when it is loaded shows the code's "file not found"
    // error (err5); nothing is loaded.
    [Fact]
    public void LoadingASlotWhoseFileIsMissingShowsErr5()
    {
        L2System sys = BootToTitle();
        PlacePlayer(sys, new Vector3(640, 360, 0));
        SaveAtTablet(sys, new Vector3(640, 360, 0), 4);

        sys = BootToTitle();
        File.Delete(Path.Combine(Data, "Save", "Lamulana2_0.dat"));
        GameHost.Run(new[] { "Z", "80", "Z", "10", "Left", "Z", "10" });
        Assert.Equal(L2IOERR.FileNotFoundException, sys.getSaveLoadErrCode());
        Assert.Contains("Error err5.", GameHost.Report());
        Assert.False(sys.isLoadBuffinData());
    }

    // Error path: a slot file changed outside the game fails Angoukun's check (TamperingWithData): at the next start
    // the slot is listed as empty and the title offers no Load.
    [Fact]
    public void ATamperedSlotFileIsListedAsEmpty()
    {
        L2System sys = BootToTitle();
        PlacePlayer(sys, new Vector3(640, 360, 0));
        SaveAtTablet(sys, new Vector3(640, 360, 0), 4);
        string path = Path.Combine(Data, "Save", "Lamulana2_0.dat");
        Tamper(path, 1000);
        byte[] file = File.ReadAllBytes(path);
        int header = System.Text.Encoding.Unicode.GetByteCount(HeadMark.BriretixL2VerMark) + 4;
        Angoukun angou = new Angoukun();
        angou.createAngouKey(BitConverter.ToInt64(file, header));
        Assert.Null(angou.hukugou(file.Skip(header + 8).ToArray()));

        sys = BootToTitle();
        Assert.False(sys.getDataTitles()[0].isData);
        Assert.False(sys.isFileSaveData());
    }

    // Error path: a tampered system file is refused at the start with the code's tampering error (err10), then the
    // notice for that file (errC10); the start goes on without that file's data and reaches the title.
    [Fact]
    public void ATamperedSystemFileShowsTheTamperingErrorAndTheStartGoesOn()
    {
        L2System sys = BootToTitle();
        sys.writeSystem2Data(13, 40);
        sys.saveSystemFile2();
        Tamper(Path.Combine(Data, "System", "system2.dat"), 10);

        GameHost.Boot();
        Assert.True(StepUntilShown("Error err10.", 300));
        GameHost.Run(new[] { "Z" });
        Assert.True(StepUntilShown("Error errC10.", 30));
        GameHost.Run(new[] { "600" });
        Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(0, Sys.readSystem2Data(13)); // the BGM volume of the refused file is lost
    }

    // Error path: a slot file with a wrong header (version 3, or no mark at all) is listed, but loading it is refused
    // with the code's unknown-error text (err11).
    [Fact]
    public void ASlotFileWithAWrongHeaderIsRefusedWithErr11()
    {
        L2System sys = BootToTitle();
        PlacePlayer(sys, new Vector3(640, 360, 0));
        SaveAtTablet(sys, new Vector3(640, 360, 0), 4);
        string path = Path.Combine(Data, "Save", "Lamulana2_0.dat");
        byte[] file = File.ReadAllBytes(path);
        int markLength = System.Text.Encoding.Unicode.GetByteCount(HeadMark.BriretixL2VerMark);
        BitConverter.GetBytes(3).CopyTo(file, markLength);
        File.WriteAllBytes(path, file);

        sys = BootToTitle();
        Assert.True(sys.getDataTitles()[0].isData);
        GameHost.Run(new[] { "Z", "80", "Z", "10", "Left", "Z", "10" });
        Assert.Equal(L2IOERR.unknown, sys.getSaveLoadErrCode());
        Assert.Contains("Error err11.", GameHost.Report());
        Assert.False(sys.isLoadBuffinData());
    }

    // Error path: answering "no" to the first run's config question, then "yes" to giving up saving, puts the game in
    // no-save mode (errC15): no config or system file is written, and a save at a tablet shows errC13, writing nothing.
    [Fact]
    public void NoSaveModeWritesNoFileAndTheSaveMenuShowsErrC13()
    {
        GameHost.Boot();
        Assert.True(StepUntilShown("errC1", 300));
        GameHost.Run(new[] { "Right", "Z" }); // errC1: no
        Assert.True(StepUntilShown("errC14", 30));
        GameHost.Run(new[] { "Left", "Z" }); // errC14: yes, play without saving
        Assert.True(StepUntilShown("errC15", 30));
        GameHost.Run(new[] { "Z", "600" });
        L2System sys = Sys;
        Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        PlacePlayer(sys, new Vector3(640, 360, 0));
        SaveAtTablet(sys, new Vector3(640, 360, 0), 4);
        Assert.Contains("Error errC13.", GameHost.Report());
        Assert.Empty(Directory.GetFiles(Data, "*", SearchOption.AllDirectories));
    }

    // Present keys: the check runs at every start and finds no key file; none is made, and no cloth key is granted.
    [Fact]
    public void WithoutAPresentKeyFileNoClothKeyIsGranted()
    {
        L2System sys = BootToTitle();
        sys = BootToTitle();
        Assert.Empty(Directory.GetFiles(Path.Combine(Data, "Keys")));
        Assert.Equal(0, sys.readSystem2Data(20)); // no key applied
        Assert.Equal(0, sys.readSystem2Data(10)); // no cloth key held
        for (int i = 0; i < 6; i++) Assert.Equal(0, sys.readSystem2Data((int)SystemData2.Getclothkey0 + i));
    }
}
