using UnityEngine;

/// <summary>
/// Drives a pendulum axe by pushing torque toward the opposite side and turning round past 30% of
/// the start angle.
/// </summary>
public class SFSwingAxe : MonoBehaviour {

    public Rigidbody2D Rig;         //the axe rigidbody
    public AudioSource Aud;         //audio source for the swooshing sound to play at certain angles
    private float _startAngle;      //starting angle of the axe
    private bool _audioPlayed;      //debounce for the swing sound
    private bool _goLeft = true;    //which direction the axe is going left or right start going left
	
	void Start () {
        // Unity reports eulerAngles.z in 0..360, so 330 becomes a 30 degree swing to the right.
        _startAngle = Mathf.Abs(transform.eulerAngles.z); //gets the initial euler world angle of the axe
        if (_startAngle > 180)                              //convert this to a float from 180 to -180
        {
            _startAngle = Mathf.Abs(360 - _startAngle);
        }
        if (transform.eulerAngles.z > 180)                  //sets the axe to go right if the starting angle is flipped the other way
        {
            _goLeft = false;
        }
	}
	
	void FixedUpdate () {
        if (transform.eulerAngles.z < 180)      //if we're still going left or right change direction when we hit the right angle
        {
            // Between 0 and 180 degrees, the direction flips once the axe is past 0.3 of the start
            // angle on that side.
            if (transform.eulerAngles.z > _startAngle * 0.3f && _goLeft == false)
            {
                _audioPlayed = false;
                _goLeft = true;
            }
        }
        if (transform.eulerAngles.z > 180)
        {
            if (transform.eulerAngles.z < 360-_startAngle * 0.3f && _goLeft == true)
            {
                _audioPlayed = false;
                _goLeft = false;
            }
        }
        if (_goLeft)    //if we're going left add force
        {
            if (transform.eulerAngles.z < 180)
            {
			    // Torque grows with the square of the start angle; e.g. 30 degrees gives 900/45 =
			    // 20.
			    Rig.AddTorque(-(_startAngle * _startAngle)/45f);
            }
            // The swoosh plays once per swing, when the angular velocity sign matches the push.
            if (!_audioPlayed && Rig.angularVelocity < 0)       //if we're about to hit the angular velocity play the sound
            {
                _audioPlayed = true;
                Aud.Play();
            }
        }
        else                                                  //otherwise we're going right so add force that way
        {
            if (transform.eulerAngles.z > 180)
            { 
                Rig.AddTorque((_startAngle * _startAngle) / 45f);
            }
            if (!_audioPlayed && Rig.angularVelocity > 0)       //if we're about to hit the angular velocity play the sound
            {
                _audioPlayed = true;
                Aud.Play();
            }
        }
	}
}
