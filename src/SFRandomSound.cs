/*
 * Randomizes an audio source once at startup: each enabled option draws pitch, start time or
 * volume between its range's x and y, then one clip is played.
 */
using UnityEngine;

public class SFRandomSound : MonoBehaviour {
    public AudioSource Aud;
    public bool RandomizePitch;
    public Vector2 PitchRange;
    public bool RandomizeTime;
    public Vector2 TimeRange;
    public bool RandomizeVolume;
    public Vector2 VolumeRange;
    public AudioClip[] RandomSounds;
	// Use this for initialization
	void Start () {
		if (RandomizePitch){
            Aud.pitch = Random.Range(PitchRange.x, PitchRange.y);
        }
        if (RandomizeTime)
        {
            Aud.time = Random.Range(TimeRange.x, TimeRange.y);
        }
        if (RandomizeVolume)
        {
            Aud.volume = Random.Range(VolumeRange.x, VolumeRange.y);
        }
        if (RandomSounds.Length > 0)
        {
            // The integer Range excludes its upper bound, so with 3 clips the index is 0, 1 or 2.
            Aud.PlayOneShot(RandomSounds[Random.Range(0,RandomSounds.Length)]);
        }
	}
	
}
