/*
 * Owns a list of ParticleSystemHost objects whose keys are unique regardless of case, and passes
 * reset, update and draw calls on to them. Add rejects null or duplicate keys and initializes the
 * host's ParticleSystem as it is inserted, so a system is ready to spawn particles once added.
 * Update and Draw touch only systems whose Enabled flag is on, and Update runs a host's effects
 * before it advances the system.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections;

namespace CALVOBEX.Monogame.ParticleSystem
{
    public class ParticleSystemManager : IEnumerable
    {
        public Game game { get; set; }
        public Random random = new Random();

        /// <summary>
        /// Add is the path that checks keys and initializes systems; the int indexer's setter
        /// replaces an entry without either step.
        /// </summary>
        private List<ParticleSystemHost> ParticleSystems = new List<ParticleSystemHost>();

        public ParticleSystemHost this[string key]
        {

            get {
                int index = KeyToIndex(key);
                // A missing key raises a plain Exception; it never returns null.
                if (index > -1)
                {
                    return this[index];
                }
                else
                    throw new Exception("Key not found");

            }
        }

        public ParticleSystemHost this[int index]
        {
            get { return ParticleSystems[index]; }
            set { ParticleSystems[index] = value; }
        }

        private Matrix globalTransformation;
        public Matrix GlobalTransformation
        {
            get
            {
                return globalTransformation;
            }
            set
            {
                // The value is copied into the CameraMatrix of each host present now; hosts added
                // later keep whatever matrix they had.
                globalTransformation = value;
                foreach (ParticleSystemHost effect in ParticleSystems)
                {
                    effect.ParticleSystem.CameraMatrix = globalTransformation;
                }
            }
        }

        public int Count
        {
            get
            {
                return ParticleSystems.Count;
            }
        }

        public void Reset()
        {
            // Iterates through this object's own enumerator, which is the list's.
            foreach (ParticleSystemHost effect in this)
            {
                effect.ParticleSystem.Reset();
            }
        }

        public void Update(GameTime gameTime)
        {
            foreach (ParticleSystemHost effect in ParticleSystems)
            {
                if (effect.ParticleSystem.Enabled)
                {
                    // apply the custom effect
                    effect.ApplyEffects(gameTime);
                    // Effects run before the update, so they act on the particle state left by the
                    // previous frame.
                    effect.ParticleSystem.Update(gameTime);
                }
            }
        }

        public void Draw(GameTime gameTime, Matrix globalTransformation, SpriteBatch spriteBatch)
        {
            foreach (ParticleSystemHost effect in ParticleSystems)
            {
                if (effect.ParticleSystem.Enabled)
                {
                    // Each system is drawn with the matrix passed in here, not with its own
                    // CameraMatrix.
                    effect.ParticleSystem.Draw(gameTime, globalTransformation, spriteBatch);
                }
            }

        }


        public IEnumerator GetEnumerator()
        {
            return ParticleSystems.GetEnumerator();
        }

        public void Clear()
        {
            ParticleSystems.Clear();
        }

        public bool Remove(ParticleSystemHost item)
        {
            return ParticleSystems.Remove(item);
        }

        public void RemoveAt(string key)
        {
            // A missing key gives -1, and List.RemoveAt then throws ArgumentOutOfRangeException.
            RemoveAt(KeyToIndex(key));
        }

        public void RemoveAt(int index)
        {
            ParticleSystems.RemoveAt(index);
        }

        public int KeyToIndex(string key)
        {
            // Compares lowercased keys; a null key argument, or a host with a null key, makes
            // ToLower throw.
            for (var i = 0; i < ParticleSystems.Count; i++)
                if (ParticleSystems[i].Key.ToLower() == key.ToLower())
                    return i;
            return -1;
        }

        public void Add(ParticleSystemHost system)
        {
            if (system.Key == null)
                throw new InvalidOperationException("Key cannot be null!");

            // Keys are compared without regard to case, so "Fire" and "fire" collide.
            foreach (ParticleSystemHost ps in ParticleSystems)
                if (ps.Key.ToLower() == system.Key.ToLower()) throw new IndexOutOfRangeException("Key already exists in this unique collection.");
            ParticleSystems.Add(system);
            // Initialize runs on the host just appended, sizing its particle pool from its
            // constants.
            ParticleSystems[ParticleSystems.Count - 1].ParticleSystem.Initialize();
        }

    }
}
