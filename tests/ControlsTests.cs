/*
 * Exercises the SFControls binding arrays through the keyboard and gamepad menus, driven only by
 * tapped keys, axis values and frames. Each Tap spends two frames, pressed then released, so a
 * menu move or capture completes before the next step. Rebind checks cover the arrays, the row
 * labels and PlayerPrefs together. Reloading scene 0 shows that saved bindings return.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Bindings per slot, read for keyboard and gamepad, rebound in the controls menus and
/// saved.
/// </summary>
public class ControlsTests : GameTest {
	[Fact]
	public void ControlsMenuRebindsAKeySwapsTheDuplicateAndSavesIt () {
		Load( 0 );
		Show( Scenes.ControlsPanel );
		SFControlsMenu menu = Find<SFControlsMenu>();
		SFControls controls = Find<SFControls>();
		Assert.Equal( 13, menu.Buttons.Length );
		Assert.Equal( "LEFT", menu.Buttons[0].Text1.text );
		Assert.Equal( "LeftArrow", menu.Buttons[0].Text2.text );
		// Space opens capture on row 0 and A becomes its key; A was slot 7's key, so slot 7 takes
		// row 0's old LeftArrow.
		Tap( KeyCode.Space );
		Tap( KeyCode.A );
		Assert.Equal( KeyCode.A, controls.KControls[0] );
		Assert.Equal( KeyCode.LeftArrow, controls.KControls[7] );
		Assert.Equal( "A", menu.Buttons[0].Text2.text );
		Assert.Equal( "LeftArrow", menu.Buttons[7].Text2.text );
		Assert.Equal( (int)KeyCode.A, PlayerPrefs.GetInt( "Key0" ) );

		Load( 0 );
		Assert.Equal( KeyCode.A, Find<SFControls>().KControls[0] );
		Assert.Equal( KeyCode.LeftArrow, Find<SFControls>().KControls[7] );
	}

	[Fact]
	public void GamepadRowsCaptureButtonsAndAxesAndSwapTheirDuplicates () {
		Load( 0 );
		Show( Scenes.GamepadPanel );
		SFControlsMenu menu = Find<SFControlsMenu>();
		SFControls controls = Find<SFControls>();
		Assert.Equal( "-JOYSTICKX", menu.Buttons[0].Text2.text );
		Tap( KeyCode.DownArrow );
		Tap( KeyCode.DownArrow );
		Tap( KeyCode.Space );
		// Two Down taps reach row 2; capturing JoystickButton2, which row 4 held, moves row 2's
		// JoystickButton0 to row 4.
		Tap( KeyCode.JoystickButton2 );
		Assert.Equal( KeyCode.JoystickButton2, controls.GBControls[2] );
		Assert.Equal( KeyCode.JoystickButton0, controls.GBControls[4] );
		Assert.Equal( "JoystickButton0", menu.Buttons[4].Text2.text );

		Tap( KeyCode.UpArrow );
		Tap( KeyCode.UpArrow );
		Tap( KeyCode.Space );
		// Pushing X positive makes row 0 '+X' with type 1, and row 1, which shared that axis,
		// takes the opposite sign as type 2, saved under PadType1.
		Host.SetAxis( "X", 1 );
		Host.Frame();
		Assert.Equal( "X", controls.GAControls[0] );
		Assert.Equal( 1, controls.GControlType[0] );
		Assert.Equal( 2, controls.GControlType[1] );
		Assert.Equal( "+JOYSTICKX", menu.Buttons[0].Text2.text );
		Assert.Equal( "-JOYSTICKX", menu.Buttons[1].Text2.text );
		Assert.Equal( 2, PlayerPrefs.GetInt( "PadType1" ) );

		// Row 2 moves to an axis and keeps its former button unused, which is no duplicate.
		Host.SetAxis( "X", 0 );
		Tap( KeyCode.DownArrow );
		Tap( KeyCode.DownArrow );
		Tap( KeyCode.Space );
		Host.SetAxis( "3", 1 );
		Host.Frame();
		Host.SetAxis( "3", 0 );
		Tap( KeyCode.DownArrow );
		Tap( KeyCode.DownArrow );
		Tap( KeyCode.Space );
		// Row 4 takes JoystickButton2 with no swap, because row 2 now reads axis 3 and its stored
		// button is out of use.
		Tap( KeyCode.JoystickButton2 );
		Assert.Equal( KeyCode.JoystickButton2, controls.GBControls[4] );
		Assert.Equal( "3", controls.GAControls[2] );
		Assert.Equal( 1, controls.GControlType[2] );
		Assert.Equal( "+JOYSTICK3", menu.Buttons[2].Text2.text );
	}

	[Fact]
	public void KeyboardRowsTakeOnlyKeysBelow330AndGamepadRowsOnlyButtonsFrom330 () {
		Load( 0 );
		Show( Scenes.ControlsPanel );
		SFControls controls = Find<SFControls>();
		Tap( KeyCode.Space );
		// A joystick button is ignored during keyboard capture and capture stays open, so the next
		// key, Z, is the one bound.
		Tap( KeyCode.JoystickButton3 );
		Assert.Equal( KeyCode.LeftArrow, controls.KControls[0] );
		Tap( KeyCode.Z );
		Assert.Equal( KeyCode.Z, controls.KControls[0] );

		Show( Scenes.GamepadPanel );
		Tap( KeyCode.DownArrow );
		Tap( KeyCode.DownArrow );
		Tap( KeyCode.Space );
		Tap( KeyCode.B );
		Assert.Equal( KeyCode.JoystickButton0, controls.GBControls[2] );
		Tap( KeyCode.JoystickButton3 );
		Assert.Equal( KeyCode.JoystickButton3, controls.GBControls[2] );
	}

	[Fact]
	public void DefaultRowRestoresAndSavesTheDefaultsAndDoneLeaves () {
		PlayerPrefs.SetInt( "Key2", (int)KeyCode.Z );
		PlayerPrefs.SetInt( "PadButton2", (int)KeyCode.JoystickButton1 );
		PlayerPrefs.SetString( "PadAxis2", "" );
		PlayerPrefs.SetInt( "PadType2", 0 );
		Load( 0 );
		Show( Scenes.ControlsPanel );
		SFControlsMenu menu = Find<SFControlsMenu>();
		Assert.Equal( "Z", menu.Buttons[2].Text2.text );
		// Two Up taps from row 0 wrap to row 11 of 13, the Default row; Z confirms because the
		// saved Key2 bound slot 2, the confirm slot, to Z.
		Tap( KeyCode.UpArrow );
		Tap( KeyCode.UpArrow );
		Host.Press( KeyCode.Z );
		Host.Frame();
		Assert.Equal( KeyCode.Space, Find<SFControls>().KControls[2] );
		Assert.Equal( (int)KeyCode.Space, PlayerPrefs.GetInt( "Key2" ) );
		Assert.Equal( "Space", menu.Buttons[2].Text2.text );
		// Z is released only after the checks; Space, now slot 2 again, then confirms the Done row
		// below.
		Host.Release( KeyCode.Z );
		Tap( KeyCode.DownArrow );
		Tap( KeyCode.Space );
		Assert.True( Find<SFMainMenu>().Anim.GetBool( "Options" ) );
	}

	[Fact]
	public void ButtonsFireDownOnceAndUpOnReleaseForKeysAndAxes () {
		Load( 0 );
		SFControls controls = Find<SFControls>();
		Host.Press( KeyCode.Space );
		Host.Frame();
		// Slot 2 is Space by default; Down is true for one frame only while the held check stays
		// true.
		Assert.True( controls.CheckButtonDown( 2 ) && controls.CheckButton( 2 ) );
		Host.Frame();
		Assert.False( controls.CheckButtonDown( 2 ) );
		Assert.True( controls.CheckButton( 2 ) );
		Host.Release( KeyCode.Space );
		Host.Frame();
		Assert.True( controls.CheckButtonUp( 2 ) );
		Assert.False( controls.CheckButton( 2 ) );

		// -0.8 on X presses slot 0 but not slot 1, and the two slots' axis values sum to the raw
		// -0.8.
		Host.SetAxis( "X", -0.8f );
		Host.Frame();
		Assert.True( controls.CheckButtonDown( 0 ) );
		Assert.False( controls.CheckButton( 1 ) );
		Assert.Equal( -0.8f, controls.CheckAxis( 0 ) + controls.CheckAxis( 1 ) );
		Assert.Equal( 0, controls.CheckAxis( 2 ) );
		Assert.Equal( "-X", controls.CheckAnyAxisDown() );
		Host.Frame();
		Assert.False( controls.CheckButtonDown( 0 ) );
		Assert.Equal( string.Empty, controls.CheckAnyAxisDown() );
		// Easing to -0.3 counts as a release, so the press threshold lies between 0.3 and 0.8 in
		// magnitude.
		Host.SetAxis( "X", -0.3f );
		Host.Frame();
		Assert.True( controls.CheckButtonUp( 0 ) );
		Assert.False( controls.CheckButton( 0 ) );
	}
}
