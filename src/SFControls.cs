using UnityEngine;

/// <summary>
/// Keyboard and gamepad bindings for every control slot, loaded from PlayerPrefs when the object
/// wakes. Slots: 0 left, 1 right, 2 jump/confirm, 3 down, 4 throw, 5 look up, 6 look down, 7 look
/// left, 8 look right, 9 menu up, 10 pause. GControlType per slot: 0 gamepad button, 1 positive
/// axis, 2 negative axis.
/// </summary>
public class SFControls : MonoBehaviour {
	public KeyCode[] KControls;
	public KeyCode[] GBControls;
	public string[] GAControls;
	public int[] GControlType;

	// The gamepad axes set up in the input settings; an axis counts as pushed past half way.
	private string[] _axisNames = { "X", "Y", "3", "4", "5", "6" };
	private float[] _axis = new float[6];
	private float[] _prevAxis = new float[6];
	private int _axisFrame = -1;

	void Awake () {
		SetDefaults();
		for( int i = 0; i < KControls.Length; i++ ) {
			if( PlayerPrefs.HasKey( "Key" + i ) ) {
				KControls[i] = (KeyCode)PlayerPrefs.GetInt( "Key" + i );
				GBControls[i] = (KeyCode)PlayerPrefs.GetInt( "PadButton" + i );
				GAControls[i] = PlayerPrefs.GetString( "PadAxis" + i );
				GControlType[i] = PlayerPrefs.GetInt( "PadType" + i );
			}
		}
	}

	void Update () {
		ReadAxes();
	}

	void SetDefaults () {
		KControls = new KeyCode[] { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Space, KeyCode.DownArrow, KeyCode.X, KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.UpArrow, KeyCode.Escape };
		GBControls = new KeyCode[] { KeyCode.None, KeyCode.None, KeyCode.JoystickButton0, KeyCode.None, KeyCode.JoystickButton2, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.JoystickButton7 };
		GAControls = new string[] { "X", "X", "", "Y", "", "5", "5", "4", "4", "Y", "" };
		GControlType = new int[] { 2, 1, 0, 2, 0, 1, 2, 2, 1, 1, 0 };
	}

	/// <summary>
	/// Puts the default bindings back and saves them; the controls menu's Default row calls it.
	/// </summary>
	public void DefaultControls () {
		SetDefaults();
		SaveControls();
	}

	public void SaveControls () {
		for( int i = 0; i < KControls.Length; i++ ) {
			PlayerPrefs.SetInt( "Key" + i, (int)KControls[i] );
			PlayerPrefs.SetInt( "PadButton" + i, (int)GBControls[i] );
			PlayerPrefs.SetString( "PadAxis" + i, GAControls[i] );
			PlayerPrefs.SetInt( "PadType" + i, GControlType[i] );
		}
	}

	public bool CheckButton ( int i ) {
		if( GControlType[i] == 0 ) return Input.GetKey( KControls[i] ) || Input.GetKey( GBControls[i] );
		return Input.GetKey( KControls[i] ) || Pushed( i, _axis );
	}

	public bool CheckButtonDown ( int i ) {
		if( GControlType[i] == 0 ) return Input.GetKeyDown( KControls[i] ) || Input.GetKeyDown( GBControls[i] );
		return Input.GetKeyDown( KControls[i] ) || ( Pushed( i, _axis ) && !Pushed( i, _prevAxis ) );
	}

	public bool CheckButtonUp ( int i ) {
		if( GControlType[i] == 0 ) return Input.GetKeyUp( KControls[i] ) || Input.GetKeyUp( GBControls[i] );
		return Input.GetKeyUp( KControls[i] ) || ( !Pushed( i, _axis ) && Pushed( i, _prevAxis ) );
	}

	/// <summary>
	/// The slot's axis on its own side only, 0 for a slot bound to a button, so a "-" slot and a
	/// "+" slot of one axis add up to the whole axis.
	/// </summary>
	public float CheckAxis ( int i ) {
		if( GControlType[i] == 0 ) return 0;
		float value = AxisValue( i, _axis );
		if( GControlType[i] == 1 ) return Mathf.Max( value, 0 );
		return Mathf.Min( value, 0 );
	}

	/// <summary>
	/// The first key or gamepad button pressed this frame, KeyCode.None if none.
	/// </summary>
	public KeyCode CheckAnyButtonDown () {
		foreach( KeyCode key in System.Enum.GetValues( typeof( KeyCode ) ) ) {
			if( Input.GetKeyDown( key ) ) return key;
		}
		return KeyCode.None;
	}

	/// <summary>
	/// "+name" or "-name" for an axis pushed past half way this frame, string.Empty if none.
	/// </summary>
	public string CheckAnyAxisDown () {
		ReadAxes();
		for( int a = 0; a < _axisNames.Length; a++ ) {
			if( _axis[a] > 0.5f && _prevAxis[a] <= 0.5f ) return "+" + _axisNames[a];
			if( _axis[a] < -0.5f && _prevAxis[a] >= -0.5f ) return "-" + _axisNames[a];
		}
		return string.Empty;
	}

	bool Pushed ( int i, float[] values ) {
		if( GControlType[i] == 1 ) return AxisValue( i, values ) > 0.5f;
		return AxisValue( i, values ) < -0.5f;
	}

	float AxisValue ( int i, float[] values ) {
		ReadAxes();
		return values[System.Array.IndexOf( _axisNames, GAControls[i] )];
	}

	// Reads the axes once a frame, keeping last frame's values to tell when one is pushed.
	void ReadAxes () {
		if( _axisFrame == Time.frameCount ) return;
		_axisFrame = Time.frameCount;
		for( int a = 0; a < _axisNames.Length; a++ ) {
			_prevAxis[a] = _axis[a];
			_axis[a] = Input.GetAxis( _axisNames[a] );
		}
	}
}
