/*
 * A named screen whose virtual hooks do nothing by default; activation reports success with true,
 * and subclasses override update, draw, deactivation and removal.
 */
namespace PhantomEngine2D.ScreenManager
{
    public class Screen
    {
        internal string Name { get; private set; }
        public Screen(string name)
        {
            Name = name;
        }

        public virtual bool OnActivateScreen()
        {
            return true;
        }

        public virtual void OnDeactivateScreen()
        {
        }

        public virtual void Remove()
        {
        }

        public virtual void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
        }

        public virtual void Draw(Microsoft.Xna.Framework.GameTime gameTime)
        {
        }
    }
}
