/*
 * Holds the textures, fonts and hero animation frame arrays the game draws, as static fields that
 * LoadData fills from the content pipeline. Until LoadData runs, every field is null, so it has to
 * run before any screen draws. Game1.LoadContent calls it only after Game1.Initialize has assigned
 * Commons.Content, which the animation loads depend on.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Color_Lines
{    
    static class ContentData
    {
        public static Texture2D dot;
        public static Texture2D smoke;

        public static Texture2D tile;
        public static Texture2D nexttile;
        public static Texture2D redhightlight;
        public static Texture2D highlightpath;
        public static Texture2D cell;
        public static Texture2D button;
        public static Texture2D buttondown;
        public static Texture2D buttonen;
        public static Texture2D buttonde;
        public static Texture2D buttonuk;

        public static Texture2D mainscreenBG;
        public static SpriteFont fontscore;



        public static Texture2D HeroGreen;
        public static Texture2D HeroPurple;
        public static Texture2D HeroBlue;
        public static SpriteFont font_howto;


        /// <summary>
        /// Each array holds the textures AnimationLoader returns for one hero animation sequence.
        /// Green and purple have two sequences each, and only the blue hero has a third.
        /// </summary>
        public static Texture2D[] HeroGreenAnim1;
        public static Texture2D[] HeroGreenAnim2;
        public static Texture2D[] HeroPurpleAnim1;
        public static Texture2D[] HeroPurpleAnim2;
        public static Texture2D[] HeroBlueAnim1;
        public static Texture2D[] HeroBlueAnim2;
        public static Texture2D[] HeroBlueAnim3;







        /// <summary>
        /// Loads each asset by its path under the content root, which Game1 sets to "Content".
        /// Content.Load throws when an asset is missing, so a wrong path fails here at startup
        /// rather than later when something is drawn.
        /// </summary>
        public static void LoadData(Microsoft.Xna.Framework.Content.ContentManager Content)
        {
            dot = Content.Load<Texture2D>("ParticleSystem\\dot");
            smoke = Content.Load<Texture2D>("ParticleSystem\\smoke");
        
            tile = Content.Load<Texture2D>("GameField\\tile");
            nexttile= Content.Load<Texture2D>("GameField\\nextTile");
            button= Content.Load<Texture2D>("button");
            buttonen = Content.Load<Texture2D>("buttonEn");
            buttonde = Content.Load<Texture2D>("buttonDe");
            buttonuk = Content.Load<Texture2D>("buttonUk");
            buttondown = Content.Load<Texture2D>("buttonDown");
            mainscreenBG = Content.Load<Texture2D>("MainScreen\\bg");
            redhightlight = Content.Load<Texture2D>("GameField\\redhightlight");
            highlightpath = Content.Load<Texture2D>("GameField\\highlightpath");

            cell = Content.Load<Texture2D>("GameField\\cell");

            fontscore = Content.Load<SpriteFont>("fonts\\fontscore");
            font_howto= Content.Load<SpriteFont>("fonts\\font_howto");

            HeroGreen = Content.Load<Texture2D>("GameScreen\\heroGreen\\greenHero");
            HeroPurple = Content.Load<Texture2D>("GameScreen\\heroPurple\\heroPurple");
            HeroBlue = Content.Load<Texture2D>("GameScreen\\heroBlue\\HeroBlue");

            // The animation arrays load through Commons.Content rather than the Content parameter,
            // so Commons.Content must already be assigned. The number after each path is passed to
            // AnimationLoader along with it and differs from one sequence to the next.
            HeroGreenAnim1= PhantomEngine2D.Helpers.AnimationLoader.Load(Commons.Content, "GameScreen\\heroGreen\\AnimEye\\skeleton-AnimEye",19);
            HeroGreenAnim2= PhantomEngine2D.Helpers.AnimationLoader.Load(Commons.Content, "GameScreen\\heroGreen\\AnimUp\\skeleton-AnimUp", 17);
            HeroPurpleAnim1 = PhantomEngine2D.Helpers.AnimationLoader.Load(Commons.Content, "GameScreen\\heroPurple\\AnimLeft\\skeleton-AnimLeft", 22);
            HeroPurpleAnim2 = PhantomEngine2D.Helpers.AnimationLoader.Load(Commons.Content, "GameScreen\\heroPurple\\AnimUp\\skeleton-AnimUp", 36);
            HeroBlueAnim1 = PhantomEngine2D.Helpers.AnimationLoader.Load(Commons.Content, "GameScreen\\heroBlue\\AnimEyeLeft\\skeleton-TopEyeLeft", 29);
            HeroBlueAnim2 = PhantomEngine2D.Helpers.AnimationLoader.Load(Commons.Content, "GameScreen\\heroBlue\\AnimRight\\skeleton-HeroRight", 19);
            HeroBlueAnim3 = PhantomEngine2D.Helpers.AnimationLoader.Load(Commons.Content, "GameScreen\\heroBlue\\AnimTop\\skeleton-Top", 29);


          

        }
    }
}
