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
}
