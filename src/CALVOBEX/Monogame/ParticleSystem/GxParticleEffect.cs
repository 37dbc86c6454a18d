/*
 * Contract for a keyed, named effect applied to a particle system with a texture.
 */
using Microsoft.Xna.Framework.Graphics;


namespace CALVOBEX.Monogame.ParticleSystem;

public interface GxParticleEffect
{
    string Key { get; set; }
    string Name { get; set; }
    void ApplyEffect(ParticleSystem particleSystem, Texture2D texture);

}
