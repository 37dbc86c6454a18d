using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace PhantomEngine2D.Helpers
{
    /// <summary>
    /// Loads the frames of an animation, built by the content pipeline as name_00, name_01 and so
    /// on.
    /// </summary>
    public static class AnimationLoader
    {
        public static Texture2D[] Load(ContentManager content, string name, int count)
        {
            Texture2D[] frames = new Texture2D[count];
            for (int i = 0; i < count; i++)
            {
                frames[i] = content.Load<Texture2D>(name + "_" + i.ToString("00"));
            }
            return frames;
        }
    }
}
