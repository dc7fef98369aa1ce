/*
 * Keeps a single music player across scenes. The first instance becomes ActiveMusic and survives
 * loads; later instances pass on a different clip and destroy themselves. Update moves the volume
 * toward its target at one unit per second. A crossfade drops it to zero, swaps the clip, then
 * returns to the scene volume that LevelSelection or Level set.
 */
using UnityEngine;

public class SFMusicSystem : MonoBehaviour {
	public static SFMusicSystem ActiveMusic;
	public AudioSource Aud;
	public AudioClip LevelMusic;
	private AudioClip _targetClip;
	private bool _crossFade = false;
	private float _targetVolume = 1;
	private float _sceneVolume = 1;

	private void Start () {
		if( !ActiveMusic ) {
			ActiveMusic = this;
			Aud.clip = LevelMusic;
			Aud.Play();
			DontDestroyOnLoad( gameObject );
		} else {
			//IF DIFFERENT TRACKS
			if( ActiveMusic != this && ActiveMusic.LevelMusic != LevelMusic ) {
				ActiveMusic.ManageMusic( LevelMusic );
			}
			Destroy( gameObject );
		}
	}
	
	public void ManageMusic ( AudioClip clip ) {
		LevelMusic = clip;
		_targetClip = clip;
		_crossFade = true;
	}

	private void Update () {
		// Clamping stops overshoot, so the exact-zero test in the crossfade can be met; a fade
		// from 1 to 0 takes about one second.
		if( Aud.volume < _targetVolume ) {
			Aud.volume += Time.smoothDeltaTime;
			if( Aud.volume > _targetVolume ) Aud.volume = _targetVolume;
		}
		if( Aud.volume > _targetVolume ) {
			Aud.volume -= Time.smoothDeltaTime;
			if( Aud.volume < _targetVolume ) Aud.volume = _targetVolume;
		}
		if( _crossFade ) {
			_targetVolume = 0;
			if( Aud.volume == 0 ) {
				Aud.clip = _targetClip;
				Aud.Play();
				_crossFade = false;
				// Restores _sceneVolume rather than 1, so a LevelSelection call made during the
				// fade still holds after the switch.
				_targetVolume = _sceneVolume;
			}
		}
	}
	public void LevelSelection () {
		_sceneVolume = 0.3f;
		_targetVolume = 0.3f;
	}
	public void Level () {
		_sceneVolume = 1;
		_targetVolume = 1;
	}
	
}
