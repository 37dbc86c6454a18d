/*
 * Holds game objects and flags shared across the whole process in static fields, and restores the
 * saved UI language. LoadLang reads one integer from lang.sav and maps it to a culture for
 * Strings.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Color_Lines
{
    static class Commons
    {
        internal static Game Game;
        internal static ContentManager Content;
        public static GraphicsDevice GraphicsDevice;
        internal static SpriteBatch SpriteBatch;
        public static GraphicsDeviceManager GraphicsDeviceManager;
        public static Rectangle ScreenSize;

        internal static void LoadLang()
        {
            string filename = "lang.sav";
            // If no file is saved, Strings.Culture is left unchanged.
            if (FileSystemUtils.IsFileExist(filename))
            {
                using (var stream = FileSystemUtils.load(filename))
                {
                    // Rewinds the stream before the first four bytes are read as a little-endian
                    // Int32.
                    stream.Position = 0;
                    var lang = new BinaryReader(stream).ReadInt32();
                    // Only 0, 2 and 3 are mapped; 1 or any other value falls back to en-US.
                    if (lang == 0) // English
                        Strings.Culture = new CultureInfo("en-US");
                    else if (lang == 2) // German
                        Strings.Culture = new CultureInfo("de-DE");
                    else if (lang == 3) // Ukranian
                        Strings.Culture = new CultureInfo("uk-UA");
                    else
                        Strings.Culture = new CultureInfo("en-US");
                }
            }
        }

        internal static Random r = new Random();

        /// <summary>
        /// Shared with Activity1.PreloadInterstitialAd to keep interstitial requests from
        /// overlapping.
        /// </summary>
        internal static bool IsAdsLoading = false;
    }
}
