/*
 * Runs the map scene: it holds the static progress arrays that level icons read, eases the view
 * toward the focused icon and loads the chosen scene. GoToLevel only stores the name and plays the
 * Leave trigger; LoadLevel must be called afterwards to switch scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SFLevelSelection : MonoBehaviour {
	public Transform FocusObject;
	/// <summary>
	/// Static, so progress survives scene loads; the size of 25 limits LevelNumber.
	/// </summary>
	public static bool[] LevelFinished = new bool[25];
	public static bool[] LevelSecret = new bool[25];
	public static int CurrentLevel = 0;
	public Animator Anim;
	public AudioSource Aud;
	public AudioClip EnterSound;
	public AudioClip ExitSound;
	private Vector3 _basePos;
	private string _levelToGo = string.Empty;

	private void Start () {
		// DOING SOME MUSIC FADE
		SFMusicSystem MS = FindObjectOfType<SFMusicSystem>();
		if( MS ) MS.LevelSelection();
	
		_basePos = transform.position;
		Aud.PlayOneShot( EnterSound );
	}
	
	private void Update () {
		// Aims 30% of the way from the start position to the focus, keeping z; for example, base x
		// 0 and focus x 10 give x 3, which is then approached by a fraction of deltaTime*5 each
		// frame.
		Vector3 V3 = Vector3.Lerp( _basePos, new Vector3( FocusObject.position.x, FocusObject.position.y, _basePos.z ), 0.3f );
		transform.position = Vector3.Lerp( transform.position, V3, Time.deltaTime * 5f );
	}
	
	public void GoToLevel ( string lvl ) {
		Anim.SetTrigger( "Leave" );
		_levelToGo = lvl;
		Aud.PlayOneShot( ExitSound );
	}
	
	public void LoadLevel () {
		SceneManager.LoadScene( _levelToGo );
	}

}
