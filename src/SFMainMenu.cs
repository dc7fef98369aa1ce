/*
 * Holds the callbacks for the main and pause menus. They switch panels through animator triggers,
 * choose the save profile and difficulty, apply saved mixer volumes on start and pick the first
 * scene. A profile counts as new when its PlayerPrefs key "P<profile>lvl0" reads 0. A new profile
 * goes through difficulty selection and scene 1; any other profile goes to scene 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;

public class SFMainMenu : MonoBehaviour {
    public SFControls Controls;
    public Animator Anim;
    public AudioMixer Mixer;

    private void Start () {
		LoadAudioOptions();
		Cursor.visible = false;
	
		if( !Controls ) {
			Controls = FindObjectOfType<SFControls>();
		}
	}

	public void StartGame ( int prof ) {
		SFSaveLoad.SaveProfile = prof;
		// For example, profile 2 uses the keys "P2lvl0" and "P2Hard".
		string profile = "P" + SFSaveLoad.SaveProfile;

        // GetInt gives 0 for a missing key, so an untouched profile counts as new.
        if ( PlayerPrefs.GetInt( profile + "lvl0" ) == 0 ) {
            Anim.SetTrigger( "Difficulty" );
        } else {
            SFSaveLoad.LoadGame( SFSaveLoad.SaveProfile );
			Anim.SetTrigger( "Start" );
		}
	}

	public void SetDifficultyStart ( bool hard ) {
		SFPlayer.HardMode = hard;
		if( hard ) {
			// Only hard mode writes the key; choosing normal leaves an existing Hard flag in
			// place.
			PlayerPrefs.SetInt( "P" + SFSaveLoad.SaveProfile + "Hard", 1 );
		}
		SFSaveLoad.LoadGame( SFSaveLoad.SaveProfile );
		Anim.SetTrigger( "Start" );
	}
	
	public void Difficulty () {
		Anim.SetTrigger( "Difficulty" );
    }
    public void Profiles() {
        Anim.SetTrigger("Profiles");
    }
    public void OptionsMenu () {
		Anim.SetTrigger( "Options" );	
	}
	public void MainMenu () {
		Anim.SetTrigger( "Main" );	
	}
	public void ControlsMenu () {
		Anim.SetTrigger( "Controls" );	
	}
	public void ControlsGamepadMenu () {
		Anim.SetTrigger( "ControlsGamepad" );	
	}
	public void AudioMenu () {
		Anim.SetTrigger( "Audio" );	
	}
	public void GraphicsMenu () {
		Anim.SetTrigger( "Graphics" );	
	}

	public void Begin () {
		string profile = "P" + SFSaveLoad.SaveProfile;
		if( PlayerPrefs.GetInt( profile + "lvl0" ) == 0 ) {
			// Depends on build order: index 1 for new profiles, index 2 otherwise.
			SceneManager.LoadScene( 1 );
		} else {
			SceneManager.LoadScene( 2 );
		}
	}
	
	public void LoadAudioOptions () {
		float musicVolume;
		if (PlayerPrefs.HasKey("MusicVolume")) {
			musicVolume = PlayerPrefs.GetFloat("MusicVolume");
		}
		else {
			musicVolume = 1f;
		}
		// Saved values are mixer parameter values as written by SFMenu.SaveAudioOptions; with no
		// key the parameter is set to 1.
		Mixer.SetFloat ("MusicVolume", musicVolume);

		float soundVolume;
		if (PlayerPrefs.HasKey("SoundVolume")) {
			soundVolume = PlayerPrefs.GetFloat("SoundVolume");
		}
		else {
			soundVolume = 1f;
		}
		Mixer.SetFloat ("SoundVolume", soundVolume);
	}

	public void UnPause () {
		SFPlayer player = FindObjectOfType<SFPlayer>();
		player.UnPause();
	}
	public void MapScreen () {
		UnPause();
		SFEndLevel END = FindObjectOfType<SFEndLevel>();
		END.LevelOverride = string.Empty;
		END.EndLevel();
	}
	public void ProfileMenu () {
		Anim.SetTrigger( "Profiles" );
	}
}
