/*
 * Keeps a static handle to the camera's vignette post effect, and on wake switches that effect on
 * or off according to whether the device supports the feature.
 */
using UnityEngine;
using RENNOTIA.FeatureSupport;

public class CameraPostProcessContainer : MonoBehaviour {
    [SerializeField]
    private FXPostProcess m_vignette;

    private static CameraPostProcessContainer s_instance;

    void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(this);
        }

        EnableVignette = FeatureSupport.IsFeatureSupported(FeatureType.Vignette);
    }

    /// <summary>
    /// Both accessors act on the first registered instance; with no vignette assigned, reading
    /// gives false and setting does nothing.
    /// </summary>
    public static bool EnableVignette
    {
        get
        {
            return s_instance.m_vignette != null && s_instance.m_vignette.enabled;
        }

        set
        {
            if (s_instance.m_vignette != null)
                s_instance.m_vignette.enabled = value;
        }
    }
}
