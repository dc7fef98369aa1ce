/*
 * Drives the title scene's profile buttons, difficulty panel, pause menu and options rows with
 * tapped keys, checking animator flags, static game state and PlayerPrefs. Profiles are read from
 * keys prefixed P1, P2 and so on, so tests seed those keys before loading scene 0. Options tests
 * reload scene 0 to show that saved volume and graphics toggles are applied again at scene start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu with its profiles, and the options menu.
/// </summary>
public class MenuTests : GameTest {
	static SFProfileButton Slot ( int profile ) {
		return Object.FindObjectsOfType<SFProfileButton>().First( b => b.ProfileNumber == profile );
	}

	[Fact]
	public void FreshProfileChoosesDifficultyAndBeginsTheFirstLevel () {
		Load( 0 );
		SFMainMenu menu = Find<SFMainMenu>();
		Assert.True( Slot( 1 ).NewGameText.gameObject.activeSelf );
		// An empty profile opens the difficulty choice instead of starting.
		Tap( KeyCode.Space );
		Assert.True( menu.Anim.GetBool( "Difficulty" ) );
		Assert.False( menu.Anim.GetBool( "Start" ) );
		Show( Scenes.DifficultyPanel );
		Tap( KeyCode.DownArrow );
		// Down selects the hard choice, which sets the static flag and saves P1Hard.
		Tap( KeyCode.Space );
		Assert.True( SFPlayer.HardMode );
		Assert.Equal( 1, PlayerPrefs.GetInt( "P1Hard" ) );
		Assert.True( menu.Anim.GetBool( "Start" ) );
		menu.SendMessage( "Begin" );
		Host.Frame();
		Assert.Equal( 1, Scene() );
	}

	[Fact]
	public void SavedProfileShowsItsSummaryLoadsAndBeginsOnTheMap () {
		PlayerPrefs.SetInt( "P2lvl0", 1 );
		// P2lvl1 is 0, so only level 0 counts toward the one finished level.
		PlayerPrefs.SetInt( "P2lvl1", 0 );
		PlayerPrefs.SetInt( "P2secret0", 1 );
		PlayerPrefs.SetInt( "P2Hard", 1 );
		Load( 0 );
		Assert.True( Slot( 2 ).ProfileDetails.gameObject.activeSelf );
		Assert.Equal( "LEVELS FINISHED: 1", Slot( 2 ).LevelsFinished.text );
		Assert.Equal( "SECRETS FOUND : 1", Slot( 2 ).SecretsFound.text );
		Assert.Equal( "HELL", Slot( 2 ).Mode.text );
		Assert.False( Slot( 1 ).ProfileDetails.gameObject.activeSelf );
		Tap( KeyCode.DownArrow );
		// A saved profile skips the difficulty step and loads its progress and mode into the
		// statics.
		Tap( KeyCode.Space );
		SFMainMenu menu = Find<SFMainMenu>();
		Assert.False( menu.Anim.GetBool( "Difficulty" ) );
		Assert.True( menu.Anim.GetBool( "Start" ) );
		Assert.True( SFLevelSelection.LevelFinished[0] && SFLevelSelection.LevelSecret[0] && SFPlayer.HardMode );
		menu.SendMessage( "Begin" );
		Host.Frame();
		Assert.Equal( 2, Scene() );

		// Hard mode is the loaded profile's own: profile 1 was saved on normal.
		PlayerPrefs.SetInt( "P1lvl0", 1 );
		Load( 0 );
		Tap( KeyCode.Space );
		Assert.True( Find<SFMainMenu>().Anim.GetBool( "Start" ) );
		Assert.False( SFPlayer.HardMode );
	}

	[Fact]
	public void PauseMenuMapScreenLeavesWithoutFinishingTheLevel () {
		Load( 1 );
		Tap( KeyCode.Escape );
		// Escape pauses by zeroing timeScale; choosing the map row restores 1 before the 2 s fade
		// and load.
		Assert.Equal( 0, Time.timeScale );
		Tap( KeyCode.DownArrow );
		Tap( KeyCode.Space );
		Assert.Equal( 1, Time.timeScale );
		Host.Run( 2.1f );
		Assert.Equal( 2, Scene() );
		Assert.False( SFLevelSelection.LevelFinished[0] );
		Assert.Equal( 0, PlayerPrefs.GetInt( "P1lvl0" ) );
	}

	[Fact]
	public void OptionsMenuWrapsStepsTheVolumeInDecibelsAndSavesIt () {
		Load( 0 );
		Show( Scenes.OptionsPanel );
		SFMenuButton[] rows = Find<SFMenu>().Buttons;
		// Up from the first row wraps to row 9, and three Down taps wrap on to row 2, the music
		// volume.
		Tap( KeyCode.UpArrow );
		Assert.True( rows[9].Anim.GetBool( "Selected" ) );
		Tap( KeyCode.DownArrow );
		Tap( KeyCode.DownArrow );
		Tap( KeyCode.DownArrow );
		Assert.Equal( 0.99f, rows[2].BAR.fillAmount, 3 );
		Tap( KeyCode.LeftArrow );
		// One Left step lowers the fill from 0.99 to 0.89; the mixer gets 30·log10(0.89 + 0.01) =
		// 30·log10(0.9) ≈ -1.373 dB.
		float db = 30f*Mathf.Log10( 0.89f + 0.01f );
		Scenes.Mixer.GetFloat( "MusicVolume", out float music );
		Assert.Equal( db, music, 3 );
		Assert.Equal( db, PlayerPrefs.GetFloat( "MusicVolume" ), 3 );
		Tap( KeyCode.Space );
		Assert.Equal( 0.89f, rows[2].BAR.fillAmount, 3 );

		// Zeroing the mixer before reloading shows that the saved decibels are applied again at
		// scene start and mapped back to a 0.89 fill.
		Scenes.Mixer.SetFloat( "MusicVolume", 0 );
		Load( 0 );
		Scenes.Mixer.GetFloat( "MusicVolume", out music );
		Assert.Equal( db, music, 3 );
		Show( Scenes.OptionsPanel );
		Assert.Equal( 0.89f, Find<SFMenu>().Buttons[2].BAR.fillAmount, 3 );
	}

	[Fact]
	public void GraphicsTogglesAreSavedAndAppliedAtSceneStart () {
		PlayerPrefs.SetInt( "Bloom", 0 );
		PlayerPrefs.SetInt( "FullScreen", 0 );
		Load( 0 );
		Assert.False( Scenes.ProfileIngame.bloom.enabled || Scenes.ProfileMap.bloom.enabled || Scenes.ProfileTitle.bloom.enabled );
		Assert.False( Screen.fullScreen );
		Show( Scenes.OptionsPanel );
		SFMenuButton[] rows = Find<SFMenu>().Buttons;
		Assert.Equal( 0, rows[5].BAR.fillAmount );
		Assert.Equal( 0, rows[9].BAR.fillAmount );
		for( int i = 0; i < 4; i++ ) Tap( KeyCode.DownArrow );
		Tap( KeyCode.Space );
		// Row 4 switches ambient occlusion in the in-game profile only; row 5's bloom switches all
		// three.
		Assert.False( Scenes.ProfileIngame.ambientOcclusion.enabled );
		Assert.True( Scenes.ProfileMap.ambientOcclusion.enabled );
		Assert.Equal( 0, PlayerPrefs.GetInt( "AmbientOcclusion" ) );
		Tap( KeyCode.DownArrow );
		Tap( KeyCode.Space );
		Assert.True( Scenes.ProfileIngame.bloom.enabled && Scenes.ProfileMap.bloom.enabled && Scenes.ProfileTitle.bloom.enabled );
		Assert.Equal( 1, PlayerPrefs.GetInt( "Bloom" ) );

		Scenes.ProfileIngame.ambientOcclusion.enabled = true;
		Load( 0 );
		Assert.False( Scenes.ProfileIngame.ambientOcclusion.enabled );
	}

	[Fact]
	public void OptionsKeyRowRebindsAndSwapsTheDuplicate () {
		Load( 0 );
		Show( Scenes.OptionsPanel );
		SFControls controls = Find<SFControls>();
		SFMenuButton[] rows = Find<SFMenu>().Buttons;
		Tap( KeyCode.Space );
		Assert.True( rows[0].Anim.GetBool( "Toggled" ) );
		// RightArrow was slot 1's key, so slot 1 takes row 0's old LeftArrow and capture ends.
		Tap( KeyCode.RightArrow );
		Assert.Equal( KeyCode.RightArrow, controls.KControls[0] );
		Assert.Equal( KeyCode.LeftArrow, controls.KControls[1] );
		Assert.Equal( "LeftArrow", rows[1].Text2.text );
		Assert.False( rows[0].Anim.GetBool( "Toggled" ) );
	}
}
