/*
 * Keeps a fixed pool of particle objects, spawns bursts from it, and advances and draws the live
 * ones each frame. A subclass fills the min/max tuning fields in InitializeConstants. Initialize
 * must run before AddParticles, Update or Draw, because it allocates the pool from howManyEffects
 * and maxNumParticles. AddParticles reuses inactive slots and turns Enabled and Visible on, and
 * InitializeParticle gives each particle a random speed, acceleration, lifetime, scale and spin
 * within those ranges. Update turns both flags off once no particle is active. Draw works out each
 * particle's alpha, size and color from the fraction of its lifetime that has passed, all inside
 * one SpriteBatch Begin/End pair.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace CALVOBEX.Monogame.ParticleSystem
{
    public abstract class ParticleSystemBase
    {
        #region Fields and Properties

        /// <summary>
        /// Drawing origin passed to SpriteBatch.Draw; the constructor sets it to the texture
        /// centre, so particles scale and rotate about their middle.
        /// </summary>
        private Vector2 origin;

        /// <summary>
        /// Number of bursts that can be live at once; Initialize multiplies it by maxNumParticles
        /// to size the pool.
        /// </summary>
        private int howManyEffects;

        /// <summary>
        /// Transform used by the two-argument Draw overload; ParticleSystemManager writes it
        /// whenever its GlobalTransformation is set.
        /// </summary>
        public Matrix CameraMatrix;
        /// <summary>
        /// Fixed pool whose slots are reused by their Active state, so no particle is allocated per
        /// burst.
        /// </summary>
        private Particle[] particles;
        /// <summary>
        /// One generator shared by every instance, so all systems draw from the same sequence.
        /// </summary>
        private static Random random = new Random();

        protected BlendState blendState;

        public int minNumParticles;
        public int maxNumParticles;
        public float minLifeTime, maxLifeTime;
        protected Texture2D texture;
        public float minInitialSpeed, maxInitialSpeed;
        public float minAcceleration, maxAcceleration;
        public float minRotationSpeed, maxRotationSpeed;
        public float minScale, maxScale;

        public Vector2 Origin
        {
            get { return origin; }
            set { origin = value; }
        }

        public bool Enabled { get; set; }
        public bool Visible { get; set; }

        public Color BaseColor;
        public Color[] BaseColorArray;


        public static Random Random
        {
            get { return random; }
        }

        /// <summary>
        /// Counts by scanning the whole pool, so the cost follows howManyEffects × maxNumParticles,
        /// not the number of live particles.
        /// </summary>
        public int TotalActive
        {
            get
            {
                int counter = 0;
                for (int i = 0; i < particles.Length; i++)
                    if (particles[i].Active)
                        counter++;

                return counter;
            }
        }

        protected ParticleSystemBase(int howManyEffects, Texture2D texture)
        {
            this.howManyEffects = howManyEffects;
            this.texture = texture;
            // Integer division: a 33×33 texture gives an origin of (16, 16).
            origin.X = texture.Width / 2;
            origin.Y = texture.Height / 2;
            // The system stays off until AddParticles spawns something.
            Enabled = false;
            Visible = false;
        }

        #endregion
        #region public interface / constructor

        /// <summary>
        /// Peak opacity multiplier; Draw scales its lifetime curve by this value and clamps the
        /// result to 1.
        /// </summary>
        public float Alpha = 1.0f; // Alpha

        public bool TypeIsSmoke = false;

        /// <summary>
        /// PickDirection uses this as the angle for every directional particle unless it equals -1,
        /// in which case it draws a random angle.
        /// </summary>
        public float SparkleAngle = 0;
        /// <summary>
        /// Width of the horizontal strip over which directional particles are spread around the
        /// spawn point.
        /// </summary>
        public float SparkleBaseWidth = 0;
        public bool IsDirectional = false;

        // should we have glitter effects? What are the properties of the glitter?
        public float SparkleInterval;
        public float SparkleMaxSizeMultiplier;
        /// <summary>
        /// When above zero, Draw replaces the fixed 0.75 size base with a factor from
        /// Particle.RandomBetween bounded by 0.75 × Glitter and 0.75.
        /// </summary>
        public float Glitter = 0;

        protected abstract void InitializeConstants();

        public void Initialize()
        {

            // Constants must be set first, because the pool size below reads maxNumParticles.
            InitializeConstants();


            // Example: howManyEffects 3 and maxNumParticles 20 give 60 slots.
            particles = new Particle[howManyEffects * maxNumParticles];
            for (int i = 0; i < particles.Length; i++)
                particles[i] = new Particle();
        }

        public void Reset()
        {
            // Calls Particle.Reset on every slot; Enabled and Visible are left as they are.
            foreach (Particle p in particles)
                p.Reset();
        }

        //generate a burst of particles at current location with equal velocity (so they also move together)
        public void AddParticles(Vector2 where)
        {
            Enabled = true;
            Visible = true;

            int counter = 0;
            // Random.Next excludes its upper bound, so a burst has from minNumParticles up to
            // maxNumParticles - 1 particles; equal bounds give exactly that number.
            int numParticlesToGenerate = random.Next(minNumParticles, maxNumParticles);

            // Scans the pool for inactive slots; if fewer are free than requested, the burst is
            // simply smaller.
            for (int i = 0; i < particles.Length; i++)
            {
                if (!particles[i].Active)
                {
                    // The quota check sits inside the inactive branch, so the loop ends at the
                    // first free slot found after the quota is met.
                    if (counter >= numParticlesToGenerate)
                        break;
                    counter += 1;

                    if (IsDirectional)
                    {
                        particles[i].SparkleInterval = SparkleInterval;
                        // A random starting phase in [0, SparkleInterval) staggers the sparkles,
                        // so a burst does not flash in unison.
                        particles[i].SparkleTimer =
                            (float)random.NextDouble() * SparkleInterval;
                        // Shifts x by a random amount in [-SparkleBaseWidth/2,
                        // SparkleBaseWidth/2); with a width of 10, a particle lands between 5 left
                        // and 5 right of where.
                        InitializeParticle(particles[i], where + new Vector2((float)random.NextDouble() * SparkleBaseWidth - SparkleBaseWidth / 2, 0));
                    }
                    else
                        InitializeParticle(particles[i], where);
                }

            }


        }
        #endregion

        #region "behind the scenes" generation

        //unit vector
        protected virtual Vector2 PickDirection()
        {

            float angle;

            // With SparkleAngle at its default of 0, every directional particle gets the direction
            // (1, 0).
            if (SparkleAngle != -1)
                angle = SparkleAngle;
            else
                angle = (float)(Random.NextDouble() * 360);

            // Cos and Sin of the chosen angle give a vector of length 1.
            return new Vector2((float)(Math.Cos(angle)),
                (float)(Math.Sin(angle)));
        }

        protected virtual Vector2 PickRandomDirection()
        {
            // A uniform angle over a full turn gives a unit vector pointing any way.
            float angle = RandomBetween(0f, MathHelper.TwoPi);
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }

        public static float RandomBetween(float min, float max)
        {
            // Maps NextDouble's [0, 1) linearly onto [min, max); if min equals max, the result is
            // min.
            return min + (float)random.NextDouble() * (max - min);
        }

        protected virtual void InitializeParticle(Particle p, Vector2 where)
        {
            // The velocity and the acceleration below are both scaled from this one direction.
            Vector2 direction = IsDirectional ? PickDirection() : PickRandomDirection();

            // Each property is drawn on its own from the min/max pair that the subclass set.
            float initialSpeed = RandomBetween(minInitialSpeed, maxInitialSpeed);
            float acceleration = RandomBetween(minAcceleration, maxAcceleration);
            float lifetime = RandomBetween(minLifeTime, maxLifeTime);
            float scale = RandomBetween(minScale, maxScale);
            float rotationSpeed = RandomBetween(minRotationSpeed, maxRotationSpeed);

            p.Initialize(where,
                    initialSpeed * direction,
                    acceleration * direction,
                    lifetime,
                    scale,
                    rotationSpeed);
        }

        public void Update(GameTime gameTime)
        {
            // Seconds since the last frame, handed to each active particle.
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            bool found = false;
            //number of particle counted so that we can take off Updating/Drawing this system

            foreach (Particle p in particles)
            {
                if (p.Active)
                {
                    p.Update(elapsedTime);
                    found = true;
                }
            }

            // No active particle was found, so the system switches itself off until AddParticles
            // is called again; ParticleSystemManager skips disabled systems.
            if (!found)
            {
                Enabled = false;
                Visible = false;
            }
            //otherwise, all the particles are inactive, so take the system off Updating/Drawing
            //until it's turned back on by adding new particles
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Uses CameraMatrix, so that field must already hold the wanted transform, for example
            // one set through ParticleSystemManager.GlobalTransformation.
            Draw(gameTime, CameraMatrix, spriteBatch);
        }

        public void Draw(GameTime gameTime, Matrix globalTransformation, SpriteBatch spriteBatch)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;


            // Deferred sorting with read-only depth, no culling and the caller's matrix;
            // blendState comes from the subclass.
            spriteBatch.Begin(SpriteSortMode.Deferred, blendState, SamplerState.LinearClamp, DepthStencilState.DepthRead, RasterizerState.CullNone, null, globalTransformation);
            // End runs in finally, so an exception while drawing does not leave the batch begun
            // for the next Begin.
            try
            {
                foreach (Particle p in particles)
                {
                    if (p.Active)
                    {

                        // calculate normalized time
                        float pctComplete = p.timeSinceStart / p.lifetime;
                        float alpha = 0;
                        float size = 0;
                        Color color = Color.White;

                        // Parabola over the lifetime: 0 at birth and death, peaking at Alpha
                        // halfway; with Alpha 1, pctComplete 0.25 gives 4 × 0.25 × 0.75 = 0.75.
                        alpha = 4 * Alpha * pctComplete * (1 - pctComplete);
                        // This only matters when Alpha exceeds 1, since the curve's peak equals
                        // Alpha.
                        if (alpha > 1)
                            alpha = 1;

                        //tweak the size slightly over time so it grows, but is by no means static
                        if (Glitter > 0)
                            size = p.scale * (Particle.RandomBetween(0.75f * Glitter, 0.75f) + .25f * pctComplete);
                        else
                            size = p.scale * (.75f + .25f * pctComplete);

                        // maybe glitter!
                        if (IsDirectional && SparkleInterval != 0 && SparkleMaxSizeMultiplier != 0)
                        {
                            // The sparkle timer advances by frame time during Draw, not Update,
                            // and only for directional systems with a nonzero interval and
                            // multiplier.
                            p.SparkleTimer += elapsedTime;
                            // Once the timer passes the particle's interval, it is reset to a
                            // random phase, so the next sparkle comes after an uneven delay.
                            if (p.SparkleTimer >= p.SparkleInterval)
                            {
                                // once in a while, we allow a glitter particle to glitter!
                                p.SparkleTimer = (float)random.NextDouble() * SparkleInterval;
                                // A sparkle frame is drawn at maxScale × SparkleMaxSizeMultiplier
                                // whatever the particle's own scale, fully opaque, in a random
                                // palette color; BaseColorArray must be non-empty here.
                                size = maxScale * SparkleMaxSizeMultiplier;
                                int randColor = random.Next(0, BaseColorArray.Length);
                                color = BaseColorArray[randColor];
                                alpha = 1;
                            }
                            else
                            {
                                //particles start glittering!
                                int randColor = random.Next(0, BaseColorArray.Length);
                                // Between sparkles, a random palette color is picked every frame
                                // and combined with the lifetime alpha by ColorHelper.FromColor.
                                color = ColorHelper.FromColor(BaseColorArray[randColor], alpha);
                            }
                        }
                        else
                        {
                            // Without a palette, the single BaseColor is used.
                            if (BaseColorArray == null || BaseColorArray.Length == 0)
                            {
                                // Components are converted to 0–1 floats so the float constructor
                                // can take the computed alpha; BaseColor's own alpha is ignored.
                                color = new Color(BaseColor.R / 255f, BaseColor.G / 255f, BaseColor.B / 255f, alpha);
                            }
                            else
                            {
                                //particles start glittering!
                                int randColor = random.Next(0, BaseColorArray.Length);
                                color = ColorHelper.FromColor(BaseColorArray[randColor], alpha);
                            }
                        }

                        // Draws the whole texture (null source rectangle) at a uniform scale of
                        // size, rotated about origin.
                        spriteBatch.Draw(
                            texture,
                            p.position,
                            null,
                            color,
                            p.rotation,
                            origin, // Texture-centered origin
                            size, SpriteEffects.None, 0.0f);
                    }
                }
            }
            finally
            {
                spriteBatch.End();
            }

        }

        #endregion
    }
}
