using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The scripts keep static state, so tests run one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Each test starts the game afresh: the stand-in's world, time, input and PlayerPrefs reset, the
/// scripts' static state as at launch, and the example's scenes registered.
/// </summary>
public abstract class GameTest {
	protected GameTest () {
		Host.Reset();
		SFLevelSelection.LevelFinished = new bool[25];
		SFLevelSelection.LevelSecret = new bool[25];
		SFLevelSelection.CurrentLevel = 0;
		SFSaveLoad.SaveProfile = 1;
		SFPlayer.HardMode = false;
		SFMusicSystem.ActiveMusic = null;
		SFCamera.Shake = 0;
		SFCamera.LookVector = Vector2.zero;
		Scenes.Register();
	}

	// Loads the scene and runs the frame in which its objects start.
	protected static void Load ( int scene ) {
		SceneManager.LoadScene( scene );
		Host.Frame();
		Host.Frame();
	}

	protected static void Tap ( KeyCode key ) {
		Host.Press( key );
		Host.Frame();
		Host.Release( key );
		Host.Frame();
	}

	protected static void Show ( GameObject panel ) {
		Scenes.ShowPanel( panel );
		Host.Frame();
	}

	protected static T Find<T> () where T : Object {
		return Object.FindObjectOfType<T>();
	}

	protected static GameObject Named ( string name ) {
		return System.Array.Find( Object.FindObjectsOfType<Transform>(), t => t.name == name ).gameObject;
	}

	protected static int Scene () {
		return SceneManager.GetActiveScene().buildIndex;
	}
}
