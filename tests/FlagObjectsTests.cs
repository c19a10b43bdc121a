// The flag-driven field objects placed from the start command (Resources/FlagObjects/): each waits for its flag boxes
// (here the Lamp held, 02Items flag 5, unless said otherwise), does what its code says and writes its flags.
using System.Linq;
using L2Base;
using UnityEngine;
using Xunit;

public class FlagObjectsTests : GameTest
{
    static L2System Sys => Object.FindObjectOfType<L2System>();

    // New game into field01, then the key script.
    static string Field(params string[] script)
    {
        GameHost.Boot();
        GameHost.Run(new[] { "600", "Z", "300" }.Concat(script));
        return GameHost.Report();
    }

    static string Sound() => GameHost.SoundReport();

    static short Flag(int sheet, int no)
    {
        short v = -1;
        Assert.True(Sys.getFlag(sheet, no, ref v));
        return v;
    }

    // Job: a flag rotater runs its phases in turn: each phase's wait flags held longer than its wait frames apply its
    // action flags (ev50 1, then 2), and after the last one its final flags (ev51) and its task ends (state 255).
    [Fact]
    public void AFlagRotaterRunsItsPhasesAndSetsItsFinalFlags()
    {
        Field("place=FlagObjects/FlagRotaterScript@0,100", "10", "item=Lamp", "12");
        Assert.Equal(1, Flag(3, 50));
        Assert.Equal(0, Flag(3, 51));
        string report = GameHost.Report();
        Assert.Contains("rotater: state 1, phase 1", report);
        GameHost.Run(new[] { "25" });
        Assert.Equal(2, Flag(3, 50));
        Assert.Equal(1, Flag(3, 51));
        Assert.Contains("rotater: state 255, phase 2", GameHost.Report());
    }

    // Job: a step animation controller plays its next transition when the step's next flag holds, then waits in the next
    // step and sets the step's flag (ev52); when the new step's state flag drops it plays the back transition, returns
    // to step 0 and resets the flag.
    [Fact]
    public void AStepAnimationGoesForwardOnItsFlagAndBackWhenItDrops()
    {
        string report = Field("place=FlagObjects/StepAnimationController@0,100", "10");
        Assert.Contains("step animation: step 0, state 0, animation Closed", report);
        GameHost.Run(new[] { "item=Lamp", "30" });
        Assert.Contains("step animation: step 0, state 1, animation Opening", GameHost.Report());
        GameHost.Run(new[] { "50" });
        Assert.Contains("step animation: step 1, state 0, animation Open", GameHost.Report());
        Assert.Equal(1, Flag(3, 52));
        GameHost.Run(new[] { "flag=02Items/Lamp=0", "80" });
        Assert.Contains("step animation: step 0, state 0, animation Closed", GameHost.Report());
        Assert.Equal(0, Flag(3, 52));
    }

    // Job: a SpriteStudio object plays its action animation when its check flags hold, sets its action flags (ev53)
    // when it ends and shows its finished pose; when the flags drop it plays its reset animation back to the start.
    [Fact]
    public void ASpriteStudioObjectPlaysItsActionSetsItsFlagsAndResets()
    {
        Field("place=FlagObjects/SpriteStudioObject@0,100", "10", "item=Lamp", "10");
        Assert.Contains("sprite object: state 2, animation action", GameHost.Report());
        Assert.Equal(0, Flag(3, 53));
        GameHost.Run(new[] { "30" });
        Assert.Contains("sprite object: state 3, animation finished", GameHost.Report());
        Assert.Equal(1, Flag(3, 53));
        GameHost.Run(new[] { "flag=02Items/Lamp=0", "5" });
        Assert.Contains("sprite object: state 5, animation reset", GameHost.Report());
        GameHost.Run(new[] { "20" });
        Assert.Contains("sprite object: state 0, animation start", GameHost.Report());
    }

    // Job: an item pot breaks under three lashes of the whip, puts out its one-time item (the Lamp) and records it in
    // its pot flag (21itempot/pot00); the player walks over the item and gets it.
    [Fact]
    public void AWhippedPotBreaksGivesItsItemOnceAndRecordsIt()
    {
        string report = Field("place=FlagObjects/ItemPotScript@30,100", "30", "X", "30", "X", "30", "X", "30");
        Assert.Contains("enemy ItemPotScript: x 30, y 100, state 1025, HP 0 (dead)", report);
        Assert.Contains("item EventItemScript 1:", report);
        Assert.Equal(1, Flag(21, 0));
        Assert.Contains("pot flags: pot00 1", report);
        GameHost.Run(new[] { "Right:40", "10" });
        Assert.Equal(1, Sys.getItemNum("Lamp"));
        Assert.Equal(1, Flag(3, 30));                                      // the item's own get flag
    }

    // While its unbreakable flag holds a pot posts no hit box and takes no lash; a pot whose item was given already
    // (its pot flag set) drops the common loot (coins here) instead of the item.
    [Fact]
    public void AnUnbreakablePotTakesNoHitAndAGivenPotDropsLoot()
    {
        string report = Field("flag=03event/ev54=1", "place=FlagObjects/ItemPotScript@30,100", "30", "X", "30", "X", "30", "X", "30");
        Assert.Contains("enemy ItemPotScript: x 30, y 100, state 0, HP 3", report);
        Sys.setFlagData(3, 54, 0);
        Sys.setFlagData(21, 0, 1);
        GameHost.Run(new[] { "X", "30", "X", "30", "X", "30" });
        report = GameHost.Report();
        Assert.Contains("(dead)", report);
        Assert.DoesNotContain("item EventItemScript", report);
        Assert.Contains("item CoinScript", report);
    }

    // Job: a fairy spot shows only while its awake flags hold and the fairy star is active; touched, it puts out its
    // fairy light, which plays the fairy music (54), then brings out the life fairy and starts the fairy star's rest.
    [Fact]
    public void ATouchedFairySpotBringsOutTheFairyWithItsMusic()
    {
        string report = Field("place=FlagObjects/FairyStarScript@40,100", "10", "Right:30", "10");
        Assert.DoesNotContain("fairy", report);
        Assert.DoesNotContain("music 54", Sound());
        GameHost.Run(new[] { "Left:30", "item=Lamp", "10", "Right:30", "10" });
        report = GameHost.Report();
        Assert.Contains("music 54: bgm54 volume 1", Sound());
        Assert.NotNull(Object.FindObjectOfType<FairyStarBoxScript>());
        GameHost.Run(new[] { "60" });
        report = GameHost.Report();
        Assert.Contains("fairy: LifeFairyScript", report);
        Assert.Contains("fairy star: resting", report);
    }

    // Job: a tablet whose awake flags don't hold lies dormant (no glow, scanning does nothing); with them it glows
    // unread, and scanning it with the hand scanner sets its flags (ev55), marks it read and opens its text.
    [Fact]
    public void ATabletAwakesOnItsFlagsAndScanningSetsThem()
    {
        string report = Field("place=FlagObjects/ScanSymbolScript@100,100", "item=H Scanner", "10", "Right:25", "20", "V", "100");
        Assert.Contains("tablet ScanSymbolScript: glow off", report);
        Assert.Equal(0, Flag(3, 55));
        Assert.Equal(0, Flag(19, 1));
        GameHost.Run(new[] { "item=Lamp", "5" });
        Assert.Contains("tablet ScanSymbolScript: glow on", GameHost.Report());
        GameHost.Run(new[] { "V", "100" });
        report = GameHost.Report();
        Assert.Contains("Words carved in stone (t01).", report);
        Assert.Equal(1, Flag(3, 55));
        Assert.Equal(1, Flag(19, 1));
        Assert.Contains("tablet ScanSymbolScript: glow off", report);
    }

    // Job: a scroll mode changer turns its room (the west room it stands in) to scrolling while its awake flags hold and
    // back when they drop.
    [Fact]
    public void AScrollModeChangerSwitchesItsRoomWhileItsFlagsHold()
    {
        string report = Field("place=FlagObjects/ScrollingModeChangerScript@0,100", "10");
        Assert.Contains("rooms: RoomWest fixed, RoomEast fixed", report);
        GameHost.Run(new[] { "item=Lamp", "5" });
        Assert.Contains("rooms: RoomWest scrolling, RoomEast fixed", GameHost.Report());
        GameHost.Run(new[] { "flag=02Items/Lamp=0", "5" });
        Assert.Contains("rooms: RoomWest fixed, RoomEast fixed", GameHost.Report());
    }

    // Job: a base track changer whose shadow's start flags hold starts base track 0 (music 2) and fades it to its target
    // volume over its fade frames; when the flags drop, the shadow hides it and the track fades back to the volume it had.
    // (The blank clips last one second and the field's base track does not loop: the fades are kept short.)
    [Fact]
    public void ABaseTrackChangerFadesItsTrackWhileItsShadowShowsIt()
    {
        Field("place=FlagObjects/BaseTrackChangeScript@0,100", "10");
        Assert.DoesNotContain("music 2:", Sound());
        GameHost.Run(new[] { "item=Lamp", "5" });
        Assert.Contains("music 2: bgm02 volume 0.75", Sound());
        GameHost.Run(new[] { "10" });
        Assert.Contains("music 2: bgm02 volume 0.5", Sound());
        GameHost.Run(new[] { "flag=02Items/Lamp=0", "12" });
        Assert.Contains("music 2: bgm02 volume 1", Sound());
    }

    // Job: an animator controller waits in its start state, plays its action when its check flags hold, adds its action
    // flags (ev56) when the action has played and holds the finished pose; when the flags drop it plays its reset and
    // adds its reset flags (ev57, also added once by the total reset on placing).
    [Fact]
    public void AnAnimatorControllerActsOnItsFlagsAndResets()
    {
        string report = Field("place=FlagObjects/AnimatorController@0,100", "10");
        Assert.Contains("animator AnimatorController: state 0, animation Shut", report);
        Assert.Contains("flags: 03event/ev57 1", report);
        GameHost.Run(new[] { "item=Lamp", "70" });
        report = GameHost.Report();
        Assert.Contains("animator AnimatorController: state 3, animation Opened", report);
        Assert.Contains("flags: 03event/ev56 1, 03event/ev57 1", report);
        GameHost.Run(new[] { "flag=02Items/Lamp=0", "70" });
        report = GameHost.Report();
        Assert.Contains("animator AnimatorController: state 0, animation Shut", report);
        Assert.Contains("03event/ev57 2", report);
    }

    // With its flags already holding when it is placed, it goes straight to the finished pose (autoFinish) without
    // playing the action or setting the action flags.
    [Fact]
    public void AnAnimatorControllerWhoseFlagsHoldAtStartShowsItsFinishedPose()
    {
        string report = Field("item=Lamp", "place=FlagObjects/AnimatorController@0,100", "10");
        Assert.Contains("animator AnimatorController: state 3, animation Opened", report);
        Assert.DoesNotContain("ev56", report);
    }

    // Job: the player steps onto a floor switch: it goes down, sets its action flag (ev58) and stays down while its
    // awake flags fail; when the flag is cleared it rises and adds its reset flag (ev59).
    [Fact]
    public void AFloorSwitchGoesDownUnderThePlayerAndRisesWhenItsFlagClears()
    {
        string report = Field("place=FlagObjects/FloorSwitch@40,100", "10", "Right:14", "5");
        Assert.Contains("floor switch: FloorSwitchDown", report);
        GameHost.Run(new[] { "65" });
        report = GameHost.Report();
        Assert.Contains("floor switch: ActivatedState", report);
        Assert.Contains("flags: 03event/ev58 1", report);
        GameHost.Run(new[] { "Left:20", "flag=03event/ev58=0", "70" });
        report = GameHost.Report();
        Assert.Contains("floor switch: InitState", report);
        Assert.Contains("flags: 03event/ev59 1", report);
    }

    // Job: while a grail canceller's awake flags hold the grail can't be used (the pause screen's warp is refused, the
    // player stays in field01); when they drop it can again (the warp takes the player to field02).
    [Fact]
    public void AGrailCancellerBlocksTheGrailWhileItsFlagsHold()
    {
        string report = Field("item=Holy Grail", "flag=00system/HollyA2=1", "place=FlagObjects/HolyGrailCancellerScript@0,100", "10",
            "item=Lamp", "10", "F1", "120", "A", "80", "Z", "200");
        Assert.Contains("grail: cancelled", report);
        Assert.Equal("field01", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        GameHost.Run(new[] { "F1", "60", "flag=02Items/Lamp=0", "10" });
        Assert.DoesNotContain("grail: cancelled", GameHost.Report());
        GameHost.Run(new[] { "F1", "120", "A", "80", "Z", "300" });
        Assert.Equal("field02", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    // Job: when a punishment checker's flags hold (ev60), each of its eyes arms and, after its wait, sends a thunder bolt
    // at the player (a hit of 8: HP 32 -> 24, the trap invincibility keeps the bolt's later boxes off); the checker's
    // after flags clear ev60 at once.
    [Fact]
    public void APunishmentCheckerSendsItsEyesThunderAtThePlayer()
    {
        Field("place=FlagObjects/PanishChecker@0,200", "10", "flag=03event/ev60=1", "3");
        Assert.Equal(0, Flag(3, 60));
        Assert.Contains("HP 32/3200", GameHost.Report());
        GameHost.Run(new[] { "20" });
        Assert.Contains("HP 24/3200", GameHost.Report());
        Assert.Empty(Object.FindObjectsOfType<PanishThunder>());
    }

    // Job: an equipment seal (awake while the Lamp is held) seals one step for each rise of its sheet flag (ev61): the
    // first step takes the grail from a player who holds it (grail cancelled, seal level 1); its complete flags (ev63)
    // lift every seal and set its complete effect flag (ev64).
    [Fact]
    public void AnEquipmentSealSealsOnItsFlagAndLiftsOnCompletion()
    {
        string report = Field("item=Holy Grail", "item=Lamp", "place=FlagObjects/EternalPrisonEquipSealScript@0,100", "10",
            "flag=03event/ev61=1", "10");
        Assert.Contains("equipment seal: level 1", report);
        Assert.Contains("grail: cancelled", report);
        GameHost.Run(new[] { "flag=03event/ev63=1", "10" });
        report = GameHost.Report();
        Assert.DoesNotContain("equipment seal", report);
        Assert.DoesNotContain("grail: cancelled", report);
        Assert.Equal(1, Flag(3, 64));
    }

    // A player with nothing left to seal (no grail) fails the curse: the hit of 0xFFFF kills, and the seal limit flags
    // (ev62) are set.
    [Fact]
    public void AnEquipmentSealWithNothingToSealKillsThePlayer()
    {
        string report = Field("item=Lamp", "place=FlagObjects/EternalPrisonEquipSealScript@0,100", "10", "flag=03event/ev61=1", "60");
        Assert.Contains("state DEAD, HP 0/3200", report);
        Assert.Equal(1, Flag(3, 62));
    }

    // Job: a view checker in the east room, awake while the Lamp is held, sets its effect flags (ev65) the first time the
    // player is seen in its view; asleep (no Lamp) it sets nothing, wherever the player goes.
    [Fact]
    public void AViewCheckerSetsItsFlagsWhenThePlayerComesIntoItsView()
    {
        Field("place=FlagObjects/ViewOutChecker@700,100", "10", "Right:100", "40");
        Assert.Equal(0, Flag(3, 65));
        GameHost.Run(new[] { "Left:100", "40", "item=Lamp", "10" });
        Assert.Equal(0, Flag(3, 65));
        GameHost.Run(new[] { "Right:100", "40" });
        Assert.Equal(1, Flag(3, 65));
    }

    // Job: an ambient sound player loops its sound while its awake flags hold; when they drop it lets the sound end its
    // pass without the loop and falls silent.
    [Fact]
    public void AnAmbientSoundLoopsWhileItsFlagsHold()
    {
        string report = Field("place=FlagObjects/EnvSEPlayer@0,100", "10");
        Assert.Contains("env se EnvSEPlayer: silent", report);
        GameHost.Run(new[] { "item=Lamp", "200" });
        Assert.Contains("env se EnvSEPlayer: playing se001, loop", GameHost.Report());
        GameHost.Run(new[] { "flag=02Items/Lamp=0", "5" });
        Assert.Contains("env se EnvSEPlayer: playing se001\n", GameHost.Report().Replace("\r", ""));
        GameHost.Run(new[] { "65" });
        Assert.Contains("env se EnvSEPlayer: silent", GameHost.Report());
    }

    // Job: a guild beeper chimes (sound 70) and sets its effect flags (ev66 +1) once when the Guild software is worn and
    // its awake flags hold; it stays quiet until one of them drops, then chimes again when both hold once more.
    [Fact]
    public void AGuildBeeperChimesOnceWhenTheGuildSoftwareIsWornAndItsFlagsHold()
    {
        string report = Field("place=FlagObjects/GuildBeepScript@0,100", "item=Guild", "item=Lamp", "10");
        Assert.Equal(0, Flag(3, 66));
        GameHost.Run(new[] { "F2", "120", "S", "40", "Z", "20", "X", "80", "10" });
        report = GameHost.Report();
        Assert.Equal(1, Flag(3, 66));
        Assert.Contains("se070", Sound());
        GameHost.Run(new[] { "20" });
        Assert.Equal(1, Flag(3, 66));
        GameHost.Run(new[] { "flag=02Items/Lamp=0", "5", "flag=02Items/Lamp=1", "5" });
        Assert.Equal(2, Flag(3, 66));
    }

    // Job: a fog box controller fades its fog box's colour to its target colour over its frames (10: eight steps, then
    // the target) when its check flags hold, turning the fog on as it starts.
    [Fact]
    public void AFogControllerFadesItsFogToTheTargetColourOnItsFlags()
    {
        string report = Field("place=FlagObjects/FogBoxControllObject@0,100", "10");
        Assert.Contains("fog FogBoxControllObject: off, colour RGBA(0.000, 0.000, 0.000, 0.000)", report);
        GameHost.Run(new[] { "item=Lamp", "5" });
        Assert.Contains("fog FogBoxControllObject: on, colour RGBA(0.200, 0.100, 0.400, 0.400)", GameHost.Report());
        GameHost.Run(new[] { "10" });
        Assert.Contains("fog FogBoxControllObject: on, colour RGBA(0.500, 0.250, 1.000, 1.000)", GameHost.Report());
    }

    // With its flags already holding when it starts, the fog takes the target colour at once, with no fade.
    [Fact]
    public void AFogControllerWhoseFlagsHoldAtStartSetsTheColourAtOnce()
    {
        string report = Field("item=Lamp", "place=FlagObjects/FogBoxControllObject@0,100", "2");
        Assert.Contains("fog FogBoxControllObject: on, colour RGBA(0.500, 0.250, 1.000, 1.000)", report);
    }

    // Job: a spear thrower, awake while the Lamp is held, throws its first shot at once and one more after its interval
    // (11 frames), then rests (maxShots 1); the shots fly left and strike the player; with the flags dropped it stops.
    [Fact]
    public void ASpearThrowerThrowsItsShotsWhileItsFlagsHoldAndTheyStrikeThePlayer()
    {
        string report = Field("place=FlagObjects/NageyarikunScript@200,110", "10");
        Assert.Contains("spear thrower: state 0, shots out \n", report.Replace("\r", ""));
        GameHost.Run(new[] { "item=Lamp", "40" });
        Assert.Contains("spear thrower: state 2, shots out x 161, x 172", GameHost.Report());
        GameHost.Run(new[] { "flag=02Items/Lamp=0", "180" });
        report = GameHost.Report();
        Assert.Contains("spear thrower: state 0", report);
        Assert.Contains("HP 31/3200", report);
    }

    // Job: an explosive gas field lays its clouds (a 40 x 20 area: two) inactive until its awake flags hold; the flare
    // bursting in a cloud (fire) blows it up (state 5: burnt out) and sets the field's effect flags (ev67).
    [Fact]
    public void TheFlaresFireBlowsUpTheGasAndSetsItsFlags()
    {
        string report = Field("place=FlagObjects/ExplodeGusGenerator@10,318", "10");
        Assert.Contains("gas clouds: state 0, state 0", report);
        GameHost.Run(new[] { "item=Lamp", "5" });
        Assert.Contains("gas clouds: state 1, state 1", GameHost.Report());
        GameHost.Run(new[] { "item=Flare Gun", "2", "C", "60" });
        Assert.Contains("gas clouds: state 5, state 1", GameHost.Report());
        Assert.Equal(1, Flag(3, 67));
    }

    // Job: a trap floor, armed while the Lamp is held, opens after the player has stood on it its action frames (30),
    // sets its action flags (ev68) when open, closes its recovery time (60) later with its recovery flags (ev69), and
    // with its awake flags still holding plays its close back to the armed pose and adds its reset flags (ev70).
    [Fact]
    public void ATrapFloorOpensUnderThePlayerAndRecoversOnItsTime()
    {
        string report = Field("item=Lamp", "place=FlagObjects/TrapFloor@40,100", "10", "Right:14", "40");
        Assert.Contains("trap floor: trap floor_open", report);
        Assert.Equal(0, Flag(3, 68));
        GameHost.Run(new[] { "30" });
        Assert.Contains("trap floor: trap floor_end", GameHost.Report());
        Assert.Equal(1, Flag(3, 68));
        GameHost.Run(new[] { "70" });
        Assert.Contains("trap floor: trap floor_close", GameHost.Report());
        Assert.Equal(1, Flag(3, 69));
        Assert.Equal(0, Flag(3, 70));
        GameHost.Run(new[] { "60" });
        Assert.Equal(1, Flag(3, 70));
    }

    // Job: a camera effect animator fades its bloom and its layer's tone curve (0 -> 0.8 of the curve's keys) to their
    // targets over its action frames (10) with the layer's extra camera on, turns the camera off and sets its action
    // flags (ev72); when its flags drop it fades back over its reset frames (20) and adds its reset flags (ev73).
    [Fact]
    public void ACameraEffectFadesItsBloomAndToneOnItsFlagsAndBack()
    {
        string report = Field("place=FlagObjects/CameraEffectAnimator@0,100", "10");
        Assert.Contains("camera effect: bloom threshold 0.5, intensity 0.5, blur 1 x1; tone 0 0; ext camera off", report);
        GameHost.Run(new[] { "item=Lamp", "5" });
        Assert.Contains("camera effect: bloom threshold 0.4, intensity 0.9, blur 1.8 x2; tone 0 0.32; ext camera on", GameHost.Report());
        GameHost.Run(new[] { "10" });
        report = GameHost.Report();
        Assert.Contains("camera effect: bloom threshold 0.25, intensity 1.5, blur 3 x2; tone 0 0.8; ext camera off", report);
        Assert.Equal(1, Flag(3, 72));
        GameHost.Run(new[] { "flag=02Items/Lamp=0", "25" });
        report = GameHost.Report();
        Assert.Contains("camera effect: bloom threshold 0.5, intensity 0.5, blur 1 x1; tone 0 0; ext camera off", report);
        Assert.Equal(1, Flag(3, 73));
    }

    // Job: an event camera, started by its flags, takes the camera from its section's start (x 0, start flags ev74) to
    // its end (x 300, speeding up from 2 to 6 a frame; end flags ev75) and holds it there until its finish flags (ev76)
    // hold; then it sets its finish effect flags (ev77) and gives the camera back to the player's view.
    [Fact]
    public void AnEventCameraRunsItsSectionAndHoldsUntilItsFinishFlags()
    {
        Field("place=FlagObjects/EventCameraModeChangeScript@0,100", "10", "item=Lamp", "5");
        Assert.Contains("view: West, camera x 12", GameHost.Report());
        Assert.Equal(1, Flag(3, 74));
        GameHost.Run(new[] { "75" });
        Assert.Contains("view: West, camera x 300", GameHost.Report());
        Assert.Equal(1, Flag(3, 75));
        GameHost.Run(new[] { "flag=03event/ev76=1", "5" });
        Assert.Contains("view: West, camera x 0", GameHost.Report());
        Assert.Equal(1, Flag(3, 77));
    }

    // Rule: a section with a brake ratio brakes just before its end point and eases into it: the camera never steps
    // more than its target speed in a frame (brakeRatio 0.25 on target 6: braking starts 9 short of x 300).
    [Fact]
    public void AnEventCameraWithABrakeEasesIntoItsEndPoint()
    {
        Field("place=FlagObjects/EventCameraModeChangeScript@0,100", "2");
        Object.FindObjectOfType<EventCameraModeChangeScript>().cameraParameters[0].brakeRatio = 0.25f;
        Transform camera = Sys.getL2SystemCore().ScrollSystem.bgCamera.transform;
        GameHost.Run(new[] { "item=Lamp", "2" });
        float x = camera.position.x, maxStep = 0;
        for (int f = 0; f < 80; f++)
        {
            Host.Frame();
            maxStep = System.Math.Max(maxStep, System.Math.Abs(camera.position.x - x));
            x = camera.position.x;
        }
        Assert.Equal(300, x, 1);
        Assert.True(maxStep <= 6.01f, "step " + maxStep);
    }

    // Rule: a section's skip flags coming on cut it short: the camera stops where it is and the section's end flags
    // (ev75) are not written.
    [Fact]
    public void AnEventCameraSectionIsSkippedOnItsSkipFlags()
    {
        Field("place=FlagObjects/EventCameraModeChangeScript@0,100", "2");
        Object.FindObjectOfType<EventCameraModeChangeScript>().cameraParameters[0].eventSkipFlags = new[] { new L2Flag.L2FlagBoxParent {
            BOX = new[] { new L2Flag.L2FlagBox { seet_no1 = 3, flag_no1 = 79, seet_no2 = -1, flag_no2 = 1 } } } };
        GameHost.Run(new[] { "item=Lamp", "20", "flag=03event/ev79=1", "60" });
        Assert.DoesNotContain("camera x 300", GameHost.Report());
        Assert.Equal(0, Flag(3, 75));
    }

    // Job: on an armed spindle switch (Lamp held) the player presses down with a weight in hand: with none nothing
    // happens; with one the player sets it (state WEIGHT, one weight spent), the switch goes down showing the weight,
    // sets its action flags (ev78) and hides it; a second (recoverySec 1) later its recovery flags (ev79) are set and,
    // the awake flags holding, it rises back and adds its reset flags (ev80).
    [Fact]
    public void APlayerSetsAWeightOnASpindleSwitchAndItGoesDownAndRecovers()
    {
        string report = Field("item=Lamp", "place=FlagObjects/SpindleSwitchScript@40,100", "10", "Right:14", "5", "Down", "5");
        Assert.Contains("spindle switch: InitState, weight hidden", report);
        GameHost.Run(new[] { "item=Weight", "Down", "5" });
        report = GameHost.Report();
        Assert.Contains("state WEIGHT", report);
        Assert.Contains("spindle switch: SpindleSwitchDown, weight shown", report);
        Assert.Equal(0, Sys.getItemNum("Weight"));
        GameHost.Run(new[] { "35" });
        Assert.Contains("spindle switch: ActivatedState, weight hidden", GameHost.Report());
        Assert.Equal(1, Flag(3, 78));
        GameHost.Run(new[] { "110" });
        Assert.Contains("spindle switch: InitState", GameHost.Report());
        Assert.Equal(1, Flag(3, 79));
        Assert.Equal(1, Flag(3, 80));
    }

    // Job: the player walks into a push block (weight 1, no glove needed) and keeps pushing: after 30 frames of pushing
    // it starts to move, half a pixel a frame with its scrape sound (41) every 12 pixels, the player following it.
    [Fact]
    public void APushBlockMovesAheadOfThePlayerPushingIt()
    {
        string report = Field("place=FlagObjects/PushObjectScript@60,100", "10", "Right:100");
        Assert.Contains("player: x 76, y 100", report);
        Assert.Contains("enemy PushObjectScript: x 87, y 100", report);
        Assert.Contains("se041", Sound());
    }

    // A push block whose finish flags hold when it is placed starts at its finished position.
    [Fact]
    public void APushBlockWhoseFinishFlagsHoldStartsAtItsFinishedPosition()
    {
        string report = Field("item=Lamp", "place=FlagObjects/PushObjectScript@60,100", "10");
        Assert.Contains("enemy PushObjectScript: x 120, y 100", report);
    }

    // Job: the player steps into a reverse gate and presses up: the player enters the gate (state GATE), the main
    // layer's camera turns over the fade, then the field is flipped, the player set back at the gate and its gate flags
    // (ev71 +1) added; entering again turns the field upright.
    [Fact]
    public void AReverseGateFlipsTheFieldAndBack()
    {
        string report = Field("place=FlagObjects/F07ReverseGate@40,100", "10", "Right:14", "5", "Up", "30");
        Assert.Contains("state GATE", report);
        Assert.Contains("reverse gate: field upright, camera turned 5.2", report);
        GameHost.Run(new[] { "40" });
        report = GameHost.Report();
        Assert.Contains("reverse gate: field flipped, camera turned 0", report);
        Assert.Contains("player: x 40, y 100, state WALK", report);
        Assert.Equal(1, Flag(3, 71));
        GameHost.Run(new[] { "Up", "100" });
        Assert.Contains("reverse gate: field upright", GameHost.Report());
        Assert.Equal(2, Flag(3, 71));
    }
}
