/*
 * Opens the inherited dialogue through showDialogue when dialogueOpenFlag turns on. A flag already
 * on at Init counts as already opened, so it does not open the dialogue. With repeatOpen, the flag
 * turning off lets its next turn-on open the dialogue again.
 */
using UnityEngine;
using L2Flag;

public class FlagDialogueScript : SimpleDialogueScript {
    public L2FlagBoxParent[] dialogueOpenFlag;
    [Tooltip("これにチェック入っていると、一度dialogueOpenFlagがfalseになるともう一度開ける状態に戻ります。")]
    public bool repeatOpen;

    public override bool ActionCharacterBack() {
        return true;
    }

    public override void Init() {
        if (sys.checkStartFlag(dialogueOpenFlag)) {
            fz = 1;
        }
        else {
            fz = 0;
        }
    }
    public override void resetActionCharacter(bool total_reset) {
    }

    protected override void dialogueAction()
    {
        switch (fz) {
            case 0:
                if (sys.checkStartFlag(dialogueOpenFlag)) {
                    showDialogue();
                    fz = 1;
                }
                break;
            default:
                if(repeatOpen && !sys.checkStartFlag(dialogueOpenFlag)){
                    fz = 0;
                }
                break;
        }
    }
}
