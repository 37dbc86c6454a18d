using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PhantomEngine2D.InputManagers;

namespace PhantomEngine2D.GUI
{
    /// <summary>
    /// A button drawn with a texture stretched over its bounds; its content size is the normal
    /// texture's size. A press that starts inside it shows ClickedDrawable until the press ends,
    /// and raises Click if it ends inside too. A release elsewhere only cancels the press.
    /// </summary>
    public class ContentButton : GuiElement
    {
        private bool pressed;

        public TextureDrawable NormalDrawable { get; set; }
        public TextureDrawable ClickedDrawable { get; set; }

        public event EventHandler Click;

        public override Point Measure()
        {
            return NormalDrawable == null ? Point.Zero : NormalDrawable.Size;
        }

        public override void Update(GameTime gameTime)
        {
            if (InputManager.IsMouseDown)
            {
                pressed = Bounds.Contains(InputManager.MousePosition);
            }
            else if (InputManager.IsMouseUp)
            {
                bool clicked = pressed && Bounds.Contains(InputManager.MousePosition);
                pressed = false;
                if (clicked && Click != null)
                {
                    Click(this, EventArgs.Empty);
                }
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            TextureDrawable drawable = (pressed && ClickedDrawable != null) ? ClickedDrawable : NormalDrawable;
            if (drawable != null)
            {
                drawable.Draw(spriteBatch, Bounds);
            }
        }
    }
}
