using System;
using Microsoft.Xna.Framework;

namespace PhantomEngine2D.GUI
{
    /// <summary>
    /// Lines its children up from the start of its bounds along Orientation. Each child gets a
    /// slot as long as its size plus its margins on that axis and as wide as the panel across,
    /// where its own alignment places it. Its content size is the sum along and the largest
    /// across.
    /// </summary>
    public class StackPanel : GuiContainer
    {
        public GuiOrientation Orientation { get; set; } = GuiOrientation.Vertical;

        public override Point Measure()
        {
            int along = 0;
            int across = 0;
            foreach (GuiElement element in Elements)
            {
                Point outer = element.OuterSize;
                if (Orientation == GuiOrientation.Vertical)
                {
                    along += outer.Y;
                    across = Math.Max(across, outer.X);
                }
                else
                {
                    along += outer.X;
                    across = Math.Max(across, outer.Y);
                }
            }
            return Orientation == GuiOrientation.Vertical ? new Point(across, along) : new Point(along, across);
        }

        protected override void ArrangeElements()
        {
            Rectangle bounds = Bounds;
            int cursor = Orientation == GuiOrientation.Vertical ? bounds.Y : bounds.X;
            foreach (GuiElement element in Elements)
            {
                Point outer = element.OuterSize;
                if (Orientation == GuiOrientation.Vertical)
                {
                    element.Arrange(new Rectangle(bounds.X, cursor, bounds.Width, outer.Y));
                    cursor += outer.Y;
                }
                else
                {
                    element.Arrange(new Rectangle(cursor, bounds.Y, outer.X, bounds.Height));
                    cursor += outer.X;
                }
            }
        }
    }
}
