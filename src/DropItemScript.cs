/*
 * Handles pickup of a dropped item such as coins, soul stones, weights or sub-weapon ammo. On
 * pickup it plays the configured sound effect, chooses a popup type by comparing itemLabel with
 * fixed strings, and shows that popup on the player together with itemValue. Height is forced to
 * at least 16 after base initialisation, and landing stops vertical motion.
 */
using UnityEngine;
using L2Base;

public class DropItemScript : AbstractItemBase {

    [Tooltip("取得時の効果音です。基本は２３。ソウルは６２です。")]
    public int getSeNo;

    protected override void itemGetAction() {
        // The handle returned by playSE is released straight away so that the sound is no longer
        // tied to this object.
        int res = getL2Core().seManager.playSE(this.gameObject, getSeNo);
        getL2Core().seManager.releaseGameObjectFromPlayer(res);

        // Coin is the default, so any label that matches none of the strings below shows the coin
        // popup.
        ItemPopUpController.PopUpType type = ItemPopUpController.PopUpType.Coin;
        if (itemLabel == "Bomb-b") {
            type = ItemPopUpController.PopUpType.Bomb;
        } else if(itemLabel == "Caltrops-b") {
            type = ItemPopUpController.PopUpType.Caltrops;
        } else if (itemLabel == "Chakram-b") {
            type = ItemPopUpController.PopUpType.Chakram;
        } else if (itemLabel == "E-Spear-b") {
            type = ItemPopUpController.PopUpType.ESpear;
        } else if (itemLabel == "Flare Gun-b") {
            type = ItemPopUpController.PopUpType.FlareGun;
        } else if (itemLabel == "Pistol-b") {
            type = ItemPopUpController.PopUpType.Pistol;
        } else if (itemLabel == "Shuriken-b") {
            type = ItemPopUpController.PopUpType.Shuriken;
        } else if (itemLabel == "R-Shuriken-b") {
            type = ItemPopUpController.PopUpType.RShuriken;
        } else if (itemLabel == "Soul") {
            type = ItemPopUpController.PopUpType.Soul;
        } else if (itemLabel == "Weight") {
            type = ItemPopUpController.PopUpType.Weight;
        }
        sys.getPlayer().setPopUp(type, itemValue);



    }

    public override void Init() {
        base.Init();
        // コインは高さ固定
        if (height < 16) height = 16;
    }

    protected override void landingAction() {
        vSpeed = 0;
    }
}
