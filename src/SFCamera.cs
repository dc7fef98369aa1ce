using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Follows its target, offset by the player's look vector, shakes while Shake runs down to 0 and
/// fades the screen to black on FadeOut.
/// </summary>
public class SFCamera : MonoBehaviour {
	public static float Shake;          //shake strength, set by hazards and traps for a jolt
	public static Vector2 LookVector;   //look direction from the player, -1..1 on each axis
	public Transform Target;            //what the camera follows, the player at first
	public Image FadeImage;             //black overlay for the fade out
	private bool _fading;               //has FadeOut been called

	//Makes the camera follow something else, such as the ragdoll
	public static void ChangeFocus ( Transform target ) {
		FindObjectOfType<SFCamera>().Target = target;
	}

	void LateUpdate () {
		if( Target ) {
			// The view moves up to 3 units toward where the player looks and keeps its own z.
			Vector3 pos = new Vector3( Target.position.x + LookVector.x*3, Target.position.y + LookVector.y*3, transform.position.z );
			transform.position = pos + new Vector3( Random.Range( -Shake, Shake ), Random.Range( -Shake, Shake ), 0 );
		}
		Shake = Mathf.Max( Shake - Time.deltaTime, 0 );
		if( _fading ) {
			FadeImage.color = new Color( 0, 0, 0, Mathf.Min( FadeImage.color.a + Time.deltaTime, 1 ) );
		}
	}

	//Fades to black within a second; calling it again does not restart the fade
	public void FadeOut () {
		_fading = true;
	}
}
