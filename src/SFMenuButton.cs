/*
 * Holds the data and actions for one options entry. Its flags choose what it controls, and Start
 * sets its BAR from PlayerPrefs or from the in-game post-processing profile. SFMenu invokes the
 * Function event, whose targets are the Adjust methods. The volume methods map the volume field
 * that SFMenu writes to a mixer value. The toggle methods flip On, show it as a full or empty bar,
 * save it to PlayerPrefs and apply it to the post-processing profiles.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;

public class SFMenuButton : MonoBehaviour {
	public AudioMixer Mixer;
	public Animator Anim;
	public bool Controls = false;
	public bool Bar = false;
	public bool Sound = false;
	public bool Music = false;
	public bool AO = false;
	public bool Bloom = false;
	public bool Grading = false;
	public bool Abberation = false;
	public bool Vignette = false;
	public bool FullScreen = false;
	public PostProcessingProfile ProfileIngame;
	public PostProcessingProfile ProfileMap;
	public PostProcessingProfile ProfileTitle;
	public Text Text1;
	public Text Text2;
	public Image GFX;
	public Image BAR;
	public UnityEvent Function;
	public float volume = 1f;
	public AudioClip MoveSound;
	public AudioClip SelectSound;
	/// <summary>
	/// Starts true, and Start clears it only when the related setting is found off, so any entry
	/// with no matching check begins as on.
	/// </summary>
	private bool On = true;

	void Start () {
		if( Music ) {
			float musicVolume = 0;
			if ( PlayerPrefs.HasKey( "MusicVolume" ) ) {
				musicVolume = PlayerPrefs.GetFloat( "MusicVolume" );
			}
			// Inverts AdjustMusic's mapping (value = 30*log10(fill+0.01)): saved 0 gives fill
			// 0.99, and a missing key also counts as 0, so the bar shows nearly full.
			BAR.fillAmount = Mathf.Pow( 10.0f, musicVolume/30.0f) - 0.01f;
		}
		if( Sound ) {
			float soundVolume = 0;
			if ( PlayerPrefs.HasKey( "SoundVolume" ) ) {
				soundVolume = PlayerPrefs.GetFloat( "SoundVolume" );
			}
			BAR.fillAmount = Mathf.Pow( 10.0f, soundVolume/30.0f ) - 0.01f;
		}
		
		// Post-effect toggles take their state from the ProfileIngame asset, not from PlayerPrefs.
		if( AO ) {
			if( !ProfileIngame.ambientOcclusion.enabled ) {
				BAR.fillAmount = 0;
				On = false;
			}
		}
		if( Bloom ) {
			if( !ProfileIngame.bloom.enabled ) {
				BAR.fillAmount = 0;
				On = false;
			}
		}
		if( Grading ) {
			if( !ProfileIngame.colorGrading.enabled ) {
				BAR.fillAmount = 0;
				On = false;
			}
		}
		if( Abberation ) {
			if( !ProfileIngame.chromaticAberration.enabled ) {
				BAR.fillAmount = 0;
				On = false;
			}
		}
		if( Vignette ) {
			if( !ProfileIngame.vignette.enabled ) {
				BAR.fillAmount = 0;
				On = false;
			}
		}
		if( FullScreen ) {
			if ( PlayerPrefs.HasKey( "FullScreen" ) ) {
				if( PlayerPrefs.GetInt( "FullScreen" ) == 0 ) {
					BAR.fillAmount = 0;
					On = false;
				}
			} else {
				// A missing FullScreen key is created as on, matching On's initial value.
				PlayerPrefs.SetInt( "FullScreen", 1 );
			}
		}
	}

	public void AdjustMusic () {
		// Examples: volume 1 gives about 0.13, 0.5 gives about -8.8, and 0 gives -60.
		Mixer.SetFloat( "MusicVolume", 30.0f*Mathf.Log10( volume + 0.01f ) );
	}
	public void AdjustSound () {
		Mixer.SetFloat( "SoundVolume", 30.0f*Mathf.Log10( volume + 0.01f ) );
	}
	
	public void AdjustAO () {
		if( On ) {
			On = false;
			BAR.fillAmount = 0;
			PlayerPrefs.SetInt( "AmbientOcclusion", 0 );
		} else {
			On = true;
			BAR.fillAmount = 1;
			PlayerPrefs.SetInt( "AmbientOcclusion", 1 );
		}
		// AO and grading change only the in-game profile, while bloom, aberration and vignette
		// change all three profiles.
		ProfileIngame.ambientOcclusion.enabled = On;
	}
	public void AdjustBloom () {
		if( On ) {
			On = false;
			BAR.fillAmount = 0;
			PlayerPrefs.SetInt( "Bloom", 0 );
		} else {
			On = true;
			BAR.fillAmount = 1;
			PlayerPrefs.SetInt( "Bloom", 1 );
		}
		ProfileIngame.bloom.enabled = On;
		ProfileMap.bloom.enabled = On;
		ProfileTitle.bloom.enabled = On;
	}
	public void AdjustGrading () {
		if( On ) {
			On = false;
			BAR.fillAmount = 0;
			PlayerPrefs.SetInt( "Grading", 0 );
		} else {
			On = true;
			BAR.fillAmount = 1;
			PlayerPrefs.SetInt( "Grading", 1 );
		}
		ProfileIngame.colorGrading.enabled = On;
	}
	public void AdjustAbberation () {
		if( On ) {
			On = false;
			BAR.fillAmount = 0;
			PlayerPrefs.SetInt( "Abberation", 0 );
		} else {
			On = true;
			BAR.fillAmount = 1;
			PlayerPrefs.SetInt( "Abberation", 1 );
		}
		ProfileIngame.chromaticAberration.enabled = On;
		ProfileMap.chromaticAberration.enabled = On;
		ProfileTitle.chromaticAberration.enabled = On;
	}
	public void AdjustVignette () {
		if( On ) {
			On = false;
			BAR.fillAmount = 0;
			PlayerPrefs.SetInt( "Vignette", 0 );
		} else {
			On = true;
			BAR.fillAmount = 1;
			PlayerPrefs.SetInt( "Vignette", 1 );
		}
		ProfileIngame.vignette.enabled = On;
		ProfileMap.vignette.enabled = On;
		ProfileTitle.vignette.enabled = On;
	}
	
	public void AdjustFullScreen () {
		if( On ) {
			On = false;
			BAR.fillAmount = 0;
		} else {
			On = true;
			BAR.fillAmount = 1;
		}
		Screen.fullScreen = On;
		// SAVE
		if( On ) {
			PlayerPrefs.SetInt( "FullScreen", 1 );
		} else {
			PlayerPrefs.SetInt( "FullScreen", 0 );
		}
	}

}
