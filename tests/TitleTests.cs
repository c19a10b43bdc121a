// The jobs reached from the title menu, each run from the start as the example runs it, with a key script.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using L2Base;

public class TitleTests : GameTest
{
    static object Field(object obj, string name) =>
        obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);

    static L2System Sys => GameObject.Find("GameSystem").GetComponent<L2System>();

    static string Cursor() => Field(Object.FindObjectOfType<Title>(), "swi").ToString();

    // Boot as the example does and run the key script; the start-up reaches the menu in 600 frames.
    static void Start(params string[] keys)
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600" });
        GameHost.Run(keys);
    }

    static void Keys(params string[] keys) => GameHost.Run(keys);

    static string Greyed() =>
        System.Array.Find(GameHost.Report().Split('\n'), l => l.StartsWith("title greyed:")) ?? "";

    // The field's player stands here as its object with the player's components, unwoken (the field host makes the
    // real one): the code's own save routines read its position.
    static void PlayerInField(Vector3 at)
    {
        GameObject go = new GameObject("Player");
        go.SetActive(false);
        go.transform.position = at;
        NewPlayer player = go.AddComponent<NewPlayer>();
        Sys.setPLayer(player);
    }

    // Frames until the code asks for the field scene (the jump is set, the scene not yet shown); then the target.
    static Vector3 JumpWhenRequested(int sceneNo, int maxFrames)
    {
        L2SystemCore core = Sys.getL2SystemCore();
        for (int i = 0; i < maxFrames && core.SceaneNo != sceneNo; i++) Host.Frame();
        Assert.Equal(sceneNo, core.SceaneNo);
        return (Vector3)Field(core, "newplPos");
    }

    // Job: moving the cursor changes the selection; Continue with no memory save and Book with no book data refuse OK.
    [Fact]
    public void CursorMovesAndBlockedChoicesAreRefused()
    {
        Start();
        string report = GameHost.Report();
        Assert.Contains("title cursor: start", report);
        Assert.Contains("title greyed: Continue, Load, Book", report);
        Keys("Down", "Down");
        Assert.Equal("load", Cursor());
        Keys("Up", "Up", "Up");
        Assert.Equal("exit", Cursor()); // wraps to Exit on PC
        Keys("Down", "Right", "Up", "Down");
        Assert.Equal("system", Cursor()); // on System only Left is taken
        Keys("Left");
        Assert.Equal("start", Cursor());

        Keys("Down", "Z", "30");
        Assert.Equal("cont", Cursor());
        Keys("Down", "Down", "Down", "Z", "30");
        Assert.Equal("book", Cursor());
        Assert.Equal(-1, (int)Field(Sys, "nfmenu_now")); // no menu opened
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    // Job: New game resets the flags and status and loads the start field (scene 32, "field01") at StartPosition.
    [Fact]
    public void NewGameResetsTheFlagsAndLoadsTheStartField()
    {
        Start();
        L2System sys = Sys;
        sys.setFlagData("00system", "pistolBox", 7);
        sys.setFlagData(0, 0x2a, 0);
        Keys("Z");
        Vector3 jump = JumpWhenRequested(32, 100);
        Assert.Equal(sys.StartPosition, jump);
        Keys("200");

        Assert.Equal("field01", SceneManager.GetActiveScene().name);
        short v = -1;
        sys.getFlag("00system", "pistolBox", ref v);
        Assert.Equal(0, v);
        sys.getFlag(0, 0x2a, ref v);
        Assert.Equal(1, v);
        Assert.Equal(0, sys.checkSysFlag(SYSTEMFLAG.TITLENOW));
    }

    // Job: a memory save (slot 15, made as a holy tablet makes it) enables Continue; OK loads its scene and position.
    [Fact]
    public void ContinueLoadsTheMemorySave()
    {
        Start("Z", "200");
        PlayerInField(new Vector3(0f, 0f, 2f));
        Sys.setFlagData("00system", "pistolBox", 9);
        Assert.True(Sys.memSave(300f, 400f, 0));
        // Back to the title the way reInitSystem ends (its player teardown needs the field's live player).
        Sys.deletePlayer();
        Sys.setFlagData("00system", "pistolBox", 0);
        Sys.getL2SystemCore().loadDemoSceane("Title");
        Keys("300");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        Assert.Equal("cont", Cursor());
        Assert.DoesNotContain("Continue", Greyed());

        Keys("Z");
        Assert.Equal(new Vector3(300f, 400f, 2f), JumpWhenRequested(32, 30));
        Keys("100");
        Assert.Equal("field01", SceneManager.GetActiveScene().name);
        short v = 0;
        Sys.getFlag("00system", "pistolBox", ref v);
        Assert.Equal(9, v);
    }

    // Job: Load with no save file: the file menu shows empty slots, OK on one is refused, cancel returns to Load.
    [Fact]
    public void LoadWithNoSaveFileRefusesEmptySlotsAndCancelReturns()
    {
        Start("Down", "Down", "Z", "100");
        string report = GameHost.Report();
        Assert.Contains("text SL_HeaderText: Load", report);
        Assert.Contains("text RealDateTime: ----/--/-- --:--:--", report);
        Keys("Z", "30");
        Assert.DoesNotContain("Load this file?", GameHost.Report());
        Keys("X", "100");
        Assert.DoesNotContain("SL_HeaderText", GameHost.Report());
        Assert.Equal("load", Cursor());
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    // Job: a file saved by the save menu in a field is offered by Load on the next start and jumps to its scene and place.
    [Fact]
    public void LoadFromASaveFileJumpsToTheSavedSceneAndPosition()
    {
        Start("Z", "200");
        PlayerInField(new Vector3(0f, 0f, 2f));
        // As a save point opens the file menu and its slot saves (the menu's frames need the field's objects).
        Sys.openSaveAndLoadCanvas(L2Menu.SAVELOAD.save, null, "", 300f, 400f, 0);
        Assert.True(Sys.dataSave(0));
        Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Save"), "*_0.dat"));

        Start();
        Assert.Equal("load", Cursor());
        Keys("Z", "100", "Z", "10");
        Assert.Contains("Load this file?", GameHost.Report());
        Keys("Left", "Z", "10");
        Assert.Contains("Loaded.", GameHost.Report());
        Keys("Z");
        Assert.Equal(new Vector3(300f, 400f, 2f), JumpWhenRequested(32, 60));
        Keys("100");
        Assert.Equal("field01", SceneManager.GetActiveScene().name);
    }

    // Job: Options: the BGM volume and the language changed on the option screen are saved to system2.dat and are
    // there again on the next start.
    [Fact]
    public void OptionValuesAreSavedAndReadBackOnTheNextStart()
    {
        Start("Down", "Down", "Down", "Z", "30");
        Assert.Contains("text M_Text6: 100", GameHost.Report());
        Keys("Down", "Z", "Left", "Left", "Left", "Z");          // BGM 100 -> 97
        Keys("Down", "Down", "Down", "Right", "Z", "10");        // language row: English -> Chinese, asks
        Keys("Left", "Z", "10", "X", "30");                     // yes; close the screen
        Assert.Equal("option", Cursor());
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "System", "system2.dat")));

        Start();
        Assert.Equal(97, Sys.readSystem2Data(13));
        Assert.Equal(2, Sys.readSystem2Data(18));
        Keys("Down", "Down", "Down", "Z", "30");
        string report = GameHost.Report();
        Assert.Contains("text M_Text6: 97", report);
        Assert.Contains("text M_Text4: Chinese", report);
    }

    // Rule: OK on the option screen's volume rows frees the menu's no-cancel flag again, so after a new game the F2
    // menu still closes with X.
    [Fact]
    public void AfterTheVolumeRowsTheGamesMenuStillClosesWithX()
    {
        Start("Down", "Down", "Down", "Z", "30", "Down", "Z", "Left", "Z", "X", "30");
        Assert.Equal("option", Cursor());
        Keys("Up", "Up", "Up", "Z", "300", "F2", "120", "X", "80");
        Assert.Equal("field01", SceneManager.GetActiveScene().name);
        Assert.Equal(L2Menu.OPENMENU.close, Sys.isOpenMenu());
    }

    // Job: Options key config: a key bound to a row is saved to keyconfig.xml and bound again on the next start; a key
    // whose swap would leave a system row unbound is refused.
    [Fact]
    public void KeyConfigIsSavedToTheXmlAndReadBack()
    {
        Start("Down", "Down", "Down", "Z", "30", "Z", "10", "Z");  // key config, first row: waits for a key
        Keys("A", "10");
        Assert.Equal("X", ((string[])Field(Object.FindObjectOfType<TitleConfigMenu>(), "ConfigKeyCodeWork"))[0]);
        Keys("130", "Z", "Q", "10");                              // after the warning: bind Q
        Keys("Up", "Up", "Z", "10", "Left", "Z", "10", "X", "30");  // apply: yes; close
        string xml = File.ReadAllText(Path.Combine(Application.persistentDataPath, "Config", "keyconfig.xml"));
        Assert.Contains("<keycode1>Q</keycode1>", xml);

        Start("Down", "Down", "Down", "Z", "30", "Z", "10");
        Assert.Contains("text SubText0: Q", GameHost.Report());
    }

    // Job: System config (PC): the shown device (keyboard/pad) is saved as system2 byte 19 and read on the next start.
    [Fact]
    public void SystemConfigSavesItsDeviceToSystem2Byte19()
    {
        Start("Right", "Z", "30");
        Assert.Contains("text SubHeadText: Keyboard", GameHost.Report());
        Keys("Right", "X", "30");
        Assert.Equal("system", Cursor());

        Start();
        Assert.Equal(1, Sys.readSystem2Data(19));
        Keys("Down", "Down", "Down", "Z", "30");
        Assert.Contains("text M_Text1: controller 2", GameHost.Report());
    }

    // Job: Book: once a book has been read (its "20book" flag, kept in system1.dat), Book opens the book menu with it.
    [Fact]
    public void BookOpensWithTheBooksRead()
    {
        Start();
        List<L2Flag.L2FlagBase> books;
        Sys.getSheetData("20book", out books);
        Sys.setbookFlag(books[0].flagName, 1);
        Sys.saveSystemFile1();

        Start();
        Assert.DoesNotContain("Book", Greyed());
        Keys("Down", "Down", "Down", "Down", "Z", "60");
        string report = GameHost.Report();
        Assert.Contains("text ListText:", report);
        Assert.Contains("????", report);
        Keys("X", "60");
        Assert.Equal("book", Cursor());
    }

    // Job: Exit ends the run.
    [Fact]
    public void ExitQuits()
    {
        Start("Up", "Z", "100");
        Assert.True(Application.quitRequested);
        Assert.Contains("quit:", GameHost.Report());
    }

    // Job: 60 s without keys on the title loads the "Opening" demo again. The title times this by the clock; here the
    // clock is moved on 61 s instead of waiting (the "<n>s" token of the key script waits it in real time).
    [Fact]
    public void IdleTitleLoadsTheOpeningAgain()
    {
        Start();
        Title title = Object.FindObjectOfType<Title>();
        FieldInfo time = typeof(Title).GetField("title_time", BindingFlags.NonPublic | BindingFlags.Instance);
        time.SetValue(title, (long)time.GetValue(title) - 61L * 10000000L);
        Keys("200");
        Assert.Equal("Opening", SceneManager.GetActiveScene().name);
    }
}
