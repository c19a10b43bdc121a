using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class Player2Tests : GameTest
{
    static L2Base.L2System sys;

    // New game from the title menu, then the player stands on field01's floor at x 0; the keys given run after.
    static NewPlayer NewGame(params string[] keys)
    {
        GameHost.Boot();
        List<string> script = new List<string> { "600", "Z", "300" };
        script.AddRange(keys);
        GameHost.Run(script);
        sys = Object.FindObjectOfType<L2Base.L2System>();
        return sys.getPlayer();
    }

    static int Ammo() => sys.getSubWeaponNum(sys.getSubWeaponBullet());

    // Job (sub weapon): a picked-up shuriken comes with 30 stars; C throws one (ammo 29), it flies right along the
    // player's line and is gone once it has hit the wall at the view's east end.
    [Fact]
    public void CThrowsAShurikenThatFliesRightAndCostsOneStar()
    {
        NewGame("item=Shuriken", "2");
        Assert.Equal(L2Hit.SUBWEAPON.SUB_SYURIKEN, sys.getSubWeapon());
        Assert.Equal(30, Ammo());
        GameHost.Run(new[] { "C", "10" });
        PlayerShuriken star = Object.FindObjectOfType<PlayerShuriken>();
        Assert.NotNull(star);
        Assert.Equal(29, Ammo());
        float x = star.transform.position.x;
        GameHost.Run(new[] { "10" });
        Assert.True(star.transform.position.x > x + 40f, "x " + star.transform.position.x);
        GameHost.Run(new[] { "120" });
        Assert.Null(Object.FindObjectOfType<PlayerShuriken>());
        Assert.Contains("status bar: main Whip, sub Shuriken 029", GameHost.Report());
    }

    // Rule: with no ammo left C throws nothing and the player stays waiting.
    [Fact]
    public void WithoutAmmoCThrowsNothing()
    {
        NewGame("item=Shuriken", "2");
        sys.addSubWeaponNum(L2Hit.SUBWEAPON.SUB_SYURIKEN_B, -30);
        GameHost.Run(new[] { "C", "5" });
        Assert.Null(Object.FindObjectOfType<PlayerShuriken>());
        Assert.Equal(0, Ammo());
        Assert.Contains("player animation: waitR", GameHost.Report());
    }

    // Job (cycle equipment): F moves the sub weapon to the next one owned, D back; S moves the main weapon to the
    // knife; the status bar shows each icon and the equipped weapon's ammo.
    [Fact]
    public void SAndFCycleTheEquipmentShownOnTheStatusBar()
    {
        NewGame("item=Shuriken", "item=Chakram", "item=Knife", "2");
        GameHost.Run(new[] { "F", "5" });
        Assert.Equal(L2Hit.SUBWEAPON.SUB_CHAKURA, sys.getSubWeapon());
        GameHost.Run(new[] { "S", "5" });
        Assert.Equal(L2Hit.MAINWEAPON.KNIFE, sys.getMainWeapon());
        Assert.Contains("status bar: main Knife, sub Chakram 003", GameHost.Report());
        GameHost.Run(new[] { "D", "5" });
        Assert.Equal(L2Hit.SUBWEAPON.SUB_SYURIKEN, sys.getSubWeapon());
    }

    // Job (use item): V uses the equipped pepper: the use animation plays and one of its 10 charges is spent.
    [Fact]
    public void VUsesThePepperAndSpendsACharge()
    {
        NewGame("item=Pepper", "2");
        short charges = 0;
        sys.getFlag(0, "Pepper-b", ref charges);
        Assert.Equal(10, charges);
        GameHost.Run(new[] { "V", "5" });
        Assert.Contains("player animation: useItem", GameHost.Report());
        GameHost.Run(new[] { "30" });
        sys.getFlag(0, "Pepper-b", ref charges);
        Assert.Equal(9, charges);
    }

    // Job (damage): walking into an attack box (a damage area posting an ATTACK|ENEMY HITDATA of 8) lowers HP from 32
    // to 24 through L2System.setPLayerHP; the player lives on.
    [Fact]
    public void AnAttackBoxLowersHP()
    {
        NewGame("place=Player2/DamageArea@60,110", "2", "Right:20", "30");
        Assert.Equal(24, sys.getPlayerHP());
        Assert.NotEqual(NewPlayer.PLAYER_MST.DEAD, sys.getPlayer().getSta());
    }

    // Job (death): a hit larger than the HP left kills the player; the game over screen follows, and with no memory
    // save "Continue" is greyed, so Z goes back to the title.
    [Fact]
    public void HPZeroLeadsToGameOverAndBackToTheTitle()
    {
        NewPlayer player = NewGame("place=Player2/DeadlyArea@60,110", "2", "Right:20", "30");
        Assert.Equal(0, sys.getPlayerHP());
        Assert.Equal(NewPlayer.PLAYER_MST.DEAD, player.getSta());
        GameHost.Run(new[] { "270" });
        string report = GameHost.Report();
        Assert.Contains("text GameoverText: GAME OVER", report);
        Assert.Contains("game over: continue greyed (no memory save)", report);
        GameHost.Run(new[] { "Z", "200" });
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    // Job (gate): up in a door gate (AnchorGateZ, field 2, anchor 1) loads field02 through L2SystemCore.setJumpPosition
    // and changeFieldSceane, and the player stands at that field's anchor 1 ("Door", x 150) on its floor.
    [Fact]
    public void UpInAnAnchorGateLoadsTheNextFieldAtItsAnchor()
    {
        NewGame("place=Player2/AnchorGate@60,100", "2", "Right:20", "5", "Up", "200");
        Assert.Equal("field02", SceneManager.GetActiveScene().name);
        NewPlayer player = sys.getPlayer();
        Assert.Equal(150f, player.transform.position.x, 3);
        Assert.Equal(100f, player.transform.position.y, 3);
        Assert.Equal("Hall", Object.FindObjectOfType<BGScrollSystem>().getCurrentView().DebugViewName);
    }

    // Rule: an AUTO gate (the same door set to gateMode AUTO) warps as soon as the player stands in it, to its anchor.
    [Fact]
    public void AnAutoGateWarpsToItsAnchorWithoutAKey()
    {
        NewGame("place=Player2/AnchorGate@60,100", "2");
        Object.FindObjectOfType<AnchorGateZ>().gateMode = AnchorGateZ.AnchorGateMode.AUTO;
        GameHost.Run(new[] { "Right:20", "200" });
        Assert.Equal("field02", SceneManager.GetActiveScene().name);
        Assert.Equal(150f, sys.getPlayer().transform.position.x, 3);
    }

    // Rule: standing in the gate without pressing up, or pressing up beside it, stays in the field.
    [Fact]
    public void TheGateNeedsUpInsideIt()
    {
        NewGame("place=Player2/AnchorGate@60,100", "2", "Right:20", "60", "Left:20", "Up", "100");
        Assert.Equal("field01", SceneManager.GetActiveScene().name);
    }

    // Rule (shield): facing right, an enemy sub-weapon shot coming from the right and moving left is in front and is
    // blocked (NewPlayer.shieldCallBack true); the same shot behind the player, moving right, passes.
    [Fact]
    public void TheShieldBlocksAShotFromTheFrontNotFromBehind()
    {
        NewPlayer player = NewGame("2");
        GameObject shot = new GameObject("shot");
        shot.transform.position = new Vector3(20f, 110f, 0f);
        L2Hit.HITRET data = new L2Hit.HITRET { dmg = 4, element = L2Hit.HITELEMENT.ENEMY | L2Hit.HITELEMENT.SUB_WEAPON, vec = new Vector3(-3f, 0f, 0f), go = shot };
        Assert.True(player.shieldCallBack(ref data));
        shot.transform.position = new Vector3(-20f, 110f, 0f);
        data.vec = new Vector3(3f, 0f, 0f);
        Assert.False(player.shieldCallBack(ref data));
    }

    // Rule (down gate): a DOWN gate with a collider (field01's floor here) that the player stands on, off a ladder,
    // takes the input on Down and feeds the down key on the next frame (to step onto a ladder that crosses the gate).
    [Fact]
    public void ADownGateFeedsTheDownKey()
    {
        NewGame("place=Player2/AnchorGate@0,100", "2");
        AnchorGateZ gate = Object.FindObjectOfType<AnchorGateZ>();
        gate.vEfxPrefab = new GameObject("Wipe", typeof(Animator));
        gate.myCollider = GameObject.Find("Floor").GetComponent<BoxCollider>();
        gate.gateMode = AnchorGateZ.AnchorGateMode.DOWN;
        gate.Init();
        GameHost.Run(new[] { "Down:1" });
        Assert.True(sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.NORMAL));
        Assert.False(sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.NORMAL));
    }
}
