/*
 * Applies saved graphics options once at startup: Start calls LoadPostSettings, which reads
 * integer flags from PlayerPrefs and switches effects on the three assigned post-processing
 * profiles and the screen's full-screen mode. A flag that was never saved leaves its setting as it
 * already is, so each profile keeps its own values until an option has been stored.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class SFPostProccess : MonoBehaviour {

    /// <summary>
    /// Ambient occlusion and color grading are toggled only on this profile, while bloom, chromatic
    /// aberration and vignette are toggled on all three profiles.
    /// </summary>
    public PostProcessingProfile ProfileIngame;
    public PostProcessingProfile ProfileMap;
    public PostProcessingProfile ProfileTitle;

	// Use this for initialization
	void Start ()
    {
        LoadPostSettings();
    }

    void LoadPostSettings()
    {
        // GetInt returns 0 for a missing key, so the HasKey check is what keeps an unsaved option
        // from being forced off.
        if (PlayerPrefs.HasKey("AmbientOcclusion"))
        {
            // Only a stored 1 enables an effect; 0 or any other stored number disables it.
            if (PlayerPrefs.GetInt("AmbientOcclusion") == 1)
            {
                ProfileIngame.ambientOcclusion.enabled = true;
            }
            else
            {
                ProfileIngame.ambientOcclusion.enabled = false;
            }
        }

        if (PlayerPrefs.HasKey("Bloom"))
        {
            if (PlayerPrefs.GetInt("Bloom") == 1)
            {
                ProfileIngame.bloom.enabled = true;
                ProfileMap.bloom.enabled = true;
                ProfileTitle.bloom.enabled = true;
            }
            else
            {
                ProfileIngame.bloom.enabled = false;
                ProfileMap.bloom.enabled = false;
                ProfileTitle.bloom.enabled = false;
            }
        }

        if (PlayerPrefs.HasKey("Grading"))
        {
            if (PlayerPrefs.GetInt("Grading") == 1)
            {
                ProfileIngame.colorGrading.enabled = true;
            }
            else
            {
                ProfileIngame.colorGrading.enabled = false;
            }
        }

        if (PlayerPrefs.HasKey("Abberation"))
        {
            if (PlayerPrefs.GetInt("Abberation") == 1)
            {
                ProfileIngame.chromaticAberration.enabled = true;
                ProfileMap.chromaticAberration.enabled = true;
                ProfileTitle.chromaticAberration.enabled = true;
            }
            else
            {
                ProfileIngame.chromaticAberration.enabled = false;
                ProfileMap.chromaticAberration.enabled = false;
                ProfileTitle.chromaticAberration.enabled = false;
            }
        }

        if (PlayerPrefs.HasKey("Vignette"))
        {
            if (PlayerPrefs.GetInt("Vignette") == 1)
            {
                ProfileIngame.vignette.enabled = true;
                ProfileMap.vignette.enabled = true;
                ProfileTitle.vignette.enabled = true;
            }
            else
            {
                ProfileIngame.vignette.enabled = false;
                ProfileMap.vignette.enabled = false;
                ProfileTitle.vignette.enabled = false;
            }
        }

        if (PlayerPrefs.HasKey("FullScreen"))
        {
            // The test here is the reverse of the effect flags: only 0 gives windowed mode, and
            // any other value, such as 1 or 2, makes it full screen.
            if (PlayerPrefs.GetInt("FullScreen") == 0)
            {
                Screen.fullScreen = false;
            }
            else
            {
                Screen.fullScreen = true;
            }
        }
    }
}
