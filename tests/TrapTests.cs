/*
 * Checks the level 1 traps by moving objects, sending the messages the engine would and advancing
 * Host time. Each test then reads positions, body types, colliders, animator flags, clips and
 * camera shake. Hit builds the argument for OnCollisionEnter2D messages. Load( 1 ) is called again
 * inside a test to restart the level before timing the next trap.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The traps of the first level. The host sends the animation events and the collisions
/// that the engine would.
/// </summary>
public class TrapTests : GameTest {
	/// <summary>
	/// Builds a collision carrying the other collider and one contact with the given normal.
	/// </summary>
	static Collision2D Hit ( Collider2D other, Vector2 normal ) {
		return new Collision2D { collider = other, contacts = new[] { new ContactPoint2D { normal = normal } } };
	}

	[Fact]
	public void FallingBlockArmsOverThePlayerFallsAndLocksOnTheGrid () {
		Load( 1 );
		SFFallingBlock block = Find<SFFallingBlock>();
		Assert.False( block.Hazard.gameObject.activeSelf );
		Find<SFPlayer>().transform.position = new Vector3( 40.4f, 0, 0 );
		Host.Frame();
		Assert.True( block.Anim.GetBool( "Activate" ) );
		block.SendMessage( "Fall" );
		Assert.True( block.Hazard.gameObject.activeSelf );
		Assert.False( block.BigColl.enabled );
		Assert.Equal( RigidbodyType2D.Dynamic, block.Rig.bodyType );
		// The block lands off the grid at (40.1, 0.77). Hitting the ground from above snaps it to
		// (40, 1), makes it static, hides the hazard and re-enables the big collider.
		block.transform.position = new Vector3( 40.1f, 0.77f, 0 );
		block.SendMessage( "OnCollisionEnter2D", Hit( Named( "Ground" ).GetComponent<Collider2D>(), Vector2.up ) );
		Assert.Equal( new Vector3( 40, 1, 0 ), block.transform.position );
		Assert.Equal( RigidbodyType2D.Static, block.Rig.bodyType );
		Assert.False( block.Hazard.gameObject.activeSelf );
		Assert.True( block.BigColl.enabled );
		Assert.Equal( 20, block.Psys.particleCount );
		Assert.Equal( 0.2f, SFCamera.Shake );
	}

	[Fact]
	public void MovingTrapsFollowTheirPathSwingAndStrikeOnTheirCycles () {
		Load( 1 );
		SFPointMover mover = Find<SFPointMover>();
		Host.Run( 1 );
		Assert.Equal( 60, mover.transform.position.x, 3 );
		// After one second the mover is at x 60 and partway along y. After ten more it rests at
		// (64, 3), and Aud2 has played twice.
		Assert.InRange( mover.transform.position.y, 3.1f, 5.9f );
		Host.Run( 10 );
		Assert.Equal( 64, mover.transform.position.x, 1 );
		Assert.Equal( 3, mover.transform.position.y, 1 );
		Assert.Equal( 2, mover.Aud2.played.Count );

		SFSwingAxe axe = Find<SFSwingAxe>();
		Assert.True( axe.Rig.angularVelocity < 0 );
		Assert.True( axe.Aud.isPlaying );
		float spin = axe.Rig.angularVelocity;
		// At 352 degrees the spin is unchanged, while at 350 it grows, so the swing turns between
		// those angles.
		axe.transform.eulerAngles = new Vector3( 0, 0, 352 );
		Host.Run( 0.2f );
		Assert.Equal( spin, axe.Rig.angularVelocity );
		axe.transform.eulerAngles = new Vector3( 0, 0, 350 );
		Host.Run( 0.2f );
		Assert.True( axe.Rig.angularVelocity > spin );

		// Reloading restarts the clock. The sword fires by 0.52 s and, once reset, fires again
		// between 2.4 and 2.6 s later.
		Load( 1 );
		SFWallSword sword = Find<SFWallSword>();
		Host.Run( 0.52f );
		Assert.True( sword.Anim.GetBool( "Activate" ) );
		sword.Anim.ResetTrigger( "Activate" );
		Host.Run( 2.4f );
		Assert.False( sword.Anim.GetBool( "Activate" ) );
		Host.Run( 0.2f );
		Assert.True( sword.Anim.GetBool( "Activate" ) );
	}

	[Fact]
	public void WallsBreakForASpinnerAndSecretWallsCrumbleInAWave () {
		Load( 1 );
		GameObject spinner = new GameObject( "Spinner" );
		spinner.tag = "Spinner";
		Named( "CrackedWall" ).SendMessage( "OnTriggerEnter2D", spinner.AddComponent<BoxCollider2D>() );
		Host.Frame();
		// A Spinner-tagged collider breaks the cracked wall, leaving three destructibles and a
		// shake of 0.5.
		Assert.Equal( 3, Object.FindObjectsOfType<SFDestructible>().Length );
		Assert.Equal( 0.5f, SFCamera.Shake, 1 );

		Named( "SecretWall0" ).SendMessage( "OnCollisionEnter2D", Hit( Find<SFOrb>().coll, Vector2.right ) );
		Host.Frame();
		Assert.Equal( 2, Object.FindObjectsOfType<SFDestructible>().Length );
		// After the first secret wall goes, one more crumbles every 0.32 s.
		Host.Run( 0.32f );
		Assert.Single( Object.FindObjectsOfType<SFDestructible>() );
		Host.Run( 0.32f );
		Assert.Empty( Object.FindObjectsOfType<SFDestructible>() );
	}

	[Fact]
	public void SwirlDoorOpensForAFireflyAndItsFlashFades () {
		Load( 1 );
		SFSwirl swirl = Find<SFSwirl>();
		SFOrb firefly = Find<SFOrb>();
		swirl.SendMessage( "OnTriggerEnter2D", firefly.coll );
		Host.Frame();
		// Unity's overloaded == treats a destroyed object as null, which Assert.Null would not.
		Assert.True( firefly == null );
		Assert.True( swirl.Door.GetBool( "Open" ) );
		Assert.False( swirl.ligh.enabled || swirl.Psystems[0].enableEmission );
		Assert.True( Find<SFPlayer>().Anim.GetFloat( "Happy" ) > 2.9f );
		SFFadeLight flash = Find<SFFadeLight>();
		Host.Run( 0.5f );
		// The flash drops to 0.5 after 0.5 s and is destroyed within 4.1 s.
		Assert.Equal( 0.5f, flash.ligh.intensity, 1 );
		Host.Run( 3.6f );
		Assert.Null( Find<SFFadeLight>() );
	}
}
