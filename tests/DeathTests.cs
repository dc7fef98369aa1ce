/*
 * Kills the player by sending the saw's trigger message to the stand collider, then follows the
 * ragdoll, blood and reload through Host time. Limb finds ragdoll parts by object name, so it
 * works only after Die has spawned the ragdoll. The tests check what a reloaded level keeps:
 * ghosts pile up across deaths while blood survives one reload only.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Hazards kill the player; the ragdoll bleeds, the level reloads with a ghost and the
/// marked blood.
/// </summary>
public class DeathTests : GameTest {
	static void Die () {
		Named( "Saw" ).SendMessage( "OnTriggerEnter2D", Find<SFPlayer>().StandCollider );
		Host.Frame();
	}

	static SFRagdollPart Limb ( string name ) {
		return Named( name ).GetComponent<SFRagdollPart>();
	}

	[Fact]
	public void HazardKillsThePlayerAndTheReloadedLevelHoldsTheGhostAndBlood () {
		Load( 1 );
		SFPlayer p = Find<SFPlayer>();
		// Half a second must pass before the orb can be picked up, so the ragdoll has an orb to
		// set free.
		Host.Run( 0.5f );
		Find<SFOrb>().SendMessage( "OnTriggerEnter2D", p.StandCollider );
		Die();
		SFRobbieRagdoll ragdoll = Find<SFRobbieRagdoll>();
		Assert.True( Find<SFPlayer>() == null );
		Assert.Same( ragdoll.TorsoRig.transform, Find<SFCamera>().Target );
		Assert.True( ragdoll.Orb.gameObject.activeSelf );
		Assert.Null( ragdoll.Orb.parent );
		Assert.Contains( ragdoll.VoiceAud.played, c => c.name.StartsWith( "Die" ) );
		Limb( "Head" ).SendMessage( "OnTriggerEnter2D", Named( "Saw" ).GetComponent<Collider2D>() );
		Host.Frame();
		Assert.NotNull( Find<SFBloodProjector>() );
		Assert.Same( Limb( "Head" ).BloodDecalTex, Limb( "Head" ).Rend.material.GetTexture( "_DetailMask" ) );
		// Slow motion set here is back at 1 within 0.3 s.
		Time.timeScale = 0.5f;
		Host.Run( 0.3f );
		Assert.Equal( 1, Time.timeScale );

		// The fade has begun 2 s on, and 2 s later the level has reloaded with a new player.
		Host.Run( 2 );
		Assert.True( Find<SFCamera>().FadeImage.color.a > 0 );
		Host.Run( 2 );
		Assert.NotNull( Find<SFPlayer>() );
		GameObject ghost = GameObject.FindGameObjectsWithTag( "Ghost" )[0];
		Assert.Equal( 2, ghost.transform.childCount );
		Assert.Same( ragdoll.GhostMats[0], ghost.transform.GetChild( 1 ).GetComponent<Renderer>().material );
		Assert.False( Find<SFBloodProjector>().NotDestroy );

		Find<SFEndLevel>().EndLevel();
		Host.Run( 2.1f );
		Assert.Equal( 2, Scene() );
		Assert.Empty( GameObject.FindGameObjectsWithTag( "Ghost" ) );
		Assert.Null( Find<SFBloodProjector>() );
	}

	[Fact]
	public void BladesPinALimbAndStickyHazardsJoinItUntilTheHazardIsOff () {
		Load( 1 );
		Die();
		SFRagdollPart head = Limb( "Head" ), arm = Limb( "Arm" );
		Collider2D spikes = Named( "Spikes" ).GetComponent<Collider2D>();
		head.SendMessage( "OnTriggerEnter2D", Named( "Saw" ).GetComponent<Collider2D>() );
		arm.SendMessage( "OnTriggerEnter2D", spikes );
		Host.Frame();
		// The saw pins the head with drag 2000 and no joint, while the spikes join the arm to
		// their StickRig and leave its drag at 0.
		Assert.Equal( 2000, head.Rig.drag );
		Assert.Null( head.GetComponent<FixedJoint2D>() );
		Assert.Equal( 0, arm.Rig.drag );
		Assert.Same( spikes.GetComponent<SFHazard>().StickRig, arm.GetComponent<FixedJoint2D>().connectedBody );
		Assert.Equal( 2, Object.FindObjectsOfType<SFBloodProjector>().Length );

		// Switching the hazard's collider off removes the joint one frame later.
		spikes.enabled = false;
		Host.Frame();
		Assert.Null( arm.GetComponent<FixedJoint2D>() );
	}

	[Fact]
	public void BloodIsKeptThroughOneReloadOnly () {
		Load( 1 );
		Die();
		Limb( "Head" ).SendMessage( "OnTriggerEnter2D", Named( "Saw" ).GetComponent<Collider2D>() );
		Host.Run( 4.1f );
		SFBloodProjector first = Find<SFBloodProjector>();
		Die();
		Limb( "Arm" ).SendMessage( "OnTriggerEnter2D", Named( "Saw" ).GetComponent<Collider2D>() );
		Host.Run( 4.1f );
		// After the second reload the first death's projector is gone, leaving only the new one,
		// while both ghosts remain.
		Assert.True( first == null );
		Assert.Single( Object.FindObjectsOfType<SFBloodProjector>() );
		Assert.Equal( 2, GameObject.FindGameObjectsWithTag( "Ghost" ).Length );
	}
}
