using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PhantomEngine2D.GUI
{
    /// <summary>
    /// A text drawn from the top left of its bounds. Its content size is the font's
    /// MeasureString of the text, newlines included, rounded up.
    /// </summary>
    public class TextBlock : GuiElement
    {
        public string Text { get; set; }
        public SpriteFont Font { get; set; }
        public Color TextColor { get; set; } = Color.White;

        public override Point Measure()
        {
            if (Font == null || string.IsNullOrEmpty(Text))
            {
                return Point.Zero;
            }
            Vector2 size = Font.MeasureString(Text);
            return new Point((int)Math.Ceiling(size.X), (int)Math.Ceiling(size.Y));
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (Font != null && !string.IsNullOrEmpty(Text))
            {
                spriteBatch.DrawString(Font, Text, new Vector2(Bounds.X, Bounds.Y), TextColor);
            }
        }
    }
}
