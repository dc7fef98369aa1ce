/*
 * Checks the camera against the player's position, the S key's look offset, the static Shake
 * amount and the fade image, advancing time only through Host.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The camera follows with the look offset, shakes and fades out.
/// </summary>
public class CameraTests : GameTest {
	[Fact]
	public void CameraFollowsThePlayerOffsetByTheLookVector () {
		Load( 1 );
		SFCamera cam = Find<SFCamera>();
		SFPlayer p = Find<SFPlayer>();
		p.transform.position = new Vector3( 4, 0, 0 );
		Host.Frame();
		// After one frame x and y match the player exactly while z stays at -10.
		Assert.Equal( new Vector3( 4, 0, -10 ), cam.transform.position );
		Host.Press( KeyCode.S );
		Host.Run( 2 );
		Assert.Equal( 4, cam.transform.position.x, 3 );
		Assert.Equal( -3, cam.transform.position.y, 1 );
		Assert.Equal( -10, cam.transform.position.z );
	}

	[Fact]
	public void ShakeRunsOutAndARepeatedFadeOutGoesOnToBlack () {
		Load( 1 );
		SFCamera cam = Find<SFCamera>();
		SFCamera.Shake = 0.5f;
		Host.Frame();
		Assert.NotEqual( 0, cam.transform.position.x );
		Host.Run( 0.5f );
		Assert.Equal( 0, SFCamera.Shake );
		Assert.Equal( 0, cam.transform.position.x );
		// FadeOut is called on each of 25 frames yet alpha reaches only 0.5, so a repeated call
		// carries the fade on instead of restarting it.
		for( int i = 0; i < 25; i++ ) {
			cam.FadeOut();
			Host.Frame();
		}
		Assert.Equal( 0.5f, cam.FadeImage.color.a, 3 );
		Host.Run( 0.5f );
		Assert.Equal( 1, cam.FadeImage.color.a, 3 );
	}
}
