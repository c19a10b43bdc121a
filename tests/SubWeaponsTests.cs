using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The player's sub weapons other than the shuriken (tests/Player2Tests.cs): each picked up with `item=`, thrown with C
// by a player standing on field01's floor (top y 100) at x 0, facing right; sub_point is 8 above the feet.
public class SubWeaponsTests : GameTest
{
    static L2Base.L2System sys;

    static void NewGame(params string[] keys)
    {
        GameHost.Boot();
        List<string> script = new List<string> { "600", "Z", "300" };
        script.AddRange(keys);
        GameHost.Run(script);
        sys = Object.FindObjectOfType<L2Base.L2System>();
    }

    static int Ammo() => sys.getSubWeaponNum(sys.getSubWeaponBullet());

    // Runs frame by frame while a weapon of type T is out (at most max frames); returns the positions it took.
    static List<Vector3> Flight<T>(int max) where T : SubWeaponBase
    {
        List<Vector3> path = new List<Vector3>();
        for (int i = 0; i < max; i++)
        {
            T w = Object.FindObjectOfType<T>();
            if (w == null) break;
            path.Add(w.transform.position);
            GameHost.Run(new[] { "1" });
        }
        return path;
    }

    // Job (earth spear): thrown forward at 15 degrees under gravity; it passes through the floor (the spear's
    // location mode has no floor check) and ends once it has left the view below.
    [Fact]
    public void TheEarthSpearArcsForwardAndPiercesTheFloor()
    {
        NewGame("item=E-Spear", "2", "C", "4");
        Assert.Equal(9, Ammo());
        List<Vector3> path = Flight<GroundJaberin>(80);
        Assert.InRange(path.Count, 20, 60);
        Assert.True(path.Max(p => p.y) > path[0].y, "rises first");
        Assert.True(path.Zip(path.Skip(1), (a, b) => b.x > a.x).All(r => r), "always forward");
        Assert.True(path.Last().y < 50f, "under the floor: " + path.Last().y);
    }

    // Job (flare gun): the flare rises straight up from the player, bursts once it has climbed its range (200) and is
    // gone when the burst animation ends.
    [Fact]
    public void TheFlareRisesStraightUpAndBurstsAtItsRange()
    {
        NewGame("item=Flare Gun", "2", "C", "4");
        Assert.Equal(9, Ammo());
        List<Vector3> path = Flight<FlareLauncher>(90);
        Assert.InRange(path.Count, 40, 70);
        Assert.All(path, p => Assert.Equal(0f, p.x, 1));
        Assert.InRange(path.Max(p => p.y), 308f, 330f);
    }

    // Job (caltrops): a level-0 throw drops two, backward (left of a right-facing player); they land on the floor
    // (drawn centre 4 above it), lie there and vanish when their 300 frames run out.
    [Fact]
    public void CaltropsFallBehindOntoTheFloorAndLieUntilTheirTimeRunsOut()
    {
        NewGame("item=Caltrops", "2", "C", "60");
        Assert.Equal(9, Ammo());
        Makibishi[] caltrops = Object.FindObjectsOfType<Makibishi>();
        Assert.Equal(2, caltrops.Length);
        Assert.All(caltrops, c => Assert.True(c.transform.position.x < -5f, "x " + c.transform.position.x));
        Assert.All(caltrops, c => Assert.Equal(104f, c.transform.position.y, 1));
        GameHost.Run(new[] { "200" });
        Assert.Equal(2, Object.FindObjectsOfType<Makibishi>().Length);
        GameHost.Run(new[] { "100" });
        Assert.Empty(Object.FindObjectsOfType<Makibishi>());
    }

    // Job (bomb): lobbed forward, it lands on the floor, rolls while it slows down and explodes when it stops.
    [Fact]
    public void TheBombIsLobbedLandsRollsAndExplodes()
    {
        NewGame("item=Bomb", "2", "C", "4");
        Assert.Equal(4, Ammo());
        GranadeBomb bomb = Object.FindObjectOfType<GranadeBomb>();
        List<Vector3> path = new List<Vector3>();
        bool exploded = false;
        for (int i = 0; i < 200 && Object.FindObjectOfType<GranadeBomb>() != null; i++)
        {
            path.Add(bomb.transform.position);
            exploded |= bomb.isExplosion();
            GameHost.Run(new[] { "1" });
        }
        Assert.True(path.Max(p => p.y) > 125f, "lobbed: top " + path.Max(p => p.y));
        Assert.Equal(104f, path.Last().y, 1);
        Assert.True(path.Last().x > 50f, "x " + path.Last().x);
        Assert.True(exploded);
        Assert.InRange(path.Count, 120, 150);
    }

    // Job (wheel shuriken): it drops onto the floor and rolls along it, then ends at the view's edge.
    [Fact]
    public void TheWheelShurikenRollsAlongTheFloor()
    {
        NewGame("item=R-Shuriken", "2", "C", "4");
        Assert.Equal(19, Ammo());
        List<Vector3> path = Flight<WheelShuriken>(120);
        Assert.True(path[0].y > 104f, "thrown from the hand: " + path[0].y);
        Assert.All(path.Skip(10), p => Assert.Equal(104f, p.y, 1));
        Assert.Equal(5f, path[20].x - path[19].x, 1);
        Assert.InRange(path.Count, 50, 80);
    }

    // Job (chakram): it flies out, slows, turns and comes back to the player, who catches it (ammo back to 3). If it
    // misses the player (who jumps as it passes) it hits the block behind, drops as a pickup on the floor, and
    // walking over that gives it back.
    [Fact]
    public void TheChakramComesBackOrDropsAtAWall()
    {
        NewGame("item=Chakram", "2", "C", "10");
        Assert.Equal(2, Ammo());
        Assert.True(Object.FindObjectOfType<Chakram>().transform.position.x > 40f);
        GameHost.Run(new[] { "130" });
        Assert.Null(Object.FindObjectOfType<Chakram>());
        Assert.Equal(3, Ammo());
        Assert.Null(Object.FindObjectOfType<DropItemScript>());

        NewGame("item=Chakram", "2", "C", "95", "Z:10", "150");
        Assert.Null(Object.FindObjectOfType<Chakram>());
        DropItemScript drop = Object.FindObjectOfType<DropItemScript>();
        Assert.Equal("Chakram-b", drop.itemLabel);
        Assert.Equal(100f, drop.transform.position.y, 1);
        Assert.Equal(2, Ammo());
        GameHost.Run(new[] { "Left:60", "5" });
        Assert.Equal(3, Ammo());
    }

    // Job (pistol): the shot is a hitscan beam to the wall or the view edge, over in two frames; one of the 6
    // loaded rounds is spent and a skeleton in line is knocked down (state 3).
    [Fact]
    public void ThePistolShotHitsASkeletonInLineAtOnce()
    {
        NewGame("item=Pistol", "place=Skelton@60,100", "40", "C", "10");
        Assert.Equal(5, Ammo());
        Assert.Null(Object.FindObjectOfType<Gun>());
        GameHost.Run(new[] { "20" });
        Assert.Contains("enemy Skelton: x 59, y 100, state 3,", GameHost.Report());
    }

    // Job (pistol reload): with the 6 loaded rounds spent and a box of rounds owned (`item=pistolBox`, as the shop
    // grants it), C plays the reload (gunRe) instead of a shot: the box is spent and 6 rounds are loaded, the pistol
    // stays equipped. With no box left, C on an empty pistol does nothing.
    [Fact]
    public void AnEmptyPistolReloadsFromABoxOfRounds()
    {
        string[] sixShots = { "C", "20", "C", "20", "C", "20", "C", "20", "C", "20", "C", "20" };
        NewGame(new[] { "item=Pistol", "item=pistolBox", "2" }.Concat(sixShots).ToArray());
        short box = 0;
        Assert.True(sys.getFlag(0, "pistolBox", ref box));
        Assert.Equal(1, box);
        Assert.Equal(0, Ammo());
        GameHost.Run(new[] { "C", "5" });
        Assert.Contains("player animation: gunReR", GameHost.Report());
        Assert.Equal(L2Hit.SUBWEAPON.SUB_GUN, sys.getSubWeapon());
        Assert.Equal(6, Ammo());
        sys.getFlag(0, "pistolBox", ref box);
        Assert.Equal(0, box);

        GameHost.Run(new[] { "15" }.Concat(sixShots).Concat(new[] { "C", "5" }));
        Assert.Equal(0, Ammo());
        Assert.Equal(L2Hit.SUBWEAPON.SUB_GUN, sys.getSubWeapon());
        Assert.DoesNotContain("gunRe", GameHost.Report());
    }

    // Rule (the bomb's start, GranadeBomb.SubWeaponInit): thrown in mid-air (the player flies) it is lobbed as when
    // standing; thrown crouching (neither standing nor flying) it starts in the base's AIR mode, which has no gravity: it
    // rolls level from the hand (y 108, 4 above where a landed bomb lies) until it stops, then explodes.
    [Fact]
    public void TheBombIsLobbedInMidAirAndRolledLevelFromACrouch()
    {
        NewGame("item=Bomb", "2", "Z:10", "C", "4");
        List<Vector3> path = Flight<GranadeBomb>(200);
        Assert.True(path.Max(p => p.y) > path[0].y + 10f, "lobbed: " + path[0].y + " to " + path.Max(p => p.y));
        Assert.Equal(104f, path.Last().y, 1);

        NewGame("item=Bomb", "2", "Down+C:10");
        path = Flight<GranadeBomb>(200);
        Assert.All(path, p => Assert.Equal(108f, p.y, 1));
        Assert.True(path.Last().x > 100f, "x " + path.Last().x);
        Assert.InRange(path.Count, 120, 150);
    }

    // Rule: the bomb's explosion strikes what it touches: a skeleton standing in the bomb's path is destroyed.
    [Fact]
    public void TheBombDestroysASkeletonInItsPath()
    {
        NewGame("item=Bomb", "place=Skelton@60,100", "40", "C", "200");
        Assert.Contains("enemy Skelton: x 59, y 100, state 1025, HP 0 (dead)", GameHost.Report());
    }
}
