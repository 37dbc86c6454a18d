using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PhantomEngine2D.GUI
{
    /// <summary>
    /// Owns one element tree laid out in a fixed area. The tree is laid out when RootElement is
    /// set, so a screen sets it once the tree is built. Draw goes into the sprite batch the
    /// caller has already begun.
    /// </summary>
    public class GuiManager
    {
        private readonly Rectangle area;
        private GuiElement rootElement;

        public GuiManager(Rectangle area)
        {
            this.area = area;
        }

        public GuiElement RootElement
        {
            get { return rootElement; }
            set
            {
                rootElement = value;
                if (rootElement != null)
                {
                    rootElement.Arrange(area);
                }
            }
        }

        /// <summary>
        /// Lets the elements read the pointer. A Click handler may build a new manager in its
        /// place; this one keeps working on its own tree until it returns.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            GuiElement root = rootElement;
            if (root == null)
            {
                return;
            }
            root.Update(gameTime);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (rootElement != null)
            {
                rootElement.Draw(gameTime, spriteBatch);
            }
        }
    }
}
