// Stand-in for the UI particle asset's UIParticleRenderer: shows the ParticleSystem on its object in a canvas.
using UnityEngine;
using UnityEngine.UI;

namespace SpriteParticleEmitter
{
    public class UIParticleRenderer : MaskableGraphic
    {
        public ParticleSystem ParticleSystem => GetComponent<ParticleSystem>();
    }
}
