/*
 * Drives a 2D platformer character. LateUpdate reads SFControls buttons and axes, probes the
 * ground with three downward raycasts, and turns input into a ramped speed, jumps, crouching, orb
 * throws, camera look and animator parameters. FixedUpdate applies that speed to the Rigidbody2D
 * and snaps the body onto ledges it falls past. The two share state through fields such as _spd,
 * _grounded, _crouched and _hanged; while _hanged is set the body is Static, and only a crouch or
 * jump press releases it. Timestamps compared with Time.time drive the scared, happy and
 * wandering-eye behaviour, and Die swaps the character for a ragdoll.
 */
using UnityEngine;
using UnityEngine.UI;

public class SFPlayer : MonoBehaviour {
	
	public Transform OrbDummy;
	
	public Transform PauseMenu;
	
	public Rigidbody2D Rig;
	public Transform GFX;
	public Animator Anim;
	
	public SFControls Controls;
	public Collider2D StandCollider;
	public Collider2D CrouchCollider;
	
	public Transform RobbieRagdoll;
	
	public AudioSource Aud;
	public AudioClip[] LandSound;
	public AudioSource VoiceAud;
	public AudioSource BreathAud;
	
	public AudioClip[] VoiceHappy;
	public AudioClip[] VoiceHappySecret;
	public AudioClip[] VoiceJump;
	public AudioClip[] VoiceCrouchJump;
	public AudioClip[] VoiceLand;
	public AudioClip GrabSound;

	public static bool HardMode = false;
	
	private float _spd;
	private bool _running;
	
	private bool _grounded;
	private bool _edgeStanding;
	
	private float _jumpTime;
	private bool _jumping;
	
	/// <summary>
	/// Mid-air animation blend in 0.01..0.99. It is reset to 0 on leaving the ground or jumping and
	/// may only rise while airborne.
	/// </summary>
	private float _off;
	private float _throwTime;
	/// <summary>
	/// Weight of animator layer 3.
	/// </summary>
	private float _throwWeight;
	
	public float PlayerSpeed = 5;
	public float PlayerJump = 15;
	public float PlayerThrow = 15;
	
	/// <summary>
	/// Ramped horizontal input in -1..1, multiplied by PlayerSpeed to give _spd.
	/// </summary>
	private float _accel;
	private bool _crouched;
	private float _basejump;
	private bool _hanged;
	
	/// <summary>
	/// Last vertical velocity below -0.1 seen in FixedUpdate. It is never reset, so landing uses
	/// the speed of the most recent descent.
	/// </summary>
	private float _airborneVelocity;
	
	private bool _faceRight = true;
	private float _scale;
	
	private float _lookVectorX;
	private float _lookVectorY;
	
	/// <summary>
	/// Fatigue fed to the Tired parameter, capped at 6.
	/// </summary>
	private float _tired;
	/// <summary>
	/// Time.time until which the character looks scared.
	/// </summary>
	private float _scared;
	
	/// <summary>
	/// Set by other code to a future Time.time.
	/// </summary>
	[HideInInspector]
	public float _happy;
	private float _prevHappy;
	[HideInInspector]
	public float _happySecret;
	private float _prevHappySecret;
	
	private bool _canJump = true;
	
	private Transform _scareHazard;
	/// <summary>
	/// Next Time.time at which hazards are searched.
	/// </summary>
	private float _hazardCheck;
	private SFHazard[] _hazards;
	/// <summary>
	/// Index of the last jump voice clip. It starts at -1 so any clip may play first.
	/// </summary>
	private int prevJumpSound = -1;
	private int prevCrouchJumpSound = -1;

	public Transform Eye1;
	public Transform Eye2;
	public Transform Eye1Center;
	public Transform Eye2Center;
	public Transform EyeTarget;
	
	public Vector3 LookPos;
	
	private Vector3 Eye1BasePos;
	private Vector3 Eye2BasePos;
	
	/// <summary>
	/// Time.time at which the eyes pick a new random look point.
	/// </summary>
	private float RandomLookTime;
	
	[HideInInspector]
	public SFOrb orb;
	
	public LayerMask RayMask;
	
	// Use this for initialization
	void Start () {
		// PlayerJump is overwritten on every jump, so the inspector value is kept here and crouch
		// jumps scale from it instead of compounding.
		_basejump = PlayerJump;
		// Facing flips only the sign of the x scale, so the unsigned scale is kept.
		_scale = GFX.localScale.y;
		Eye1BasePos = Eye1Center.localPosition;
		Eye2BasePos = Eye2Center.localPosition;
		// Unparented so the eye target keeps its own world position and lerps independently of the
		// body's motion.
		EyeTarget.parent = null;
		
		// Hazards are gathered once here, so ones created later are never searched; destroyed ones
		// are skipped in GetClosestHazard.
		_hazards = FindObjectsOfType<SFHazard>();
		// Moves the body two units down and clears its velocity, then marks it grounded so the
		// first frame plays no landing.
		Rig.MovePosition(new Vector2(transform.position.x, transform.position.y-2));
		Rig.velocity = Vector2.zero;
		
		_grounded = true;
		Anim.SetBool("MidAir", false);
		
		if (SFMusicSystem.ActiveMusic) {
			SFMusicSystem.ActiveMusic.Level();
		}
	}
	
	float _localXAxis;
	
	public SFMusicSystem MusicSystem;
	
	private bool _paused;
	private bool _unPause;
	
	/// <summary>
	/// Undoes the pause as the pause button does, including setting _unPause so the next jump check
	/// is skipped.
	/// </summary>
	public void UnPause() {
		Destroy(_pauseMenu.gameObject);
		Time.timeScale = 1;
		_paused = false;
		_unPause = true;
	}
	
	private Transform _pauseMenu;
	
	void LateUpdate () {
		// Button 10 toggles pause. This check still runs at timeScale 0 because LateUpdate is
		// frame-driven, and the early return below freezes everything else while paused.
		if (Controls.CheckButtonDown(10)) {
			if (!_paused) {
				_pauseMenu = Instantiate(PauseMenu, PauseMenu.position, PauseMenu.rotation);
				Time.timeScale = 0;
				_paused = true;
			} else {
				Destroy(_pauseMenu.gameObject);
				Time.timeScale = 1;
				_paused = false;
				_unPause = true;
			}
		}
		
		if (_paused) {
			return;
		}
		
		// The rays start 0.1 above the feet and reach 0.9 below them, at the center and 0.449 to
		// each side. Ground falls back from the center hit to the right, then the left, so
		// standing over a corner still counts as ground.
		RaycastHit2D groundHit = Physics2D.Raycast(transform.position+new Vector3(0, 0.1f, 0), -Vector2.up, 1f, RayMask);
		RaycastHit2D centerGroundHit = groundHit;
		RaycastHit2D rightGroundHit = Physics2D.Raycast(transform.position+new Vector3(0.449f, 0.1f, 0), -Vector2.up, 1f, RayMask);
		RaycastHit2D leftGroundHit = Physics2D.Raycast(transform.position+new Vector3(-0.449f, 0.1f, 0), -Vector2.up, 1f, RayMask);
		
		if (!groundHit) {
			groundHit = rightGroundHit;
		}
		
		if (!groundHit) {
			groundHit = leftGroundHit;
		}
		
		if (groundHit) {
			// Ground counts only if its surface is within 0.2 below the feet. Landing also needs
			// zero or downward vertical speed, so rising past a surface during a jump does not
			// land.
			if (groundHit.point.y > transform.position.y-0.2f && !_hanged) {
				if (!_grounded) {
					if (Rig.velocity.y <= 0) {
						_grounded = true;
						
						// Landing speed comes from the last fall: falling at 30 gives 1/(30/15) =
						// 0.5, the minimum, and falling at 10 gives 1.5. Lower values mean a
						// harder landing, a voice line at volume 0.5/spd capped at 1, and layer 2
						// weighted by 1/spd.
						float spd = Mathf.Max(1.0f / (-_airborneVelocity/15f), 0.5f);
						
						Anim.SetFloat("IdleOffset", Random.Range(0f, 1f));
						Anim.SetBool("MidAir", false);
						Anim.SetFloat("LandSpeed", spd);
						Anim.SetTrigger("Land");
						Anim.SetLayerWeight(2, 1/spd);
						
						// Voice plays only for falls faster than 15.
						if (spd < 1) {
							VoiceAud.PlayOneShot(VoiceLand[Random.Range(0, VoiceLand.Length)], Mathf.Min(0.5f/spd, 1));
						}
						
						// Harder landings are louder: LandSpeed 0.5 gives 0.95, 1.5 gives 0.45,
						// and the volume never drops below 0.2.
						Aud.PlayOneShot(LandSound[Random.Range(0, LandSound.Length)], Mathf.Max(1.2f-Anim.GetFloat("LandSpeed")/2,0.2f));
						
						BreathAud.Stop();
					}
				}
			} else {
				// Leaving the ground resets the blend, so the non-decreasing value below restarts
				// for the new airtime.
				if (_grounded) {
					_grounded = false;
					Anim.SetBool("MidAir", true);
					_off = 0;
				}
			}
		} else {
			if (_grounded) {
				_grounded = false;
				Anim.SetBool("MidAir", true);
				_off = 0;
			}
		}
		
		// Only the right ray hitting means the feet overhang on the left. EdgeDirection is 1 when
		// the supporting ground is on the faced side and 0 when the drop is ahead.
		if (!centerGroundHit && rightGroundHit && !leftGroundHit) {
			if (_faceRight) {
				Anim.SetFloat("EdgeDirection", 1);
			} else {
				Anim.SetFloat("EdgeDirection", 0);
			}
			
			if (!_edgeStanding) {
				Anim.SetBool("Edge", true);
				_scared = 2;
				Anim.SetBool("OverrideExpression", true);
				
				_edgeStanding = true;
			}
		}
		
		// Mirror case: only the left ray hits.
		if (!centerGroundHit && !rightGroundHit && leftGroundHit) {
			if (_faceRight) {
				Anim.SetFloat("EdgeDirection", 0);
			} else {
				Anim.SetFloat("EdgeDirection", 1);
			}
			
			if (!_edgeStanding) {
				Anim.SetBool("Edge", true);
				_scared = 2;
				Anim.SetBool("OverrideExpression", true);
				
				_edgeStanding = true;
			}
		}
		
		// The edge pose ends as soon as the center ray finds ground again.
		if (centerGroundHit && _edgeStanding) {
			Anim.SetBool("Edge", false);
			Anim.SetBool("OverrideExpression", false);
			_edgeStanding = false;
		}
		
		if (!_grounded) {
			float prev = _off;
			// Rising at 11 or faster gives 0.01, and falling at 11 or faster gives 0.99. Keeping
			// the maximum stops the pose swinging back within one airtime.
			_off = Mathf.Clamp((-Rig.velocity.y/22) + 0.5f, 0.01f, 0.99f);
			if (_off < prev) {
				_off = prev;
			}
			Anim.SetFloat("MidAirOffset", _off);
		}
		
		_localXAxis = 0;
		
		// The two axes are summed, so they can cancel or add. Buttons 0 and 1 act as left and
		// right only when the axes are idle and exactly one of them is held.
		_localXAxis = Controls.CheckAxis(0)+Controls.CheckAxis(1);
		
		float accelForce = 10;
		
		if (_localXAxis == 0) {
			if (Controls.CheckButton(0) && !Controls.CheckButton(1)) {
				_localXAxis = -1;
			}
			
			if (Controls.CheckButton(1) && !Controls.CheckButton(0)) {
				_localXAxis = 1;
			}
		}
		// _accel moves toward the input at 10 per second and stops at its value; from rest at full
		// input it reaches 1 after 0.1 seconds. A smaller input clamps it down at once, and input
		// within 0.1 of zero decays it to 0 at the same rate.
		if (_localXAxis < -0.1f) {
			_accel -= Time.deltaTime*accelForce;
			if (_accel < _localXAxis) {
				_accel = _localXAxis;
			}			
		} else if (_localXAxis > 0.1f) {
			_accel += Time.deltaTime*accelForce;
			if (_accel > _localXAxis) {
				_accel = _localXAxis;
			}
		} else {
			if (_accel > 0) {
				_accel -= Time.deltaTime*accelForce;
				if (_accel < 0) {
					_accel = 0;
				}
			}
			if (_accel < 0) {
				_accel += Time.deltaTime*accelForce;
				if (_accel > 0) {
					_accel = 0;
				}
			}
		}
		
		// Facing changes on any nonzero input but never while hanging.
		if (_localXAxis > 0 && !_faceRight && !_hanged) {
			GFX.localScale = new Vector3(_scale, _scale, _scale);
			_faceRight = true;
		}
		
		if (_localXAxis < 0 && _faceRight && !_hanged) {
			GFX.localScale = new Vector3(-_scale, _scale, _scale);
			_faceRight = false;
		}
		
		//Run
		if (_running && _localXAxis == 0) {
			Anim.SetBool("Running", false);
			Anim.SetFloat("IdleOffset", Random.Range(0f, 1f));
			_running = false;
		}
		
		if (!_running && _localXAxis != 0) {
			if (_faceRight) {
				EyesRandomDir(new Vector3(10, 0, 0), 0.5f);
			} else {
				EyesRandomDir(new Vector3(-10, 0, 0), 0.5f);
			}
			RandomLookTime = Time.time + Random.Range(0.5f, 1.5f);
			
			Anim.SetBool("Running", true);
			_running = true;
		}
		
		// At full input with PlayerSpeed 5 this is 5 units per second; FixedUpdate divides it by 3
		// while crouched.
		_spd = _accel*PlayerSpeed;
		
		// Seconds over which a held jump builds from half to full PlayerJump.
		float jumpGraceTime = 0.1f;
		
		// A jump needs ground, headroom (_canJump) and a frame that is not the unpause frame.
		if (_grounded && Controls.CheckButtonDown(2) && _canJump && !_unPause) {
			if (_crouched) {
				// Crouch jumps use 1.25 times the base: 15 becomes 18.75.
				PlayerJump = _basejump*1.25f;
			} else {
				PlayerJump = _basejump;
			}
			
			Rig.velocity = new Vector2(Rig.velocity.x, PlayerJump/2);
			_jumpTime = Time.time;
			_jumping = true;
			
			_grounded = false;
			Anim.SetBool("MidAir", true);
			
			if (!_crouched) {
				// A clip that repeats the previous one is rerolled up to twice, which lowers but
				// does not rule out repeats.
				int soundToPlay = Random.Range(0, VoiceJump.Length);
				if (soundToPlay == prevJumpSound) {
					soundToPlay = Random.Range(0, VoiceJump.Length);
				}
				if (soundToPlay == prevJumpSound) {
					soundToPlay = Random.Range(0, VoiceJump.Length);
				}
				VoiceAud.Stop();
				VoiceAud.PlayOneShot(VoiceJump[soundToPlay]);
				prevJumpSound = soundToPlay;
			} else {
				int soundToPlay = Random.Range(0, VoiceCrouchJump.Length);
				if (soundToPlay == prevCrouchJumpSound) {
					soundToPlay = Random.Range(0, VoiceCrouchJump.Length);
				}
				if (soundToPlay == prevCrouchJumpSound) {
					soundToPlay = Random.Range(0, VoiceCrouchJump.Length);
				}
				VoiceAud.Stop();
				VoiceAud.PlayOneShot(VoiceCrouchJump[soundToPlay]);
				prevCrouchJumpSound = soundToPlay;
			}
			
			BreathAud.Stop();
			
			_off = 0;
			
			_tired += 0.5f;
		}
		
		// During the grace window a held button overwrites vertical speed with a lerp from half to
		// full PlayerJump; at 0.05 seconds with PlayerJump 15 it is 11.25. Releasing early keeps
		// the speed reached so far.
		if (_jumping && _jumpTime+jumpGraceTime > Time.time && Controls.CheckButton(2)) {
			float jumpTime = Time.time-_jumpTime;
			Rig.velocity = Vector2.Lerp(new Vector2(Rig.velocity.x, PlayerJump/2), new Vector2(Rig.velocity.x, PlayerJump), jumpTime/jumpGraceTime);
		}
		
		// When the window ends, a button still held sets full PlayerJump once.
		if (_jumping && _jumpTime+jumpGraceTime < Time.time) {
			_jumping = false;
			
			if (Controls.CheckButton(2)) {
				Rig.velocity = new Vector2(Rig.velocity.x, PlayerJump);
			}
		}
		
		if (_grounded) {
			if (Controls.CheckButton(3)) {
				Anim.SetBool("Crouch", true);
				_crouched = true;
				
				CrouchCollider.enabled = true;
				StandCollider.enabled = false;
			}
			
			if (_crouched) {
				// Three upward rays from 0.5 above the feet, 0.75 long, at the center and 0.45 to
				// each side, check headroom. Any hit keeps the crouch even after release and
				// blocks jumping.
				RaycastHit2D hit = Physics2D.Raycast(transform.position+new Vector3(0, 0.5f, 0), Vector2.up, 0.75f, RayMask);
				
				if (!hit) {
					hit = Physics2D.Raycast(transform.position+new Vector3(-0.45f, 0.5f, 0), Vector2.up, 0.75f, RayMask);
				}
				
				if (!hit) {
					hit = Physics2D.Raycast(transform.position+new Vector3(0.45f, 0.5f, 0), Vector2.up, 0.75f, RayMask);
				}
				
				if (hit.collider == null) {
					_canJump = true;
					
					if (!Controls.CheckButton(3)) {
						Anim.SetBool("Crouch", false);
						_crouched = false;
						
						CrouchCollider.enabled = false;
						StandCollider.enabled = true;
					}
				} else {
					_canJump = false;
				}
			}
		} else {
			// In the air the character always stands and can jump again after landing.
			_canJump = true;
			
			Anim.SetBool("Crouch", false);
			_crouched = false;
			
			CrouchCollider.enabled = false;
			StandCollider.enabled = true;
		}
		
		if (orb) {
			if (Controls.CheckButtonDown(4)) {
				Anim.SetBool("Throwing", true);
				_throwTime = Time.time;
			}
			
			if (Controls.CheckButtonUp(4) && Anim.GetBool("Throwing")) {
				// Releasing within 0.1 seconds cancels the throw and keeps the orb.
				if (_throwTime > Time.time-0.1f) {
					Anim.SetBool("Thrown", false);
					Anim.SetBool("Throwing", false);
				} else {
					Anim.SetBool("Thrown", true);
					Anim.SetBool("Throwing", false);
					
					// Strength grows with hold time and caps after one second. Holding 0.5 seconds
					// with PlayerThrow 15 gives 7.5 sideways plus the player's own x speed, and
					// 2.5 upward.
					float throwForce = Mathf.Clamp01(Time.time-_throwTime)*PlayerThrow;
					
					if (!_faceRight) {
						throwForce = -throwForce;
					}
					
					orb.Throw(new Vector2(throwForce+Rig.velocity.x, Mathf.Abs(throwForce/3)));
					
					// Clearing orb stops throw handling until another orb is assigned.
					orb = null;
					
					_tired += 0.5f;
				}
			}
		}
		
		if (Anim.GetBool("Throwing")) {
			// The layer weight eases in or out at 10 per second, so a full blend takes 0.1
			// seconds.
			_throwWeight += Time.deltaTime*10;
			_throwWeight = Mathf.Clamp01(_throwWeight);
			Anim.SetLayerWeight(3, _throwWeight);
		} else {
			_throwWeight -= Time.deltaTime*10;
			_throwWeight = Mathf.Clamp01(_throwWeight);
			Anim.SetLayerWeight(3, _throwWeight);
		}
		
		// While hanging the body is Static. Button 3 lets go, and button 2 leaves with an upward
		// speed of 16.
		if (_hanged) {
			if (Controls.CheckButtonDown(3)) {
				_hanged = false;
				Rig.bodyType = RigidbodyType2D.Dynamic;
				Rig.velocity = new Vector2(0.1f, 0);
				transform.position += Vector3.down*0.01f;
				
				Anim.SetBool("Hang", false);
			}
			
			if (Controls.CheckButtonDown(2)) {
				VoiceAud.PlayOneShot(VoiceJump[Random.Range(0, VoiceJump.Length)]);
				
				_hanged = false;
				Rig.bodyType = RigidbodyType2D.Dynamic;
				
				Anim.SetBool("Hang", false);
				
				Rig.velocity = new Vector2(0, 16);
				
				_off = 0;
				
				_tired += 0.5f;
			}
		}
		
		// Look buttons ease each axis of the camera look vector toward -1 or 1 at rate 5, and back
		// to 0 when released.
		if (Controls.CheckButton(5)) {
			_lookVectorY = Mathf.Lerp(_lookVectorY, 1, Time.deltaTime*5);
		} else if (Controls.CheckButton(6)) {
			_lookVectorY = Mathf.Lerp(_lookVectorY, -1, Time.deltaTime*5);
		} else {
			_lookVectorY = Mathf.Lerp(_lookVectorY, 0, Time.deltaTime*5);
		}
		
		if (Controls.CheckButton(7)) {
			_lookVectorX = Mathf.Lerp(_lookVectorX, -1, Time.deltaTime*5);
		} else if (Controls.CheckButton(8)) {
			_lookVectorX = Mathf.Lerp(_lookVectorX, 1, Time.deltaTime*5);
		} else {
			_lookVectorX = Mathf.Lerp(_lookVectorX, 0, Time.deltaTime*5);
		}
		
		SFCamera.LookVector = new Vector2(_lookVectorX, _lookVectorY);
		
		// Running or airborne adds 0.25 per second, and resting on the ground removes 1 per
		// second; jumps, throws and hang jumps each add 0.5.
		if (_running || !_grounded) {
			_tired += Time.deltaTime/4f;
		} else {
			if (_tired > 0) {
				_tired -= Time.deltaTime;
			}
		}
		
		if (_tired > 6) {
			_tired = 6;
		}
		
		Anim.SetFloat("Tired", _tired);
		
		// A hazard found keeps the character scared for one second past the latest sighting and
		// becomes the look target.
		if (_hazardCheck < Time.time) {
			Transform closestHazard = GetClosestHazard();
			
			if (closestHazard) {
				_scareHazard = closestHazard;
			}
			
			if (closestHazard) {
				_scared = Time.time+1;
			}
			
			_hazardCheck = Time.time+0.2f;
		}
		
		if (_scared > Time.time && _scareHazard) {
			LookPos = _scareHazard.position;
		}
		
		// Scared, Happy and HappySecret receive remaining time, which is positive while the effect
		// lasts and negative after.
		Anim.SetFloat("Scared", _scared-Time.time);
		
		Anim.SetFloat("Happy", _happy-Time.time);
		
		// An increase since the last frame plays one voice line, so each new assignment from other
		// code is heard once.
		if (_prevHappy < _happy) {
			VoiceAud.PlayOneShot(VoiceHappy[Random.Range(0, VoiceHappy.Length)]);
		}
		
		_prevHappy = _happy;
		
		Anim.SetFloat("HappySecret", _happySecret-Time.time);
		
		if (_prevHappySecret < _happySecret) {
			VoiceAud.PlayOneShot(VoiceHappySecret[Random.Range(0, VoiceHappySecret.Length)]);
		}
		
		_prevHappySecret = _happySecret;


		// The pupil offset is the eye-to-target vector divided by 40, with x mirrored while facing
		// right. It is skipped while standing at an edge.
		if (!_edgeStanding) {
			Vector3 eyepos = (EyeTarget.position-Eye1Center.position)/40;
			
			if (_faceRight) {
				eyepos = new Vector3(-eyepos.x, eyepos.y);
			}
			
			Eye1.localPosition = Eye1BasePos + eyepos;
			
			eyepos = (EyeTarget.position-Eye2Center.position)/40;
			
			if (_faceRight) {
				eyepos = new Vector3(-eyepos.x, eyepos.y);
			}
			
			Eye2.localPosition = Eye2BasePos + eyepos;
		}
		
		// When not scared the eyes wander. Idle picks a point near the body every 1, 2 or 3
		// seconds; running picks one 10 units ahead every 0.5 to 1.5 seconds.
		if (_scared < Time.time) {
			if (RandomLookTime < Time.time) {
				if (!_running) {
					EyesRandomDir(Vector3.zero, 1);
					
					RandomLookTime = Time.time + Random.Range(1, 4);
				} else {
					if (_faceRight) {
						EyesRandomDir(new Vector3(10, 0, 0), 0.5f);
					} else {
						EyesRandomDir(new Vector3(-10, 0, 0), 0.5f);
					}
					
					RandomLookTime = Time.time + Random.Range(0.5f, 1.5f);
				}
			}
			
			// The target chases LookPos at rate 5, or at rate 20 when scared so the eyes snap to a
			// hazard.
			EyeTarget.position = Vector3.Lerp(EyeTarget.position, LookPos, Time.deltaTime*5);
		} else {
			EyeTarget.position = Vector3.Lerp(EyeTarget.position, LookPos, Time.deltaTime*20);
		}
		
		// Pupils are clamped to a small box around their rest positions. While scared the upward
		// limit grows to 0.03.
		if (_scared < Time.time) {
			Eye1.localPosition = new Vector2(Mathf.Clamp(Eye1.localPosition.x, Eye1BasePos.x-0.035f, Eye1BasePos.x+0.035f), Mathf.Clamp(Eye1.localPosition.y, Eye1BasePos.y-0.018f, Eye1BasePos.y+0.018f));
			Eye2.localPosition = new Vector2(Mathf.Clamp(Eye2.localPosition.x, Eye2BasePos.x-0.025f, Eye2BasePos.x+0.025f), Mathf.Clamp(Eye2.localPosition.y, Eye2BasePos.y-0.016f, Eye2BasePos.y+0.016f));
		} else {
			Eye1.localPosition = new Vector2(Mathf.Clamp(Eye1.localPosition.x, Eye1BasePos.x-0.035f, Eye1BasePos.x+0.035f), Mathf.Clamp(Eye1.localPosition.y, Eye1BasePos.y-0.018f, Eye1BasePos.y+0.03f));
			Eye2.localPosition = new Vector2(Mathf.Clamp(Eye2.localPosition.x, Eye2BasePos.x-0.025f, Eye2BasePos.x+0.025f), Mathf.Clamp(Eye2.localPosition.y, Eye2BasePos.y-0.016f, Eye2BasePos.y+0.03f));
		}
		
		// The unpause flag lives for one LateUpdate and blocks only that frame's jump check.
		if (_unPause) {
			_unPause = false;
		}
	}
	
	void FixedUpdate() {
		if (_paused) {
			return;
		}
		
		// Recorded only while descending, so the landing in LateUpdate sees the fall speed rather
		// than the near-zero speed after contact.
		if (Rig.velocity.y < -0.1f) {
			_airborneVelocity = Rig.velocity.y;
		}
		
		Anim.SetFloat("Speed", Mathf.Abs(_spd));
		
		// Horizontal velocity is overwritten every step, so physics contributes only vertical
		// motion. Hanging leaves the Static body alone.
		if (!_hanged) {
			if (!_crouched) {
				Rig.velocity = new Vector2(_spd, Rig.velocity.y);
			} else {
				Rig.velocity = new Vector2(_spd/3, Rig.velocity.y);
			}
		}
		
		if (!_hanged) {
			// A grab is tried only while falling. If the downward rays find ground more than 0.2
			// below the feet, the grab is skipped.
			if (Rig.velocity.y < 0 && !_grounded) {
				RaycastHit2D hit = Physics2D.Raycast(transform.position + new Vector3(0, 0.1f, 0), -Vector2.up, 1f, RayMask);
				
				if (!hit) {
					hit = Physics2D.Raycast(transform.position+new Vector3(0.45f, 0.1f, 0), -Vector2.up, 1f, RayMask);
				}
				
				if (!hit) {
					hit = Physics2D.Raycast(transform.position+new Vector3(-0.45f, 0.1f, 0), -Vector2.up, 1f, RayMask);
				}
				
				if (hit) {
					if (hit.point.y < transform.position.y-0.2f) {
						return;
					}
				}
				
				if (_faceRight) {
					// A ray 0.7 ahead, starting 1.98 above the feet, looks 0.5 down for a ledge
					// top; a ray 1.5 up looks up to 1 ahead for the wall face.
					RaycastHit2D rightDownHit = Physics2D.Raycast(transform.position + new Vector3(0.7f, 1.98f, 0), Vector2.down, 0.5f, RayMask);
					
					RaycastHit2D rightSideHit = Physics2D.Raycast(transform.position + new Vector3(0.44f, 1.5f, 0), Vector2.right, 1f, RayMask);
					
					// A nonzero down distance means the ray began above the surface. The body
					// moves against the wall (less 0.02) and down by that distance, so the ledge
					// top sits 1.98 above the feet.
					if (rightDownHit.collider && rightDownHit.distance > 0) {
						transform.position = new Vector3(transform.position.x+(rightSideHit.distance-0.02f), transform.position.y-rightDownHit.distance, transform.position.z);
						Rig.MovePosition(new Vector2(transform.position.x+0.1f, transform.position.y));
						Rig.bodyType = RigidbodyType2D.Static;
						_hanged = true;
						
						Anim.SetBool("Hang", true);
						
						Aud.PlayOneShot(GrabSound, 1);
					}
				} else {
					// Mirror of the right-hand grab.
					RaycastHit2D leftDownHit = Physics2D.Raycast(transform.position + new Vector3(-0.7f, 1.98f, 0), Vector2.down, 0.5f, RayMask);
					
					RaycastHit2D leftSideHit = Physics2D.Raycast(transform.position + new Vector3(-0.44f, 1.5f, 0), Vector2.left, 1f, RayMask);

					if (leftDownHit.collider && leftDownHit.distance > 0) {
						transform.position = new Vector3(transform.position.x-(leftSideHit.distance-0.02f), transform.position.y-leftDownHit.distance, transform.position.z);
						Debug.Log ("Grab hor distance: "+leftSideHit.distance);
						Rig.MovePosition(new Vector2(transform.position.x-0.1f, transform.position.y));
						Rig.bodyType = RigidbodyType2D.Static;
						_hanged = true;
						
						Anim.SetBool("Hang", true);
						
						Aud.PlayOneShot(GrabSound, 1);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Replaces the character with a ragdoll that takes its doubled velocity, facing and held orb.
	/// randomTorque adds a spin in -200..199, and velocityTorque adds -50 times the x speed.
	/// </summary>
	public void Die(bool randomTorque, bool velocityTorque) {
		Transform ragdollTransform = Instantiate(RobbieRagdoll, transform.position, Quaternion.identity);
		
		SFRobbieRagdoll ragdoll = ragdollTransform.GetComponent<SFRobbieRagdoll>();
		
		if (orb) {
			ragdoll.ActivateOrb();
		}
		
		if (randomTorque) {
			ragdoll.TorsoRig.AddTorque(Random.Range(-200, 200));
		}
		if (velocityTorque) {
			ragdoll.TorsoRig.AddTorque(-Rig.velocity.x*50);
		}
		
		ragdoll.TorsoRig.velocity = Rig.velocity*2;
		
		if (!_faceRight) {
			ragdollTransform.localScale = new Vector3(-1, 1, 1);
		}
		
		SFCamera.ChangeFocus(ragdoll.TorsoRig.transform);
		
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Whole-step offsets: x in -5..4 and y in -3..6, scaled by randomness, so y leans upward.
	/// </summary>
	void EyesRandomDir(Vector3 offset, float randomness) {
		LookPos = transform.position + new Vector3(Random.Range(-5,5)*randomness, Random.Range(-3,7)*randomness) + offset;
	}
	
	/// <summary>
	/// Returns the nearest active hazard whose squared distance from a point 1 above the player is
	/// at most 12 (about 3.46 units), or null. Ties keep the first one found.
	/// </summary>
	Transform GetClosestHazard() {
		float closestDist = 1000;
		float newDist = 0;
		Transform tgt = null;
		
		foreach (SFHazard h in _hazards) {
			if (h) {
				newDist = Vector3.SqrMagnitude(h.transform.position-(transform.position+new Vector3(0, 1f, 0)));
				if (newDist < closestDist && h.gameObject.activeSelf) {
					tgt = h.transform;
					closestDist = newDist;
				}
			}
		}
		
		if (closestDist > 12) {
			tgt = null;
		}
		
		return tgt;
	}
}
