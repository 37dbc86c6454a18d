/*
 * Keeps a map object that can fade in. When built with fadeIn set, any color assigned through
 * Color is stored fully transparent. Update then raises its opacity over about one second of game
 * time until it reaches the assigned color. IsFading reports whether that ramp is still running.
 */
using PhantomEngine2D.Map2D;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Color_Lines.gamefield
{
    class ActiveObj : ActiveObject
    {
        /// <summary>
        /// Opacity factor that Update raises by the elapsed seconds, from 0 to just past 1.
        /// </summary>
        float transperacy = 0;
        Color endcolor;
        readonly bool fadeIn;
        bool changetrans = true;

        public ActiveObj(bool fadeIn, int X, int Y, Texture2D texture, int width, int height, int id) : base(X, Y, texture, width, height, id)
        {
            endcolor = Color;
            this.fadeIn = fadeIn;
            if (fadeIn == false)
            {
                changetrans = false;
            }
        }

        public bool IsFading
        {
            get { return changetrans; }
        }

        public new Color Color
        {
            get { return _color; }
            set
            {
                if (fadeIn == true)
                {
                    _color = value * 0f;
                }
                else
                {
                    _color = value;
                }
                endcolor = value;
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (fadeIn == true)
            {
                if (changetrans == true)
                {
                    transperacy += gameTime.ElapsedGameTime.Milliseconds / 1000f;

                    // The whole color, alpha included, is scaled. For example, after 500 ms
                    // endcolor is drawn at half strength. The first step past 1 snaps to endcolor
                    // exactly and stops the ramp.
                    _color = endcolor * transperacy;
                    if (transperacy > 1)
                    {
                        _color = endcolor;
                        changetrans = false;
                    }
                }
            }
        }
    }
}
