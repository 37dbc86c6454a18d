/*
 * Shows the how-to-play page: a text block and an OK button laid out by a GuiManager, above a 9x9
 * demo board that plays itself. OnActivateScreen builds the GUI and the board and starts demo
 * number tutorialnum, and Update drives both. TutorialGameField sets up a pressed ball and waits
 * two seconds before simulating the release. Each score change reported by the board moves the
 * screen on to the other demo, so the two demos alternate while the screen is shown. The OK button
 * returns to the game if the player came from there, otherwise to the main menu.
 */
using Color_Lines.gamefield;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PhantomEngine2D;
using PhantomEngine2D.GUI;
using PhantomEngine2D.Map2D;
using PhantomEngine2D.ScreenManager;
using System;
using System.Linq;

namespace Color_Lines.screens.HowToScreen
{
    class HowToScreen : Screen
    {
        GuiManager gm;
        TutorialGameField TutorialGameField;
        /// <summary>
        /// Index of the demo to run, 0 or 1. It is kept across activations, so reopening the screen
        /// starts with the demo that was showing last.
        /// </summary>
        int tutorialnum = 0;

        /// <summary>
        /// Base vertical margin; the OK button uses six times it, 150 pixels.
        /// </summary>
        readonly int MarginVert = 25;

        public HowToScreen() : base("HowToScreen")
        {

        }

        private void Button_Click(object sender, EventArgs e)
        {
            // Going back to the game only when it was the previous screen keeps an unfinished
            // game; from any other screen the menu is the way back.
            if(ScreenManager.GetPreviousScreenName() == "GameScreen")
            {
                ScreenManager.ActivateScreenByName("GameScreen");
                return;
            }
            ScreenManager.ActivateScreenByName("MainScreen");                
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // The GUI is drawn before the board inside one batch, so the board is painted over the
            // GUI where they overlap.
            Commons.SpriteBatch.Begin();
            gm.Draw(gameTime, Commons.SpriteBatch);
            TutorialGameField.Draw(gameTime, Commons.SpriteBatch);
            Commons.SpriteBatch.End();
        }

        public override bool OnActivateScreen()
        {
            // A new GuiManager and board are built on every activation, replacing the earlier ones
            // and their handlers.
            gm = new GuiManager(Commons.ScreenSize);

            
            // Far vertical alignment puts the button at the bottom of the container, lifted by the
            // margin.
            var okbutton = new ContentButtonWithText()
            {
                NormalDrawable = new TextureDrawable(ContentData.button),
                ClickedDrawable = new TextureDrawable(ContentData.buttondown),
                Font = ContentData.fontscore,
                TextColor = Color.Black,
                VAlignment = GuiAlignment.Far,
                HAlignment = GuiAlignment.Center,
                Height = 60,
                Width = 240,
                MarginVert = MarginVert*6
            };
            okbutton.Text = Strings.ok;
            okbutton.Click += Button_Click;

            var howtotext = new TextBlock()
            {
                Text = Strings.how_to_play_text,
                Font = ContentData.font_howto,
                VAlignment = GuiAlignment.Near,
                HAlignment = GuiAlignment.Center,
                TextColor = Color.White
            };

            GuiContainer container = new GuiContainer();
            container.VAlignment = GuiAlignment.Stretch;
            container.HAlignment = GuiAlignment.Stretch;
            container.AddElement(howtotext);
            container.AddElement(okbutton);

            gm.RootElement = container;


            // No background texture is passed; the board covers the 360x360 area starting at (60,
            // 210), with ContentData.cell as the tile texture.
            TutorialGameField = new TutorialGameField(9, 9, null, ContentData.cell, new Rectangle(60, 210, 360, 360));
            // A score change marks the end of a demo and is the only thing that moves on to the
            // next one.
            TutorialGameField.OnScoreChanged += TutorialGameField_OnScoreChanged; 
            TutorialGameField.MakeTutorial(tutorialnum);
            return base.OnActivateScreen();
        }

        private void TutorialGameField_OnScoreChanged(long Score)
        {
            // Steps from 0 to 1, and from 1 back to 0.
            tutorialnum++;
            if (tutorialnum > 1)
            {
                tutorialnum = 0;
            }
            TutorialGameField.MakeTutorial(tutorialnum);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            gm.Update(gameTime);
            TutorialGameField.Update(gameTime);
        }
    }

    /// <summary>
    /// Demo board that scripts moves on a ColorLines_GameField by calling its mouse handlers with
    /// computed positions instead of waiting for input.
    /// </summary>
    internal class TutorialGameField : ColorLines_GameField
    {
        int tutorialnum;
        /// <summary>
        /// Milliseconds since the current demo was set up.
        /// </summary>
        int timer;
        public TutorialGameField(int XCount, int YCount, Texture2D BgTex, Texture2D BgTileTex, Rectangle rect) : base(XCount, YCount, BgTex, BgTileTex, rect)
        {
          
        }

        public void MakeTutorial(int digit)
        {
            tutorialnum = digit;
            // Empties every cell so each demo starts from a known board.
            for (int x = 0; x < MapSizeInCells.X; x++)
            {
                for (int y = 0; y < MapSizeInCells.Y; y++)
                {
                    DeleteObject(x, y);
                }
            }
            timer = 0;
            if (tutorialnum == 0)
            {
                // The lookup below finds the object added by AddObject(1, 2, 7) at X 2, Y 7, so
                // the last two arguments are the cell. This loop fills row 1 from x 1 to 4 with
                // the value 1.
                for (int i = 1; i < 5; i++)
                {
                    AddObject(1, i, 1);
                }               
                AddObject(1, 2,7);
                AddObject(2, 4, 3);                
                AddObject(3, 3, 6);
                AddObject(5, 7, 3);
                AddObject(6, 6, 4);
                // Presses the ball at (2, 7) by passing its screen centre to MouseDown, as a touch
                // would; First throws if no object is there.
                var obj = activeObjects.Where(o => o.X_On_Map == 2 && o.Y_On_Map == 7).First();
                MouseDown(obj.Rect_In_World.Center);
            }

            if (tutorialnum == 1)
            {
                // Fills the diagonal from (1, 1) to (4, 4) with value 2; the ball at (7, 0), also
                // value 2, is the one pressed below.
                for (int i = 1; i < 5; i++)
                {
                    AddObject(2, i, i);
                }
                AddObject(1, 2, 6);
                AddObject(2, 7, 0);
                AddObject(3, 4, 6);
                AddObject(5, 7, 5);
                AddObject(6, 6, 7);             
                var obj = activeObjects.Where(o => o.X_On_Map == 7 && o.Y_On_Map == 0).First();
                MouseDown(obj.Rect_In_World.Center);
            }
            ismousedown = false;
            NextTiles.Clear();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Adds only the milliseconds component of the frame time, which covers frames shorter
            // than a second.
            timer += gameTime.ElapsedGameTime.Milliseconds;
            // Once the timer passes two seconds, MouseUp is called on every frame until the score
            // change runs MakeTutorial, which sets the timer back to 0.
            if (timer>2000)
            {
                if (tutorialnum == 0)
                {
                    // Map origin plus five tile widths and one tile height, plus one pixel, lands
                    // just inside cell (5, 1), the fifth cell of the row filled at x 1 to 4.
                    var releasepos = new Point(GetMapPosPoint().X + (int)(tilewidth * 5) + 1, GetMapPosPoint().Y + (int)(tileheight * 1) + 1);
                    MouseUp(releasepos);
                }

                if (tutorialnum == 1)
                {
                    // The same sum with five tile heights points into cell (5, 5), the fifth cell
                    // of the diagonal from (1, 1).
                    var releasepos = new Point(GetMapPosPoint().X + (int)(tilewidth * 5) + 1, GetMapPosPoint().Y + (int)(tileheight * 5) + 1);
                    MouseUp(releasepos);
                }
            }
        }
    }
}
