/*
 * Drives one node on the level-selection map. In Start it swaps in the hard-mode scene name when
 * needed and restores finished and secret state from the static arrays in SFLevelSelection. A
 * finished node also unlocks its neighbours, which are found by short 2D raycasts, so the spacing
 * of icons on the map forms the grid. Only the selected icon reads input: a move hands the
 * selection to an unlocked neighbour, and confirm stores CurrentLevel and asks SFLevelSelection to
 * start leaving the map.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SFLevelIcon : MonoBehaviour {
	private bool _selected = false;
	public Animator Anim;
	[HideInInspector]
	public bool Unlocked = false;
	public SFControls Controls;
	public AudioSource Aud;
	public AudioClip SelectSound;
	public string LevelName = string.Empty;
	public string HardLevelName = string.Empty;
	public int LevelNumber;
	/// <summary>
	/// Select sets this on the icon that just got focus, so that icon skips one input check and a
	/// single press cannot move the selection twice; Update clears it at the end of every frame.
	/// </summary>
	private bool _moved = false;

	private void Start () {
		// se o player selecionou o modo HARD, muda o nome da fase
		if( SFPlayer.HardMode ) {
			LevelName = HardLevelName;
		}
		Anim.SetFloat( "StartSpeed", Random.Range( 0.75f, 1f ) );
		
		// CurrentLevel is static, so when the map scene loads again the icon of the last level
		// entered takes the selection back.
		if( LevelNumber == SFLevelSelection.CurrentLevel ) {
			Select();
		}
		// Level 0 is always unlocked so there is a starting node.
		if( LevelNumber == 0 ) {
			Unlock();
		}
	
		// LevelNumber indexes the 25-entry static arrays, so it must lie in 0..24.
		if( SFLevelSelection.LevelSecret[LevelNumber] ) {
			Anim.SetBool( "Secret", true );
		}
		// Every finished icon unlocks up to four adjacent icons in its own Start, so the reachable
		// area grows one step past each finished level.
		if( SFLevelSelection.LevelFinished[LevelNumber] ) {
			Unlocked = true;
			UnlockAround();	
			Anim.SetTrigger( "Finish" );
		}
		
	}
	
	void Update () {
		if( _selected && !_moved ) {
			if( Controls.CheckButtonDown( 0 ) ) {
				MoveSelection( new Vector2( -1, 0 ) );
			}
			if( Controls.CheckButtonDown( 1 ) ) {
				MoveSelection( new Vector2( 1, 0 ) );
			}
			// By the vectors used, buttons 0 and 1 move along x, 9 moves up and 3 moves down; 2
			// confirms.
			if( Controls.CheckButtonDown( 9 ) ) {
				MoveSelection( new Vector2( 0, 1 ) );
			}
			if( Controls.CheckButtonDown( 3 ) ) {
				MoveSelection( new Vector2( 0, -1 ) );
			}
			if( Controls.CheckButtonDown( 2 ) ) {
				SFLevelSelection.CurrentLevel = LevelNumber;
				SFLevelSelection CS = FindObjectOfType<SFLevelSelection>();
				CS.GoToLevel( LevelName );
			}
		}
		_moved = false;
	}

	public void Select () {
		// Deselects every icon, this one included, and points the focus target at this icon, which
		// SFLevelSelection.Update eases the view toward.
		SFLevelIcon[] LEVELS = FindObjectsOfType<SFLevelIcon>();
		for( int i = 0; i < LEVELS.Length; i++ ) {
			LEVELS[i].Deselect();
			SFLevelSelection CS = FindObjectOfType<SFLevelSelection>();
			CS.FocusObject.position = transform.position;
		}
	
		Anim.SetBool( "Selected", true );
		_selected = true;
		_moved = true;
	}
	public void Deselect () {
		_selected = false;
		Anim.SetBool( "Selected", false );
	}

	void MoveSelection ( Vector2 dir ) {
		// The own collider is turned off so the ray, which starts inside it, finds the neighbour
		// instead; a neighbour must sit within 0.75 units along the axis, and locked or missing
		// neighbours leave the selection as it is, with no sound.
		Collider2D COLL = GetComponent<Collider2D>();
		COLL.enabled = false;
		
		RaycastHit2D ray = Physics2D.Raycast( transform.position, dir, 0.75f );
		SFLevelIcon LEVEL = null;
		if( ray ) {
			LEVEL = ray.collider.gameObject.GetComponent<SFLevelIcon>();
		}
		if( LEVEL && LEVEL.Unlocked ) {
			LEVEL.Select();
			Aud.PlayOneShot( SelectSound );
		}
		
		COLL.enabled = true;
	}

	/// <summary>
	/// Raycasts the same 0.75 units in all four directions and calls Unlock on any icon hit, even
	/// one already unlocked, so its Unlock trigger fires again.
	/// </summary>
	void UnlockAround () {
		Collider2D COLL = GetComponent<Collider2D>();
		COLL.enabled = false;
		
		RaycastHit2D ray = Physics2D.Raycast( transform.position, new Vector2( 1f, 0f ), 0.75f );
		SFLevelIcon LEVEL = null;
		if( ray ) {
			LEVEL = ray.collider.gameObject.GetComponent<SFLevelIcon>();
		}
		if( LEVEL ) {
			LEVEL.Unlock();
		}
		
		RaycastHit2D ray2 = Physics2D.Raycast( transform.position, new Vector2( -1f, 0f ), 0.75f );
		SFLevelIcon LEVEL2 = null;
		if( ray2 ) {
			LEVEL2 = ray2.collider.gameObject.GetComponent<SFLevelIcon>();
		}
		if( LEVEL2 ) {
			LEVEL2.Unlock();
		}
		
		RaycastHit2D ray3 = Physics2D.Raycast( transform.position, new Vector2( 0f, 1f ), 0.75f );
		SFLevelIcon LEVEL3 = null;
		if( ray3 ) {
			LEVEL3 = ray3.collider.gameObject.GetComponent<SFLevelIcon>();
		}
		if( LEVEL3 ) {
			LEVEL3.Unlock();
		}
		
		RaycastHit2D ray4 = Physics2D.Raycast( transform.position, new Vector2( 0f, -1f ), 0.75f );
		SFLevelIcon LEVEL4 = null;
		if( ray4 ) {
			LEVEL4 = ray4.collider.gameObject.GetComponent<SFLevelIcon>();
		}
		if( LEVEL4 ) {
			LEVEL4.Unlock();
		}


        COLL.enabled = true;
	}
	
	public void Unlock () {
		Unlocked = true;
		Anim.SetTrigger( "Unlock" );
	}
	/// <summary>
	/// Sets the persistent Unlocked animator bool, separate from the Unlock trigger.
	/// </summary>
	public void AnimUnlock () {
		Anim.SetBool( "Unlocked", true );
	}

}
