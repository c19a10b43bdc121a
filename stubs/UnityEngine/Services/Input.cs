// Stand-in for UnityEngine.Input and UnityEngine.KeyCode (Unity input module), written for this project's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Backspace, Tab, Return, Pause, Escape, Space, Delete, Insert, Home, End, PageUp, PageDown, Print, Break,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        At, BackQuote, Backslash, Caret, Colon, Comma, Minus, Period, Semicolon, Slash,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadDivide, KeypadEnter, KeypadEquals, KeypadMinus, KeypadMultiply, KeypadPeriod, KeypadPlus,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        CapsLock, Numlock, ScrollLock, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>();

        /// <summary>
        /// Key state changes only through SetKey, and GetKeyDown and GetKeyUp compare against the
        /// set copied by EndFrame, whereas Unity reads the keyboard itself each frame.
        /// </summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) keys.Add(key); else keys.Remove(key);
        }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !prevKeys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && prevKeys.Contains(key); }

        // No game pad is connected: its buttons are up and its axes rest at 0.
        public static bool GetButton(string name) { return false; }
        public static bool GetButtonDown(string name) { return false; }
        public static bool GetButtonUp(string name) { return false; }

        public static float GetAxis(string name) { return 0f; }

        public static float GetAxisRaw(string name) { return GetAxis(name); }

        public static bool anyKeyDown
        {
            get
            {
                foreach (KeyCode k in keys) if (!prevKeys.Contains(k)) return true;
                return false;
            }
        }

        internal static void EndFrame()
        {
            prevKeys.Clear();
            prevKeys.UnionWith(keys);
        }

        internal static void Reset()
        {
            keys.Clear();
            prevKeys.Clear();
        }
    }
}
