using Microsoft.Xna.Framework;


namespace CALVOBEX.Monogame.ParticleSystem
{
    /// <summary>
    /// One pooled particle. ParticleSystemBase reuses instances, so Initialize overwrites every
    /// value that describes the motion and Reset only switches the particle off.
    /// </summary>
    public class Particle
    {
        public bool Active;

        public Vector2 position;
        public float rotation;
        public float scale;

        /// <summary>
        /// Seconds the particle lives; it goes inactive once timeSinceStart reaches this.
        /// </summary>
        public float lifetime;
        public float timeSinceStart;

        // Set by ParticleSystemBase on directional spawns and advanced in its Draw.
        public float SparkleTimer;
        public float SparkleInterval;

        private Vector2 velocity;
        private Vector2 acceleration;
        private float rotationSpeed;

        /// <summary>
        /// Starts the particle at age 0 with no rotation. The sparkle values are left alone,
        /// because the system sets them before calling this.
        /// </summary>
        public void Initialize(Vector2 position, Vector2 velocity, Vector2 acceleration,
            float lifetime, float scale, float rotationSpeed)
        {
            this.position = position;
            this.velocity = velocity;
            this.acceleration = acceleration;
            this.lifetime = lifetime;
            this.scale = scale;
            this.rotationSpeed = rotationSpeed;

            rotation = 0f;
            timeSinceStart = 0f;
            Active = true;
        }

        /// <summary>
        /// Moves by the current velocity, then applies the acceleration to it, spins, and ages by
        /// the given seconds.
        /// </summary>
        public void Update(float seconds)
        {
            position += velocity * seconds;
            velocity += acceleration * seconds;
            rotation += rotationSpeed * seconds;
            timeSinceStart += seconds;

            if (timeSinceStart >= lifetime)
                Active = false;
        }

        public void Reset()
        {
            Active = false;
        }

        /// <summary>
        /// Same as ParticleSystemBase.RandomBetween: a value in [min, max) from the shared generator.
        /// </summary>
        public static float RandomBetween(float min, float max)
        {
            return ParticleSystemBase.RandomBetween(min, max);
        }
    }
}
