/*
 * Gives static access to a post-process volume's vignette so Overheat can set its intensity. The
 * vignette settings are taken from the volume's profile at Start. OnDestroy clears Instance and
 * destroys that profile.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class VignetteFlash : MonoBehaviour
{
    public static VignetteFlash Instance;
    public PostProcessVolume m_Volume;
    private PostProcessProfile m_profile;
    private Vignette m_vignette;

    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        m_profile = m_Volume.profile;
        m_profile.TryGetSettings(out m_vignette);
    }

    void OnDestroy()
    {
        Instance = null;
        RuntimeUtilities.DestroyProfile(m_profile, true);
    }

    public void SetIntensity(float val)
    {
        m_vignette.intensity.value = val;
    }
}
