using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PhantomEngine2D.GUI
{
    /// <summary>
    /// A ContentButton with a text centred on it. The text does not change the button's size.
    /// </summary>
    public class ContentButtonWithText : ContentButton
    {
        public string Text { get; set; }
        public SpriteFont Font { get; set; }
        public Color TextColor { get; set; } = Color.Black;

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
            if (Font != null && !string.IsNullOrEmpty(Text))
            {
                Vector2 size = Font.MeasureString(Text);
                // Rounded to whole pixels so the text is not drawn blurred.
                Vector2 position = new Vector2((int)(Bounds.Center.X - size.X / 2), (int)(Bounds.Center.Y - size.Y / 2));
                spriteBatch.DrawString(Font, Text, position, TextColor);
            }
        }
    }
}
