/*
 * Puts the orb in the player's hands through PickUp, then throws it with X held for a measured
 * time and follows it through a collision and its timed return.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The orb is picked up, thrown by hold time and returns to its altar.
/// </summary>
public class OrbTests : GameTest {
	SFPlayer p;
	SFOrb orb;

	// The orb is not picked up again within 0.5 s of a throw, nor in the level's first 0.5 s.
	void PickUp () {
		Load( 1 );
		p = Find<SFPlayer>();
		orb = Find<SFOrb>();
		Host.Run( 0.5f );
		orb.SendMessage( "OnTriggerEnter2D", p.StandCollider );
		Host.Frame();
	}

	[Fact]
	public void PlayerPicksUpTheOrbAndThrowsItWithTheHoldTime () {
		PickUp();
		Assert.Same( orb, p.orb );
		Assert.Same( p.OrbDummy, orb.transform.parent );
		Assert.False( orb.rig.simulated );
		Assert.Contains( p.VoiceAud.played, c => c.name.StartsWith( "Happy" ) );
		Host.Press( KeyCode.RightArrow );
		Host.Press( KeyCode.X );
		Host.Run( 0.5f );
		Host.Release( KeyCode.X );
		// Holding X for 0.5 s with Right held gives a velocity of 12.5 across and 2.5 up.
		Host.Frame();
		Assert.Equal( 7.5f + 5, orb.rig.velocity.x, 3 );
		Assert.Equal( 2.5f, orb.rig.velocity.y, 3 );
		Assert.Null( orb.transform.parent );
		Assert.True( orb.rig.simulated );
		Assert.True( p.orb == null );
		// About 0.06 s after the throw the orb's collider stops being a trigger.
		Host.Run( 0.06f );
		Assert.False( orb.coll.isTrigger );
	}

	[Fact]
	public void ReleasingWithinATenthOfASecondCancelsTheThrow () {
		PickUp();
		// A tap holds X for one frame, short of a tenth of a second, so the orb stays held.
		Tap( KeyCode.X );
		Assert.Same( orb, p.orb );
		Assert.False( p.Anim.GetBool( "Throwing" ) || p.Anim.GetBool( "Thrown" ) );
	}

	[Fact]
	public void ThrownOrbReturnsToItsAltarAfterTenSecondsAndHardHitsSpark () {
		PickUp();
		Host.Press( KeyCode.X );
		Host.Run( 0.3f );
		Host.Release( KeyCode.X );
		Host.Frame();
		orb.transform.position = new Vector3( 8, 0, 0 );
		Collision2D hit = new Collision2D { collider = Named( "Ground" ).GetComponent<BoxCollider2D>(), contacts = new ContactPoint2D[1], relativeVelocity = new Vector2( 0, 12 ) };
		// The collision is built by hand with one contact and a relative speed of 12, enough to
		// spark.
		orb.SendMessage( "OnCollisionEnter2D", hit );
		Assert.Contains( orb.Aud.played, c => c.name.StartsWith( "OrbHit" ) );
		Host.Frame();
		Assert.NotNull( Named( "OrbHit(Clone)" ) );
		// After 9.5 s the orb still lies where it was moved but the return charge has played; 0.6
		// s later it sits at its altar.
		Host.Run( 9.5f );
		Assert.Equal( 8, orb.transform.position.x );
		Assert.Contains( orb.ReturnCharge, orb.Aud.played );
		Host.Run( 0.6f );
		Assert.Equal( new Vector3( 3, 0.5f, 0 ), orb.transform.position );
		Assert.Contains( orb.ReturnSound, orb.Aud.played );
	}
}
