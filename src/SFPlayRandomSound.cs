using UnityEngine;

public class SFPlayRandomSound : MonoBehaviour {
	
	public AudioSource Aud;
	
	public AudioClip[] Snd;
	
	public float SilencePercent = 0;
	
	public void PlayRandomSound() {
		// Plays when the roll 0..99 reaches SilencePercent, so 0 never stays silent.
		if (Random.Range(0, 100) >= SilencePercent && Aud.enabled) {
			Aud.PlayOneShot(Snd[Random.Range(0, Snd.Length)]);
		}
	}
}
