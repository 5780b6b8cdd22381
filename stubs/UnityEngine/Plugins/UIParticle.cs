// Stand-in for the Coffee.UIExtensions UIParticle plug-in API: Play/Stop record whether the effect runs; nothing is drawn.
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    public class UIParticle : MaskableGraphic
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
