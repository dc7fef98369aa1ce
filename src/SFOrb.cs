/*
 * A throwable orb that the player picks up on touch and throws with Throw. A layer-8 collider with
 * SFPlayer picks it up, and it rides on that player's OrbDummy. While it is off its altar and not
 * held, a 10 s countdown raises particle output and scale, then teleports it back to its start
 * position. Collisions play a random hit sound with volume set by impact speed, plus an effect
 * above speed 10.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class SFOrb : MonoBehaviour {
	private bool picked = false;
	private float throwtime = 0f;
	public Rigidbody2D rig;
	public Collider2D coll;
	public Transform HitEffect;
	public Transform PickEffect;
	public Transform ReturnEffect;
	public AudioSource Aud;
	public AudioClip PickupSound;
	public AudioClip ReturnSound;
	public AudioClip ReturnCharge;
	public AudioClip[] HitSound;
	private float _resetTimer = -1f;
	private float _resetTime = 10f;
	private bool _onAltar = true;
    private float _collisionTimer = -1f;
    private bool _resetSound = false;
	private Vector3 _startPos;
	public ParticleSystem CloudParts;
	public ParticleSystem GlowParts;

	void Start () {
		_startPos = transform.position;
	}

    private void Update () {
		if( !_onAltar && !picked ) {
			_resetTimer -= Time.deltaTime;
			// Stays 0 while more than half the time remains, then rises to 1: a timer of 10 gives
			// 0, 2.5 gives 0.5 and 0 gives 1.
			float resetPercentage = 1f - Mathf.Min( _resetTimer/_resetTime*2, 1f );
			// Plays the charge sound once, when under 4.6 s remain.
			if( !_resetSound && _resetTimer < 4.6f ) {
				Aud.pitch = 1f;
				Aud.PlayOneShot( ReturnCharge );
				_resetSound = true;
			}
			GlowParts.emissionRate = 2f*(1f + resetPercentage*20);
			CloudParts.emissionRate = 6f*(1f + resetPercentage*2);
  			CloudParts.transform.localScale = new Vector3( 1 + resetPercentage*2, 1 + resetPercentage*2, 1 + resetPercentage*2);
			if( _resetTimer < 0f ) {
				_resetSound = false;
				// Spawns one return effect where the orb was and another at the altar after the
				// move.
				Transform HIT = Instantiate( ReturnEffect, transform.position, ReturnEffect.rotation );
				Destroy( HIT.gameObject, 2f );
				transform.position = _startPos;
				Aud.PlayOneShot( ReturnSound );
				Transform RET = Instantiate( ReturnEffect, transform.position, ReturnEffect.rotation );
				Destroy( RET.gameObject, 2f );
				_onAltar = true;
				GlowParts.emissionRate = 2f;
				CloudParts.emissionRate = 6f;
				CloudParts.transform.localScale = Vector3.one;
			}
		}
	}
	
    private void FixedUpdate () {
        if (_collisionTimer > 0f)
        {
            _collisionTimer -= Time.fixedDeltaTime;
            if (_collisionTimer <= 0f)
            {
                coll.isTrigger = false;
                _collisionTimer = -1f;
            }
        }
    }

    void OnTriggerEnter2D ( Collider2D collider ) {
		// An orb thrown less than 0.5 s ago cannot be picked up; the countdown does not run while
		// the orb is held.
		if( collider.gameObject.layer == 8 && !picked && throwtime < Time.time - 0.5f ) {
			_resetTimer = _resetTime;
			_resetSound = false;
			_onAltar = false;
			picked = true;
			rig.velocity = Vector2.zero;
			rig.simulated = false;
			coll.isTrigger = true;
			Aud.Stop();
			Aud.pitch = 1f;
			Aud.PlayOneShot( PickupSound );
			Transform PICK = Instantiate( PickEffect, transform.position, PickEffect.rotation );
			Destroy( PICK.gameObject, 2f );
			
			// Any collider on layer 8 is expected to carry SFPlayer.
			Transform target = collider.gameObject.GetComponent<SFPlayer>().OrbDummy;
			transform.position = target.position;
			transform.parent = target;
			SFPlayer player = collider.gameObject.GetComponent<SFPlayer>();
			player.orb = this;
			player._happy = Time.time + 2f;
		}
	}
	void OnCollisionEnter2D ( Collision2D collision ) {
		if( collision.relativeVelocity.magnitude > 10f ) {
			Transform HIT = Instantiate( HitEffect, collision.contacts[0].point, Quaternion.identity );
			Destroy( HIT.gameObject, 2f );
		}

        // Volume is impact speed / 15, so speed 7.5 gives 0.5; the random pitch is set after
        // playing, so it applies to the next sound.
        Aud.PlayOneShot( HitSound[Random.Range( 0, HitSound.Length )], collision.relativeVelocity.magnitude / 15f );
		Aud.pitch = Random.Range( 0.9f, 1.1f );
	}
	
	/// <summary>
	/// The reset countdown runs again from the full 10 s set at pickup, since it does not advance
	/// while held.
	/// </summary>
	public void Throw ( Vector2 power ) {
		rig.velocity = power;
		picked = false;
		_collisionTimer = 0.04f;
		rig.simulated = true;
		transform.parent = null;
		throwtime = Time.time;
	}
}
