/*
 * Raises configured flags when the player stays inside an anchored box, in the required facing and
 * stance, for enough consecutive frames. Each ActionCharacterFarst, while FlagAwakes hold, tests
 * the player's position against the rectangle from refreshHitArea. It tests facing and stance
 * against the player's event bits, counting consecutive qualifying frames in counter. Once counter
 * passes WaitCount it sets FlagValues and raises fz; a total reset clears both and applies
 * FlagResets. Hit's submission goes to an empty setHitContainerToTaskSystem, so no hitbox is sent.
 */
using L2Base;
using L2Flag;
using L2MobTask;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHitArea : AreaCheckBase {
    /// <summary>
    /// ALL accepts any facing; LEFT and RIGHT each test one bit of actionEvent.
    /// </summary>
    public enum HitAreaPlayerDirection : int {
        ALL = 0,
        RIGHT = 1,
        LEFT = 2,
    }

    /// <summary>
    /// ALL accepts any stance; the others test actionEvent bits or player queries in
    /// ActionCharacterFarst.
    /// </summary>
    public enum HitAreaPlayerStance : int {
        ALL = 0,
        STAND = 1,
        CLOUCH = 2,
        PUSH = 3,
        JUMP_UP = 4,
        JUMP_DOWN = 5,
        LOOK_UP = 6,
        CANT_PUSH = 7,
        DROP_DOWN = 8,
    }

    /// <summary>
    /// The flags are set once counter exceeds this value, which takes WaitCount + 1 consecutive
    /// qualifying frames.
    /// </summary>
    public int WaitCount;

    /// <summary>
    /// FlagAwakes gate detection, FlagValues are set on triggering, and FlagResets are set on a
    /// total reset.
    /// </summary>
    public L2FlagBoxParent[] FlagAwakes;
    public L2FlagBoxEnd[] FlagValues;
    public L2FlagBoxEnd[] FlagResets;

    public HitAreaPlayerStance playerStance;
    public HitAreaPlayerDirection playerDirection;

    private Rect hitArea;

    private NewPlayer pl;

    private int counter;

    public PlayerHitArea() {
    }

    public override void Init() {
        hitArea = new Rect();
        // Cached once for the containment test and cleared in Final.
        pl = sys.getPlayer();
        fz = 0;
        initAreaCheck();
    }

    public override void resetActionCharacter(bool total_reset) {
        if (total_reset) {
            fz = 0;
            counter = 0;
            sys.setEffectFlag(FlagResets);
        }
    }

    /// <summary>
    /// Does not call the base version: it copies transform.position into actionPosition itself and
    /// leaves isInView untouched. Player warp, gate and item-get states skip everything and leave
    /// counter unchanged.
    /// </summary>
    public override bool ActionCharacterFarst() {
        bool result = true;

        switch (sys.getPlayer().getSta()) {
            case NewPlayer.PLAYER_MST.WARP_ACTION:
            case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
            case NewPlayer.PLAYER_MST.GETITEM_J:
            case NewPlayer.PLAYER_MST.GATE://ワープ中、ゲート消滅中
            case NewPlayer.PLAYER_MST.GETITEM:
                //プレイヤーワープ中は何もしない
                return result;
        }
        actionPosition = transform.position;

        switch (fz) {
            case 0://当たり判定中
                // Any failure along the way (flags, containment, facing or stance) resets counter
                // to 0, so the wait needs an unbroken run of frames.
                if (sys.checkStartFlag(FlagAwakes)) {
                    refreshHitArea(ref hitArea);
                    showDebugHit(42, ref hitArea);
                    // Rect.Contains tests only the x and y of the player's transform.
                    if (hitArea.Contains(pl.gameObject.transform.position)) {
                        //範囲内に入ってます
                        //条件チェック
                        PLAYEREVENT playerEvents = sys.getPlayerEvent();
                        bool directionFull = false;
                        bool stanceFull = false;

                        switch (playerDirection) {
                            case HitAreaPlayerDirection.LEFT:
                                if ((playerEvents.actionEvent & 32768) != 0) {
                                    directionFull = true;
                                }
                                break;
                            case HitAreaPlayerDirection.RIGHT:
                                if ((playerEvents.actionEvent & 65536) != 0) {
                                    directionFull = true;
                                }
                                break;
                            default:
                                directionFull = true;
                                break;
                        }

                        switch (playerStance) {
                            case HitAreaPlayerStance.CLOUCH:
                                if (((playerEvents.actionEvent & 536870912) == 0) && ((playerEvents.actionEvent & 16) == 0)) {
                                    stanceFull = true;
                                }
                                break;
                            case HitAreaPlayerStance.STAND:
                                if (((playerEvents.actionEvent & 536870912) == 0) && ((playerEvents.actionEvent & 16) != 0)) {
                                    stanceFull = true;
                                }
                                break;
                            case HitAreaPlayerStance.JUMP_UP:
                                if ((playerEvents.actionEvent & 1) == 1) {
                                    stanceFull = true;
                                }
                                break;
                            case HitAreaPlayerStance.JUMP_DOWN:
                                if ((playerEvents.actionEvent & 2) == 2) {
                                    stanceFull = true;
                                }
                                break;
                            case HitAreaPlayerStance.PUSH:
                                if ((playerEvents.actionEvent & DeadSTANo) != 0) {
                                    stanceFull = true;
                                }
                                break;
                            case HitAreaPlayerStance.LOOK_UP:
                                if (sys.getPlayer().isLookUp()) {
                                    stanceFull = true;
                                }
                                break;
                            case HitAreaPlayerStance.CANT_PUSH:
                                if (sys.getPlayer().isCantPushing()) {
                                    stanceFull = true;
                                }
                                break;
                            case HitAreaPlayerStance.DROP_DOWN:
                                if (sys.getPlayer().getPlayerSta() == NewPlayer.PLAYER_MST.DROPDOWN) {
                                    stanceFull = true;
                                }
                                break;
                            default:
                                stanceFull = true;
                                break;
                        }

                        //両方とも条件に制しているのでアクション開始
                        if (directionFull && stanceFull) {
                            // Example with WaitCount 2: counter reads 1, 2, 3 over three
                            // qualifying frames, and the third frame triggers.
                            counter += 1;
                            if (counter > WaitCount) {
                                fz = 1;
                                counter = 0;
                                sys.setEffectFlag(FlagValues);
                            }
                        } else {
                            counter = 0;
                        }
                    } else {
                        counter = 0;
                    }
                } else {
                    counter = 0;
                }
                break;
            // While FlagAwakes hold, fz returns to 0 on the next call, so the area can trigger
            // again after another full wait. While they do not hold, fz stays at 1.
            case 1://既に触れていてイベント中または今触れた
                if (sys.checkStartFlag(FlagAwakes)) {
                    fz = 0;
                }
                break;
            default:
                break;
        }
        return result;
    }


    public override void setHitContainerToTaskSystem(Rect hitRect, byte hit_flg, SpriteStudioContainer ss = null) {
    }

    public override bool ActionCharacterBack() {
        return true;
    }

    /// <summary>
    /// Drops the cached player reference before the base cleanup.
    /// </summary>
    public override void Final() {
        pl = null;
        base.Final();
    }
}
