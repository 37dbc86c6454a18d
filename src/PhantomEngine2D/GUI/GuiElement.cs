using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PhantomEngine2D.GUI
{
    /// <summary>
    /// Base of every GUI element. Arrange places the element inside the area it is given by its
    /// alignment on each axis and stores the result in Bounds. A Width or Height of 0 means the
    /// content's own size from Measure. MarginVert is kept free above and below, MarginHoriz left
    /// and right. Alignment is Center unless set.
    /// </summary>
    public abstract class GuiElement
    {
        public GuiAlignment VAlignment { get; set; } = GuiAlignment.Center;
        public GuiAlignment HAlignment { get; set; } = GuiAlignment.Center;
        public int Width { get; set; }
        public int Height { get; set; }
        public int MarginVert { get; set; }
        public int MarginHoriz { get; set; }

        /// <summary>
        /// Where the element was placed by the last layout, margins excluded.
        /// </summary>
        public Rectangle Bounds { get; private set; }

        /// <summary>
        /// The size of the element's content, used where Width or Height is 0.
        /// </summary>
        public abstract Point Measure();

        /// <summary>
        /// Width and Height, with the content size standing in for a 0.
        /// </summary>
        public Point DesiredSize
        {
            get
            {
                Point content = (Width > 0 && Height > 0) ? Point.Zero : Measure();
                return new Point(Width > 0 ? Width : content.X, Height > 0 ? Height : content.Y);
            }
        }

        /// <summary>
        /// The desired size with the margins added on both sides.
        /// </summary>
        public Point OuterSize
        {
            get
            {
                Point size = DesiredSize;
                return new Point(size.X + 2 * MarginHoriz, size.Y + 2 * MarginVert);
            }
        }

        /// <summary>
        /// Sets Bounds inside the area. Containers override this to arrange their children after.
        /// </summary>
        public virtual void Arrange(Rectangle area)
        {
            Point size = DesiredSize;
            int x, width, y, height;
            Place(HAlignment, area.X, area.Width, MarginHoriz, size.X, out x, out width);
            Place(VAlignment, area.Y, area.Height, MarginVert, size.Y, out y, out height);
            Bounds = new Rectangle(x, y, width, height);
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public abstract void Draw(GameTime gameTime, SpriteBatch spriteBatch);

        /// <summary>
        /// Places a length along one axis: Near and Far keep the margin from their edge, Center
        /// centres in the whole length, Stretch fills it less a margin on each side.
        /// </summary>
        private static void Place(GuiAlignment alignment, int start, int length, int margin, int size, out int position, out int result)
        {
            result = size;
            switch (alignment)
            {
                case GuiAlignment.Near:
                    position = start + margin;
                    break;
                case GuiAlignment.Far:
                    position = start + length - margin - size;
                    break;
                case GuiAlignment.Stretch:
                    position = start + margin;
                    result = Math.Max(0, length - 2 * margin);
                    break;
                default:
                    position = start + (length - size) / 2;
                    break;
            }
        }
    }
}
