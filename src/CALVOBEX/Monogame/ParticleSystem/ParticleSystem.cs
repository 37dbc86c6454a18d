using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace CALVOBEX.Monogame.ParticleSystem
{
    /// <summary>
    /// A particle system configured entirely through its constructor. Colours are drawn
    /// non-premultiplied, so it blends with BlendState.NonPremultiplied.
    /// </summary>
    public class ParticleSystem : ParticleSystemBase
    {
        /// <summary>
        /// Colours are picked at random from baseColorArray. A sparkleAngle of -1 gives each
        /// directional particle a random direction; sparkleBaseWidth, sparkleInterval and
        /// sparkleMaxSizeMultiplier only matter when isDirectional is true.
        /// </summary>
        public ParticleSystem(int howManyEffects, Texture2D texture,
            int minNumParticles, int maxNumParticles,
            float minLifeTime, float maxLifeTime,
            float minInitialSpeed, float maxInitialSpeed,
            float minAcceleration, float maxAcceleration,
            float minRotationSpeed, float maxRotationSpeed,
            float minScale, float maxScale,
            bool isDirectional, Color[] baseColorArray, float sparkleAngle, float alpha,
            float sparkleBaseWidth, float sparkleInterval, float sparkleMaxSizeMultiplier,
            float glitter)
            : base(howManyEffects, texture)
        {
            this.minNumParticles = minNumParticles;
            this.maxNumParticles = maxNumParticles;
            this.minLifeTime = minLifeTime;
            this.maxLifeTime = maxLifeTime;
            this.minInitialSpeed = minInitialSpeed;
            this.maxInitialSpeed = maxInitialSpeed;
            this.minAcceleration = minAcceleration;
            this.maxAcceleration = maxAcceleration;
            this.minRotationSpeed = minRotationSpeed;
            this.maxRotationSpeed = maxRotationSpeed;
            this.minScale = minScale;
            this.maxScale = maxScale;

            IsDirectional = isDirectional;
            BaseColorArray = baseColorArray;
            SparkleAngle = sparkleAngle;
            Alpha = alpha;
            SparkleBaseWidth = sparkleBaseWidth;
            SparkleInterval = sparkleInterval;
            SparkleMaxSizeMultiplier = sparkleMaxSizeMultiplier;
            Glitter = glitter;
        }

        /// <summary>
        /// A single colour and no sparkle: the angle, base width, interval and size multiplier
        /// are all 0 and there is no colour array.
        /// </summary>
        public ParticleSystem(int howManyEffects, Texture2D texture,
            int minNumParticles, int maxNumParticles,
            float minLifeTime, float maxLifeTime,
            float minInitialSpeed, float maxInitialSpeed,
            float minAcceleration, float maxAcceleration,
            float minRotationSpeed, float maxRotationSpeed,
            float minScale, float maxScale,
            bool isDirectional, Color baseColor, float alpha, float glitter)
            : this(howManyEffects, texture, minNumParticles, maxNumParticles,
                minLifeTime, maxLifeTime, minInitialSpeed, maxInitialSpeed,
                minAcceleration, maxAcceleration, minRotationSpeed, maxRotationSpeed,
                minScale, maxScale, isDirectional, null, 0f, alpha, 0f, 0f, 0f, glitter)
        {
            BaseColor = baseColor;
        }

        protected override void InitializeConstants()
        {
            // Everything else comes from the constructor; the colours are not premultiplied.
            blendState = BlendState.NonPremultiplied;
        }
    }
}
