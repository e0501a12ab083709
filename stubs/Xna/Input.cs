// Stand-in for the XNA framework: keyboard and mouse state fed by the window's events, and a
// gamepad that is never there unless a test sets its state.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// The keys the game reads, with their Windows virtual-key codes.
    /// </summary>
    public enum Keys
    {
        None = 0,
        Back = 8,
        Escape = 27,
        Space = 32,
        D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        NumPad0 = 96, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
        LeftShift = 160,
        RightShift = 161,
        LeftControl = 162,
        RightControl = 163,
        LeftAlt = 164,
        RightAlt = 165,
        OemMinus = 189
    }

    public enum ButtonState
    {
        Released,
        Pressed
    }

    public struct KeyboardState
    {
        private readonly HashSet<Keys> down;

        internal KeyboardState(HashSet<Keys> down)
        {
            this.down = down;
        }

        public bool IsKeyDown(Keys key)
        {
            return down != null && down.Contains(key);
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }
    }

    /// <summary>
    /// A press is seen by at least one GetState, even when the key is let go before it.
    /// </summary>
    public static class Keyboard
    {
        private static readonly HashSet<Keys> down = new HashSet<Keys>();
        private static readonly HashSet<Keys> unread = new HashSet<Keys>();
        private static readonly HashSet<Keys> released = new HashSet<Keys>();

        public static KeyboardState GetState()
        {
            lock (down)
            {
                KeyboardState state = new KeyboardState(new HashSet<Keys>(down));
                down.ExceptWith(released);
                released.Clear();
                unread.Clear();
                return state;
            }
        }

        /// <summary>
        /// Windows Forms reports Shift, Control and Alt without a side: they count as the left
        /// ones.
        /// </summary>
        internal static void Press(System.Windows.Forms.Keys formsKey, bool pressed)
        {
            Keys key = (Keys)(int)formsKey;
            switch (formsKey)
            {
                case System.Windows.Forms.Keys.ShiftKey: key = Keys.LeftShift; break;
                case System.Windows.Forms.Keys.ControlKey: key = Keys.LeftControl; break;
                case System.Windows.Forms.Keys.Menu: key = Keys.LeftAlt; break;
            }
            lock (down)
            {
                if (pressed)
                {
                    down.Add(key);
                    unread.Add(key);
                    released.Remove(key);
                }
                else if (unread.Contains(key))
                {
                    released.Add(key);
                }
                else
                {
                    down.Remove(key);
                }
            }
        }
    }

    public struct MouseState
    {
        public int X { get; internal set; }
        public int Y { get; internal set; }
        public ButtonState LeftButton { get; internal set; }
    }

    /// <summary>
    /// A left press is seen by at least one GetState, even when the button is let go before it.
    /// </summary>
    public static class Mouse
    {
        private static MouseState state;
        private static bool unread;
        private static bool released;

        public static MouseState GetState()
        {
            MouseState current = state;
            if (released)
            {
                state.LeftButton = ButtonState.Released;
            }
            unread = released = false;
            return current;
        }

        internal static void Move(int x, int y)
        {
            state.X = x;
            state.Y = y;
        }

        internal static void Press(System.Windows.Forms.MouseButtons button, int x, int y, bool pressed)
        {
            Move(x, y);
            if (button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            if (pressed)
            {
                state.LeftButton = ButtonState.Pressed;
                unread = true;
                released = false;
            }
            else if (unread)
            {
                released = true;
            }
            else
            {
                state.LeftButton = ButtonState.Released;
            }
        }
    }

    public struct GamePadButtons
    {
        public ButtonState Back { get; internal set; }
    }

    public struct GamePadState
    {
        public GamePadButtons Buttons { get; internal set; }
    }

    /// <summary>
    /// No controller is attached here: Back reads Released unless BackButton is set.
    /// </summary>
    public static class GamePad
    {
        public static ButtonState BackButton { get; set; }

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return new GamePadState() { Buttons = new GamePadButtons() { Back = BackButton } };
        }
    }
}
