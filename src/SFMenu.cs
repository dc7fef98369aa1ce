/*
 * Gives keyboard and gamepad navigation over a vertical list of SFMenuButton entries, wrapping at
 * both ends. Confirm either invokes a button's Function event or, for control entries, waits for
 * the next key and rebinds it. Bar entries change their fill by 0.1 with left and right, then
 * invoke the event so the button can apply the new volume. An entry's index in Buttons is also its
 * index in KControls, so entry order must match the control slots.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;

public class SFMenu : MonoBehaviour {
	public AudioMixer Mixer;
	public SFMenuButton[] Buttons;
	private int _selectedButton = 0;
    private SFControls _controls;
	private int _activeButton = -1;
	private bool _checkDelay = false;
	private AudioSource _aud;

	private void Start () {
        // Routes menu sounds through the first mixer group matching "Sound", so they follow the
        // sound volume.
        _aud = gameObject.AddComponent<AudioSource>();
        _aud.outputAudioMixerGroup = Mixer.FindMatchingGroups("Sound")[0];
        _controls = FindObjectOfType<SFControls>();
		SelectButton( 0 );
	}
	
	void Update () {
        // Button 3 moves down and wraps from last to first; button 9 moves up and wraps from first
        // to last.
        if (_controls.CheckButtonDown(3))
        {
            if (_selectedButton < Buttons.Length - 1)
            {
                SelectButton(_selectedButton + 1);
			    // The sound comes from the newly selected entry because SelectButton has already
			    // changed the index; while a key is being captured the index stays put, but the
			    // sound still plays.
			    _aud.PlayOneShot( Buttons[_selectedButton].MoveSound  );
            }
            else
            {
                SelectButton(0);
			    _aud.PlayOneShot( Buttons[_selectedButton].MoveSound  );
            }
        }
        if (_controls.CheckButtonDown(9))
        {
            if (_selectedButton > 0)
            {
                SelectButton(_selectedButton - 1);
			    _aud.PlayOneShot( Buttons[_selectedButton].MoveSound  );
		    }
            else
            {
                SelectButton(Buttons.Length - 1);
			    _aud.PlayOneShot( Buttons[_selectedButton].MoveSound  );
            }
        }
		// Starts key capture; _checkDelay skips capture for this frame so the confirm press itself
		// is not taken as the new binding.
		if( _controls.CheckButtonDown( 2 ) && _activeButton == -1 && Buttons[_selectedButton].Controls ) {
			_activeButton = _selectedButton;
			Buttons[_selectedButton].Anim.SetBool( "Toggled", true );
			_aud.PlayOneShot( Buttons[_selectedButton].SelectSound  );
			_checkDelay = true;
		}
		if( _controls.CheckButtonDown( 2 ) && !Buttons[_selectedButton].Controls && !Buttons[_selectedButton].Bar ) {
			Buttons[_selectedButton].Function.Invoke();
			if( _aud.enabled ) {
				_aud.PlayOneShot( Buttons[_selectedButton].SelectSound  );
			}
		}
		// Image clamps fillAmount to 0..1, so volume gets the clamped value in steps of 0.1.
		if( Buttons[_selectedButton].Bar ) {
			if( _controls.CheckButtonDown( 0 ) ) {
				Buttons[_selectedButton].BAR.fillAmount -= 0.1f;
				Buttons[_selectedButton].volume = Buttons[_selectedButton].BAR.fillAmount;
				Buttons[_selectedButton].Function.Invoke();
				_aud.PlayOneShot( Buttons[_selectedButton].SelectSound  );
			}
			if( _controls.CheckButtonDown( 1 ) ) {
				Buttons[_selectedButton].BAR.fillAmount += 0.1f;
				Buttons[_selectedButton].volume = Buttons[_selectedButton].BAR.fillAmount;
				Buttons[_selectedButton].Function.Invoke();
				_aud.PlayOneShot( Buttons[_selectedButton].SelectSound  );
			}
		}
		if( _activeButton != -1 ) {
			if( !_checkDelay ) {
				KeyCode KK = _controls.CheckAnyButtonDown();
				if( KK != KeyCode.None ) {
					Buttons[_activeButton].Text2.text = KK.ToString();
					KeyCode OLD_K = _controls.KControls[ _activeButton ];
					_controls.KControls[ _activeButton ] = KK;
					_activeButton = -1;
					Buttons[_selectedButton].Anim.SetBool( "Toggled", false );
				
					// Swaps bindings: a slot that already had the new key gets this slot's old
					// key. For example, slot 2 on Space and slot 5 on Enter: rebinding slot 2 to
					// Enter gives slot 5 Space. CheckDoubleButton skips the selected slot, which
					// is the one just rebound because selection is frozen during capture.
					int doubleK = CheckDoubleButton( KK );
					if( doubleK != -1 ) {
						Buttons[doubleK].Text2.text = OLD_K.ToString();
						_controls.KControls[doubleK] = OLD_K;
					}
				}
			} else {
				_checkDelay = false;
			}
		}
	}
	void SelectButton ( int id ) {
		// Keeps the selection frozen while a key is being captured.
		if( _activeButton != -1 ) return;
		Buttons[_selectedButton].Anim.SetBool( "Selected", false );
		Buttons[id].Anim.SetBool( "Selected", true );
		_selectedButton = id;
	}
	int CheckDoubleButton ( KeyCode btn ) {
		for( int i = 0; i < Buttons.Length; i++ ) {
			if( _controls.KControls[ i ] == btn && i != _selectedButton ) {
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Stores the current mixer values under the keys that SFMainMenu.LoadAudioOptions reads.
	/// </summary>
	public void SaveAudioOptions () {
		// GET CURRENT VOLUME
		float musicVolume;
		Mixer.GetFloat( "MusicVolume", out musicVolume );
		float soundVolume;
		Mixer.GetFloat( "SoundVolume", out soundVolume );

		//SAVE IT
		PlayerPrefs.SetFloat( "MusicVolume", musicVolume);
		PlayerPrefs.SetFloat( "SoundVolume", soundVolume);

		Debug.Log( "Audio Options Saved" );
	}

}
