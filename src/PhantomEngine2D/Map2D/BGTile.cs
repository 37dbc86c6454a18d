/*
 * A concrete Tile with no behaviour of its own; its constructor only forwards its arguments.
 */
using Microsoft.Xna.Framework.Graphics;

namespace PhantomEngine2D.Map2D
{
    public class BGTile : Tile
    {
        public BGTile(int X, int Y, Texture2D[] texture, int width, int height) : base(X, Y, texture, width, height)
        {
        }
    }
}
