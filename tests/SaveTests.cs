using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using L2Base;
using L2IO;
using UnityEngine;
using Xunit;

// Save and load (L2IO.L2SaveAndLoad): slot files under Save/, the memory slot 15, the system files under System/ and
// Config/, the error paths, the present-key check. Each test starts on a fresh persistent data folder (GameTest); a
// "second run" is a second GameHost.Boot on the same folder. The game is played as the start command plays it: New
// game into field01, a holy tablet (Resources/Save/HolyTablet) placed 100 to the west of the player, a walk into its
// area, Up for the save menu.
public class SaveTests : GameTest
{
    static L2System Sys => GameObject.Find("GameSystem").GetComponent<L2System>();
    static string Data => Application.persistentDataPath;
    // The slot file of slot n under Save/ as the code names it, or null.
    static string Slot(int n) => Directory.Exists(Path.Combine(Data, "Save"))
        ? Directory.EnumerateFiles(Path.Combine(Data, "Save"), "*_" + n + ".dat").FirstOrDefault() : null;
    static string Slot0 => Slot(0);

    static L2System BootToTitle()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600" });
        return Sys;
    }

    // New game from the title (the player lands at x 0 on the floor), and the field's holy tablet at x -100.
    static L2System NewGameWithTablet()
    {
        GameHost.Run(new[] { "Z", "300", "place=Save/HolyTablet@-100,120" });
        return Sys;
    }

    // Walks left into the tablet's area, presses Up (ScanSymbolScript opens the save menu through HolyTabretScript)
    // and, once the menu's frame has opened, OK saves to the selected (first empty) slot.
    static void SaveAtTablet()
    {
        GameHost.Run(new[] { "Left:25", "Up", "80", "Z", "30" });
    }

    static L2System MakeSlot0()
    {
        BootToTitle();
        L2System sys = NewGameWithTablet();
        SaveAtTablet();
        return sys;
    }

    // The title's Load (its cursor starts there when a slot file exists): slot 0, "yes" to loading it.
    static void LoadSlot0FromTheTitle()
    {
        GameHost.Run(new[] { "Z", "80", "Z", "10", "Left", "Z", "10" });
    }

    static short Flag(L2System sys, string sheet, string name)
    {
        short v = -1;
        Assert.True(sys.getFlag(sheet, name, ref v));
        return v;
    }

    // Job: a save at the holy tablet in one run is loaded from the title's Load in a second run: the slot file holds
    // the mark, the version and the key seed, then the body encrypted with Angoukun under that seed; the game comes
    // back in field01 with the player at the tablet, and with the flags, items, HP and play time of the save.
    [Fact]
    public void ASaveAtTheTabletLoadedInASecondRunBringsBackScenePositionAndFlags()
    {
        BootToTitle();
        L2System sys = NewGameWithTablet();
        sys.setFlagData("00system", "guardians", 3);
        sys.setFlagData("02Items", "Holy Grail", 1);
        sys.setPLayerHP(-7);
        sys.setPlayTimes(new PLAYTIMES { playtime = 83, playtime_h = 1, playtime_m = 23, playtime_s = 45 }, 0);
        int hp = sys.getSaveHpData();
        SaveAtTablet();
        Assert.Contains("text OneLineMes: <color=#ffffffff>Saved.</color>", GameHost.Report());
        Assert.Equal(0, sys.getDataTitles()[0].data_location_No); // the tablet's warp point: field01

        byte[] file = File.ReadAllBytes(Slot0);
        byte[] mark = System.Text.Encoding.Unicode.GetBytes(HeadMark.BriretixL2VerMark);
        Assert.Equal(mark, file.Take(mark.Length).ToArray());
        Assert.Equal(HeadMark.BriretixL2VerMark_version, BitConverter.ToInt32(file, mark.Length));
        Angoukun angou = new Angoukun();
        angou.createAngouKey(BitConverter.ToInt64(file, mark.Length + 4));
        byte[] body = angou.hukugou(file.Skip(mark.Length + 12).ToArray());
        Assert.Equal(320000, body.Length);
        Assert.Equal(1, body[0]); // the slot header starts with isData = true

        sys = BootToTitle();
        Assert.Equal(0, Flag(sys, "00system", "guardians"));
        Assert.True(sys.isFileSaveData());
        LoadSlot0FromTheTitle();
        Assert.Contains("text OneLineMes: <color=#ffffffff>Loaded.</color>", GameHost.Report());
        GameHost.Run(new[] { "Z", "60" });

        Assert.Equal("field01", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Vector3 p = sys.getPlayer().transform.position;
        Assert.Equal(-100f, p.x, 3);
        Assert.Equal(100f, p.y, 3);
        Assert.Equal(3, Flag(sys, "00system", "guardians"));
        Assert.Equal(1, sys.getItemNum("Holy Grail"));
        Assert.Equal(hp, sys.getSaveHpData());
        Assert.Equal(1, sys.getPlayTImes().playtime_h);
        Assert.Equal(23, sys.getPlayTImes().playtime_m);
    }

    // Rule: the slot file holds the flags bucket by bucket of their names' hash, so a slot saved by the start command
    // in a process of its own loads here only if that hash is the same in every run; the flag the new game sets
    // (00system no. 42) and the play time come back.
    [Fact]
    public void ASlotSavedByTheStartCommandInAnotherProcessLoads()
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        foreach (string token in "600 Z 300 place=Save/HolyTablet@-100,120 Left:25 Up 80 Z 30".Split(' ')) start.ArgumentList.Add(token);
        start.Environment["PERSISTENT_DATA_PATH"] = Data;
        using (Process run1 = Process.Start(start))
        {
            Assert.Contains("Saved.", run1.StandardOutput.ReadToEnd());
            run1.WaitForExit();
        }

        L2System sys = BootToTitle();
        short flag = -1;
        Assert.True(sys.getFlag(0, 42, ref flag));
        Assert.Equal(0, flag);
        L2Menu.DataTitle slot = sys.getDataTitles()[0];
        LoadSlot0FromTheTitle();
        Assert.True(sys.getFlag(0, 42, ref flag));
        Assert.Equal(1, flag);
        Assert.Equal(slot.seconds, sys.getPlayTImes().playtime_s);
        GameHost.Run(new[] { "Z", "60" });
        Assert.Equal("field01", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    // Job: with the Holy Grail and the tablet's flag (HollyA0) the tablet memory-saves as the player stands in its
    // area (without the Grail it refuses); back at the title (L2System.reInitSystem), Continue takes
    // the memory save back: field01, the tablet's position and the flags as they were there.
    [Fact]
    public void AMemorySaveAtTheTabletIsTakenBackByTheTitlesContinue()
    {
        BootToTitle();
        L2System sys = NewGameWithTablet();
        GameHost.Run(new[] { "Left:25" });
        Assert.False(sys.isMemSave()); // no Holy Grail yet

        sys.setFlagData("02Items", "Holy Grail", 1);
        sys.setFlagData("00system", "HollyA0", 1);
        sys.setFlagData("00system", "guardians", 2);
        GameHost.Run(new[] { "2" });
        Assert.True(sys.isMemSave());
        Assert.Null(Slot(15)); // slot 15 lives in memory only

        sys.setFlagData("00system", "guardians", 7);
        sys.reInitSystem(true); // back to the title, as the game-over screen's "title" choice goes there
        GameHost.Run(new[] { "200" });
        Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        GameHost.Run(new[] { "Z", "100" }); // with a memory save the title's cursor starts on Continue
        Assert.Equal("field01", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(-100f, sys.getPlayer().transform.position.x, 3);
        Assert.Equal(2, Flag(sys, "00system", "guardians"));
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
        L2System sys = MakeSlot0();

        sys = BootToTitle();
        File.Delete(Slot0);
        LoadSlot0FromTheTitle();
        Assert.Equal(L2IOERR.FileNotFoundException, sys.getSaveLoadErrCode());
        Assert.Contains("Error err5.", GameHost.Report());
        Assert.False(sys.isLoadBuffinData());
    }

    // Error path: a slot file changed outside the game fails Angoukun's check (TamperingWithData): at the next start
    // the slot is listed as empty and the title offers no Load.
    [Fact]
    public void ATamperedSlotFileIsListedAsEmpty()
    {
        L2System sys = MakeSlot0();
        string path = Slot0;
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

    // Error path: a system2 file whose tag is not the code's (here plain text) is refused at the start as unknown (err11),
    // then errC10; its bytes are not taken as options and the start reaches the title.
    [Fact]
    public void ASystemFileWithAForeignTagIsRefusedAndTheStartGoesOn()
    {
        BootToTitle();
        File.WriteAllText(Path.Combine(Data, "System", "system2.dat"), new string('x', 136));

        GameHost.Boot();
        Assert.True(StepUntilShown("Error err11.", 300));
        GameHost.Run(new[] { "Z" });
        Assert.True(StepUntilShown("Error errC10.", 30));
        GameHost.Run(new[] { "600" });
        Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(0, Sys.readSystem2Data(13));
    }

    // Error path: a config file that is not the code's XML (here cut short) is refused at the next start with the
    // code's broken-config question (errC2); the start goes on and reaches the title.
    [Fact]
    public void ABrokenConfigFileAsksErrC2AndTheStartGoesOn()
    {
        BootToTitle();
        File.WriteAllText(Path.Combine(Data, "Config", "configsys.xml"), "<?xml version=\"1.0\"?><ConfigSystem>");

        GameHost.Boot();
        Assert.True(StepUntilShown("errC2", 300));
        GameHost.Run(new[] { "600" });
        Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    // Error path: a slot file with a wrong header (version 3, or no mark at all) is listed, but loading it is refused
    // with the code's unknown-error text (err11).
    [Fact]
    public void ASlotFileWithAWrongHeaderIsRefusedWithErr11()
    {
        L2System sys = MakeSlot0();
        string path = Slot0;
        byte[] file = File.ReadAllBytes(path);
        int markLength = System.Text.Encoding.Unicode.GetByteCount(HeadMark.BriretixL2VerMark);
        BitConverter.GetBytes(3).CopyTo(file, markLength);
        File.WriteAllBytes(path, file);

        sys = BootToTitle();
        Assert.True(sys.getDataTitles()[0].isData);
        LoadSlot0FromTheTitle();
        Assert.Equal(L2IOERR.unknown, sys.getSaveLoadErrCode());
        Assert.Contains("Error err11.", GameHost.Report());
        Assert.False(sys.isLoadBuffinData());
    }

    // Error path: answering "no" to the first run's config question, then "yes" to giving up saving, puts the game in
    // no-save mode (errC15): no config or system file is written, and a save at the tablet in the field shows errC13, writing nothing.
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

        NewGameWithTablet();
        SaveAtTablet();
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

    // Rule: a holy tablet's flag set through the status is written under the tablet's name to the system sheet.
    [Fact]
    public void ATabletFlagSetThroughTheStatusIsWrittenUnderItsName()
    {
        L2System sys = BootToTitle();
        sys.getPlayerST().setSekihiFlag("HollyA3", true);
        Assert.Equal(1, Flag(sys, "00system", "HollyA3"));
        Assert.True(sys.getPlayerST().isSekihiFlag("HollyA3"));
    }
}
