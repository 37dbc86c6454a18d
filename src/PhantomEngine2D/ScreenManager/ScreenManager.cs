using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace PhantomEngine2D.ScreenManager
{
    /// <summary>
    /// Holds the game's screens and runs the active one. Switching deactivates the active screen,
    /// keeps its name as the previous one and activates the named screen; a screen may switch from
    /// inside its own Update. Nothing is updated or drawn before Initialize.
    /// </summary>
    public static class ScreenManager
    {
        private static readonly List<Screen> screens = new List<Screen>();
        private static string previousScreenName;
        private static bool initialized;

        public static Screen ActiveScreen { get; private set; }

        public static void AddScreen(Screen screen)
        {
            screens.Add(screen);
        }

        public static void ActivateScreenByName(string name)
        {
            Screen screen = screens.First(s => s.Name == name);
            if (ActiveScreen != null)
            {
                ActiveScreen.OnDeactivateScreen();
                previousScreenName = ActiveScreen.Name;
            }
            ActiveScreen = screen;
            screen.OnActivateScreen();
        }

        public static string GetPreviousScreenName()
        {
            return previousScreenName;
        }

        public static void Initialize()
        {
            initialized = true;
        }

        public static void Update(GameTime gameTime)
        {
            if (initialized && ActiveScreen != null)
            {
                ActiveScreen.Update(gameTime);
            }
        }

        public static void Draw(GameTime gameTime)
        {
            if (initialized && ActiveScreen != null)
            {
                ActiveScreen.Draw(gameTime);
            }
        }
    }
}
