/*
 * A story item that starts the player's item-get sequence when picked up, setting the label and
 * icon from itemLabel. When the item sits under a BGScrollLayer other than the main scroll layer,
 * its transform is not repositioned from actionPosition.
 */
using UnityEngine;
using L2Base;

public class EventItemScript : AbstractItemBase {
    
    protected override void itemGetAction() {
        // The sound is played with no owning object, and its handle is released straight away.
        int res = getL2Core().seManager.playSE(null, 39);
        getL2Core().seManager.releaseGameObjectFromPlayer(res);
        pl.setActionOder(PLAYERACTIONODER.getitem);

        pl.setGetItem(ref itemLabel);
        pl.setGetItemIcon(L2SystemCore.getItemData(itemLabel));
    }

    public override void groundInit() {
        base.groundInit();
        
        subLayerMode = false;

        var scrLayer = this.GetComponentInParent<BGScrollLayer>();
        if(scrLayer != null) {
            if(scrLayer != sys.getL2SystemCore().ScrollSystem.mainLayer) {
                subLayerMode = true;
            }
        }

    }

    private bool subLayerMode;

    /// <summary>
    /// Otherwise the position is snapped to whole pixels and moved by zDrawOffset before it is
    /// written to the transform.
    /// </summary>
    protected override void setActionPositionToTransformPosition() {
        if (subLayerMode) return;

        Vector3 pos = BGAbstractScrollController.fixVector3ToPixelPosition(ref actionPosition);
        pos.z += zDrawOffset;

        this.transform.position = pos;
    }

    protected override void landingAction() {
        vSpeed = 0;
    }
}
