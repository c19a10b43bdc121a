// The enemies' jobs: an enemy placed into the field from the start command runs its own state machine, attacks, takes
// hits from the player's side, dies and drops; every MoveCharacterBase class of src/ can be placed and run.
using System;
using System.Collections.Generic;
using System.Linq;
using L2Hit;
using L2MobTask;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class EnemiesTests : GameTest
{
    readonly ITestOutputHelper output;
    public EnemiesTests(ITestOutputHelper output) { this.output = output; }

    // The player's side of the hit detection, as the player's animation posts it (PlayerAnimetionBase.setHit): a body box
    // (PLAYER|HIT) that the enemies' attacks strike, and, while `strike` is set, a main weapon box (PLAYER|ATTACK) with a
    // fresh weapon id, as a whip swing would post. The whip's own boxes come with the player's attack animations.
    public class PlayerSide : MonoBehaviour
    {
        public Rect area;
        public bool strike;
        public int damage = 1;
        public readonly List<HITRET> struck = new List<HITRET>();   // what the enemies' attacks did to the body box
        public readonly List<HITRET> landed = new List<HITRET>();   // what the weapon box struck
        L2Base.L2System sys;

        bool Struck(ref HITRET r) { struck.Add(r); return true; }
        bool Landed(ref HITRET r) { landed.Add(r); return true; }

        void Update()
        {
            if (sys == null) sys = FindObjectOfType<L2Base.L2System>();
            HITDATA body = new HITDATA { hit = area, flag = HITELEMENT.PLAYER | HITELEMENT.HIT, element = HITELEMENT.ATK_NORMAL,
                go = sys.getPlayer().gameObject, callback = Struck };
            sys.setHitData(ref body);
            if (!strike) return;
            HITDATA whip = new HITDATA { hit = area, flag = HITELEMENT.PLAYER | HITELEMENT.ATTACK | HITELEMENT.MAIN_WEAPON,
                element = HITELEMENT.ATK_NORMAL, dmg = damage, weapon_id = sys.getWeaponID(), go = sys.getPlayer().gameObject,
                callback = Landed };
            sys.setHitData(ref whip);
        }
    }

    static PlayerSide NewGame()
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300" });
        return new GameObject("PlayerSide").AddComponent<PlayerSide>();
    }

    static void Frames(int n) { for (int i = 0; i < n; i++) Host.Frame(); }

    static Rect Around(Component c, float size = 64f) =>
        new Rect(c.transform.position.x - size / 2, c.transform.position.y - size / 2, size, size);

    // Job (one enemy end to end): a sword skeleton placed beside the player walks or turns to it and swings (its sword
    // box strikes the player's body box); the first whip hit collapses it (state 7 -> 6), a hit while it lies down kills
    // it (death state 1024, HP 0), and its DropItemSettingScript drops coins, a soul or a weight through the generator.
    [Fact]
    public void ASkeletonAttacksCollapsesUnderAHitDiesAndDrops()
    {
        PlayerSide side = NewGame();
        GameHost.Run(new[] { "place=Skelton@40,100" });
        Skelton sk = UnityEngine.Object.FindObjectOfType<Skelton>();
        side.area = new Rect(-12, 100, 24, 40);
        Frames(60);
        Assert.Equal(100, GameHost.EnemyState(sk));                       // in sword reach of the player: swings
        Assert.Contains(side.struck, r => r.go == sk.gameObject && r.tac == L2HITTACTICS.DEFENDER);

        side.area = Around(sk);
        side.strike = true;
        Host.Frame();
        side.strike = false;
        Assert.Contains(side.landed, r => r.go == sk.gameObject);
        Assert.Equal(1, sk.NowHitPoint);                                   // a standing skeleton only collapses
        Frames(2);
        Assert.Contains(GameHost.EnemyState(sk), new[] { 6, 3 });

        Frames(30);                                                        // lies down (canCrush): the next hit counts
        side.area = Around(sk);
        side.strike = true;
        Host.Frame();
        side.strike = false;
        Frames(2);
        Assert.Equal(0, sk.NowHitPoint);
        Assert.True(GameHost.EnemyState(sk) > 1024);
        Assert.True((sk._EventActiveFlag & 8) != 0);                      // EVENT_FLG_DEAD
        AbstractItemBase[] drops = UnityEngine.Object.FindObjectsOfType<AbstractItemBase>();
        Assert.NotEmpty(drops);
        Assert.All(drops, d => Assert.Contains(d.itemLabel, new[] { "Gold", "Soul", "Weight" }));
        string report = GameHost.Report();
        output.WriteLine(report);
        Assert.Contains("enemy Skelton: ", report);
        Assert.Contains("(dead)", report);
    }
}
