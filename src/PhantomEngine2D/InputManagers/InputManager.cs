using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace PhantomEngine2D.InputManagers
{
    /// <summary>
    /// One pointer for the whole game: the first touch on Android, the left mouse button on the
    /// desktop. Positions are turned into the virtual canvas by the letterbox shift and scale that
    /// Game1.ResetViewport sets. IsMouseDown and IsMouseUp are edges, true on one frame only.
    /// </summary>
    public static class InputManager
    {
        public static int shiftx;
        public static int shifty;
        public static double resize = 1;

        private static bool wasPressed;

        public static Point MousePosition { get; private set; }
        public static bool IsMouseDown { get; private set; }
        public static bool IsMouseUp { get; private set; }

        public static void Initialize()
        {
            wasPressed = false;
            IsMouseDown = false;
            IsMouseUp = false;
        }

        public static void Update(GameTime gameTime)
        {
            TouchCollection touches = TouchPanel.GetState();
            if (touches.Count > 0)
            {
                TouchLocation touch = touches[0];
                Update(touch.State == TouchLocationState.Pressed || touch.State == TouchLocationState.Moved, touch.Position.ToPoint());
            }
            else
            {
                MouseState mouse = Mouse.GetState();
                Update(mouse.LeftButton == ButtonState.Pressed, mouse.Position);
            }
        }

        /// <summary>
        /// Takes one reading of the pointer in back-buffer pixels and works out the edges.
        /// </summary>
        internal static void Update(bool pressed, Point screenPosition)
        {
            MousePosition = new Point((int)((screenPosition.X - shiftx) * resize), (int)((screenPosition.Y - shifty) * resize));
            IsMouseDown = pressed && !wasPressed;
            IsMouseUp = !pressed && wasPressed;
            wasPressed = pressed;
        }
    }
}
