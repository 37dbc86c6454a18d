/*
 * Runs the game loop on a fixed 480×800 virtual canvas: each frame is drawn into an off-screen
 * render target of that size and then scaled, with letterboxing, onto the real back buffer.
 * Initialize publishes the device, content and sprite batch through Commons. LoadContent loads
 * assets and marks the screens for creation, and the next Update builds them and either restores a
 * saved game or opens the main screen. Releasing Back saves the game in progress to three
 * isolated-storage files when the game screen is active, and the next start reads and deletes
 * those files.
 */
using Android.OS;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PhantomEngine2D.InputManagers;
using PhantomEngine2D.ScreenManager;
using System;

using Color_Lines.screens.GameScreen;
using Color_Lines.screens.MainScreen;
using Color_Lines.screens.HowToScreen;
using Color_Lines.screens.FinishScreen;


namespace Color_Lines
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class Game1 : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        Viewport virtViewport = new Viewport(0, 0, virtWidth, virtHeight);

        RenderTarget2D rt;
        /// <summary>
        /// The area of the real back buffer where the scaled canvas is drawn, centred with black
        /// bars along the spare axis.
        /// </summary>
        Rectangle virtualscreen;
        Rectangle realscreensize;
        const int virtWidth = 480 * 1;
        const int virtHeight = 800 * 1;
        int realscreenheight;
        int realscreenwidth;
        Viewport realViewport;
        /// <summary>
        /// LoadContent sets this and GenScreens clears it, so the screens are built only once, on
        /// the first Update after content is loaded.
        /// </summary>
        bool genscreen = false;


        /// <summary>
        /// Isolated-storage names for the saved board, the score and the next ids. _OnExiting
        /// writes these files, and GenScreens reads and then deletes them.
        /// </summary>
        const string savefn = "save.sav";
        const string scorefn = "score.sav";
        const string NextIdsfn = "nextids.sav";

        /// <summary>
        /// Back button state from the previous Update, compared with the current state so that exit
        /// happens on release.
        /// </summary>
        ButtonState backprevbuttonState=ButtonState.Released;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // 333333 ticks is about 33.3 ms, so with a fixed time step Update runs roughly 30
            // times per second.
            TargetElapsedTime = TimeSpan.FromTicks(333333);

            // Extend battery life under lock.
            IsFixedTimeStep = true;
            InactiveSleepTime = TimeSpan.FromSeconds(1);


            graphics.IsFullScreen = true;
            graphics.SynchronizeWithVerticalRetrace = true;
            graphics.ApplyChanges();
            graphics.SupportedOrientations = DisplayOrientation.Portrait;

            // Any change of window size recomputes the letterbox rectangle and the input offsets
            // and scale.
            Window.ClientSizeChanged += Window_ClientSizeChanged;

           

        }
      

        private void Window_ClientSizeChanged(object sender, EventArgs e)
        {
            this.ResetViewport(virtWidth, virtHeight);

        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Commons must be filled before base.Initialize, because that call runs LoadContent,
            // which loads assets through Commons.Content.
            Commons.Game = this;
            Commons.Content = this.Content;
            Commons.GraphicsDevice = this.graphics.GraphicsDevice;
            Commons.SpriteBatch = new SpriteBatch(this.graphics.GraphicsDevice);
            Commons.GraphicsDeviceManager = graphics;

            InputManager.Initialize();

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

         

            Commons.LoadLang();
            this.ResetViewport(virtWidth, virtHeight);
            // Render target at the virtual resolution; Draw clears and redraws it on every active
            // frame.
            rt = new RenderTarget2D(graphics.GraphicsDevice, virtWidth, virtHeight, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PlatformContents);

            ContentData.LoadData(Commons.Content);

            // The screens are not built here; GenScreens builds them on the next Update.
            genscreen = true;
        }
        /// <summary>
        /// Fits the virtual canvas into the back buffer while keeping its 480:800 aspect, first
        /// trying full height and falling back to full width when full height is too wide. Example
        /// on a 1080×1920 buffer: full height gives width 1920·480/800 = 1152, which is more than
        /// 1080, so it fits width at 1080×1800 with scale 480/1080 ≈ 0.444, shiftx 0 and shifty
        /// (1920−1800)/2 = 60. The parameters shadow the class constants of the same names.
        /// </summary>
        private void ResetViewport(int virtWidth, int virtHeight)
        {
            realscreensize = new Rectangle(0, 0, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight);
            Commons.ScreenSize = new Rectangle(0, 0, virtWidth, virtHeight);
            virtViewport = new Viewport(0, 0, virtWidth, virtHeight);
            // The real viewport is captured here so that Draw can restore it after drawing at the
            // virtual size.
            realViewport = GraphicsDevice.Viewport;

            realscreenwidth = GraphicsDevice.PresentationParameters.BackBufferWidth;
            realscreenheight = GraphicsDevice.PresentationParameters.BackBufferHeight;

            virtualscreen = new Rectangle(0, 0, (int)(((double)realscreenheight * virtWidth) / virtHeight), realscreenheight);

            double resizecof = ((double)virtHeight) / realscreenheight;
            if (realscreenwidth < virtualscreen.Width)
            {
                virtualscreen = new Rectangle(0, 0, realscreenwidth, (int)(((double)realscreenwidth * virtHeight) / virtWidth));
                resizecof = ((double)virtWidth) / realscreenwidth;
            }
            int shifty = (realscreenheight - virtualscreen.Height) / 2;
            int shiftx = (realscreenwidth - virtualscreen.Width) / 2;

            virtualscreen.Y = shifty;
            virtualscreen.X = shiftx;

            // InputManager receives the same offset and scale factor used to place the drawn
            // canvas.
            InputManager.shifty = shifty;
            InputManager.shiftx = shiftx;
            InputManager.resize = resizecof;

        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// game-specific content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Builds the four screens and chooses the starting one when genscreen is set; every later
        /// call does nothing.
        /// </summary>
        void GenScreens()
        {
            if (genscreen)
            {

                GameScreen gameScreen = new GameScreen();


                ScreenManager.AddScreen(gameScreen);
                ScreenManager.AddScreen(new MainScreen());
                ScreenManager.AddScreen(new HowToScreen());
                ScreenManager.AddScreen(new FinishScreen());


                // _OnExiting writes the main save only from the game screen. Each file is deleted
                // right after it is read, so the restore happens once, and the score and next-id
                // files are read only when the main save exists.
                if (FileSystemUtils.IsFileExist(savefn))
                {
                    var saveMemory = FileSystemUtils.load(savefn);
                    gameScreen.Load(saveMemory);
                    FileSystemUtils.DeleteFile(savefn);

                    if (FileSystemUtils.IsFileExist(scorefn))
                    {
                        var scoreMemory = FileSystemUtils.load(scorefn);
                        gameScreen._LoadScore(scoreMemory);
                        FileSystemUtils.DeleteFile(scorefn);
                    }

                    if (FileSystemUtils.IsFileExist(NextIdsfn))
                    {
                        var nextmemory = FileSystemUtils.load(NextIdsfn);
                        gameScreen._LoadNextIds(nextmemory);
                        FileSystemUtils.DeleteFile(NextIdsfn);
                    }

                    ScreenManager.ActivateScreenByName("GameScreen");
                }
                else
                {
                    ScreenManager.ActivateScreenByName("MainScreen");
                }

                // ScreenManager.Initialize runs only after all screens have been added and one has
                // been activated.
                ScreenManager.Initialize();

                genscreen = false;
            }
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
       
            // Allows the game to exit
            var g=Microsoft.Xna.Framework.Input.GamePad.GetState(PlayerIndex.One);

            // Acts on the release of Back, when it was Pressed last frame and is Released now, so
            // one press triggers exit once.
            if (g.Buttons.Back == ButtonState.Released && backprevbuttonState == ButtonState.Pressed)
            {
                // Any error while saving is swallowed, so the exit still goes ahead.
                try
                {
                    _OnExiting();
                }
                catch (Exception)
                {
                }
                this.Exit();
                // After Exit, the Android process is killed outright.
                Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
            }
            backprevbuttonState = g.Buttons.Back;

            

            GenScreens();


            if (this.IsActive)
            {
              

                InputManager.Update(gameTime);
                ScreenManager.Update(gameTime);
           
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            if (IsActive)
            {

                {

                    // First pass: draw all screens into rt at the virtual size.
                    graphics.GraphicsDevice.SetRenderTarget(rt);
                    GraphicsDevice.Clear(Color.Black);
                    GraphicsDevice.Viewport = virtViewport;

                  
                    ScreenManager.Draw(gameTime);


                    // Second pass: switch to the back buffer and stretch rt into virtualscreen, so
                    // the cleared black shows as bars around it.
                    graphics.GraphicsDevice.SetRenderTarget(null);
                    GraphicsDevice.Clear(Color.Black);
                    GraphicsDevice.Viewport = realViewport;

                    // Opaque blending copies rt as it is, and anisotropic clamp filtering smooths
                    // the scaling without sampling past rt's edges.
                    Commons.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.AnisotropicClamp, DepthStencilState.Default, RasterizerState.CullNone, null, null);
                    Commons.SpriteBatch.Draw(rt, virtualscreen, Color.White);


                    Commons.SpriteBatch.End();

                }
             

            }
            base.Draw(gameTime);
        }

       /// <summary>
       /// Saves only while the game screen is active. Each file is deleted and then rewritten with
       /// the board, score and next-id streams that GameScreen returns.
       /// </summary>
       public void _OnExiting()
        {
            if (ScreenManager.ActiveScreen != null && ScreenManager.ActiveScreen.Name == "GameScreen")
            {
                GameScreen gameScreen = (GameScreen)ScreenManager.ActiveScreen;

                FileSystemUtils.DeleteFile(savefn);
                FileSystemUtils.Save(gameScreen.Save(), savefn);

                FileSystemUtils.DeleteFile(scorefn);
                FileSystemUtils.Save(gameScreen._saveScore(), scorefn);

                FileSystemUtils.DeleteFile(NextIdsfn);
                FileSystemUtils.Save(gameScreen.SaveNextIds(), NextIdsfn);
            }
        }
    }
}
