/*
 * Looks up fixed x/y joint offsets for the player's body parts from four hard-coded tables keyed
 * by PLAYERANIME. Each method starts from a zero Vector3, picks a case by animation and writes
 * only x and y, so z is always 0 and any animation without an assignment comes back as (0,0,0).
 * The facing argument is switched on, but in every case both branches write the same numbers, so
 * the result depends on the animation alone. bodyJointLeg and legJointLeg hold identical entries,
 * as do bodyJointHead and headJointHead. The class keeps no state, so the methods can be called in
 * any order, on any instance, and the same arguments always give the same result.
 */
using UnityEngine;

namespace L2Base.Charcter {
    /// <summary>
    /// Has no fields. One instance can serve every caller, and a result never depends on an earlier
    /// call.
    /// </summary>
    public class PlayerJoint {
        /// <summary>
        /// Does nothing. All of the data lives in the switch tables of the methods below, so there
        /// is nothing to set up before a lookup.
        /// </summary>
        public PlayerJoint() {
        }
        //各アニメーションでの足の部品ずれ
        //足の部品
        public Vector3 bodyJointLeg(PLAYERANIME a, VECTOR_TYPE v) {
            // Starting from zero sets the value that every unassigned case returns. The cases
            // below only overwrite x and y, so z stays 0 in every result.
            Vector3 point = new Vector3(0, 0, 0);
            // The outer switch has 19 cases and no default. An animation value that no case names
            // skips the switch and returns (0,0,0) instead of throwing.
            switch (a) {
                // damageB sets nothing for either facing, so the caller receives the zero vector.
                // This inner switch has no default, so a facing other than RIGHT or LEFT also ends
                // at zero.
                case PLAYERANIME.damageB:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                // damageF behaves the same way as damageB: the empty RIGHT and LEFT branches leave
                // point at (0,0,0).
                case PLAYERANIME.damageF:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                // In each filled case the RIGHT branch and the default branch write the same pair,
                // and default also catches LEFT, so jumpDown yields (0,9) for either facing. To
                // give one facing its own value, edit only that branch. To split LEFT from other
                // values, add a LEFT case above default.
                case PLAYERANIME.jumpDown:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 9;
                            break;
                        // default here covers LEFT and any other VECTOR_TYPE value. Removing it
                        // would leave those facings at (0,0,0).
                        default:
                            point.x = 0;
                            point.y = 9;
                            break;
                    }
                    break;
                // jumpEnd and jumpStart both give (0,7), two below the (0,9) of jumpDown, jumpTop,
                // jumpUp1 and jumpUp2.
                case PLAYERANIME.jumpEnd:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 7;
                            break;
                        default:
                            point.x = 0;
                            point.y = 7;
                            break;
                    }
                    break;
                // jumpStart repeats jumpEnd's (0,7), so the point sits at the same height at the
                // start and end of a jump.
                case PLAYERANIME.jumpStart:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 7;
                            break;
                        default:
                            point.x = 0;
                            point.y = 7;
                            break;
                    }
                    break;
                // jumpTop, jumpUp1 and jumpUp2 all return (0,9), the same as jumpDown, wait and
                // waitUpdown.
                case PLAYERANIME.jumpTop:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 9;
                            break;
                        default:
                            point.x = 0;
                            point.y = 9;
                            break;
                    }
                    break;
                case PLAYERANIME.jumpUp1:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 9;
                            break;
                        default:
                            point.x = 0;
                            point.y = 9;
                            break;
                    }
                    break;
                case PLAYERANIME.jumpUp2:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 9;
                            break;
                        default:
                            point.x = 0;
                            point.y = 9;
                            break;
                    }
                    break;
                // The crouch states hold the lowest y values in this table: squatTurn 4, squatWait
                // 3, squatWalk 5.
                case PLAYERANIME.squatTurn:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 4;
                            break;
                        default:
                            point.x = 0;
                            point.y = 4;
                            break;
                    }
                    break;
                // squatWait is one of only two cases with a nonzero x. The -1 applies to both
                // facings, because v never changes the result.
                case PLAYERANIME.squatWait:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = -1;
                            point.y = 3;
                            break;
                        default:
                            point.x = -1;
                            point.y = 3;
                            break;
                    }
                    break;
                // squatWalk keeps x at 0 while squatWait uses -1, so moving from squatWait to
                // squatWalk shifts the point by +1 in x and +2 in y.
                case PLAYERANIME.squatWalk:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 5;
                            break;
                        default:
                            point.x = 0;
                            point.y = 5;
                            break;
                    }
                    break;
                // turn gives the largest y in this table, 10, which is one above the standing wait
                // value of 9.
                case PLAYERANIME.turn:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 10;
                            break;
                        default:
                            point.x = 0;
                            point.y = 10;
                            break;
                    }
                    break;
                // updown sets nothing, so it returns (0,0,0), the same as the damage states.
                case PLAYERANIME.updown:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                // updownEnd also leaves the zero vector for every facing.
                case PLAYERANIME.updownEnd:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                // wait gives (0,9). Every animation that shares this y has x = 0.
                case PLAYERANIME.wait:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 9;
                            break;
                        default:
                            point.x = 0;
                            point.y = 9;
                            break;
                    }
                    break;
                // waitUpdown gives (0,9), but waitUpdownEnd just below gives zero. Switching
                // between the two moves the point by 9 in y.
                case PLAYERANIME.waitUpdown:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 9;
                            break;
                        default:
                            point.x = 0;
                            point.y = 9;
                            break;
                    }
                    break;
                // waitUpdownEnd is the last of the five zero cases. The others are damageB,
                // damageF, updown and updownEnd.
                case PLAYERANIME.waitUpdownEnd:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                // walk gives (0,8), one below wait.
                case PLAYERANIME.walk:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 8;
                            break;
                        default:
                            point.x = 0;
                            point.y = 8;
                            break;
                    }
                    break;
                // whip is the only case with a positive x, 1, and this holds for both facings.
                case PLAYERANIME.whip:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 1;
                            point.y = 9;
                            break;
                        default:
                            point.x = 1;
                            point.y = 9;
                            break;
                    }
                    break;
            }
            // Vector3 is a struct, so the caller receives its own copy. Changing it does not
            // affect later lookups.
            return point;
        }

        //足の部品に対しての、①胴体の付け根
        public Vector3 bodyJointHead(PLAYERANIME a, VECTOR_TYPE v) {
            // Starting from zero means the five cases with empty branches, and any animation that
            // no case names, return (0,0,0), as in bodyJointLeg.
            Vector3 point = new Vector3(0, 0, 0);
            switch (a) {
                // Both damage states assign nothing here, matching the zero they get in
                // bodyJointLeg.
                case PLAYERANIME.damageB:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                case PLAYERANIME.damageF:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                // jumpDown gives (0,14) for either facing. Set against bodyJointLeg's (0,9), that
                // is a gap of 5 in y.
                case PLAYERANIME.jumpDown:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 14;
                            break;
                        default:
                            point.x = 0;
                            point.y = 14;
                            break;
                    }
                    break;
                // jumpEnd and jumpStart give (0,11), 4 above the 7 they get in bodyJointLeg.
                case PLAYERANIME.jumpEnd:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 11;
                            break;
                        default:
                            point.x = 0;
                            point.y = 11;
                            break;
                    }
                    break;
                // jumpStart repeats jumpEnd's values here too, so any change to one of these two
                // would break their symmetry in both tables.
                case PLAYERANIME.jumpStart:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 11;
                            break;
                        default:
                            point.x = 0;
                            point.y = 11;
                            break;
                    }
                    break;
                // jumpTop, jumpUp1 and jumpUp2 share (0,14) with jumpDown, wait, waitUpdown and
                // turn.
                case PLAYERANIME.jumpTop:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 14;
                            break;
                        default:
                            point.x = 0;
                            point.y = 14;
                            break;
                    }
                    break;
                case PLAYERANIME.jumpUp1:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 14;
                            break;
                        default:
                            point.x = 0;
                            point.y = 14;
                            break;
                    }
                    break;
                case PLAYERANIME.jumpUp2:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 14;
                            break;
                        default:
                            point.x = 0;
                            point.y = 14;
                            break;
                    }
                    break;
                // squatTurn gives (0,7). Against bodyJointLeg's 4, the vertical gap narrows to 3.
                case PLAYERANIME.squatTurn:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 7;
                            break;
                        default:
                            point.x = 0;
                            point.y = 7;
                            break;
                    }
                    break;
                // squatWait gives (-2,7). Against bodyJointLeg's (-1,3), the difference is (-1,4).
                case PLAYERANIME.squatWait:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = -2;
                            point.y = 7;
                            break;
                        default:
                            point.x = -2;
                            point.y = 7;
                            break;
                    }
                    break;
                // squatWalk uses the same (-2,7) as squatWait. Its bodyJointLeg entry is (0,5), so
                // the difference is (-2,2), the smallest vertical gap in these tables.
                case PLAYERANIME.squatWalk:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = -2;
                            point.y = 7;
                            break;
                        default:
                            point.x = -2;
                            point.y = 7;
                            break;
                    }
                    break;
                // turn gives 14 here but 10 in bodyJointLeg, so its gap is 4 rather than the usual
                // 5.
                case PLAYERANIME.turn:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 14;
                            break;
                        default:
                            point.x = 0;
                            point.y = 14;
                            break;
                    }
                    break;
                // updown and updownEnd stay at zero here, as they do in every table in this class.
                case PLAYERANIME.updown:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                case PLAYERANIME.updownEnd:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                // wait gives (0,14), the value most animations here share.
                case PLAYERANIME.wait:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 14;
                            break;
                        default:
                            point.x = 0;
                            point.y = 14;
                            break;
                    }
                    break;
                // waitUpdown mirrors wait with (0,14), while waitUpdownEnd below drops to zero.
                case PLAYERANIME.waitUpdown:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 14;
                            break;
                        default:
                            point.x = 0;
                            point.y = 14;
                            break;
                    }
                    break;
                case PLAYERANIME.waitUpdownEnd:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                // walk gives (0,13), one below the standing 14. This keeps the usual gap of 5 over
                // bodyJointLeg's 8.
                case PLAYERANIME.walk:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 13;
                            break;
                        default:
                            point.x = 0;
                            point.y = 13;
                            break;
                    }
                    break;
                // whip gives (2,14). bodyJointLeg's whip x is 1, so this state has a horizontal
                // difference of 1 on top of the gap of 5.
                case PLAYERANIME.whip:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 2;
                            point.y = 14;
                            break;
                        default:
                            point.x = 2;
                            point.y = 14;
                            break;
                    }
                    break;
            }
            // Returned by value like the other lookups. Nothing here is cached between calls.
            return point;
        }

        //胴体の部品
        public Vector3 headJointHead(PLAYERANIME a, VECTOR_TYPE v) {
            // The zero start gives the same fallback as the other three methods: unassigned or
            // unlisted animations return (0,0,0).
            Vector3 point = new Vector3(0, 0, 0);
            switch (a) {
                // damageB leaves the zero vector, the same as in all four tables.
                case PLAYERANIME.damageB:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                case PLAYERANIME.damageF:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                // jumpDown gives (0,14) here, as in bodyJointHead.
                case PLAYERANIME.jumpDown:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 14;
                            break;
                        default:
                            point.x = 0;
                            point.y = 14;
                            break;
                    }
                    break;
                // jumpEnd gives (0,11). Measured against legJointLeg's (0,7), the gap is 4.
                case PLAYERANIME.jumpEnd:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 11;
                            break;
                        default:
                            point.x = 0;
                            point.y = 11;
                            break;
                    }
                    break;
                case PLAYERANIME.jumpStart:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 11;
                            break;
                        default:
                            point.x = 0;
                            point.y = 11;
                            break;
                    }
                    break;
                // jumpTop gives (0,14), 5 above legJointLeg's 9 for the same animation.
                case PLAYERANIME.jumpTop:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 14;
                            break;
                        default:
                            point.x = 0;
                            point.y = 14;
                            break;
                    }
                    break;
                case PLAYERANIME.jumpUp1:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 14;
                            break;
                        default:
                            point.x = 0;
                            point.y = 14;
                            break;
                    }
                    break;
                case PLAYERANIME.jumpUp2:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 14;
                            break;
                        default:
                            point.x = 0;
                            point.y = 14;
                            break;
                    }
                    break;
                // squatTurn gives (0,7). Measured against legJointLeg's (0,4), the gap is 3.
                case PLAYERANIME.squatTurn:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 7;
                            break;
                        default:
                            point.x = 0;
                            point.y = 7;
                            break;
                    }
                    break;
                // squatWait gives (-2,7). Set against legJointLeg's (-1,3), the difference is
                // (-1,4), the same as between bodyJointHead and bodyJointLeg.
                case PLAYERANIME.squatWait:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = -2;
                            point.y = 7;
                            break;
                        default:
                            point.x = -2;
                            point.y = 7;
                            break;
                    }
                    break;
                // squatWalk shares squatWait's (-2,7), but legJointLeg gives squatWalk (0,5), so
                // these two squat states differ in both x and y.
                case PLAYERANIME.squatWalk:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = -2;
                            point.y = 7;
                            break;
                        default:
                            point.x = -2;
                            point.y = 7;
                            break;
                    }
                    break;
                // turn gives (0,14), 4 above legJointLeg's (0,10).
                case PLAYERANIME.turn:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 14;
                            break;
                        default:
                            point.x = 0;
                            point.y = 14;
                            break;
                    }
                    break;
                // updown returns zero, which makes the difference from legJointLeg zero too.
                case PLAYERANIME.updown:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                case PLAYERANIME.updownEnd:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                // wait gives (0,14). With legJointLeg's (0,9) this is the common gap of 5.
                case PLAYERANIME.wait:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 14;
                            break;
                        default:
                            point.x = 0;
                            point.y = 14;
                            break;
                    }
                    break;
                // waitUpdown gives (0,14), while waitUpdownEnd below gives zero, as in the other
                // tables.
                case PLAYERANIME.waitUpdown:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 14;
                            break;
                        default:
                            point.x = 0;
                            point.y = 14;
                            break;
                    }
                    break;
                case PLAYERANIME.waitUpdownEnd:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                // walk gives (0,13) against legJointLeg's (0,8), a difference of (0,5).
                case PLAYERANIME.walk:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 13;
                            break;
                        default:
                            point.x = 0;
                            point.y = 13;
                            break;
                    }
                    break;
                // whip gives (2,14). Minus legJointLeg's (1,9), this works out to (1,5), the only
                // case where the difference has a positive x.
                case PLAYERANIME.whip:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 2;
                            point.y = 14;
                            break;
                        default:
                            point.x = 2;
                            point.y = 14;
                            break;
                    }
                    break;
            }
            // The caller gets its own copy of the struct. The tables themselves cannot be changed
            // through it.
            return point;
        }

        //胴体の部品に対しての、②足の付け根
        public Vector3 legJointLeg(PLAYERANIME a, VECTOR_TYPE v) {
            // The zero start again sets the result for the empty cases and for any animation that
            // no case names.
            Vector3 point = new Vector3(0, 0, 0);
            switch (a) {
                // damageB sets nothing here, so both headJointHead and this method return zero for
                // it.
                case PLAYERANIME.damageB:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                case PLAYERANIME.damageF:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                // jumpDown gives (0,9), matching bodyJointLeg. The head-side value for the same
                // state is 14.
                case PLAYERANIME.jumpDown:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 9;
                            break;
                        default:
                            point.x = 0;
                            point.y = 9;
                            break;
                    }
                    break;
                // jumpEnd and jumpStart give (0,7), 4 below their head-side value of 11.
                case PLAYERANIME.jumpEnd:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 7;
                            break;
                        default:
                            point.x = 0;
                            point.y = 7;
                            break;
                    }
                    break;
                case PLAYERANIME.jumpStart:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 7;
                            break;
                        default:
                            point.x = 0;
                            point.y = 7;
                            break;
                    }
                    break;
                // jumpTop gives (0,9) for either facing, because default covers LEFT.
                case PLAYERANIME.jumpTop:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 9;
                            break;
                        default:
                            point.x = 0;
                            point.y = 9;
                            break;
                    }
                    break;
                case PLAYERANIME.jumpUp1:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 9;
                            break;
                        default:
                            point.x = 0;
                            point.y = 9;
                            break;
                    }
                    break;
                case PLAYERANIME.jumpUp2:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 9;
                            break;
                        default:
                            point.x = 0;
                            point.y = 9;
                            break;
                    }
                    break;
                // squatTurn gives (0,4), the second-lowest y in this table.
                case PLAYERANIME.squatTurn:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 4;
                            break;
                        default:
                            point.x = 0;
                            point.y = 4;
                            break;
                    }
                    break;
                // squatWait gives (-1,3), the lowest y and one of only two cases with a nonzero x.
                case PLAYERANIME.squatWait:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = -1;
                            point.y = 3;
                            break;
                        default:
                            point.x = -1;
                            point.y = 3;
                            break;
                    }
                    break;
                // squatWalk gives (0,5). Together with the head-side (-2,7), this gives the
                // smallest vertical gap, 2.
                case PLAYERANIME.squatWalk:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 5;
                            break;
                        default:
                            point.x = 0;
                            point.y = 5;
                            break;
                    }
                    break;
                // turn gives (0,10), the highest y in this table.
                case PLAYERANIME.turn:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 10;
                            break;
                        default:
                            point.x = 0;
                            point.y = 10;
                            break;
                    }
                    break;
                // updown falls through to the zero vector, like updownEnd and waitUpdownEnd.
                case PLAYERANIME.updown:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                case PLAYERANIME.updownEnd:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                // wait gives (0,9), 5 below its head-side 14.
                case PLAYERANIME.wait:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 9;
                            break;
                        default:
                            point.x = 0;
                            point.y = 9;
                            break;
                    }
                    break;
                case PLAYERANIME.waitUpdown:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 9;
                            break;
                        default:
                            point.x = 0;
                            point.y = 9;
                            break;
                    }
                    break;
                case PLAYERANIME.waitUpdownEnd:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            break;
                        case VECTOR_TYPE.LEFT:
                            break;
                    }
                    break;
                // walk gives (0,8), one below the standing 9 and 5 below walk's head-side 13.
                case PLAYERANIME.walk:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 0;
                            point.y = 8;
                            break;
                        default:
                            point.x = 0;
                            point.y = 8;
                            break;
                    }
                    break;
                // whip gives (1,9), the only positive x here. Its head-side x is 2.
                case PLAYERANIME.whip:
                    switch (v) {
                        case VECTOR_TYPE.RIGHT:
                            point.x = 1;
                            point.y = 9;
                            break;
                        default:
                            point.x = 1;
                            point.y = 9;
                            break;
                    }
                    break;
            }
            // This is the last lookup. Like the others, it returns a fresh struct value with z
            // fixed at 0.
            return point;
        }
    }
}
