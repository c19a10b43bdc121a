using UnityEngine;
using L2Hit;

/// <summary>
/// ザコを倒してレアドロップを落とすきっかけを作る妖精
/// 宝箱探し用
/// </summary>
public class TresureFairyScript : FairyBaseScript {

    /// <summary>
    /// Nothing extra happens; only the base follow behaviour runs.
    /// </summary>
    protected override void fairyAction() {
    }
}
