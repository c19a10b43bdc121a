/*
 * Static helpers for Unity code: distance and angle math, tag-filtered raycasts and boxcasts used
 * as ground and wall probes, byte-array serialization, sprite loading and key-name conversion. The
 * cast methods share static state. addVoidTagName fills a small buffer of tags to ignore,
 * checkHitTag consults it and records which tag entry was hit (read back by MyRayCastNowOnTag),
 * and MyRayCast and MyBoxCast empty the buffer as they return. L2MathInit allocates that buffer,
 * so it must run before addVoidTagName or any tag-checked cast. The player probes reduce what lies
 * under a box to small integer codes, which MyBoxCastPlayer turns into allow or deny decisions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace L2Base
{
    public class L2Math
    {
        /// <summary>
        /// Index into myraytagname of the last tag classified by checkHitTag: 1 for any tag not
        /// matched from index 2 on, otherwise the matching index; it is not reset when a cast hits
        /// nothing.
        /// </summary>
        private static int myraytagnameno;
        /// <summary>
        /// Tags that the next MyRayCast or MyBoxCast skips over; only entries 0..voidNameBufferNo
        /// count, and stale strings past that index are ignored rather than cleared.
        /// </summary>
        private static string[] addVoidName;
        /// <summary>
        /// Index of the last filled addVoidName slot; -1 means empty, and the casts set it back to
        /// -1 so each batch of void tags applies to one cast only.
        /// </summary>
        private static int voidNameBufferNo;
        private const int voidnamebufferSize = 16;
        /// <summary>
        /// Default hit copied into out parameters so they hold a defined value even when no cast
        /// assigns a useful one.
        /// </summary>
        private static RaycastHit dummyHit;

        /// <summary>
        /// Used in both directions: forward by TryGetValue, backward by a linear case-insensitive
        /// scan in getStrignToKeyCode, so a key missing here cannot round-trip and comes back as
        /// KeyCode.None.
        /// </summary>
        private static readonly Dictionary<KeyCode, string> keyCodeNames = new Dictionary<KeyCode, string>
        {
            { KeyCode.A, "A" }, { KeyCode.B, "B" }, { KeyCode.C, "C" }, { KeyCode.D, "D" },
            { KeyCode.E, "E" }, { KeyCode.F, "F" }, { KeyCode.G, "G" }, { KeyCode.H, "H" },
            { KeyCode.I, "I" }, { KeyCode.J, "J" }, { KeyCode.K, "K" }, { KeyCode.L, "L" },
            { KeyCode.M, "M" }, { KeyCode.N, "N" }, { KeyCode.O, "O" }, { KeyCode.P, "P" },
            { KeyCode.Q, "Q" }, { KeyCode.R, "R" }, { KeyCode.S, "S" }, { KeyCode.T, "T" },
            { KeyCode.U, "U" }, { KeyCode.V, "V" }, { KeyCode.W, "W" }, { KeyCode.X, "X" },
            { KeyCode.Y, "Y" }, { KeyCode.Z, "Z" },
            { KeyCode.Alpha0, "Alpha0" }, { KeyCode.Alpha1, "Alpha1" }, { KeyCode.Alpha2, "Alpha2" },
            { KeyCode.Alpha3, "Alpha3" }, { KeyCode.Alpha4, "Alpha4" }, { KeyCode.Alpha5, "Alpha5" },
            { KeyCode.Alpha6, "Alpha6" }, { KeyCode.Alpha7, "Alpha7" }, { KeyCode.Alpha8, "Alpha8" },
            { KeyCode.Alpha9, "Alpha9" },
            { KeyCode.Backspace, "Backspace" }, { KeyCode.Delete, "Delete" }, { KeyCode.Tab, "Tab" },
            { KeyCode.Return, "Return" }, { KeyCode.Pause, "Pause" }, { KeyCode.Escape, "Escape" },
            { KeyCode.Space, "Space" },
            { KeyCode.Keypad0, "Keypad0" }, { KeyCode.Keypad1, "Keypad1" }, { KeyCode.Keypad2, "Keypad2" },
            { KeyCode.Keypad3, "Keypad3" }, { KeyCode.Keypad4, "Keypad4" }, { KeyCode.Keypad5, "Keypad5" },
            { KeyCode.Keypad6, "Keypad6" }, { KeyCode.Keypad7, "Keypad7" }, { KeyCode.Keypad8, "Keypad8" },
            { KeyCode.Keypad9, "Keypad9" },
            { KeyCode.KeypadDivide, "KeypadDivide" }, { KeyCode.KeypadEnter, "KeypadEnter" },
            { KeyCode.KeypadEquals, "KeypadEquals" }, { KeyCode.KeypadMinus, "KeypadMinus" },
            { KeyCode.KeypadMultiply, "KeypadMultiply" }, { KeyCode.KeypadPeriod, "KeypadPeriod" },
            { KeyCode.KeypadPlus, "KeypadPlus" },
            { KeyCode.UpArrow, "UpArrow" }, { KeyCode.DownArrow, "DownArrow" },
            { KeyCode.LeftArrow, "LeftArrow" }, { KeyCode.RightArrow, "RightArrow" },
            { KeyCode.Insert, "Insert" }, { KeyCode.Home, "Home" }, { KeyCode.End, "End" },
            { KeyCode.PageUp, "PageUp" }, { KeyCode.PageDown, "PageDown" },
            { KeyCode.F1, "F1" }, { KeyCode.F2, "F2" }, { KeyCode.F3, "F3" }, { KeyCode.F4, "F4" },
            { KeyCode.F5, "F5" }, { KeyCode.F6, "F6" }, { KeyCode.F7, "F7" }, { KeyCode.F8, "F8" },
            { KeyCode.F9, "F9" }, { KeyCode.F10, "F10" }, { KeyCode.F11, "F11" }, { KeyCode.F12, "F12" },
            { KeyCode.F13, "F13" }, { KeyCode.F14, "F14" }, { KeyCode.F15, "F15" },
            { KeyCode.Comma, "Comma" }, { KeyCode.Minus, "Minus" }, { KeyCode.Period, "Period" },
            { KeyCode.Slash, "Slash" }, { KeyCode.Colon, "Colon" }, { KeyCode.Semicolon, "Semicolon" },
            { KeyCode.At, "At" }, { KeyCode.Backslash, "Backslash" }, { KeyCode.Caret, "Caret" },
            { KeyCode.Numlock, "Numlock" }, { KeyCode.CapsLock, "CapsLock" }, { KeyCode.ScrollLock, "ScrollLock" },
            { KeyCode.RightShift, "RightShift" }, { KeyCode.LeftShift, "LeftShift" },
            { KeyCode.RightControl, "RightControl" }, { KeyCode.LeftControl, "LeftControl" },
            { KeyCode.RightAlt, "RightAlt" }, { KeyCode.LeftAlt, "LeftAlt" },
            { KeyCode.Print, "Print" }, { KeyCode.BackQuote, "BackQuote" }, { KeyCode.Break, "Break" }
        };

        /// <summary>
        /// Same two-way role as keyCodeNames, for L2KEYS; an unlisted value maps to the string
        /// "null" and back to L2KEYS.non.
        /// </summary>
        private static readonly Dictionary<L2KEYS, string> l2KeyNames = new Dictionary<L2KEYS, string>
        {
            { L2KEYS.bunsyou, "bunsyou" }, { L2KEYS.cancel, "cancel" }, { L2KEYS.down, "down" },
            { L2KEYS.ingate, "ingate" }, { L2KEYS.jump, "jump" }, { L2KEYS.lchange, "lchange" },
            { L2KEYS.lchange2, "lchange2" }, { L2KEYS.lchange3, "lchange3" }, { L2KEYS.left, "left" },
            { L2KEYS.lslide, "lslide" }, { L2KEYS.mainattack, "mainattack" }, { L2KEYS.mantra, "mantra" },
            { L2KEYS.menu, "menu" }, { L2KEYS.ok, "ok" }, { L2KEYS.pause, "pause" },
            { L2KEYS.pushL, "pushL" }, { L2KEYS.pushR, "pushR" }, { L2KEYS.rchange, "rchange" },
            { L2KEYS.rchange2, "rchange2" }, { L2KEYS.rchange3, "rchange3" }, { L2KEYS.right, "right" },
            { L2KEYS.rslide, "rslide" }, { L2KEYS.setwait, "setwait" }, { L2KEYS.subattack, "subattack" },
            { L2KEYS.torude, "torude" }, { L2KEYS.up, "up" }, { L2KEYS.use, "use" }
        };

        /// <summary>
        /// Resets the tag state shared by the casts; static ints start at 0, so without this
        /// voidNameBufferNo would not be -1 and addVoidName would not exist.
        /// </summary>
        public static void L2MathInit()
        {
            myraytagnameno = 0;
            dummyHit = default(RaycastHit);
            addVoidName = new string[voidnamebufferSize];
            for (int i = 0; i < voidnamebufferSize; i++)
            {
                addVoidName[i] = null;
            }
            voidNameBufferNo = -1;
        }

        /// <summary>
        /// Euclidean distance; (0,0) to (3,4) gives 5.
        /// </summary>
        public static float vec2length(Vector2 pos1, Vector2 pos2)
        {
            float dx = pos2.x - pos1.x;
            float dy = pos2.y - pos1.y;
            return Mathf.Sqrt(dx * dx + dy * dy);
        }

        public static float vec3length(Vector3 pos1, Vector3 pos2)
        {
            float dx = pos2.x - pos1.x;
            float dy = pos2.y - pos1.y;
            float dz = pos2.z - pos1.z;
            return Mathf.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>
        /// Open interval test: num1 must lie strictly inside (num2 - ab, num2 + ab); about(1.2f,
        /// 1f, 0.5f) is true.
        /// </summary>
        public static bool about(float num1, float num2, float ab = 0.01f)
        {
            return num1 > num2 - ab && num1 < num2 + ab;
        }

        /// <summary>
        /// Wraps the difference into (-180, 180] before comparing, so angles across the 0/360 seam
        /// count as close. For example, 359 and 1 give -358, which becomes 2; that is true for
        /// about = 3 and false for the default 0.01. The bounds here are inclusive, unlike about().
        /// </summary>
        public static bool circleAbout(float angle1, float angle2, float about = 0.01f)
        {
            float diff = angle2 - angle1;
            if (diff > 180f)
            {
                diff -= 360f;
            }
            else if (diff <= -180f)
            {
                diff += 360f;
            }
            return diff + about >= 0f && diff - about <= 0f;
        }

        /// <summary>
        /// Maps 0 to up, 1 to right and 2 to down; every other value, negative ones included, gives
        /// left.
        /// </summary>
        private static Vector3 directionOf(int dir)
        {
            switch (dir)
            {
                case 0:
                    return Vector3.up;
                case 1:
                    return Vector3.right;
                case 2:
                    return Vector3.down;
                default:
                    return Vector3.left;
            }
        }

        /// <summary>
        /// Same as the vector overload, with dir chosen by directionOf.
        /// </summary>
        public static bool MyRayCastOnTag(ref Vector3 pos, int dir, out RaycastHit hit, float length, string str, uint layer = 4294967295u)
        {
            Vector3 muki = directionOf(dir);
            return MyRayCastOnTag(ref pos, ref muki, out hit, length, str, layer);
        }

        public static bool MyRayCastOnTag(ref Vector3 pos, ref Vector3 muki, out RaycastHit hit, float length, string str, uint layer = 4294967295u)
        {
            // The uint is reinterpreted as the layer mask itself; the default 0xFFFFFFFF becomes
            // -1, meaning all layers. This is the opposite of MyBoxCast and MyBoxCheck, which
            // invert it.
            int mask = (int)layer;
            // Tests only the first hit's tag against str exactly; the void buffer and checkHitTag
            // play no part here.
            return Physics.Raycast(pos, muki, out hit, length, mask) && hit.transform.tag == str;
        }

        /// <summary>
        /// Appends voidname for the next tag-checked cast; once 16 names are queued, further calls
        /// are dropped. The result is false on every path.
        /// </summary>
        public static bool addVoidTagName(string voidname)
        {
            int next = voidNameBufferNo + 1;
            if (next < voidnamebufferSize)
            {
                voidNameBufferNo = next;
                addVoidName[next] = voidname;
            }
            return false;
        }

        public static bool MyRayCast(ref Vector3 a_pos, int dir, out RaycastHit hit, float length, bool tagc = true)
        {
            Vector3 muki = directionOf(dir);
            return MyRayCast(ref a_pos, ref muki, out hit, length, tagc);
        }

        /// <summary>
        /// With tagc, hits that checkHitTag rejects are passed through by restarting the ray just
        /// beyond them, until an accepted hit is found or the original end is nearly reached.
        /// Without tagc, the first hit of any tag counts and is only classified. In both cases the
        /// void buffer is emptied afterwards.
        /// </summary>
        public static bool MyRayCast(ref Vector3 a_pos, ref Vector3 muki, out RaycastHit hit, float length, bool tagc = true)
        {
            bool found = false;
            Vector3 origin = a_pos;
            // Fixed end point of the whole probe, so the remaining length can be recomputed after
            // each skipped hit.
            Vector3 end = origin + muki * length;
            if (tagc)
            {
                while (Physics.Raycast(origin, muki, out hit, length))
                {
                    if (checkHitTag(hit.transform.tag))
                    {
                        found = true;
                        break;
                    }
                    // The new origin moves one unit past the hit along muki, so the length shrinks
                    // by that unit too and the end stays fixed. For example, casting from y=10
                    // down 10 with a skipped hit at y=6 gives a new origin at y=5 with length 5,
                    // which still ends at y=0.
                    length = vec3length(hit.point, end) - 1f;
                    // Stops once less than one unit remains, which also ends the loop if every hit
                    // is a skipped tag.
                    if (length < 1f)
                    {
                        break;
                    }
                    origin = hit.point + muki;
                }
            }
            else if (Physics.Raycast(origin, muki, out hit, length))
            {
                // Called only so MyRayCastNowOnTag reports the tag; any hit counts as found,
                // skipped tags included.
                checkHitTag(hit.transform.tag);
                found = true;
            }
            // Ends the lifetime of the void tags queued by addVoidTagName.
            voidNameBufferNo = -1;
            return found;
        }

        /// <summary>
        /// Sweeps a box from a_start to a_end on layers not set in layer; the default 0 inverts to
        /// -1, meaning every layer. a_box is passed to Physics.BoxCast as half extents, and the
        /// sweep centre is raised by a_box.y, so a_start is the box's bottom.
        /// </summary>
        public static bool MyBoxCast(ref Vector3 a_start, ref Vector3 a_end, ref Vector3 a_box, out RaycastHit hit, bool tagc = true, uint layer = 0u)
        {
            bool found = false;
            int mask = ~(int)layer;
            Vector3 box = a_box;
            Vector3 half = a_box;
            float distance = vec3length(a_start, a_end);
            Vector3 dir = a_end - a_start;
            dir.Normalize();
            hit = dummyHit;
            Vector3 from = a_start;
            Vector3 to = a_end;
            from.y += half.y;
            to.y += half.y;
            // On each axis the box moves along, the leading half extent is shrunk to 0.5 and the
            // distance is lengthened by the difference, so the front face still ends at the same
            // place. For example, half x 2 moving +x from 0 to 10 gives distance 11.5 and half
            // 0.5, and the front face reaches 0.5 + 11.5 = 12 = 10 + 2.
            if (!about(dir.x, 0f))
            {
                distance += half.x - 0.5f;
                half.x = 0.5f;
            }
            if (!about(dir.y, 0f))
            {
                distance += half.y - 0.5f;
                half.y = 0.5f;
            }
            if (tagc)
            {
                found = boxCastSkipping(ref from, to, box, half, dir, distance, mask, out hit);
            }
            else if (Physics.BoxCast(from, half, dir, out hit, Quaternion.identity, distance, mask))
            {
                checkHitTag(hit.transform.tag);
                found = true;
            }
            // Second attempt; on the tagc path it reaches 0.5 further and begins from wherever
            // boxCastSkipping last advanced from, because from is passed by ref.
            if (!found)
            {
                if (tagc)
                {
                    found = boxCastSkipping(ref from, to, box, half, dir, distance + 0.5f, mask, out hit);
                }
                else if (Physics.BoxCast(from, half, dir, out hit, Quaternion.identity, distance, mask))
                {
                    checkHitTag(hit.transform.tag);
                    found = true;
                }
            }
            voidNameBufferNo = -1;
            return found;
        }

        /// <summary>
        /// Repeats the box cast, moving the origin one unit past each rejected contact point, until
        /// a hit passes checkHitTag (true), nothing is hit, or the next origin has passed the end
        /// on a moving axis (false). distance is not reduced between passes, so the passedEnd
        /// checks are what stop the walk.
        /// </summary>
        private static bool boxCastSkipping(ref Vector3 from, Vector3 to, Vector3 box, Vector3 half, Vector3 dir, float distance, int mask, out RaycastHit hit)
        {
            while (Physics.BoxCast(from, half, dir, out hit, Quaternion.identity, distance, mask))
            {
                if (checkHitTag(hit.transform.tag))
                {
                    return true;
                }
                Vector3 next = hit.point + dir;
                if (!about(dir.x, 0f) && passedEnd(next.x, to.x, box.x, dir.x))
                {
                    return false;
                }
                if (!about(dir.y, 0f) && passedEnd(next.y, to.y, box.y, dir.y))
                {
                    return false;
                }
                from = next;
            }
            return false;
        }

        /// <summary>
        /// True once next lies beyond end plus size - 0.5 in the direction of travel; for end 10,
        /// size 2 and positive dir, the walk stops at next &gt;= 11.5.
        /// </summary>
        private static bool passedEnd(float next, float end, float size, float dir)
        {
            if (dir > 0f)
            {
                return next >= end + (size - 0.5f);
            }
            return next <= end - (size - 0.5f);
        }

        /// <summary>
        /// Uses only end and box: true if downThreeRay, in walking mode, finds any ground code
        /// under end. start, tagc and layer have no effect.
        /// </summary>
        public static bool MyBoxCastPlayerNormal(Vector3 start, Vector3 end, Vector3 box, out RaycastHit hit, bool tagc = true, uint layer = 4294967295u)
        {
            return downThreeRay(true, end, box, out hit) > 0;
        }

        /// <summary>
        /// Three one-unit tag-checked rays down from pos.y, at pos.x and at pos.x minus and plus
        /// box.x; stops at the first hit.
        /// </summary>
        public static bool sideCheckOfdownThreeRay(Vector3 pos, Vector3 box)
        {
            RaycastHit hit;
            Vector3 down = Vector3.down;
            Vector3 origin = pos;
            if (MyRayCast(ref origin, ref down, out hit, 1f, true))
            {
                return true;
            }
            origin.x = pos.x - box.x;
            if (MyRayCast(ref origin, ref down, out hit, 1f, true))
            {
                return true;
            }
            origin.x = pos.x + box.x;
            return MyRayCast(ref origin, ref down, out hit, 1f, true);
        }

        /// <summary>
        /// Like sideCheckOfdownThreeRay, but the rays start at the top of the box (pos.y + 2 *
        /// box.y) and point up.
        /// </summary>
        public static bool sideCheckOfupThreeRay(Vector3 pos, Vector3 box)
        {
            RaycastHit hit;
            Vector3 up = Vector3.up;
            pos.y += box.y * 2f;
            Vector3 origin = pos;
            if (MyRayCast(ref origin, ref up, out hit, 1f, true))
            {
                return true;
            }
            origin.x = pos.x - box.x;
            if (MyRayCast(ref origin, ref up, out hit, 1f, true))
            {
                return true;
            }
            origin.x = pos.x + box.x;
            return MyRayCast(ref origin, ref up, out hit, 1f, true);
        }

        /// <summary>
        /// Returns a ground code for the box standing at pos: 0 if nothing is found, 1 for flat
        /// ground under the centre, 4 for a slope under the centre, else the side code from
        /// downTwoRay. The ray starts at the box top and reaches one unit below the feet. When walk
        /// is set and that misses, a 16-unit-deeper ray is tried, so a walker can snap down onto
        /// lower ground. hit holds the last cast made.
        /// </summary>
        public static int downThreeRay(bool walk, Vector3 pos, Vector3 box, out RaycastHit hit)
        {
            Vector3 origin = pos;
            float height = box.y * 2f;
            int result = 0;
            Vector3 down = Vector3.down;
            hit = dummyHit;
            origin.y += height;
            if (MyRayCast(ref origin, ref down, out hit, height + 1f, true)
                || (walk && MyRayCast(ref origin, ref down, out hit, height + 16f, true)))
            {
                // A floor counts as flat only when its normal's angle is within 0.5 degrees of 90
                // (straight up); anything else is marked 4, and the following max with 1 keeps the
                // 4.
                if (!about(getAngle(hit.normal.x, hit.normal.y), 90f, 0.5f))
                {
                    result = getIntMax(result, 4);
                }
                result = getIntMax(result, 1);
            }
            if (result == 0)
            {
                result = getIntMax(result, downTwoRay(walk, pos, box, out hit));
            }
            return result;
        }

        public static int getIntMax(int a, int b)
        {
            return a > b ? a : b;
        }

        /// <summary>
        /// Probes under the centre-side and outer points on the left, then on the right, in that
        /// order. The first code of 2, 3, 5 or 6 ends the scan, returned as the max with any
        /// earlier 8 or 9, so a left 8 followed by a left 2 still yields 8. Codes 8 and 9 only
        /// raise the running maximum, and misses (0) are skipped. hit comes from the last probe
        /// made.
        /// </summary>
        public static int downTwoRay(bool walk, Vector3 pos, Vector3 box, out RaycastHit hit)
        {
            float[] offsets = { -box.x / 2f, -box.x, box.x / 2f, box.x };
            int result = 0;
            hit = dummyHit;
            for (int i = 0; i < offsets.Length; i++)
            {
                bool leftSide = i < 2;
                int found = downRayAt(pos, box, offsets[i], leftSide, out hit);
                if (found == 0)
                {
                    continue;
                }
                if (found == 8 || found == 9)
                {
                    result = getIntMax(result, found);
                    continue;
                }
                return getIntMax(result, found);
            }
            return result;
        }

        /// <summary>
        /// One downward probe at pos.x + offsetX from the box top. It returns 0 on a miss, 2 or 3
        /// (left or right) for flat ground, 5 or 6 when a slope still lies within reach after
        /// allowing for its rise back to the centre, and 8 or 9 when it does not.
        /// </summary>
        private static int downRayAt(Vector3 pos, Vector3 box, float offsetX, bool leftSide, out RaycastHit hit)
        {
            const float reach = 1f;
            const float push = 1f;
            float height = box.y * 2f;
            Vector3 down = Vector3.down;
            Vector3 origin = pos;
            origin.y += height;
            origin.x = pos.x + offsetX;
            if (!MyRayCast(ref origin, ref down, out hit, height + reach, true))
            {
                return 0;
            }
            Vector3 point;
            if (about(getAngle(hit.normal.x, hit.normal.y), 90f, 0.5f))
            {
                point = hit.point;
                point.x = pos.x;
                // Moves the reported contact under the box centre, so callers see the floor point
                // at pos.x.
                hit.point = point;
                return leftSide ? 2 : 3;
            }
            // Height the slope changes over the horizontal offset: offsetX times nx/ny of the
            // normal. For example, with a 45-degree normal and offsetX -1, drop is 1, so the
            // second ray is one unit shorter and stops exactly at the feet.
            float drop = Mathf.Abs(-offsetX / Mathf.Tan(getAngleRad(hit.normal.x, hit.normal.y)));
            if (MyRayCast(ref origin, ref down, out hit, height + reach - drop, true))
            {
                point = hit.point;
                point.y -= drop;
                // Shifts the point back to the centre column, then one unit toward the downhill
                // side of the probe: plus for left-side probes, minus for right.
                point.x = point.x - offsetX + (leftSide ? push : -push);
                hit.point = point;
                return leftSide ? 5 : 6;
            }
            return leftSide ? 8 : 9;
        }

        /// <summary>
        /// Decides whether a move from start to end is allowed, given the ground codes under
        /// playerPoint. Walking and horizontal: codes above 3 block. Code 1 is re-checked with
        /// downTwoRay and blocked on 0 or above 4. Codes 0, 2 and 3 go straight to the box cast.
        /// Walking and not horizontal: no cast; the result is true for codes 1 to 7 only. Not
        /// walking: vertical moves need any ground, horizontal moves need a code of 4 or below, and
        /// both then use the box cast result.
        /// </summary>
        public static bool MyBoxCastPlayer(bool walk, Vector3 playerPoint, Vector3 start, Vector3 end, Vector3 box, out RaycastHit hit, bool tagc = true, uint layer = 4294967295u)
        {
            Vector3 dir = end - start;
            dir.Normalize();
            // Counts as horizontal only when the direction is within 0.01 of pure +x or -x;
            // diagonal moves take the other branches.
            bool horizontal = about(dir.x, 1f) || about(dir.x, -1f);
            int ground = downThreeRay(walk, playerPoint, box, out hit);
            if (walk)
            {
                if (horizontal)
                {
                    if (ground > 3)
                    {
                        return false;
                    }
                    if (ground == 1)
                    {
                        ground = downTwoRay(walk, playerPoint, box, out hit);
                        if (ground == 0 || ground > 4)
                        {
                            return false;
                        }
                    }
                    return MyBoxCast(ref start, ref end, ref box, out hit, tagc, layer);
                }
                return ground != 0 && ground <= 7;
            }
            if (!horizontal)
            {
                if (ground == 0)
                {
                    return false;
                }
            }
            else if (ground > 4)
            {
                return false;
            }
            return MyBoxCast(ref start, ref end, ref box, out hit, tagc, layer);
        }

        /// <summary>
        /// Overlap test for a box whose bottom sits at start (the centre is raised by box.y), with
        /// the same inverted layer mask as MyBoxCast.
        /// </summary>
        public static bool MyBoxCheck(Vector3 start, Vector3 box, uint layer = 0u)
        {
            int mask = ~(int)layer;
            start.y += box.y;
            return Physics.CheckBox(start, box, Quaternion.identity, mask);
        }

        /// <summary>
        /// Returns true only for a hit that should stop a tag-checked cast. Tags equal to
        /// myraytagname entries from index 2 on are passed through and recorded by their index.
        /// Every other tag is recorded as index 1, and is then passed through only if it is in the
        /// active void buffer.
        /// </summary>
        private static bool checkHitTag(string tag)
        {
            for (int i = 2; i < myraytagname.Length; i++)
            {
                if (myraytagname[i] == tag)
                {
                    myraytagnameno = i;
                    return false;
                }
            }
            myraytagnameno = 1;
            for (int i = 0; i <= voidNameBufferNo; i++)
            {
                if (addVoidName[i] == tag)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reports the tag class from the most recent checkHitTag call: the entry at index 0 right
        /// after init, otherwise the entry at index 1 or a matched entry.
        /// </summary>
        public static string MyRayCastNowOnTag()
        {
            return myraytagname[myraytagnameno];
        }

        /// <summary>
        /// Strict overlap on both axes, so rectangles that only share an edge do not hit: (0,0,1,1)
        /// and (1,0,1,1) give false.
        /// </summary>
        public static bool is2DBoxHit(Rect h1, Rect h2)
        {
            return h1.x + h1.width > h2.x && h2.x + h2.width > h1.x
                && h1.y + h1.height > h2.y && h2.y + h2.height > h1.y;
        }

        /// <summary>
        /// Direction from point 1 to point 2 in degrees, counter-clockwise from +x in (-180, 180];
        /// (0,0) to (0,1) gives 90.
        /// </summary>
        public static float is2PointAngle(float x1, float y1, float x2, float y2)
        {
            return Mathf.Atan2(y2 - y1, x2 - x1) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Left-pads with zeros up to keta digits and never truncates: numToText(7, 3) gives "007",
        /// and numToText(1234, 2) gives "1234".
        /// </summary>
        public static string numToText(int num, int keta)
        {
            string zeros = string.Empty;
            int pad = keta - getKeta(num);
            for (int i = 0; i < pad; i++)
            {
                zeros += "0";
            }
            return zeros + num.ToString();
        }

        /// <summary>
        /// Counts decimal digits, with 0 counting as one digit: 12345 gives 5, and -123 gives 3
        /// because the division truncates toward zero.
        /// </summary>
        public static int getKeta(int num)
        {
            num /= 10;
            int digits = 1;
            while (num != 0)
            {
                num /= 10;
                digits++;
            }
            return digits;
        }

        /// <summary>
        /// Angle of the vector (x, y) from +x in degrees; a floor normal (0,1) gives 90, which the
        /// ground probes treat as flat.
        /// </summary>
        public static float getAngle(float x, float y)
        {
            return Mathf.Atan2(y, x) * Mathf.Rad2Deg;
        }

        public static float getAngleRad(float x, float y)
        {
            return Mathf.Atan2(y, x);
        }

        /// <summary>
        /// 1-based position of the lowest set bit, or 0 when no bit is set: 12 (binary 1100) gives
        /// 3.
        /// </summary>
        public static int bitToNum(int bit)
        {
            for (int i = 0; i < 32; i++)
            {
                if ((bit & 1) != 0)
                {
                    return i + 1;
                }
                bit >>= 1;
            }
            return 0;
        }

        public static float abs(float value)
        {
            return Mathf.Abs(value);
        }

        /// <summary>
        /// Rounds each component to the nearest whole number; Mathf.Round sends exact halves to the
        /// even neighbour, so 2.5 becomes 2.
        /// </summary>
        public static void excIntVec(ref Vector3 vec)
        {
            vec.x = Mathf.Round(vec.x);
            vec.y = Mathf.Round(vec.y);
            vec.z = Mathf.Round(vec.z);
        }

        /// <summary>
        /// Rotates point about centrepos by kaku degrees counter-clockwise in the XY plane and
        /// drops z to 0; (1,0) around the origin by 90 gives about (0,1).
        /// </summary>
        public static Vector3 rotation2D(Vector3 centerpos, Vector3 point, float kaku)
        {
            Vector3 offset = point - centerpos;
            float rad = kaku * Mathf.Deg2Rad;
            float cos = Mathf.Cos(rad);
            float sin = Mathf.Sin(rad);
            return new Vector3(
                offset.x * cos - offset.y * sin + centerpos.x,
                offset.x * sin + offset.y * cos + centerpos.y,
                0f);
        }

        /// <summary>
        /// Copies all of source into dist starting at index no; dist must have source.Length bytes
        /// free from there.
        /// </summary>
        private static void chageByteArray(ref byte[] source, ref byte[] dist, int no)
        {
            for (int i = 0; i < source.Length; i++)
            {
                dist[no + i] = source[i];
            }
        }

        /// <summary>
        /// The dataToByteArray overloads write a value's BitConverter bytes (machine byte order) at
        /// no and return the next free offset, so writes chain. Reading back with the matching
        /// byteArrayToData overloads in the same order restores the values.
        /// </summary>
        public static int dataToByteArray(int data, ref byte[] array, int no)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            chageByteArray(ref bytes, ref array, no);
            return no + bytes.Length;
        }

        /// <summary>
        /// The byteArrayToData overloads read at no and return no plus the type's fixed size: 1 for
        /// bool, 2 for short, ushort and char, 4 for int, uint and float, and 8 for long, ulong and
        /// double.
        /// </summary>
        public static int byteArrayToData(out int data, ref byte[] array, int no)
        {
            data = BitConverter.ToInt32(array, no);
            return no + 4;
        }

        public static int dataToByteArray(float data, ref byte[] array, int no)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            chageByteArray(ref bytes, ref array, no);
            return no + bytes.Length;
        }

        public static int byteArrayToData(out float data, ref byte[] array, int no)
        {
            data = BitConverter.ToSingle(array, no);
            return no + 4;
        }

        public static int dataToByteArray(long data, ref byte[] array, int no)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            chageByteArray(ref bytes, ref array, no);
            return no + bytes.Length;
        }

        public static int byteArrayToData(out long data, ref byte[] array, int no)
        {
            data = BitConverter.ToInt64(array, no);
            return no + 8;
        }

        public static int dataToByteArray(short data, ref byte[] array, int no)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            chageByteArray(ref bytes, ref array, no);
            return no + bytes.Length;
        }

        public static int byteArrayToData(out short data, ref byte[] array, int no)
        {
            data = BitConverter.ToInt16(array, no);
            return no + 2;
        }

        public static int dataToByteArray(bool data, ref byte[] array, int no)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            chageByteArray(ref bytes, ref array, no);
            return no + bytes.Length;
        }

        public static int byteArrayToData(out bool data, ref byte[] array, int no)
        {
            data = BitConverter.ToBoolean(array, no);
            return no + 1;
        }

        public static int dataToByteArray(char data, ref byte[] array, int no)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            chageByteArray(ref bytes, ref array, no);
            return no + bytes.Length;
        }

        public static int byteArrayToData(out char data, ref byte[] array, int no)
        {
            data = BitConverter.ToChar(array, no);
            return no + 2;
        }

        public static int dataToByteArray(double data, ref byte[] array, int no)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            chageByteArray(ref bytes, ref array, no);
            return no + bytes.Length;
        }

        public static int byteArrayToData(out double data, ref byte[] array, int no)
        {
            data = BitConverter.ToDouble(array, no);
            return no + 8;
        }

        public static int dataToByteArray(ushort data, ref byte[] array, int no)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            chageByteArray(ref bytes, ref array, no);
            return no + bytes.Length;
        }

        public static int byteArrayToData(out ushort data, ref byte[] array, int no)
        {
            data = BitConverter.ToUInt16(array, no);
            return no + 2;
        }

        public static int dataToByteArray(uint data, ref byte[] array, int no)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            chageByteArray(ref bytes, ref array, no);
            return no + bytes.Length;
        }

        public static int byteArrayToData(out uint data, ref byte[] array, int no)
        {
            data = BitConverter.ToUInt32(array, no);
            return no + 4;
        }

        public static int dataToByteArray(ulong data, ref byte[] array, int no)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            chageByteArray(ref bytes, ref array, no);
            return no + bytes.Length;
        }

        public static int byteArrayToData(out ulong data, ref byte[] array, int no)
        {
            data = BitConverter.ToUInt64(array, no);
            return no + 8;
        }

        /// <summary>
        /// Writes a one-byte length prefix holding the UTF-16 byte count, then the bytes. "ab"
        /// takes 1 + 4 bytes and returns no + 5. The count must stay below 256 (127 UTF-16 units)
        /// for the prefix to hold it.
        /// </summary>
        public static int dataToByteArray(string data, ref byte[] array, int no)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(data);
            array[no] = (byte)bytes.Length;
            no++;
            chageByteArray(ref bytes, ref array, no);
            return no + bytes.Length;
        }

        /// <summary>
        /// Reads the one-byte count written by the string overload, then decodes that many bytes as
        /// UTF-16.
        /// </summary>
        public static int byteArrayToData(out string data, ref byte[] array, int no)
        {
            int size = array[no];
            no++;
            byte[] bytes = new byte[size];
            for (int i = 0; i < size; i++)
            {
                bytes[i] = array[no + i];
            }
            data = Encoding.Unicode.GetString(bytes);
            return no + size;
        }

        /// <summary>
        /// Loads every Sprite under the Resources path fileName, for example the slices of one
        /// sheet, and returns the first whose name matches exactly, or null if none does.
        /// </summary>
        public static Sprite Load(string fileName, string spriteName)
        {
            Sprite[] sprites = Resources.LoadAll<Sprite>(fileName);
            return Array.Find(sprites, sprite => sprite.name.Equals(spriteName));
        }

        public static string getKeyCodeToStrings(KeyCode kc)
        {
            string name;
            if (keyCodeNames.TryGetValue(kc, out name))
            {
                return name;
            }
            // Unlisted keys give the literal text "null", which getStrignToKeyCode maps back to
            // KeyCode.None.
            return "null";
        }

        public static KeyCode getStrignToKeyCode(string keyname)
        {
            if (keyname == null)
            {
                return KeyCode.None;
            }
            // Both sides are upper-cased before comparing, so "space" and "SPACE" both find
            // KeyCode.Space.
            keyname = keyname.ToUpper();
            foreach (KeyValuePair<KeyCode, string> pair in keyCodeNames)
            {
                if (pair.Value.ToUpperInvariant() == keyname)
                {
                    return pair.Key;
                }
            }
            return KeyCode.None;
        }

        public static string getL2KeyToString(L2KEYS l2k)
        {
            string name;
            if (l2KeyNames.TryGetValue(l2k, out name))
            {
                return name;
            }
            return "null";
        }

        public static L2KEYS getStringToL2Keys(string key)
        {
            if (key == null)
            {
                return L2KEYS.non;
            }
            key = key.ToUpper();
            foreach (KeyValuePair<L2KEYS, string> pair in l2KeyNames)
            {
                if (pair.Value.ToUpperInvariant() == key)
                {
                    return pair.Key;
                }
            }
            return L2KEYS.non;
        }

        /// <summary>
        /// Returns a new array holding data1 followed by data2; lengths 3 and 2 give 5 bytes, with
        /// data2 starting at index 3.
        /// </summary>
        public static byte[] mergeByteArray(byte[] data1, byte[] data2)
        {
            int length1 = data1.Length;
            int length2 = data2.Length;
            byte[] merged = new byte[length1 + length2];
            for (int i = 0; i < length1; i++)
            {
                merged[i] = data1[i];
            }
            for (int i = 0; i < length2; i++)
            {
                merged[length1 + i] = data2[i];
            }
            return merged;
        }

        /// <summary>
        /// Entry 0 is what MyRayCastNowOnTag reports before any classification, entry 1 marks any
        /// unmatched tag, and only entries from index 2 on are compared against hit tags.
        /// </summary>
        private static string[] myraytagname = new string[] { "non", "normalWall", "Ladder", "Stairs" };
    }
}
