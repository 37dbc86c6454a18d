using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PhantomEngine2D.GUI
{
    /// <summary>
    /// Holds children that are each placed in the container's whole bounds by their own
    /// alignment. Its content size is the largest child's size with margins.
    /// </summary>
    public class GuiContainer : GuiElement
    {
        protected readonly List<GuiElement> Elements = new List<GuiElement>();

        public void AddElement(GuiElement element)
        {
            Elements.Add(element);
        }

        public override Point Measure()
        {
            Point size = Point.Zero;
            foreach (GuiElement element in Elements)
            {
                Point outer = element.OuterSize;
                size = new Point(Math.Max(size.X, outer.X), Math.Max(size.Y, outer.Y));
            }
            return size;
        }

        public override void Arrange(Rectangle area)
        {
            base.Arrange(area);
            ArrangeElements();
        }

        /// <summary>
        /// Places the children once Bounds is set: each one in the whole of Bounds.
        /// </summary>
        protected virtual void ArrangeElements()
        {
            foreach (GuiElement element in Elements)
            {
                element.Arrange(Bounds);
            }
        }

        /// <summary>
        /// Goes over a copy of the children, since a Click handler raised from here may change
        /// them.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            foreach (GuiElement element in Elements.ToArray())
            {
                element.Update(gameTime);
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (GuiElement element in Elements)
            {
                element.Draw(gameTime, spriteBatch);
            }
        }
    }
}
