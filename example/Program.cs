/*
 * Drives one scripted session from the main menu, into the first level, through its exit to the
 * level map, and back to the menu. Main runs the steps in order, each scene's state coming from
 * the step before it. Tap and the Host calls stand in for input and frames, and Check tallies
 * results in _failed. Scenes.Register has to run before the first load, because the scene builders
 * read the assets it creates.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays one short session through the game's own scripts. It does the engine's part:
/// runs frames, presses keys, sends the trigger messages that physics would and the animation
/// events, and shows the menu panel that the menu's animation would. It prints what the game
/// computed at each step and exits non-zero when a step misses its result.
/// </summary>
static class Program {
	/// <summary>
	/// Count of checks that missed. Only Check raises it, and Main turns any non-zero count into
	/// exit code 1.
	/// </summary>
	static int _failed;

	static int Main () {
		// Comes first: the scene builders read the mixer, profiles and clips that Register
		// creates.
		Scenes.Register();
		SceneManager.LoadScene( 0 );
		Host.Frame();
		Host.Frame();
		Check( "main menu loaded", SceneManager.GetActiveScene().buildIndex, 0 );

		SFMainMenu menu = UnityEngine.Object.FindObjectOfType<SFMainMenu>();
		Tap( KeyCode.Space );
		Check( "profile 1 is fresh, so the difficulty choice comes first", menu.Anim.GetBool( "Difficulty" ), true );
		// Made the only active panel before the next tap. NORMAL is the first button Scenes gives
		// this panel, and the check after the tap expects HardMode false.
		Scenes.ShowPanel( Scenes.DifficultyPanel );
		Host.Frame();
		Tap( KeyCode.Space );
		Check( "normal difficulty chosen, hard mode", SFPlayer.HardMode, false );
		Check( "the start animation plays", menu.Anim.GetBool( "Start" ), true );
		menu.SendMessage( "Begin" );
		Host.Frame();
		Host.Frame();
		Check( "scene loaded", SceneManager.GetActiveScene().buildIndex, 1 );
		Check( "music kept from the menu, crossfading to", SFMusicSystem.ActiveMusic.LevelMusic.name, "LevelTheme" );

		SFPlayer player = UnityEngine.Object.FindObjectOfType<SFPlayer>();
		Host.Press( KeyCode.RightArrow );
		Host.Run( 0.2f );
		Check( "running right, velocity x", player.Rig.velocity.x, 5f );
		Host.Press( KeyCode.Space );
		Host.Run( 0.14f );
		Host.Release( KeyCode.Space );
		Check( "jump held past 0.1 s, velocity y", player.Rig.velocity.y, 15f );
		// Only the vertical speed is overwritten, keeping the run speed, so the next frame sees a
		// fall at 10 units a second.
		player.Rig.velocity = new Vector2( player.Rig.velocity.x, -10 );
		Host.Frame();
		Check( "falling at 10 onto the ground, land speed", player.Anim.GetFloat( "LandSpeed" ), 1.5f );
		Host.Release( KeyCode.RightArrow );
		Host.Run( 0.2f );

		SFOrb orb = UnityEngine.Object.FindObjectOfType<SFOrb>();
		orb.SendMessage( "OnTriggerEnter2D", player.StandCollider );
		Check( "orb picked up onto the orb dummy", orb.transform.parent == player.OrbDummy, true );
		Host.Press( KeyCode.X );
		Host.Run( 0.5f );
		Host.Release( KeyCode.X );
		Host.Frame();
		// Compared as text, since Check's tolerance applies only when T is float. Two vectors pass
		// when their formatted strings match.
		Check( "orb thrown after 0.5 s, velocity", orb.rig.velocity.ToString(), new Vector2( 7.5f, 2.5f ).ToString() );

		UnityEngine.Object.FindObjectOfType<SFSecretCoin>().SendMessage( "OnTriggerEnter2D", player.StandCollider );
		Host.Frame();
		// One frame runs first because Unity carries out Object.Destroy at the end of the frame.
		// FindObjectOfType returns null once no SFSecretCoin is left.
		Check( "secret coin collected", UnityEngine.Object.FindObjectOfType<SFSecretCoin>() == null, true );

		UnityEngine.Object.FindObjectOfType<SFEndLevel>().SendMessage( "OnTriggerEnter2D", player.StandCollider );
		// Runs a little past the 2 s the step names, as a margin.
		Host.Run( 2.1f );
		Check( "exit reached, after 2 s the scene loaded", SceneManager.GetActiveScene().buildIndex, 2 );
		Check( "level 0 finished", SFLevelSelection.LevelFinished[0], true );
		Check( "level 0 secret found", SFLevelSelection.LevelSecret[0], true );
		Check( "saved P1lvl0", PlayerPrefs.GetInt( "P1lvl0" ), 1 );
		Check( "saved P1secret0", PlayerPrefs.GetInt( "P1secret0" ), 1 );
		Host.Frame();
		SFLevelIcon[] icons = UnityEngine.Object.FindObjectsOfType<SFLevelIcon>();
		Check( "unlocked icons", string.Join( ", ", icons.Where( i => i.Unlocked ).Select( i => i.LevelNumber ) ), "0, 1" );

		Tap( KeyCode.RightArrow );
		Tap( KeyCode.Space );
		Check( "level 1 chosen", SFLevelSelection.CurrentLevel, 1 );
		SFLevelSelection map = UnityEngine.Object.FindObjectOfType<SFLevelSelection>();
		Check( "the leave animation plays", map.Anim.GetBool( "Leave" ), true );
		map.SendMessage( "LoadLevel" );
		Host.Frame();
		// Scenes registers only MainMenu, Level0 and LevelSelection3DGamejoltDemo. Level 1's load
		// is therefore checked by the name asked for, not by the scene reached.
		Check( "LoadLevel asked for level 1's scene, which this build of three scenes lacks", Host.RequestedScene, "Level1" );

		// Loads the menu by index directly, since the level 1 request leads to no scene.
		SceneManager.LoadScene( 0 );
		Host.Frame();
		Host.Frame();
		// First throws if no slot has number 1. Scenes numbers the three slots 1 to 3.
		SFProfileButton slot = UnityEngine.Object.FindObjectsOfType<SFProfileButton>().First( b => b.ProfileNumber == 1 );
		Check( "back in the main menu, profile 1", slot.LevelsFinished.text, "LEVELS FINISHED: 1" );
		Check( "profile 1", slot.SecretsFound.text, "SECRETS FOUND : 1" );

		Console.WriteLine( _failed == 0 ? "Session played through." : _failed + " step(s) missed their result." );
		return _failed == 0 ? 0 : 1;
	}

	/// <summary>
	/// The key is down for exactly one frame, so a CheckButtonDown reading sees a single press, and
	/// the release falls in a frame of its own.
	/// </summary>
	static void Tap ( KeyCode key ) {
		Host.Press( key );
		Host.Frame();
		Host.Release( key );
		Host.Frame();
	}

	/// <summary>
	/// A float passes when within 0.01 of the expected value, so 14.995 against 15 passes and 14.98
	/// misses. Every other type goes through object.Equals. The cast through object is needed
	/// because T is generic; in every call here a float actual means T is float.
	/// </summary>
	static void Check<T> ( string step, T actual, T expected ) {
		bool ok = actual is float f ? Math.Abs( f - (float)(object)expected ) < 0.01f : Equals( actual, expected );
		Console.WriteLine( ( ok ? "ok    " : "MISSED " ) + step + ": " + actual + ( ok ? "" : " (expected " + expected + ")" ) );
		if( !ok ) _failed++;
	}
}
