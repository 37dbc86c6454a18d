/*
 * Runs a play session. A 9×9 field is drawn in a 480-pixel square below a header, with a row of
 * upcoming colors, menu and undo buttons, and two animated hero widgets showing the stored record
 * and the live score. Each frame, mouse presses and releases are forwarded to the field. Field
 * events feed back into the screen: score changes update the score hero and GameResults, a premove
 * stores the undo snapshot, and game end switches to FinishScreen. Saved field, score and
 * next-color streams are only queued by the load methods; they are applied on the next activation
 * that rebuilds the field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Color_Lines.gamefield;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PhantomEngine2D.GUI;
using PhantomEngine2D.InputManagers;
using PhantomEngine2D.ScreenManager;

namespace Color_Lines.screens.GameScreen
{
    /// <summary>
    /// Play screen. It owns the field, the one-step undo snapshot and the two hero widgets, and
    /// applies saved state only when it is next activated.
    /// </summary>
    class GameScreen : Screen
    {
        /// <summary>
        /// Replaced in OnActivateScreen when coming from MainScreen or loading, and the three
        /// handlers are attached again each time. Any field built elsewhere needs the same three
        /// subscriptions.
        /// </summary>
        private ColorLines_GameField gf;
        private GuiManager gm;
        private TextBlock tb;
        private int MarginVert = 15;
        private UndoGameSaveData undo = null;
        private List<HeroWithText> RecordHeroList = new List<HeroWithText>();
        private List<HeroWithText> ScoreHeroList = new List<HeroWithText>();
        /// <summary>
        /// Chosen in OnActivateScreen. Draw, Update and the score handlers index the hero lists
        /// with these, so an activation must happen first.
        /// </summary>
        private int recordherotodraw;
        private int scoreherotodraw;
        /// <summary>
        /// Reused for every preview tile in Draw. Only X and Y change; the size stays 28 by 28.
        /// </summary>
        private Rectangle nextcolorsize = new Rectangle(0, 0, 28, 28);
        private MemoryStream ms;
        private MemoryStream msLoadScore;
        private MemoryStream msLoadNextIds;

        /// <summary>
        /// Pending-load flags. Each one is cleared together with its stream once applied, so a
        /// queued stream is used at most once.
        /// </summary>
        private bool load;
        private bool loadscore;
        private bool loadnextids;

        public GameScreen() : base("GameScreen")
        {
            gf = new ColorLines_GameField(9, 9, null, ContentData.cell, new Rectangle(0, 100, 480, 480));
            gf.OnScoreChanged += Gf_OnScoreChanged;
            gf.OnGameFinish += Gf_OnGameFinish;
            gf.OnPremove += Gf_OnPremove;

            RecordHeroList.Clear();
            RecordHeroList.Add(new HeroWithText(new Point(105, 580), ContentData.HeroGreen, new List<Texture2D[]>() { ContentData.HeroGreenAnim1, ContentData.HeroGreenAnim2 }, ContentData.fontscore) { Text = Strings.record, Score = "0" });
            RecordHeroList.Add(new HeroWithText(new Point(105, 580), ContentData.HeroPurple, new List<Texture2D[]>() { ContentData.HeroPurpleAnim1, ContentData.HeroPurpleAnim2 }, ContentData.fontscore) { Text = Strings.record, Score = "0" });
            RecordHeroList.Add(new HeroWithText(new Point(105, 580), ContentData.HeroBlue, new List<Texture2D[]>() { ContentData.HeroBlueAnim1, ContentData.HeroBlueAnim2, ContentData.HeroBlueAnim3 }, ContentData.fontscore) { Text = Strings.record, Score = "0" });

            ScoreHeroList.Clear();
            ScoreHeroList.Add(new HeroWithText(new Point(395, 580), ContentData.HeroGreen, new List<Texture2D[]>() { ContentData.HeroGreenAnim1, ContentData.HeroGreenAnim2 }, ContentData.fontscore) { Text = Strings.score, Score = "0" });
            // Score heroes 1 and 2 start with the record caption, but OnActivateScreen sets the
            // caption of whichever one is drawn.
            ScoreHeroList.Add(new HeroWithText(new Point(395, 580), ContentData.HeroPurple, new List<Texture2D[]>() { ContentData.HeroPurpleAnim1, ContentData.HeroPurpleAnim2 }, ContentData.fontscore) { Text = Strings.record, Score = "0" });
            ScoreHeroList.Add(new HeroWithText(new Point(395, 580), ContentData.HeroBlue, new List<Texture2D[]>() { ContentData.HeroBlueAnim1, ContentData.HeroBlueAnim2, ContentData.HeroBlueAnim3 }, ContentData.fontscore) { Text = Strings.record, Score = "0" });
        }

        private void Gf_OnPremove(UndoGameSaveData data)
        {
            undo = data;
            // With fewer than 10 free cells left, an interstitial ad is preloaded, so FinishScreen
            // has one ready to show.
            if (gf.GetFreeCellCount() < 10)
                ((Activity1)Game.Activity).PreloadInterstitialAd();
        }

        public MemoryStream _saveScore()
        {
            return gf._saveScore();
        }

        public bool _LoadScore(MemoryStream memoryStream)
        {
            // Only queues the stream and always returns true. The stream is applied in
            // OnActivateScreen, and only on an activation that rebuilds the field.
            msLoadScore = memoryStream;
            loadscore = true;
            return true;
        }

        public MemoryStream SaveNextIds()
        {
            return gf.SaveNextIds();
        }

        public void _LoadNextIds(MemoryStream ms)
        {
            msLoadNextIds = ms;
            loadnextids = true;
        }

        public MemoryStream Save()
        {
            return gf._save();
        }

        public void Load(MemoryStream ms)
        {
            // Setting load forces the next activation to rebuild the field, even when the previous
            // screen was not MainScreen.
            this.ms = ms;
            load = true;
        }

        public override void Draw(GameTime gameTime)
        {
            Commons.SpriteBatch.Begin();

            gm.Draw(gameTime, Commons.SpriteBatch);
            gf.Draw(gameTime, Commons.SpriteBatch);

            var size = ContentData.font_howto.MeasureString(Strings.next_color);

            Commons.SpriteBatch.DrawString(ContentData.font_howto, Strings.next_color,
                new Vector2(Commons.ScreenSize.Center.X - size.X / 2, 0), Color.White);

            //DrawFutureColors
            for (int i = 0; i < gf._nextid.Length; i++)
            {
                // Example: for three ids, tile width 28 and a screen center of 240, the tiles
                // start at 198, 226 and 254, so the 84-pixel row is centered on 240.
                nextcolorsize.X = (int)(Commons.ScreenSize.Center.X -
                                      nextcolorsize.Width * 1.5f +
                                      nextcolorsize.Width * i);
                // The measured caption height is used as the top, so the row sits just below the
                // caption.
                nextcolorsize.Y = (int)size.Y;

                // Next ids are 1-based, hence the minus one when indexing Colors.
                Commons.SpriteBatch.Draw(ContentData.tile,
                    nextcolorsize,
                    gf.Colors[gf._nextid[i] - 1]);
            }

            RecordHeroList[recordherotodraw].Draw(Commons.SpriteBatch, gameTime);
            ScoreHeroList[scoreherotodraw].Draw(Commons.SpriteBatch, gameTime);

            Commons.SpriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// The OnActivate method is called when the Screen is activated.
        /// </summary>
        public override bool OnActivateScreen()
        {
            // Coming back from MainScreen always starts a new field and drops the current game.
            // Returning from any other screen keeps the current field and its undo snapshot.
            if ((ScreenManager.GetPreviousScreenName() == "MainScreen") || load == true)
            {
                gf = new ColorLines_GameField(9, 9, null, ContentData.cell, new Rectangle(0, 100, 480, 480));
                gf.OnScoreChanged += Gf_OnScoreChanged;
                gf.OnGameFinish += Gf_OnGameFinish;
                gf.OnPremove += Gf_OnPremove;
                // The snapshot belongs to the old field, so undo starts empty on the new one.
                undo = null;
                if (load == true)
                {
                    gf._Load(ms);
                    load = false;
                    ms = null;
                }

                // Score and next-id streams are applied only inside this branch, after the field
                // layout is loaded. They therefore stay queued until an activation that rebuilds
                // the field.
                if (loadscore == true)
                {
                    gf._LoadScore(msLoadScore);
                    loadscore = false;
                    msLoadScore = null;
                }

                if (loadnextids == true)
                {
                    gf.LoadNextIds(msLoadNextIds);
                    loadnextids = false;
                    msLoadNextIds = null;
                }
            }

            GenGUI();

            // Reads the same record file that FinishScreen writes: its first 8 bytes as an Int64,
            // or 0 when the file is missing.
            long Record = 0;
            string recfilename = "record.sav";

            if (FileSystemUtils.IsFileExist(recfilename) == true)
            {
                using (MemoryStream ms = FileSystemUtils.load(recfilename))
                {
                    MemoryStream memoryStream = new MemoryStream();

                    ms.WriteTo(memoryStream);
                    memoryStream.Position = 0;
                    BinaryReader reader = new BinaryReader(memoryStream);

                    ms.Position = 0;

                    Record = reader.ReadInt64();
                }
            }

            // There are three heroes. The record and score widgets pick different ones, and
            // with three of them the retry loop ends quickly.
            recordherotodraw = Commons.r.Next(RecordHeroList.Count);
            RecordHeroList[recordherotodraw].Text = Strings.record;
            RecordHeroList[recordherotodraw].Score = Record.ToString();

            do
            {
                scoreherotodraw = Commons.r.Next(ScoreHeroList.Count);
            } while (recordherotodraw == scoreherotodraw);

            ScoreHeroList[scoreherotodraw].Text = Strings.score;
            // The score hero starts from the field's own score rather than from GameResults.
            ScoreHeroList[scoreherotodraw].Score = gf.GetScore.ToString();
            return base.OnActivateScreen();
        }

        /// <summary>
        /// Only switches screens. FinishScreen reads the score from GameResults, which
        /// Gf_OnScoreChanged keeps current.
        /// </summary>
        private void Gf_OnGameFinish(long FinalScore)
        {
            ScreenManager.ActivateScreenByName("FinishScreen");
        }

        /// <summary>
        /// Rebuilt on every activation. The menu button sits top-left and the undo button top-right
        /// in a stretched container, both 180 by 50 with a 15-pixel vertical margin.
        /// </summary>
        private void GenGUI()
        {
            gm = new GuiManager(Commons.ScreenSize);

            tb = new TextBlock();
            tb.VAlignment = GuiAlignment.Near;
            tb.TextColor = Color.White;
            tb.Font = ContentData.fontscore;
            tb.Text = "0";

            var button = new ContentButtonWithText()
            {
                NormalDrawable = new TextureDrawable(ContentData.button),
                ClickedDrawable = new TextureDrawable(ContentData.buttondown),
                Font = ContentData.fontscore,
                TextColor = Color.Black,
                VAlignment = GuiAlignment.Near,
                HAlignment = GuiAlignment.Near,
                Height = 50,
                Width = 180,
                MarginVert = MarginVert,
            };
            button.Text = Strings.menu;
            button.Click += Button_Click;

            var buttonundo = new ContentButtonWithText()
            {
                NormalDrawable = new TextureDrawable(ContentData.button),
                ClickedDrawable = new TextureDrawable(ContentData.buttondown),
                Font = ContentData.fontscore,
                TextColor = Color.Black,
                VAlignment = GuiAlignment.Near,
                HAlignment = GuiAlignment.Far,
                Height = 50,
                Width = 180,
                MarginVert = MarginVert,
            };
            buttonundo.Text = Strings.undo;
            buttonundo.Click += Buttonundo_Click;


            var gacont = new GuiContainer();
            gacont.VAlignment = GuiAlignment.Stretch;
            gacont.HAlignment = GuiAlignment.Stretch;

            gacont.AddElement(button);
            gacont.AddElement(buttonundo);

            gm.RootElement = gacont;
        }

        private void Buttonundo_Click(object sender, EventArgs e)
        {
            // Undo is one step deep. The snapshot is cleared after use, so another press does
            // nothing until the field raises the next premove.
            if (undo != null)
            {
                gf.LoadUndo(undo);
                // Refreshes the score hero from the restored field. GameResults is not touched
                // here.
                ScoreHeroList[scoreherotodraw].Score = gf.GetScore.ToString();
                undo = null;
            }
        }

        private void Button_Click(object sender, EventArgs e)
        {
            ScreenManager.ActivateScreenByName("MainScreen");
        }

        private void Gf_OnScoreChanged(long Score)
        {
            // Keeps GameResults in step with the field, so FinishScreen can show and compare the
            // latest score.
            GameResults.Score = Score;
            ScoreHeroList[scoreherotodraw].Score = Score.ToString();
        }

        /// <summary>
        /// The OnDeactivate method is called when the Screen is deactivated.
        /// </summary>
        public override void OnDeactivateScreen()
        {
            base.OnDeactivateScreen();
        }

        /// <summary>
        /// The Remove method is called when the Screen is removed.
        /// </summary>
        public override void Remove()
        {
            base.Remove();
        }

        /// <summary>
        /// The Update method is called every frame.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            gf.Update(gameTime);
            gm.Update(gameTime);
            RecordHeroList[recordherotodraw].Update(gameTime);
            ScoreHeroList[scoreherotodraw].Update(gameTime);

            // Both mouse checks run every frame, so a press and a release seen in the same frame
            // reach the field in down-then-up order.
            if (InputManager.IsMouseDown)
            {
                gf.MouseDown(InputManager.MousePosition);
            }

            if (InputManager.IsMouseUp)
            {
                gf.MouseUp(InputManager.MousePosition);
            }

            base.Update(gameTime);
        }
    }
}
