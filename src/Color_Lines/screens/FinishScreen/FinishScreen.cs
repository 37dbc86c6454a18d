/*
 * Shows the end-of-game results. On activation it compares the last game's score with the record
 * in record.sav and rewrites that file when the score is higher. It then lays out a vertical panel
 * with the score, the record and an OK button over a particle backdrop. Each frame, Update moves a
 * burst point to a random screen position every 750 ms and feeds the Emitter and Spark systems
 * there, and Draw renders the particles first and the GUI on top. An interstitial ad is shown
 * either on activation or when OK is pressed, depending on a random draw. OnActivateScreen must
 * run before Update and Draw, because it creates both the GUI and the particle manager.
 */
using System;
using System.IO;
using CALVOBEX.Monogame.ParticleSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PhantomEngine2D.GUI;
using PhantomEngine2D.ScreenManager;

namespace Color_Lines.screens.FinishScreen
{
    internal class FinishScreen : Screen
    {
        private GuiManager gm;
        private ParticleSystemManager ParticleManager;

        private Matrix globalTransformationMatrix = Matrix.Identity;
        private readonly int MarginVert = 30;
        /// <summary>
        /// Result of the random draw in OnActivateScreen. A value of 0 means the ad was already
        /// offered on activation, so Button_Click skips it.
        /// </summary>
        private int showad = 1;
        /// <summary>
        /// Milliseconds since the burst point last moved.
        /// </summary>
        private int timer = 0;
        /// <summary>
        /// Where Emitter and Spark particles spawn. It stays at this fixed point until the first
        /// 750 ms have passed.
        /// </summary>
        private Vector2 burstpos = new Vector2(240, 170);

        public FinishScreen() : base("FinishScreen")
        {
        }

        void GenGUI()
        {
            gm = new GuiManager(Commons.ScreenSize);

            long Record = 0;
            string recfilename = "record.sav";

            if (FileSystemUtils.IsFileExist(recfilename) == true)
            {
                using (MemoryStream ms = FileSystemUtils.load(recfilename))
                {
                    // The loaded bytes are copied into a fresh stream rewound to 0, so the reader
                    // starts at the first byte. The record is those first 8 bytes read as a
                    // little-endian Int64.
                    MemoryStream memoryStream = new MemoryStream();

                    ms.WriteTo(memoryStream);
                    memoryStream.Position = 0;
                    BinaryReader reader = new BinaryReader(memoryStream);

                    ms.Position = 0;

                    Record = reader.ReadInt64();
                }
            }

            // A tie keeps the old file; only a strictly higher score replaces it. The file is
            // deleted before the new 8-byte value is saved.
            if (GameResults.Score > Record)
            {
                Record = GameResults.Score;
                FileSystemUtils.DeleteFile(recfilename);

                MemoryStream ms = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(ms);

                writer.Write(Record);
                FileSystemUtils.Save(ms, recfilename);
            }

            var okbutton = new ContentButtonWithText()
            {
                NormalDrawable = new TextureDrawable(ContentData.button),
                ClickedDrawable = new TextureDrawable(ContentData.buttondown),
                Font = ContentData.fontscore,
                TextColor = Color.Black,
                VAlignment = GuiAlignment.Center,
                HAlignment = GuiAlignment.Center,
                Height = 60,
                Width = 240,
                MarginVert = MarginVert,
            };
            okbutton.Text = Strings.ok;
            okbutton.Click += Button_Click;

            var scorelabel = new TextBlock()
            {
                Text = Strings.score,
                Font = ContentData.fontscore,
                TextColor = Color.White,
                MarginVert = 0
            };

            var scoretext = new TextBlock()
            {
                Text = GameResults.Score.ToString(),
                Font = ContentData.fontscore,
                TextColor = Color.White,
                MarginVert = MarginVert
            };

            var recordlabel = new TextBlock()
            {
                Text = Strings.record,
                Font = ContentData.fontscore,
                TextColor = Color.White,
                MarginVert = 0
            };

            var recordtext = new TextBlock()
            {
                Text = Record.ToString(),
                Font = ContentData.fontscore,
                TextColor = Color.White,
                MarginVert = MarginVert
            };

            var gacont = new GuiContainer();
            gacont.VAlignment = GuiAlignment.Stretch;
            gacont.HAlignment = GuiAlignment.Stretch;

            // Children stack top to bottom in the order added: score caption, score, separator,
            // record caption, record, OK button. The captions use zero margin, so each one sits
            // tight above its value.
            var stack = new StackPanel {Orientation = GuiOrientation.Vertical};
            stack.AddElement(scorelabel);
            stack.AddElement(scoretext);
            stack.AddElement(new TextBlock()
            {
                Text = "*-*-*",
                Font = ContentData.fontscore,
                TextColor = Color.White,
                MarginVert = MarginVert
            });
            stack.AddElement(recordlabel);
            stack.AddElement(recordtext);
            stack.AddElement(okbutton);

            gacont.AddElement(stack);

            gm.RootElement = gacont;
        }

        private void Button_Click(object sender, EventArgs e)
        {
            // The ad is shown here only when the draw on activation did not already show it, so
            // each visit offers it once, from one place or the other.
            if (showad > 0)
            {
                var activity = (Activity1)Game.Activity;
                if (activity.interstitialAd != null)
                    activity.interstitialAd.Show(activity);
            }

            ScreenManager.ActivateScreenByName("MainScreen");
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // Particles are drawn before the GUI so that the panel and button stay on top. The GUI
            // gets its own Begin/End pass.
            ParticleManager.Draw(gameTime, globalTransformationMatrix, Commons.SpriteBatch);

            Commons.SpriteBatch.Begin();
            gm.Draw(gameTime, Commons.SpriteBatch);
            Commons.SpriteBatch.End();
        }

        /// <summary>
        /// The OnActivate method is called when the Screen is activated.
        /// </summary>
        public override bool OnActivateScreen()
        {
            GenGUI();

            // The names given here are the keys that Update uses to look up systems, so renaming
            // one breaks those lookups.
            var systemexplosion = new ParticleSystemManager();

            systemexplosion.Add(new ParticleSystemHost("Smoke",
                new ParticleSystem(10, ContentData.smoke, 40, 100, 0.1f, 1f, 0.1f, 1f, 0.1f, 1f, -1f, 1f, 0.1f, 1f, true,
                    new[] {Color.Black}, MathHelper.ToRadians(-90), 1f, 0f, 0.1f, 0.1f, 0f))
            {
                Effects = new System.Collections.Generic.List<object>
                {
                    new fxFlame(50f,10f,-90f,30f,100f)
                }
            });

            systemexplosion.Add(new ParticleSystemHost("Emitter",
                new ParticleSystem(10, ContentData.dot, 300, 900, 0.1f, 3f, 0.1f, 300f, 0.1f, 100f, 0.1f, 1f, 0.1f,
                    0.75f, false,
                    Color.Red, 1f, 0f)));

            systemexplosion.Add(new ParticleSystemHost("Spark",
                new ParticleSystem(10, ContentData.dot, 5, 15, 0.02f, 0.9f, 0.4f, 100f, 0.1f, 100f, 0.1f, 1f, 0.1f,
                    3f, false,
                    new[] {Color.OrangeRed, Color.Blue}, -1f, 1f, 1f, 5f, 1f, 0f)));

            ParticleManager = systemexplosion;

            // Draws a value from 0 to 4. Only 0 shows the ad now; any other value defers it to the
            // OK button.
            showad = Commons.r.Next(5);

            if (showad == 0)
            {
                var activity = (Activity1) Game.Activity;
                if (activity.interstitialAd != null)
                    activity.interstitialAd.Show(activity);
            }

            return base.OnActivateScreen();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            timer += gameTime.ElapsedGameTime.Milliseconds;

            // Example: at about 16 ms per frame, the timer passes 750 after 47 frames (752 ms), so
            // the burst point jumps roughly that often.
            if (timer > 750)
            {
                timer = 0;
                burstpos = new Vector2(Commons.r.Next(Commons.ScreenSize.Width), Commons.r.Next(Commons.ScreenSize.Height));
            }

            // Particles are added every frame, not only when the point moves, so each burst
            // position gets a steady stream for about 750 ms.
            ParticleManager["Emitter"]
                .ParticleSystem.AddParticles(burstpos);

            ParticleManager["Spark"]
                .ParticleSystem.AddParticles(burstpos);

            ParticleManager.Update(gameTime);
            gm.Update(gameTime);
        }
    }
}
