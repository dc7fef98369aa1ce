/*
 * Drives the level 1 player with simulated key presses and frames, then checks its velocity,
 * facing, animator parameters, colliders and played clips. Each test calls Player first, which
 * loads the level and stores the player in _player. Fall relies on that field, so it must come
 * after Player. Time passes only through Host.Frame and Host.Run, so each assert reads the state
 * left by the last of those calls.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The player in the first level. Nothing falls by itself in the stand-in, so a test sets
/// the falling speed and position that physics would.
/// </summary>
public class PlayerTests : GameTest {
	/// <summary>
	/// Set by Player and read by Fall; after a reload it holds the new level's player.
	/// </summary>
	SFPlayer _player;

	SFPlayer Player () {
		Load( 1 );
		return _player = Find<SFPlayer>();
	}

	/// <summary>
	/// Puts the player at (x, y) moving down at speed, then advances one frame so landing sees that
	/// speed.
	/// </summary>
	void Fall ( float x, float y, float speed ) {
		_player.transform.position = new Vector3( x, y, 0 );
		_player.Rig.velocity = new Vector2( 0, -speed );
		Host.Frame();
	}

	[Fact]
	public void PlayerRunsTurnsJumpsAndLands () {
		SFPlayer p = Player();
		Assert.Equal( 0, p.transform.position.y, 3 );
		Host.Press( KeyCode.LeftArrow );
		Host.Run( 0.2f );
		Assert.Equal( -5, p.Rig.velocity.x, 3 );
		Assert.True( p.GFX.localScale.x < 0 );
		Host.Release( KeyCode.LeftArrow );
		Host.Press( KeyCode.RightArrow );
		Host.Run( 0.3f );
		Assert.Equal( 5, p.Rig.velocity.x, 3 );
		Assert.True( p.GFX.localScale.x > 0 );
		Assert.True( p.Anim.GetBool( "Running" ) );
		Assert.True( p.Anim.GetFloat( "Tired" ) > 0 );
		Host.Press( KeyCode.Space );
		Host.Frame();
		// The jump starts at 7.5, and holding Space 0.12 s more raises it to 15, so the hold adds
		// lift.
		Assert.Equal( 7.5f, p.Rig.velocity.y, 3 );
		Assert.True( p.Anim.GetBool( "MidAir" ) );
		Host.Run( 0.12f );
		Assert.Equal( 15, p.Rig.velocity.y, 3 );
		Assert.Contains( p.VoiceAud.played, c => c.name.StartsWith( "Jump" ) );
		Fall( 0, 0, 10 );
		Assert.False( p.Anim.GetBool( "MidAir" ) );
		Assert.Contains( p.Aud.played, c => c.name.StartsWith( "Land" ) );
	}

	[Fact]
	public void JumpHeightFollowsTheHoldAndTheCrouch () {
		SFPlayer p = Player();
		Tap( KeyCode.Space );
		Host.Run( 0.2f );
		// A tap stays at the base 7.5 even after 0.2 s.
		Assert.Equal( 7.5f, p.Rig.velocity.y, 3 );

		Fall( 0, 0, 1 );
		Host.Press( KeyCode.DownArrow );
		Host.Frame();
		Assert.True( p.CrouchCollider.enabled && !p.StandCollider.enabled );
		Host.Press( KeyCode.Space );
		Host.Run( 0.2f );
		// A crouched jump reaches 18.75, 2.5 times the tapped 7.5, and clears the Crouch flag.
		Assert.Equal( 18.75f, p.Rig.velocity.y, 3 );
		Assert.Contains( p.VoiceAud.played, c => c.name.StartsWith( "CrouchJump" ) );
		Assert.False( p.Anim.GetBool( "Crouch" ) );
	}

	[Fact]
	public void LowCeilingKeepsTheCrouchAndBlocksTheJump () {
		SFPlayer p = Player();
		// At x 12 a low ceiling keeps the crouch, and Space leaves vertical speed at 0 until the
		// player moves back to x 0.
		p.transform.position = new Vector3( 12, 0, 0 );
		Tap( KeyCode.DownArrow );
		Assert.True( p.Anim.GetBool( "Crouch" ) );
		Tap( KeyCode.Space );
		Assert.Equal( 0, p.Rig.velocity.y );
		p.transform.position = Vector3.zero;
		Host.Frame();
		Assert.False( p.Anim.GetBool( "Crouch" ) );
		Assert.True( p.StandCollider.enabled );
	}

	[Fact]
	public void LandingSpeedAndVoiceFollowTheFall () {
		SFPlayer p = Player();
		Tap( KeyCode.Space );
		Fall( 0, 0, 10 );
		// Falling at 10 gives LandSpeed 1.5 and no voice. Falling at 30 gives 0.5, layer 2 weight
		// 2 and the VoiceLand clip, so faster falls play a slower landing.
		Assert.Equal( 1.5f, p.Anim.GetFloat( "LandSpeed" ), 3 );
		Assert.DoesNotContain( p.VoiceAud.played, c => c.name.StartsWith( "VoiceLand" ) );
		Tap( KeyCode.Space );
		Fall( 0, 0, 30 );
		Assert.Equal( 0.5f, p.Anim.GetFloat( "LandSpeed" ), 3 );
		Assert.Equal( 2, p.Anim.GetLayerWeight( 2 ), 3 );
		Assert.Contains( p.VoiceAud.played, c => c.name.StartsWith( "VoiceLand" ) );
	}

	[Fact]
	public void StandingOverTheGroundsEndIsEdgeStanding () {
		SFPlayer p = Player();
		// x 50.2 lies just past the ground's end.
		p.transform.position = new Vector3( 50.2f, 0, 0 );
		Host.Frame();
		Assert.True( p.Anim.GetBool( "Edge" ) );
		p.transform.position = Vector3.zero;
		Host.Frame();
		Assert.False( p.Anim.GetBool( "Edge" ) );
	}

	[Fact]
	public void FallingPastALedgeGrabsItAndDownDropsAndJumpLeaps () {
		SFPlayer p = Player();
		// Falling at 5 from (6.4, 1) grabs the ledge a frame later and snaps the player to (6.64,
		// 0.62) with a static body.
		Fall( 6.4f, 1, 5 );
		Host.Frame();
		Assert.True( p.Anim.GetBool( "Hang" ) );
		Assert.Equal( RigidbodyType2D.Static, p.Rig.bodyType );
		Assert.Equal( 6.64f, p.transform.position.x, 3 );
		Assert.Equal( 0.62f, p.transform.position.y, 3 );
		Assert.Contains( p.GrabSound, p.Aud.played );
		Tap( KeyCode.DownArrow );
		Assert.False( p.Anim.GetBool( "Hang" ) );
		Assert.Equal( RigidbodyType2D.Dynamic, p.Rig.bodyType );

		Fall( 6.4f, 1, 5 );
		Host.Frame();
		Assert.True( p.Anim.GetBool( "Hang" ) );
		Tap( KeyCode.Space );
		Assert.Equal( 16, p.Rig.velocity.y );
		Assert.Equal( RigidbodyType2D.Dynamic, p.Rig.bodyType );
	}

	[Fact]
	public void LookButtonsSetTheCameraLookVectorAndPauseStopsTime () {
		SFPlayer p = Player();
		Host.Press( KeyCode.W );
		Host.Press( KeyCode.A );
		Host.Run( 1 );
		Assert.True( SFCamera.LookVector.y > 0.9f && SFCamera.LookVector.x < -0.9f );

		Tap( KeyCode.Escape );
		Assert.Equal( 0, Time.timeScale );
		Assert.Single( Object.FindObjectsOfType<SFMenu>() );
		Tap( KeyCode.Escape );
		Assert.Equal( 1, Time.timeScale );
		Assert.Empty( Object.FindObjectsOfType<SFMenu>() );
		// With the menu open, Space resumes time but must not also start a jump.
		Tap( KeyCode.Escape );
		Tap( KeyCode.Space );
		Assert.Equal( 1, Time.timeScale );
		Assert.Equal( 0, p.Rig.velocity.y );
	}

	[Fact]
	public void NearbyActiveHazardScaresThePlayer () {
		SFPlayer p = Player();
		Host.Run( 0.3f );
		Assert.True( p.Anim.GetFloat( "Scared" ) < 0 );
		p.transform.position = new Vector3( 19, 0, 0 );
		Host.Run( 0.3f );
		Assert.True( p.Anim.GetFloat( "Scared" ) > 0 );
		// At the start Scared is negative; near x 19 it turns positive and LookPos points at x 20.
		Assert.Equal( 20, p.LookPos.x );
	}
}
