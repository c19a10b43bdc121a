/*
 * Opens a dialogue when the player enters a rectangle that starts at this object's height, extends
 * areaHeight upward and is centred on it horizontally. fz 0 waits, and showing the dialogue moves
 * fz to 1. With repeatOpen set, leaving the rectangle puts fz back to 0 so the dialogue can open
 * again.
 */
using UnityEngine;
using L2Base;

public class AreaDialogueScript : SimpleDialogueScript {

    public float areaWidth = 30;
    public float areaHeight = 30;

    [Tooltip("これにチェック入っていると、一度表示エリアに入った後、外に出るともう一度開ける状態に戻ります。")]
    public bool repeatOpen;

    private GameObject plobj;

    private Rect diArea;

    public override bool ActionCharacterBack() {
        return true;
    }

    public override void Init() {
        plobj = sys.getPlayer().gameObject;
        diArea = new Rect();

    }

    public override void resetActionCharacter(bool total_reset) {
    }

    /// <summary>
    /// The rectangle is rebuilt from the transform on every call, so moving the object moves the
    /// area. For example, areaWidth 30 at x 100 spans x 85 to 115.
    /// </summary>
    protected override void dialogueAction() {
        actionPosition = this.transform.position;
        diArea.yMin = actionPosition.y;
        diArea.yMax = actionPosition.y + areaHeight;
        diArea.xMin = actionPosition.x - areaWidth*0.5f;
        diArea.xMax = diArea.xMin + areaWidth;


        Vector2 plpos = plobj.transform.position;

        // The player's point is raised 10 units before the containment tests.
        plpos.y += 10;

        switch (fz) {
            case 0: //表示待ち状態
                if( diArea.Contains(plpos)) {
                    showDialogue();
                    fz++;
                }
                break;
        }

        if (repeatOpen) {
            if (!diArea.Contains(plpos)) {
                fz = 0;
            }
        }

    }

    /// <summary>
    /// The box is centred half a height above actionPosition so that it matches diArea.
    /// actionPosition is only refreshed in dialogueAction.
    /// </summary>
    void OnDrawGizmos() {

        Vector3 pos = actionPosition;

        pos.y += areaHeight*0.5f;

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(pos, new Vector3(areaWidth, areaHeight, 1f));
    }
}
