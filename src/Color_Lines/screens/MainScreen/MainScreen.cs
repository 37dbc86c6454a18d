/*
 * Shows the main menu: play, how-to-play and rate buttons stacked vertically, with a row of three
 * language flags under them, drawn over a full-screen background. GenGUI builds the whole GUI from
 * scratch and reads each label from Strings. It runs on every activation and after every language
 * pick. A language button sets Strings.Culture, rebuilds the GUI so the labels are read again in
 * the new language, and writes a language code to lang.sav. Play and how-to-play switch screens by
 * name, and rate opens the app's store page through an Android intent.
 */
using Color_Lines.gamefield;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PhantomEngine2D;
using PhantomEngine2D.GUI;
using PhantomEngine2D.ScreenManager;
using System;
using System.Globalization;
using System.IO;

namespace Color_Lines.screens.MainScreen
{
    class MainScreen : Screen
    {
        GuiManager gm;
        /// <summary>
        /// Vertical gap around each button in pixels; the flag buttons use half of it, 15, as their
        /// horizontal gap.
        /// </summary>
        readonly int MarginVert = 30;

        public MainScreen() : base("MainScreen")
        {

        }

        private void GenGUI()
        {
            // Replacing the manager discards the old buttons and their handlers, so a rebuild does
            // not add a second set of controls.
            gm = new GuiManager(Commons.ScreenSize);

            var playbutton = new ContentButtonWithText()
            {
                NormalDrawable = new TextureDrawable(ContentData.button),
                ClickedDrawable = new TextureDrawable(ContentData.buttondown),
                Font = ContentData.fontscore,
                TextColor = Color.Black,
                VAlignment = GuiAlignment.Center,
                HAlignment = GuiAlignment.Center,
                Height = 60,
                Width = 240,
                MarginVert = MarginVert
            };
            // Labels are read at build time, so they change language only when GenGUI runs again.
            playbutton.Text = Strings.play;
            playbutton.Click += Button_Click;


            var howtoplaybutton = new ContentButtonWithText()
            {
                NormalDrawable = new TextureDrawable(ContentData.button),
                ClickedDrawable = new TextureDrawable(ContentData.buttondown),
                Font = ContentData.fontscore,
                TextColor = Color.Black,
                VAlignment = GuiAlignment.Center,
                HAlignment = GuiAlignment.Center,
                Height = 60,
                Width = 240,
                MarginVert = MarginVert
            };
            howtoplaybutton.Text = Strings.how_to_play_button;
            howtoplaybutton.Click += Howtoplaybutton_Click;

            var ratebutton = new ContentButtonWithText()
            {
                NormalDrawable = new TextureDrawable(ContentData.button),
                ClickedDrawable = new TextureDrawable(ContentData.buttondown),
                Font = ContentData.fontscore,
                TextColor = Color.Black,
                VAlignment = GuiAlignment.Center,
                HAlignment = GuiAlignment.Center,
                Height = 60,
                Width = 240,
                MarginVert = MarginVert
            };
            ratebutton.Text = Strings.rate;
            ratebutton.Click += Ratemebutton_Click;

            GuiContainer container = new GuiContainer();
            container.VAlignment = GuiAlignment.Stretch;
            container.HAlignment = GuiAlignment.Stretch;





            // Vertical stack holding the three text buttons, followed by the horizontal flag row.
            var stack = new StackPanel() { Orientation = GuiOrientation.Vertical };
            stack.AddElement(playbutton);
            stack.AddElement(howtoplaybutton);
            stack.AddElement(ratebutton);

            var ButtonsStack = new StackPanel() { Orientation = GuiOrientation.Horizontal, HAlignment = GuiAlignment.Center };
            // The same texture is used in both states, so a flag button shows no pressed look.
            var button_en = new ContentButton()
            {
                NormalDrawable = new TextureDrawable(ContentData.buttonen),
                ClickedDrawable = new TextureDrawable(ContentData.buttonen),
                MarginVert = MarginVert,
                MarginHoriz = MarginVert/2
            };
            button_en.Click += Button_en_Click;

            var button_de = new ContentButton()
            {
                NormalDrawable = new TextureDrawable(ContentData.buttonde),
                ClickedDrawable = new TextureDrawable(ContentData.buttonde),
                MarginVert = MarginVert,
                MarginHoriz = MarginVert / 2
            };
            button_de.Click += Button_de_Click;


            var button_uk = new ContentButton()
            {
                NormalDrawable = new TextureDrawable(ContentData.buttonuk),
                ClickedDrawable = new TextureDrawable(ContentData.buttonuk),
                MarginVert = MarginVert,
                MarginHoriz = MarginVert / 2
            };
            button_uk.Click += Button_uk_Click;

            ButtonsStack.AddElement(button_en);
            ButtonsStack.AddElement(button_de);
            ButtonsStack.AddElement(button_uk);
            stack.AddElement(ButtonsStack);


            container.AddElement(stack);
            gm.RootElement = container;

        }
        private void Ratemebutton_Click(object sender, EventArgs e)
        {

            // Any exception while starting the store, for instance when no app handles the market
            // URI, is caught and ignored, and the menu stays as it was.
            try
            {
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView);
                // The market URI carries the app's own package name as the id parameter.
                intent.SetData(Android.Net.Uri.Parse("market://details?id=" + Android.App.Application.Context.PackageName));
                // NewTask is required because the activity is started from the application context
                // rather than from an Activity.
                intent.SetFlags(Android.Content.ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(intent);
            }
            catch (Exception)
            {
            }
        }

        private void Howtoplaybutton_Click(object sender, EventArgs e)
        {
            ScreenManager.ActivateScreenByName("HowToScreen");
        }

        private void Button_uk_Click(object sender, EventArgs e)
        {
            // Setting Culture makes ResourceManager look up every later Strings property for that
            // culture, falling back to the neutral resources.
            Strings.Culture = new CultureInfo("uk-UA");
            GenGUI();
            // Codes written are 0 for en-US, 2 for de-DE and 3 for uk-UA.
            savelang(3);
        }

        private void Button_de_Click(object sender, EventArgs e)
        {
            Strings.Culture = new CultureInfo("de-DE");
            GenGUI();
            savelang(2);
        }

        private void Button_en_Click(object sender, EventArgs e)
        {
            Strings.Culture = new CultureInfo("en-US");
            GenGUI();
            savelang(0);
        }

        private void savelang(int lang)
        {
            string fname = "lang.sav";
            // The old file is deleted first so the new save replaces it.
            if (FileSystemUtils.IsFileExist(fname))
            {
                FileSystemUtils.DeleteFile(fname);
            }
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            // Writes the code as a four-byte little-endian int, the only value in the file.
            writer.Write(lang);
            writer.Flush();
            FileSystemUtils.Save(ms, fname);
        }


        private void Button_Click(object sender, EventArgs e)
        {
            ScreenManager.ActivateScreenByName("GameScreen");
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            Commons.SpriteBatch.Begin();
            // The background is stretched to the whole screen rectangle and drawn before the GUI,
            // so the buttons appear on top.
            Commons.SpriteBatch.Draw(ContentData.mainscreenBG, Commons.ScreenSize, Microsoft.Xna.Framework.Color.White);
            gm.Draw(gameTime, Commons.SpriteBatch);
            Commons.SpriteBatch.End();
        }

        public override bool OnActivateScreen()
        {
            // Rebuilding here picks up any change to Strings.Culture made since the last visit.
            GenGUI();
            return base.OnActivateScreen();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Updating the GuiManager is what lets the buttons react to input and raise Click.
            gm.Update(gameTime);
        }
    }
}
