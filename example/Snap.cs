// The host's part for the snapshot page (SnapMenu): what the page shows after it took its snapshot.
using System.Text;
using UnityEngine;

public static partial class GameHost
{
    // `snap: no contents`, `snap: contents` or `snap: contents, same` (a snapshot taken before); the text is printed with
    // the other texts (ContentsText).
    static void ReportSnap(StringBuilder sb)
    {
        SnapMenuController snap = Object.FindObjectOfType<SnapMenuController>();
        if (snap == null || !snap.gameObject.activeInHierarchy) return;
        if (snap.NoContents.activeSelf) sb.AppendLine("snap: no contents");
        else if (snap.Contents.activeSelf) sb.AppendLine("snap: contents" + (snap.SameContents.activeSelf ? ", same" : ""));
    }
}
