using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    // Job: the game, started as the example starts it (no keys), runs the start-up, the opening and reaches the title menu.
    [Fact]
    public void TheStartWithNoKeysReachesTheTitleMenu()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600" });

        // The first run's config was missing: its dialog was answered "yes" and the code wrote the file.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Config", "configsys.xml")));
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        Title title = Object.FindObjectOfType<Title>();
        Assert.NotNull(title);
        string report = GameHost.Report();
        foreach (string item in new[] { "TextStart: Start", "TextContinue: Continue", "TextLoad: Load", "TextOption: Option",
                                         "TextBook: Book", "TextExit: Exit", "TextSystem: System" })
            Assert.Contains("text " + item, report);
    }

    // Rule: a settings file (system2) whose tag is not the game's is not read at the loader: the resolution it applies
    // after its wait is the default one (full screen), not one taken from a byte of the foreign file.
    [Fact]
    public void ASettingsFileWithAForeignTagLeavesTheDefaultResolution()
    {
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "System"));
        byte[] file = new byte[136];
        file[16] = 1; // the windowed resolution, were the bytes taken as settings
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "System", "system2.dat"), file);
        new GameObject("Music").AddComponent<AudioSource>();
        new InitLOadSupport(out int wait, out bool stop).setLoadL2Resolution();
        Assert.True(Screen.fullScreen);
    }
}
