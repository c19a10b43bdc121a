// The enemies' jobs: an enemy placed into the field from the start command runs its own state machine, attacks, takes
// hits from the player's side, dies and drops; every MoveCharacterBase class of src/ can be placed and run.
using System;
using System.Collections.Generic;
using System.Linq;
using L2Base;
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

    // Rule (item landing): a dropped coin falls, and on the frame it lands (FALL -> GROUND) its landing action throws it
    // up again at three quarters of its speed.
    [Fact]
    public void ADroppedCoinBouncesWhereItLands()
    {
        NewGame();
        GameHost.Run(new[] { "place=Enemies/Drops/Coin2@40,140" });
        CoinScript coin = UnityEngine.Object.FindObjectOfType<CoinScript>();
        float low = 140, after = 0;
        for (int f = 0; f < 40; f++)
        {
            Host.Frame();
            float y = coin.transform.position.y;
            if (y < low) low = y; else if (low < 106) after = Math.Max(after, y);
        }
        Assert.InRange(low, 100, 106);                                     // on the floor
        Assert.True(after > low + 10, "bounced to " + after);
    }

    static short Flag(int sheet, int no)
    {
        short v = 0;
        UnityEngine.Object.FindObjectOfType<L2Base.L2System>().getFlag(sheet, no, ref v);
        return v;
    }

    // Job (chest): a closed chest (event flag 3/10 not set) takes the whip's hit, opens (state 7), sets its open flag
    // and puts out its item, which the player walks over and gets.
    [Fact]
    public void AWhippedChestOpensSetsItsFlagAndGivesItsItem()
    {
        PlayerSide side = NewGame();
        GameHost.Run(new[] { "place=Enemies/Gimmicks/Chest@40,100", "10" });
        TreasureBoxScript chest = UnityEngine.Object.FindObjectOfType<TreasureBoxScript>();
        L2Base.L2System sys = UnityEngine.Object.FindObjectOfType<L2Base.L2System>();
        Assert.Equal(2, GameHost.EnemyState(chest));                       // unlocked, closed
        Assert.Equal(0, Flag(3, 10));
        side.area = Around(chest);
        side.strike = true;
        Host.Frame();
        side.strike = false;
        Frames(30);
        Assert.Equal(7, GameHost.EnemyState(chest));
        Assert.Equal(1, Flag(3, 10));
        DropItemScript item = UnityEngine.Object.FindObjectsOfType<DropItemScript>().Single();
        Assert.Equal("Weight", item.itemLabel);
        int before = sys.getItemNum("Weight");
        GameHost.Run(new[] { "Right:60" });
        Assert.Equal(before + 5, sys.getItemNum("Weight"));
        Assert.Equal(1, Flag(3, 11));                                      // the item's taken flag
    }

    // Job (drop picked up): the coins a killed skeleton drops lie on the floor; walking over them adds their value.
    [Fact]
    public void WalkingOverADropAddsItsValue()
    {
        PlayerSide side = NewGame();
        GameHost.Run(new[] { "place=Skelton@40,100", "30" });
        Skelton sk = UnityEngine.Object.FindObjectOfType<Skelton>();
        L2Base.L2System sys = UnityEngine.Object.FindObjectOfType<L2Base.L2System>();
        for (int i = 0; i < 4 && sk.NowHitPoint > 0; i++)
        {
            side.area = Around(sk);
            side.strike = true;
            Host.Frame();
            side.strike = false;
            Frames(40);
        }
        AbstractItemBase[] drops = UnityEngine.Object.FindObjectsOfType<AbstractItemBase>();
        Assert.NotEmpty(drops);
        Dictionary<string, int> before = drops.Select(d => d.itemLabel).Distinct().ToDictionary(l => l, l => sys.getItemNum(l));
        int gold = drops.Where(d => d.itemLabel == "Gold").Sum(d => d.itemValue);
        GameHost.Run(new[] { "Right:60" });
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<AbstractItemBase>());   // a drop taken ends its task
        if (gold > 0) Assert.Equal(before["Gold"] + gold, sys.getItemNum("Gold"));
        foreach (string label in before.Keys) Assert.True(sys.getItemNum(label) > before[label], label);
    }

    // Job (guardian's finisher): with the guardian dead (BossDead), the finisher sets BossEnd, the guardian's flag and the
    // count of guardians, shows the victory message, plays the fanfare, fades out and jumps to the field and anchor it
    // names (here the field it stands in, so the code places the player at the anchor without a load), then hands the
    // input back.
    [Fact]
    public void AGuardiansFinisherSetsItsFlagsAndJumpsBackToTheField()
    {
        NewGame();
        L2Base.L2System sys = UnityEngine.Object.FindObjectOfType<L2Base.L2System>();
        NewPlayer player = sys.getPlayer();
        GameHost.Run(new[] { "place=Enemies/Gimmicks/GuardianFinisher@0,100", "Right:40", "10" });
        float walked = player.transform.position.x;
        Assert.True(walked > 50f, "x " + walked);
        Assert.Equal(0, Flag(0, 32));
        sys.setFlagData(0, 31, 1);                                         // the guardian died
        Frames(2);
        Assert.Equal(1, Flag(0, 32));                                      // BossEnd
        Assert.Equal(1, Flag(20, 0));                                      // Guardian00
        Assert.Equal(1, Flag(0, 21));                                      // guardians beaten
        Assert.NotEqual(0, sys.getSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT));  // the fanfare plays the player
        Assert.Contains("text Congratulation: ", GameHost.Report());
        for (int i = 0; i < 1200 && sys.getSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT) != 0; i++) Host.Frame();
        Assert.Equal(0, sys.getSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT));
        Assert.Equal(0, sys.getSysFlag(L2Base.SYSTEMFLAG.ONGURDIAN));
        Assert.Equal("field01", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(0f, player.transform.position.x, 1);                  // at the anchor "Start"
    }

    // Job (key fairy): out beside two active key blocks, the fairy flies to the first within its reach (120) in list
    // order and opens that one; a block placed after it, out of reach, stays shut.
    [Fact]
    public void AKeyFairyOpensTheKeyBlockWithinItsReach()
    {
        NewGame();
        MoveCharacterBase near = GameHost.Place("Enemies/KeyFairyTargetScript", new Vector3(60, 120, 0)).GetComponent<MoveCharacterBase>();
        MoveCharacterBase far = GameHost.Place("Enemies/KeyFairyTargetScript", new Vector3(260, 120, 0)).GetComponent<MoveCharacterBase>();
        KeyFairyScript fairy = GameHost.Place("Enemies/KeyFairyScript", new Vector3(0, 130, 0)).GetComponent<KeyFairyScript>();
        fairy.fairyTimer = 30;
        for (int i = 0; i < 600 && GameHost.EnemyState(near) != 2 && GameHost.EnemyState(far) != 2; i++) Host.Frame();
        Assert.Equal(2, GameHost.EnemyState(near));                         // opened (keyAction)
        Assert.Equal(0, GameHost.EnemyState(far));                          // still an active target
    }

    // Rule (snake's turn): a snake that walks into the east end of the view turns round and walks back west.
    [Fact]
    public void ASnakeTurnsAtTheEndOfTheViewAndWalksBack()
    {
        NewGame();
        Asp asp = GameHost.Place("Asp", new Vector3(40, 100, 0)).GetComponent<Asp>();
        Frames(180);
        Assert.Equal(MoveCharacterBase.ObjectDirection.RIGHT, asp.MoveDirection);   // RIGHT walks west in this class
        Assert.True(asp.transform.position.x < 250, "x " + asp.transform.position.x);
    }

    // Rule (hidden from view): hiding Lucifer's sprites, as leaving its room does, hides its four arrows with its body.
    [Fact]
    public void HidingLuciferHidesItsArrowsToo()
    {
        NewGame();
        Lucifer luc = GameHost.Place("Lucifer", new Vector3(40, 130, 0)).GetComponent<Lucifer>();
        Frames(30);
        luc.hideSpriteStudio();
        Assert.All(luc.GetComponentsInChildren<Script_SpriteStudio_PartsRoot>(true), r => Assert.True(r.FlagHideForce, r.name));
    }

    // Rule (laser hit object's death): at 0 HP the laser plays its dead animation by name ("deadL"/"deadR"), wherever its
    // animation set holds it (here after two others).
    [Fact]
    public void ALaserHitObjectAtZeroHpPlaysItsDeadAnimation()
    {
        NewGame();
        EchidnaLaser laser = GameHost.Place("EchidnaLaser", new Vector3(40, 130, 0)).GetComponent<EchidnaLaser>();
        Script_SpriteStudio_PartsRoot parts = laser.AnimeData[0].GetComponent<Script_SpriteStudio_PartsRoot>();
        Script_SpriteStudio_PartsRoot.InformationPlay[] before = parts.ListInformationPlay;
        parts.ListInformationPlay = new[] { "shot", "hold", "deadL", "deadR" }
            .Select(n => new Script_SpriteStudio_PartsRoot.InformationPlay { Name = n, FrameEnd = 19 }).ToArray();
        Host.Frame();
        parts.ListInformationPlay = before;
        typeof(GroundCharacter).GetField("nowHp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(laser, 0);
        Frames(2);
        Script_SpriteStudio_PartsRoot root = laser.GetComponentInChildren<Script_SpriteStudio_PartsRoot>(true);
        Assert.StartsWith("dead", root.ListInformationPlay[root.AnimationNo].Name);
    }

    // Rule (pause): pausing Vedzrfernir pauses its core with its body.
    [Fact]
    public void PausingVedzrfernirPausesItsCoreToo()
    {
        NewGame();
        Vedzrfernir ved = GameHost.Place("Vedzrfernir", new Vector3(40, 130, 0)).GetComponent<Vedzrfernir>();
        Frames(30);
        ved.stopTask(true);
        Assert.True((ved.vedrMain._EventActiveFlag & 4) != 0);
    }

    // What one class did in its run: whether its state machine ran and whether it took part in hit detection.
    public class Run
    {
        public string Class;
        public bool Ran;
        public bool Hits;
        public string Error;
        public override string ToString() => Class + (Error != null ? ": " + Error : (Ran ? "" : ": state and position never changed") + (Hits ? "" : ": no hit box met"));
    }

    // The tasks that the system's and the scene's task lists hold.
    static IEnumerable<L2Task.L2TaskSystemBase> Tasks(L2Base.L2System sys)
    {
        foreach (L2Base.TASKSYSNAME n in new[] { L2Base.TASKSYSNAME.SYSTEM, L2Base.TASKSYSNAME.SCENE })
            foreach (L2Task.TASKDATA d in sys.getTaskSystem(n).AllBuffer)
                if (d.live && d.obj != null) yield return d.obj;
    }

    static string Where(Exception e)
    {
        string frame = (e.StackTrace ?? "").Split('\n').FirstOrDefault(l => l.Contains("/src/")) ?? "";
        int i = frame.IndexOf("/src/");
        return e.GetType().Name + " " + e.Message.Split('\n')[0] + (i >= 0 ? " at " + frame.Substring(i + 5).Trim() : "");
    }

    // Places one class beside the player and runs it for `frames` frames: the player's side strikes it every 30
    // frames; then everything it brought into the world is taken out again through the task system.
    static Run RunClass(PlayerSide side, string name, int frames)
    {
        L2Base.L2System sys = UnityEngine.Object.FindObjectOfType<L2Base.L2System>();
        HashSet<L2Task.L2TaskSystemBase> before = new HashSet<L2Task.L2TaskSystemBase>(Tasks(sys).Concat(UnityEngine.Object.FindObjectsOfType<L2Task.L2TaskSystemBase>()));
        Run run = new Run { Class = name };
        SYSTEMFLAG[] flagsBefore = Enum.GetValues<SYSTEMFLAG>().Where(f => sys.getSysFlag(f) != 0).ToArray();
        Vector3 playerAt = sys.getPlayer().transform.position;
        side.struck.Clear();
        side.landed.Clear();
        MoveCharacterBase me = null;
        try
        {
            GameObject go = GameHost.Place(name, new Vector3(40, 100, 0));
            me = go.GetComponent<MoveCharacterBase>();
            Host.Frame();
            int state0 = GameHost.EnemyState(me);
            Vector3 pos0 = me.transform.position;
            for (int f = 1; f < frames && Host.LoggedExceptions.Count == 0; f++)   // until an exception breaks its run off
            {
                side.area = Around(me, 80);
                side.strike = f % 30 == 0;
                Host.Frame();
                if (me == null) { run.Ran = true; break; }                // it ended itself
                if (GameHost.EnemyState(me) != state0 || me.transform.position != pos0) run.Ran = true;
            }
        }
        catch (Exception e) { run.Error = Where(e); }
        if (run.Error == null && Host.LoggedExceptions.Count > 0) run.Error = Where(Host.LoggedExceptions[0]);
        Host.LoggedExceptions.Clear();
        side.strike = false;
        GameObject mine = me == null ? null : me.gameObject;
        run.Hits = side.struck.Any(r => r.go != null && (r.go == mine || !before.Contains(r.go.GetComponent<L2Task.L2TaskSystemBase>())))
            || side.landed.Any(r => r.go != null && (r.go == mine || !before.Contains(r.go.GetComponent<L2Task.L2TaskSystemBase>())));
        foreach (L2Task.L2TaskSystemBase t in Tasks(sys).Concat(UnityEngine.Object.FindObjectsOfType<L2Task.L2TaskSystemBase>()).Distinct().ToList())
        {
            if (before.Contains(t) || t == null) continue;
            if (t.getTaskData().live)
            {
                try { sys.delTask(t); }
                catch (Exception) { sys.getTaskSystem(t.getTaskSystemName()).killTask(t); }   // its Final failed: unlink it
            }
            if (t != null) UnityEngine.Object.Destroy(t.gameObject);
        }
        sys.clearBuffer();                                                  // a frame an exception broke off left its boxes
        foreach (SYSTEMFLAG f in Enum.GetValues<SYSTEMFLAG>())                // and the stops and events it left standing
            if (flagsBefore.Contains(f)) sys.setSysFlag(f); else if (sys.getSysFlag(f) != 0) sys.delSysFlag(f);
        sys.getL2SystemCore().setGameFps(60);                               // and a slow motion it broke off (BossCrashEfx)
        Host.Frame();
        Host.LoggedExceptions.Clear();
        return run;
    }

    // The classes whose run does not yet come through, with the reason ("Class: reason" lines of PendingClasses).
    static Dictionary<string, string> Pending() =>
        PendingClasses.Split('\n').Select(l => l.Trim()).Where(l => l.Contains(':'))
            .ToDictionary(l => l.Substring(0, l.IndexOf(':')), l => l.Substring(l.IndexOf(':') + 1).Trim());

    const string PendingClasses = @"
        Ajisukitakahikone: stays in state 0 while alive (its boss gauge mirrors the player's HP); only thunder hits damage it: state and position never changed
        Anu: needs its boss stage (runs in field12Boss, GuardiansBTests): IndexOutOfRangeException at AnuScrollController.cs:line 591
        AnuBeam: a weapon of Anu, which hands it its owner (runs in field12Boss): NullReferenceException at AbstractAnuWeaponBase.cs:line 34
        AnuBuzSaw: a weapon of Anu, which hands it its owner (runs in field12Boss): NullReferenceException at AbstractAnuWeaponBase.cs:line 34
        AnuMissile: a weapon of Anu, which hands it its owner (runs in field12Boss): NullReferenceException at AbstractAnuWeaponBase.cs:line 34
        AnuWall: a wall of Anu's tube stage (runs in field12Boss): NullReferenceException at AnuWall.cs:line 49
        AtenArm: an arm of Aten-Ra (runs in field11Boss, GuardiansBTests): NullReferenceException at L2MobTask/SpriteStudioContainer.cs:line 845
        AtenChargeEfxScript: an effect of Aten-Ra (runs in field11Boss): NullReferenceException at AtenChargeEfxScript.cs:line 34
        AtenLa: needs its arms as its boss scene holds them (runs in field11Boss, GuardiansBTests): NullReferenceException at AtenArm.cs:line 334
        BadhabhCath: stays in state 1 until its three sisters are out, longer than the sweep's 120 frames: state and position never changed: no hit box met
        Boss2EyeBeam: a part whose joint LastBoss2 sets (runs in the lastBoss scene, LastBossTests): NullReferenceException at Last_BossEnemies.cs:line 1243
        Boss2Pipe: a part whose joint LastBoss2 sets (runs in the lastBoss scene, LastBossTests): NullReferenceException at Boss2Pipe.cs:line 123
        EchidnaPod: a pod that Echidna instantiates and hands its joint (setPodParameter): NullReferenceException at EchidnaPod.cs:line 195
        Fafnir: needs its four part sets as its boss scene holds them (runs in field00Boss, GuardiansATests): IndexOutOfRangeException at Fafnir.cs:line 118
        HeimdallPillar: a part that only Heimdall creates (setBulletParameters): no hit box met
        HeimdallWave: a part that only Heimdall creates (setBulletParameters): no hit box met
        HelRoot: a part of Hel (Hel.rootObj; runs in field14Boss, GuardiansCTests): state and position never changed: no hit box met
        JalandharaWeapon: a part that only Jyarandara creates (setParentObject): NullReferenceException at JalandharaWeapon.cs:line 98
        JormungandBGScript: a tile of its stage's background scroller, which hands it the scroller (runs in field03Boss): NullReferenceException at JormungandBGScript.cs:line 83
        JormungandBikeAttack: made by Jormungand at its death with the stage controller (runs in field03Boss, GuardianJormungandTests): no hit box met
        JormungandWallHitEfx: made by a Jormungand bullet that hits a wall, which hands it the stage controller: NullReferenceException at JormungandWallHitEfx.cs:line 18
        Kujyata: needs its boss stage (runs in field02Boss, GuardiansATests): NullReferenceException at KujyataStageController.cs:line 237
        KujyataVimana: an escort of Kujyata, a child of it in field02Boss (runs there, GuardiansATests): NullReferenceException at KujyataVimana.cs:line 334
        KujyataWeakPoint: sleeps until Kujyata wakes it in field02Boss (runs there, GuardiansATests): state and position never changed: no hit box met
        LaserBaseScript: a part: its owner (Echidna, EchidnaPod, Balor, Tezcatlipoca, LastBoss3) hands it the joint it follows (setLaserParameter): NullReferenceException at LaserBaseScript.cs:line 39
        LastBoss0: a form of The9ThChild (runs in the lastBoss scene, LastBossTests): no hit box met
        LastBoss1: a form that needs its parent The9ThChild (runs in the lastBoss scene, LastBossTests): NullReferenceException at LastBoss1.cs:line 193
        LastBoss2: a form that The9ThChild starts (runs in the lastBoss scene, LastBossTests): state and position never changed: no hit box met
        LastBoss3: a form that The9ThChild starts (runs in the lastBoss scene, LastBossTests): state and position never changed: no hit box met
        LilithBird: a part that only Lilith creates: NullReferenceException at LilithBird.cs:line 111
        LindwormFire: a bullet that only Lindworm creates (setBulletParameter sets its mainSS): NullReferenceException at LindwormFire.cs:line 26
        LindwormIce: a bullet that only Lindworm creates (setBulletParameter sets its mainSS): NullReferenceException at LindwormIce.cs:line 67
        LucifaAllow: an arrow that only Lucifer creates (its parent): NullReferenceException at LucifaAllow.cs:line 145
        Macha: a sister that BadhabhCath instantiates and gives its master (setMaster): NullReferenceException at AbstractBadhabhSisters.cs:line 437
        MiniLabolas: a part that only GlasyaLabolas/LabolasMagicCircle creates (startMini): no hit box met
        Mokumokuren: stationary, nothing but its death sequence; its animation stays off, so it posts no hit box: state and position never changed: no hit box met
        Morigan: a sister that BadhabhCath instantiates and gives its master (setMaster): NullReferenceException at AbstractBadhabhSisters.cs:line 437
        Nemain: a sister that BadhabhCath instantiates and gives its master (setMaster): NullReferenceException at AbstractBadhabhSisters.cs:line 437
        OrthrusBeam: the beam that Orthrus's first head instantiates and aims (setBulletParameter hands it its joint): NullReferenceException at MultiBossTask.cs:line 763
        PhaiaBoa: a part of Phaia (Phaia.boa): state and position never changed: no hit box met
        PhaiaMoon: a part that only Phaia creates: no hit box met
        The9ThChild: the last boss, whose forms take the hits (runs in the lastBoss scene, LastBossTests): no hit box met
        Tog: a part that only TogBase creates (initTog): state and position never changed: no hit box met
        Vritra: needs its boss stage (runs in field10Boss, GuardiansATests): NullReferenceException at VritraScrollController.cs:line 116
        VritraBG: runs under the VritraBGScroller of field10Boss: NullReferenceException at VritraBG.cs:line 119
        VritraGyonin: a fish that VritraSplash instantiates and hands Vritra's scroll controller (setScrollController; runs in field10Boss): NullReferenceException at VritraGyonin.cs:line 89
        VritraSpread: a part that VritraSpreadCore creates and hands the scroll controller (setScrollController; runs in field10Boss): NullReferenceException at VritraSpread.cs:line 21
        VritraSpreadCore: a part that Vritra creates and hands the scroll controller (setScrollController; runs in field10Boss): NullReferenceException at VritraSpreadCore.cs:line 49
";

    // Job (every class): on one boot, each MoveCharacterBase class of src/ is placed beside the player in turn and runs for
    // 120 frames without an exception; an enemy's own state machine runs (its state or position changes) and it takes
    // part in hit detection (its attack meets the player's body box, or the player's weapon box meets its hit box).
    // The player's sub weapons are the player's to throw and are not placed. Classes listed as pending must say why.
    [Fact]
    public void EveryClassPlacedInTurnRunsItsStateMachineAndMeetsHitDetection()
    {
        PlayerSide side = NewGame();
        Dictionary<string, string> pending = Pending();
        List<string> failing = new List<string>();
        int ran = 0;
        foreach (string line in System.IO.File.ReadAllLines("Resources/Enemies/classes.txt").Where(l => l != ""))
        {
            string[] parts = line.Split(' ');
            string c = parts[0];
            bool enemy = parts.Length > 1 && parts[1] == "enemy";
            if (typeof(SubWeaponBase).IsAssignableFrom(Type.GetType(c + ", Assembly-CSharp")) && !c.StartsWith("Anu")) continue;
            Run r = RunClass(side, c, 120);
            bool ok = r.Error == null && (!enemy || (r.Ran && r.Hits));
            output.WriteLine("RUN " + (enemy ? "enemy " : "other ") + r);
            if (ok) ran++;
            else if (!pending.ContainsKey(c)) failing.Add(r.ToString());
        }
        output.WriteLine(ran + " classes ran");
        Assert.True(failing.Count == 0, "not pending, failing:\n" + string.Join("\n", failing));
    }
}
