using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace CALVOBEX.Monogame.ParticleSystem
{
    /// <summary>
    /// Turns a system into a flame: directional emission across a base width, at an angle that
    /// sways by up to the flicker on each application, with initial speeds in a set range.
    /// ParticleSystemHost applies it on every update while the system is enabled.
    /// </summary>
    public class fxFlame : GxParticleEffect
    {
        private readonly float baseWidth;
        private readonly float flicker;
        private readonly float angle;
        private readonly float minSpeed;
        private readonly float maxSpeed;

        public string Key { get; set; } = "fxFlame";
        public string Name { get; set; } = "Flame";

        /// <summary>
        /// baseWidth is in pixels; flicker and angle are in degrees (-90 points up); the speeds
        /// are in pixels per second.
        /// </summary>
        public fxFlame(float baseWidth, float flicker, float angle, float minSpeed, float maxSpeed)
        {
            this.baseWidth = baseWidth;
            this.flicker = flicker;
            this.angle = angle;
            this.minSpeed = minSpeed;
            this.maxSpeed = maxSpeed;
        }

        /// <summary>
        /// The per-update entry point; the sway is random, so the game time is not needed.
        /// </summary>
        public void ApplyEffect(ParticleSystem particleSystem, GameTime gameTime)
        {
            ApplyEffect(particleSystem, (Texture2D)null);
        }

        /// <summary>
        /// Writes the flame settings into the system. The texture is not used: the system keeps
        /// the one it was built with.
        /// </summary>
        public void ApplyEffect(ParticleSystem particleSystem, Texture2D texture)
        {

            particleSystem.IsDirectional = true;
            particleSystem.SparkleBaseWidth = baseWidth;
            particleSystem.SparkleAngle =
                MathHelper.ToRadians(angle + ParticleSystemBase.RandomBetween(-flicker, flicker));
            particleSystem.minInitialSpeed = minSpeed;
            particleSystem.maxInitialSpeed = maxSpeed;
        }
    }
}
