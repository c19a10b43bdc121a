// Guardian 4's host part: what the bike stage of field03Boss (Jormungand's scene, held in example/Bosses.cs) shows a
// player: the bike's state and place, how far the stage has scrolled and whether the final wall stands.
using System.Globalization;
using System.Text;
using UnityEngine;

public static partial class GameHost
{
    static void ReportJormungand(StringBuilder sb)
    {
        JormungandStageController stage = Object.FindObjectOfType<JormungandStageController>();
        if (stage == null || stage.bike == null) return;
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "bike ride: bike state {0}, x {1:0.##}, stage scroll {2:0.##}{3}",
            EnemyState(stage.bike), stage.bike.transform.position.x, stage._ScrollPosition,
            stage.lastWall.activeSelf ? string.Format(CultureInfo.InvariantCulture, ", final wall x {0:0.##}", stage.lastWall.transform.position.x) : ""));
    }
}
