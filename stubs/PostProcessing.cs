// Stand-in for the Post Processing package (UnityEngine.Rendering.PostProcessing): a volume whose profile holds
// effect settings, such as the Vignette's intensity. It renders nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>
    /// Stores effect settings in a profile, found by type.
    /// </summary>
    public class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile;
    }

    public class PostProcessProfile : ScriptableObject
    {
        public readonly List<PostProcessEffectSettings> settings = new();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.OfType<T>().FirstOrDefault();
            return outSetting != null;
        }
    }

    public class PostProcessEffectSettings : ScriptableObject { }

    public class Vignette : PostProcessEffectSettings
    {
        public readonly FloatParameter intensity = new();
    }

    public class FloatParameter
    {
        public float value;
    }

    public static class RuntimeUtilities
    {
        public static void DestroyProfile(PostProcessProfile profile, bool destroyEffects)
        {
            // Only clears the list; Unity destroys effects and profile.
            if (destroyEffects) profile.settings.Clear();
        }
    }
}
