/*
 * Loads scene 1 and drives the level's ambient scripts by calling their handlers through
 * SendMessage, in place of real triggers and animation events. The foliage test moves the player's
 * stand collider by hand and reads the grass mesh's vertices after each trigger call. The second
 * test samples the flickering light, lamp and sounds over Host time. It then sends cutscene events
 * and checks that the scene changes one frame after GoToLevel.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Ambience and the animation events that the engine sends.
/// </summary>
public class AmbienceTests : GameTest {
	[Fact]
	public void FoliageBendsWithThePlayerAndSpringsBack () {
		Load( 1 );
		SFFoliage grass = Find<SFFoliage>();
		Collider2D player = Find<SFPlayer>().StandCollider;
		player.transform.position = new Vector3( -3.4f, 0, 0 );
		grass.SendMessage( "OnTriggerEnter2D", player );
		grass.SendMessage( "OnTriggerStay2D", player );
		// Entering and staying at x -3.4 leaves vertex 1 at 0.5, the same x it settles back to at
		// the end, so contact alone does not bend the grass.
		Assert.Equal( 0.5f, grass.MFilter.mesh.vertices[1].x );
		player.transform.position = new Vector3( -2.8f, 0, 0 );
		grass.SendMessage( "OnTriggerStay2D", player );
		// Moving the player 0.6 to x -2.8 shifts both top vertices, 1 and 3, by the same
		// 0.2/0.45/4 ≈ 0.111, compared to three decimals.
		Assert.Equal( 0.5f + 0.2f/0.45f/4, grass.MFilter.mesh.vertices[1].x, 3 );
		Assert.Equal( -0.5f + 0.2f/0.45f/4, grass.MFilter.mesh.vertices[3].x, 3 );
		grass.SendMessage( "OnTriggerExit2D", player );
		Host.Frame();
		// One frame after the exit the vertex has already left the bent value, and ten seconds
		// later it is back at 0.5 to two decimals.
		Assert.NotEqual( 0.5f + 0.2f/0.45f/4, grass.MFilter.mesh.vertices[1].x, 3 );
		Host.Run( 10 );
		Assert.Equal( 0.5f, grass.MFilter.mesh.vertices[1].x, 2 );
	}

	[Fact]
	public void LightsLampsSoundsAndAnimationEventsDoWhatTheyAsk () {
		Load( 1 );
		Light torch = Find<SFLightNoise>().ligh;
		// Twenty samples 0.1 s apart must all lie in 1 to 1.5 and include more than ten distinct
		// values, so the intensity keeps changing.
		float[] seen = Enumerable.Range( 0, 20 ).Select( i => { Host.Run( 0.1f ); return torch.intensity; } ).ToArray();
		Assert.All( seen, i => Assert.InRange( i, 1, 1.5f ) );
		Assert.True( seen.Distinct().Count() > 10 );
		Animator lamp = Find<SFWallLamp>().Anim;
		Assert.InRange( lamp.GetFloat( "Speed" ), 0.8f, 1.2f );
		SFRandomSound drip = Find<SFRandomSound>();
		Assert.Single( drip.Aud.played );
		Assert.InRange( drip.Aud.pitch, 0.8f, 1.2f );
		Assert.InRange( drip.Aud.time, 0, 2 );

		SFPlayerGfx gfx = Find<SFPlayerGfx>();
		gfx.SendMessage( "Step1" );
		gfx.SendMessage( "Land" );
		gfx.SendMessage( "BreatheSound" );
		Assert.Equal( 8, gfx.StepDust1.particleCount );
		Assert.Equal( 5, gfx.StepDust2.particleCount );
		Assert.Contains( gfx.Aud.played, c => c.name.StartsWith( "Step" ) );
		Assert.Contains( gfx.BreathAud.played, c => c.name.StartsWith( "Breath" ) );

		SFPlayRandomSound swoosh = Find<SFPlayRandomSound>();
		for( int i = 0; i < 10; i++ ) swoosh.SendMessage( "PlayRandomSound" );
		// The 8 to 10 range lets up to two of the ten calls play no clip.
		Assert.InRange( swoosh.Aud.played.Count, 8, 10 );

		GameObject cutscene = Named( "Cutscene" );
		AudioClip line = AudioClip.Create( "Line", 1, 1, 44100, false );
		cutscene.SendMessage( "AnimPlaySound2", line );
		cutscene.SendMessage( "SetRobbieExpression", 2 );
		cutscene.SendMessage( "SetRobbieRun" );
		cutscene.SendMessage( "SetSpiritMood", 3 );
		Assert.Equal( new[] { line }, cutscene.GetComponent<SFPlaySound>().Auds2.played );
		Assert.Equal( 2, cutscene.GetComponent<Animator>().GetInteger( "Expression" ) );
		Assert.True( cutscene.GetComponent<Animator>().GetBool( "Running" ) );
		Assert.Equal( 3, cutscene.GetComponent<SFSpiritMood>().SpiritAnim.GetInteger( "Mood" ) );
		cutscene.SendMessage( "GoToLevel", 2 );
		Host.Frame();
		Assert.Equal( 2, Scene() );
	}
}
