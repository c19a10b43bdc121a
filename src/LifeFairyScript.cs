/*
 * Fairy whose hook calls sys.setPLayerHP(4) whenever expireTime is a multiple of 50 under HP
 * conditions.
 */
using UnityEngine;

/// <summary>
/// 体力回復用妖精
/// </summary>
public class LifeFairyScript : FairyBaseScript {
    
    protected override void fairyAction() {
        if(sys.getPlayerHP() > 0 && expireTime %50 ==0 && (sys.getPlayerMaxHP() / 100) > sys.getPlayerHP()) {
            sys.setPLayerHP(4);
        }
    }
}
