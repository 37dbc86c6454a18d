/*
 * Shows an idle sprite that waits for an interval counted in milliseconds, then plays one randomly
 * chosen animation from those added and goes back to waiting. While an animation plays, it is
 * drawn instead of the base sprite.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PhantomEngine2D.BaseObjects;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Color_Lines.gamefield
{
    class Hero : BaseObject
    {
        int _interval;
        public int Interval
        {
            get { return _interval; }
            set
            {
                _interval = value;
                // Starts the counter at a random multiple of 250 below the interval, which
                // staggers the first animation; 10000 gives one of 0, 250, ..., 9750.
                _curinterval = r.Next(value / 250) * 250;
            }
        }


        private List<HeroAnimation> animations = new List<HeroAnimation>();
        static Random r = new Random();
        int _curinterval;
        public Hero(int XPos, int YPos, Texture2D texture, int width, int height) : base(XPos, YPos, texture, width, height)
        {
            Interval = 10000;
        }
        public void AddAnimation(Texture2D[] anim)
        {
            HeroAnimation an = new HeroAnimation((int)Pos.X, (int)Pos.Y, anim, width, height);
            animations.Add(an);
        }
        HeroAnimation m;
        public override Vector2 Pos
        {

            get => base.Pos;
            set
            {
                // Moves every animation along with the hero, so each one plays where the sprite
                // stands.
                if (animations.Count > 0)
                {
                    foreach (HeroAnimation o in animations)
                    {
                        o.Pos = value;
                    }
                }
                base.Pos = value;

            }
        }
        public override void Update(GameTime gameTime)
        {

            // Counts elapsed milliseconds up to the interval, then starts one random animation and
            // updates it until Finished, after which the wait restarts from 0.
            if (_curinterval < _interval)
            {
                _curinterval += gameTime.ElapsedGameTime.Milliseconds;
            }
            else
            {
                if (m != null)
                {
                    m.Update(gameTime);
                    if (m.Finished)
                    {
                        m = null;
                        _curinterval = 0;
                    }
                }
                else if (animations.Count > 0)
                {

                    m = animations[r.Next(animations.Count)];
                    m.StartAnimation();

                }
            }
            base.Update(gameTime);
        }
        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (m != null)
            {
                m.Draw(spriteBatch, gameTime);
            }
            else
                base.Draw(spriteBatch, gameTime);
        }
    }
}
