using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PhantomEngine2D.GUI
{
    /// <summary>
    /// A texture that draws stretched over whatever rectangle it is given.
    /// </summary>
    public class TextureDrawable
    {
        public TextureDrawable(Texture2D texture)
        {
            Texture = texture;
        }

        public Texture2D Texture { get; set; }

        /// <summary>
        /// The texture's own size in pixels, or zero when there is no texture.
        /// </summary>
        public Point Size
        {
            get { return Texture == null ? Point.Zero : new Point(Texture.Width, Texture.Height); }
        }

        public void Draw(SpriteBatch spriteBatch, Rectangle rectangle)
        {
            if (Texture != null)
            {
                spriteBatch.Draw(Texture, rectangle, Color.White);
            }
        }
    }
}
