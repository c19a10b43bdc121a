/*
 * An N-Chip pickup. It takes effect only the first time: flag group 20 at the chip's index is set
 * to 1, and later pickups do nothing. The label "N Chip" plays sound 23 and shows a floating
 * dialog. Any other label runs the full item-get sequence and chip dialogue.
 */
using UnityEngine;
using L2Base;

public class MonsterChipScript : AbstractItemBase {

    public override bool groundFirst() {
        // Once the chip is finished, unless it is a dropped item, the base ground processing is
        // skipped.
        if (finished && !dropItem) {
            return true;
        }

        return base.groundFirst();
    }

    protected override void itemGetAction() {
        int res = -1;

        // A chipId from 0 upward replaces itemValue, so the flag index and dialogues follow the
        // chip id.
        if (chipId > -1) {
            itemValue = chipId;
        }

        short val = 0;
        sys.getFlag(20, itemValue, ref val);
        if (val == 0) {
            sys.setFlagData(20, itemValue, 1);

            if (itemLabel == "N Chip") {
                res = getL2Core().seManager.playSE(this.gameObject, 23);
                sys.setFloatingDialog(1, itemValue);
                
            } else {
                res = getL2Core().seManager.playSE(this.gameObject, 39);
                pl.setActionOder(PLAYERACTIONODER.getitem);
                pl.setGetItemIcon(L2SystemCore.getItemData(itemLabel));
                pl.setGetItem(ref itemLabel);
                pl.setDialogueChip(itemValue);
            }

            // The sound handle is released only in this branch, where a sound was started.
            getL2Core().seManager.releaseGameObjectFromPlayer(res);

        }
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
