/*
 * Covers what leaving a level records, the secret wall, the level map and the music player that
 * outlives each load. Progress goes to SFLevelSelection's static arrays and to PlayerPrefs keys
 * prefixed with the profile number, P1 here because GameTest sets profile 1. Map tests preset the
 * static arrays before loading scene 2.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Level end and secrets, the level map, and the music across scenes.
/// </summary>
public class LevelTests : GameTest {
	[Fact]
	public void ReachingTheExitRecordsTheLevelAndItsSecretSavesAndLoadsTheMap () {
		Load( 1 );
		SFPlayer p = Find<SFPlayer>();
		Find<SFSecretCoin>().SendMessage( "OnTriggerEnter2D", p.StandCollider );
		Find<SFEndLevel>().SendMessage( "OnTriggerEnter2D", p.StandCollider );
		// At 1.9 s the fade is nearly black but scene 1 is still active; by 2.1 s scene 2 has
		// loaded.
		Host.Run( 1.9f );
		Assert.Equal( 1, Scene() );
		Assert.True( Find<SFCamera>().FadeImage.color.a > 0.9f );
		Host.Run( 0.2f );
		Assert.Equal( 2, Scene() );
		Assert.True( SFLevelSelection.LevelFinished[0] && SFLevelSelection.LevelSecret[0] );
		Assert.Equal( 1, PlayerPrefs.GetInt( "P1lvl0" ) );
		Assert.Equal( 1, PlayerPrefs.GetInt( "P1secret0" ) );
		Assert.Equal( 0, PlayerPrefs.GetInt( "P1lvl1" ) );
	}

	[Fact]
	public void EndingWithoutTheExitOrTheCoinRecordsNeitherAndAnOverrideIsLoaded () {
		Load( 1 );
		SFEndLevel end = Find<SFEndLevel>();
		// The override name replaces the usual target, and ending without the exit trigger or coin
		// records nothing.
		end.LevelOverride = "MainMenu";
		end.EndLevel();
		Host.Run( 2.1f );
		Assert.Equal( 0, Scene() );
		Assert.False( SFLevelSelection.LevelFinished[0] || SFLevelSelection.LevelSecret[0] );
		Assert.Equal( 0, PlayerPrefs.GetInt( "P1lvl0" ) );
	}

	[Fact]
	public void SecretWallFadesWhileEnteredAndPlaysItsJingleOnce () {
		Load( 1 );
		GameObject room = Named( "SecretRoom" );
		Collider2D player = Find<SFPlayer>().StandCollider;
		room.SendMessage( "OnTriggerEnter2D", player );
		Host.Run( 0.5f );
		Assert.True( Scenes.SecretMaterial.GetColor( "_Color" ).a < 0.05f );
		room.SendMessage( "OnTriggerExit2D", player );
		// A second entry and exit still leave a single played jingle, and the wall is nearly
		// opaque half a second after the last exit.
		room.SendMessage( "OnTriggerEnter2D", player );
		room.SendMessage( "OnTriggerExit2D", player );
		Host.Run( 0.5f );
		Assert.True( Scenes.SecretMaterial.GetColor( "_Color" ).a > 0.95f );
		Assert.Single( room.GetComponent<SFSecret>().Aud.played );
	}

	[Fact]
	public void MapUnlocksFinishedLevelsNeighboursAndLeavesForTheChosenLevel () {
		SFLevelSelection.LevelFinished[0] = true;
		Load( 2 );
		SFLevelIcon[] icons = Object.FindObjectsOfType<SFLevelIcon>().OrderBy( i => i.LevelNumber ).ToArray();
		// With only level 0 finished, icons 0 and 1 unlock and 2 and 3 stay locked.
		Assert.Equal( new[] { true, true, false, false }, icons.Select( i => i.Unlocked ) );
		Assert.True( icons[0].Anim.GetBool( "Selected" ) );
		Tap( KeyCode.RightArrow );
		// The second Right tap cannot reach locked icon 2, so icon 1 stays selected.
		Tap( KeyCode.RightArrow );
		Assert.True( icons[1].Anim.GetBool( "Selected" ) );
		Assert.False( icons[2].Anim.GetBool( "Selected" ) || icons[0].Anim.GetBool( "Selected" ) );
		Host.Run( 2 );
		SFLevelSelection map = Find<SFLevelSelection>();
		Assert.Equal( 0.15f, map.transform.position.x, 2 );
		Tap( KeyCode.Space );
		Assert.Equal( 1, SFLevelSelection.CurrentLevel );
		Assert.True( map.Anim.GetBool( "Leave" ) );
		map.SendMessage( "LoadLevel" );
		// LoadLevel only records the requested name; the scene changes a frame later, as the
		// hard-mode test shows.
		Assert.Equal( "Level1", Host.RequestedScene );
	}

	[Fact]
	public void HardModeLeavesForTheHardLevelAndTheFirstLevelLoads () {
		SFPlayer.HardMode = true;
		Load( 2 );
		Tap( KeyCode.Space );
		Find<SFLevelSelection>().SendMessage( "LoadLevel" );
		Assert.Equal( "Level0Hard", Host.RequestedScene );

		SFPlayer.HardMode = false;
		Load( 2 );
		Tap( KeyCode.Space );
		Find<SFLevelSelection>().SendMessage( "LoadLevel" );
		Host.Frame();
		Assert.Equal( 1, Scene() );
	}

	[Fact]
	public void MusicPlayerIsKeptAndCrossfadesToEachScenesTrack () {
		Load( 0 );
		SFMusicSystem music = SFMusicSystem.ActiveMusic;
		Assert.Same( Scenes.TitleTheme, music.Aud.clip );
		Load( 1 );
		Assert.Same( music, SFMusicSystem.ActiveMusic );
		Assert.Single( Object.FindObjectsOfType<SFMusicSystem>() );
		Host.Run( 1.1f );
		Assert.Same( Scenes.LevelTheme, music.Aud.clip );
		Host.Run( 1.1f );
		Assert.Equal( 1, music.Aud.volume );

		// Reloading the same scene leaves the played count at 2, so an unchanged track is not
		// restarted.
		Load( 1 );
		Host.Run( 0.5f );
		Assert.Equal( 2, music.Aud.played.Count );
		Load( 2 );
		Host.Run( 2.5f );
		Assert.Same( Scenes.MapTheme, music.Aud.clip );
		// The map's track settles at volume 0.3 rather than 1.
		Assert.Equal( 0.3f, music.Aud.volume, 3 );
	}
}
