// Stands in for the engine's standard image effects (UnityStandardAssets.ImageEffects), plainly:
// components that keep their settings and draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : MonoBehaviour { }

    public class VignetteAndChromaticAberration : MonoBehaviour { }

    public class ScreenOverlay : MonoBehaviour
    {
        public enum OverlayBlendMode { Additive = 0, ScreenBlend = 1, Multiply = 2, Overlay = 3, AlphaBlend = 4 }

        public OverlayBlendMode blendMode = OverlayBlendMode.Overlay;
        public float intensity = 1.0f;
        public Texture2D texture;
        public Shader overlayShader;
    }
}
