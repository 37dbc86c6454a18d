/*
 * Pairs an animated hero with two centred strings drawn beneath it, and defines a sprite animation
 * that runs once. HeroWithText builds the hero from a texture plus each frame array in anims. It
 * forwards Update and Draw to the hero, and remeasures a string whenever Text or Score is set so
 * that Draw can centre it on pos.X. HeroAnimation plays until its last frame, then waits for
 * StartAnimation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;


namespace Color_Lines.gamefield;

class HeroWithText
{
    readonly Point pos;
    readonly SpriteFont font;

    Hero hero;
    readonly int herosize = 70;
    string _text = ",";
    /// <summary>
    /// Stays zero until Text is set, so the initial comma is drawn starting at pos.X rather than
    /// centred.
    /// </summary>
    Vector2 textsize = Vector2.Zero;
    string _score = "0";
    Vector2 scoretextsize = Vector2.Zero;

    public HeroWithText(Point pos, Texture2D texture, List<Texture2D[]> anims, SpriteFont font)
    {
        // The sprite is shifted left by half of herosize so it sits centred on pos.X; herosize
        // (70) is used for layout only, while the sprite itself is created 60 by 66.
        hero = new Hero(pos.X - herosize / 2, pos.Y, texture, 60, 66);
        foreach (Texture2D[] item in anims)
        {
            hero.AddAnimation(item);
        }
        this.pos = pos;
        this.font = font;
    }


    public string Text
    {
        get { return _text; }
        set
        {
            _text = value;
            textsize = font.MeasureString(_text);
        }
    }
    public string Score
    {
        get { return _score; }
        set
        {
            _score = value;
            scoretextsize = font.MeasureString(_score);
        }
    }
    public void Update(GameTime gameTime)
    {
        hero.Update(gameTime);
    }
    public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
    {
        hero.Draw(spriteBatch, gameTime);

        // Score sits herosize below pos.Y and the text one text-height lower: pos (400,100) with
        // text 80 by 20 gives (360,190).
        var textpos = new Vector2(pos.X - textsize.X / 2, pos.Y + herosize + textsize.Y);
        spriteBatch.DrawString(font, _text, textpos, Color.White);

        var scoretextpos = new Vector2(pos.X - scoretextsize.X / 2, pos.Y + herosize);
        spriteBatch.DrawString(font, _score, scoretextpos, Color.White);

    }
}
class HeroAnimation : PhantomEngine2D.BaseObjects.BaseObject
{

    public bool Finished = false;
    public HeroAnimation(int X, int Y, Texture2D[] texture, int width, int height) : base(X, Y, texture, width, height)
    {

    }
    public void StartAnimation()
    {
        currentFrame = 0;
        Finished = false;
    }
    public override void Update(GameTime gameTime)
    {
        // Once currentFrame reaches Frames - 1, base.Update is skipped until StartAnimation resets
        // it.
        if (currentFrame == Frames - 1) { Finished = true; }
        if (!Finished)
        {
            base.Update(gameTime);
        }
    }
}
