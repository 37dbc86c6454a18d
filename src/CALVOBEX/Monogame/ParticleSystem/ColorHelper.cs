using Microsoft.Xna.Framework;


namespace CALVOBEX.Monogame.ParticleSystem
{
    /// <summary>
    /// Colour helpers for the particle systems.
    /// </summary>
    public static class ColorHelper
    {
        /// <summary>
        /// The colour's RGB with the given alpha (0–1), not premultiplied, built the same way as
        /// ParticleSystemBase's BaseColor branch, so it suits BlendState.NonPremultiplied.
        /// </summary>
        public static Color FromColor(Color color, float alpha)
        {
            return new Color(color.R / 255f, color.G / 255f, color.B / 255f, alpha);
        }
    }
}
