/*
 * Pairs a keyed ParticleSystem with a list of effect objects. The manager calls ApplyEffects
 * before each update of an enabled system, and it runs only the entries whose exact runtime type
 * is fxFlame, passing each one the system and the game time. Effects can also be fetched by
 * position or by a key that ignores case.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Design;

namespace CALVOBEX.Monogame.ParticleSystem
{
    public class ParticleSystemHost
    {
        public ParticleSystem ParticleSystem { get; set; }

        /// <summary>
        /// The string lookup casts each entry to GxParticleEffect, so it expects every entry to be
        /// of that type.
        /// </summary>
        public List<Object> Effects = new List<object>();

        public string Key { get; set; }

        public ParticleSystemHost()
        { 
        }

        public ParticleSystemHost(string key, ParticleSystem particleSystem)
        {
            Key = key;
            ParticleSystem = particleSystem;
        }

        public object this[string key] { get { return this[KeyToIndex(key)]; } }

        public object this[int index]
        {
            get { return this.Effects[index];}
            set { this.Effects[index] = value; }
        }

        /// <summary>
        /// Linear search that ignores case; it returns -1 when the key is absent, and the string
        /// indexer passes that on to the list, which throws ArgumentOutOfRangeException.
        /// </summary>
        public int KeyToIndex(string key)
        {
            for (var i = 0; i <  Effects.Count; i++)
                if (((GxParticleEffect)Effects[i]).Key.ToLower() == key.ToLower())
                    return i;
            return -1;
        }

        internal void ApplyEffects(GameTime  gametime)
        {
            if (this.Effects != null && this.Effects.Count > 0) {
                for (int i = 0; i < this.Effects.Count; i++) {
                    // The types are compared exactly, so instances of types derived from fxFlame
                    // are skipped.
                    if (Effects[i] != null && Effects[i].GetType() == typeof(fxFlame))
                    {
                        fxFlame f = (fxFlame)Effects[i];
                        f.ApplyEffect(ParticleSystem, gametime);
                    }
                }

            }
        }
        
    }
}
