// The guardian fights fought with the player's own keys, from the start command: the whip strikes the guardian's body
// box to its death, its finisher sets its flags and the game jumps back to field01.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

public class FightTests : GameTest
{
    readonly ITestOutputHelper output;
    public FightTests(ITestOutputHelper output) { this.output = output; }

    // Job (Hel, the shortest key script): in field14Boss the player walks up to Hel and lashes her ten times; she dies,
    // the finisher sets Guardian08 and the guardians count and jumps back to field01 at "Start".
    [Fact]
    public void HelWhippedToDeathFromTheStartCommandAndTheFinisherJumpsBack()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300", "place=Bosses/HelStarter@0,100", "200", "Right:28" });
        Assert.Equal("field14Boss", SceneManager.GetActiveScene().name);
        GameHost.Run(Enumerable.Repeat(new[] { "X", "16" }, 10).SelectMany(k => k));
        Assert.Equal(0, Object.FindObjectOfType<Hel>().NowHitPoint);
        GameHost.Run(new[] { "350" });
        string report = GameHost.Report();
        output.WriteLine(report);
        Assert.StartsWith("scene: field01", report);
        Assert.Contains("player: x 0, y 100", report);
        Assert.Contains("guardian flags: 00system/guardians 1, 20book/Guardian08 1", report);
    }
}
