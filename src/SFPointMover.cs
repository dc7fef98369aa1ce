using UnityEngine;

/// <summary>
/// Moves along MovePoints in order, pausing and changing speed at each point. PointPauses and
/// PointSpeeds are indexed per point and need at least one more entry than the last point reached.
/// </summary>
public class SFPointMover : MonoBehaviour {

    public Vector2[] MovePoints;     //array of locations to move to
    public float[] PointPauses;      //array of times to pause at of locations
    public float[]PointSpeeds;       //array of speeds to move at at each point
    private Vector2 _startPos;       //private start pos for points
    private float _pointLerp;        //lerp var for moving between points
    private float _speed = 1f;       //private speed var adjusted at points
    private int _currentPoint = -1;  //the current point we're on
    private float _pauseTime;        //time when the current pause ends
    private float _currentSpeed = 1f;     //the current speed between 2 points
    private float _currentSpeedLerp = 1f; //the current speed lerped from 0 to the current speed

    public AudioSource Aud; //quiet audio source for noises
    public AudioSource Aud2; //loud audio source for bombs
    public Animator Anim;   //animator for faster bobbing on speed
    public AudioClip StopSound; //sound to make when mace stops
    private float PitchMod = 4f;    //mod so mace isn't getting crazy high pitched

    void Start () {
        _speed = PointSpeeds[0];
        _startPos = transform.position;
        if (MovePoints.Length > 0)
        {
            // Speed is divided by segment length so _pointLerp covers 0..1 per segment at a world
            // speed of _speed; e.g. speed 2 over 4 units gives 0.5 per second. A zero-length
            // segment divides by zero.
            _currentSpeed = _speed / Vector2.Distance(transform.position, MovePoints[0]);
        }
        // Entry 0 of PointPauses and PointSpeeds applies to the leg from the start position to
        // MovePoints[0].
        _pauseTime = Time.time + PointPauses[0];
    }
	
	void Update () {
        if (_pauseTime > Time.time)
        {
            Aud.volume = 0.5f;
            Aud.pitch = Mathf.Clamp(1/PitchMod, 0.5f, 1.5f);
            Anim.speed = 1 / PitchMod;
            // Resetting to 0.1 makes motion ease in again after every pause instead of jumping to
            // full speed.
            _currentSpeedLerp = 0.1f;
            return;
        }

        // Eases the lerp rate towards the target, so each segment starts slowly after a pause.
        _currentSpeedLerp = Mathf.Lerp(_currentSpeedLerp, _currentSpeed, Time.deltaTime*4f);
        _pointLerp += _currentSpeedLerp * Time.deltaTime;


        // Pitch is clamped to 0.5..1.5; dividing by PitchMod 4 means a speed product of 4 gives
        // pitch 1.
        Aud.pitch = Mathf.Clamp((_currentSpeedLerp *_speed) / PitchMod,0.5f,  1.5f);
        Anim.speed = (_currentSpeedLerp * _speed) / PitchMod + 0.5f;
        Aud.volume = 1f;


        // Arriving at a point: _currentPoint moves on and the next segment's pause and speed take
        // effect, read from index _currentPoint + 1.
        if (_pointLerp >= 1)
        {
            
            _currentPoint++;

            if (_currentPoint < MovePoints.Length-1)
            {
                SFCamera.Shake = 0.5f;
                Aud2.PlayOneShot(StopSound, 1f);
                _pauseTime = Time.time + PointPauses[_currentPoint + 1];
                _speed = PointSpeeds[_currentPoint + 1];
            }

            if (_currentPoint < MovePoints.Length-1)
            {
                // Subtracting 1 keeps the overshoot past the point rather than discarding it.
                _pointLerp -= 1;
                transform.position = MovePoints[_currentPoint];
                _currentSpeed = _speed / Vector2.Distance(MovePoints[_currentPoint],MovePoints[_currentPoint + 1]);
            }
            else
            {
                // After the last point the rate is zero, so the mover stops there for good.
                transform.position = MovePoints[MovePoints.Length-1];
                _pointLerp = 0;
                _currentSpeed = 0f;
            }
            
        }
        else if (_currentPoint == -1)
        {
                // The first leg starts from the position saved in Start, not from a MovePoints
                // entry.
                transform.position = Vector2.Lerp(_startPos, MovePoints[_currentPoint + 1], _pointLerp);
        }
        else if  (_currentPoint < MovePoints.Length-1)
        {
            transform.position = Vector2.Lerp(MovePoints[_currentPoint], MovePoints[_currentPoint + 1], _pointLerp);
        }
    }

    /// <summary>
    /// The path is drawn with Debug.DrawLine from OnDrawGizmos; a cross marks each point.
    /// </summary>
    void OnDrawGizmos()
    {
        for(int i = 0; i < MovePoints.Length-1; i++)
        {
            if (i == 0)
            {
                Debug.DrawLine(new Vector3(transform.position.x,transform.position.y,0), new Vector3(MovePoints[i].x, MovePoints[i].y,0), Color.red);
                Debug.DrawLine(new Vector3(MovePoints[i].x+0.5f, MovePoints[i].y + 0.5f, 0), new Vector3(MovePoints[i].x - 0.5f, MovePoints[i].y - 0.5f, 0), Color.yellow);
                Debug.DrawLine(new Vector3(MovePoints[i].x + 0.5f, MovePoints[i].y - 0.5f, 0), new Vector3(MovePoints[i].x - 0.5f, MovePoints[i].y + 0.5f, 0), Color.yellow);
            }
            Debug.DrawLine(new Vector3(MovePoints[i].x, MovePoints[i].y, 0), new Vector3(MovePoints[i + 1].x, MovePoints[i + 1].y, 0), Color.red);
            Debug.DrawLine(new Vector3(MovePoints[i + 1].x + 0.5f, MovePoints[i + 1].y + 0.5f, 0), new Vector3(MovePoints[i + 1].x - 0.5f, MovePoints[i + 1].y - 0.5f, 0), Color.yellow);
            Debug.DrawLine(new Vector3(MovePoints[i + 1].x + 0.5f, MovePoints[i + 1].y - 0.5f, 0), new Vector3(MovePoints[i + 1].x - 0.5f, MovePoints[i + 1].y + 0.5f, 0), Color.yellow);
        }
    }
}
