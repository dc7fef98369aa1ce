using UnityEngine;

/// <summary>
/// A hidden wall that fades out while something is inside the trigger. The shared material is
/// changed directly.
/// </summary>
public class SFSecret : MonoBehaviour {
    public Material SecretMat;          //Material for the secret room
    public AudioClip SecretJingle;      //song that plays when you find a secret
    public AudioSource Aud;             //audio source for the secret jingle song
    private bool _secretFound;          //has the secret been found yet
    private SFPlayer _player;           //for knowing if the player is in ragdoll mode
    private float _alpha = 1f;          //alpha var for the secret fading
    private float _currentAlpha = 1f;   //alpha var for the secret lerping
	// Use this for initialization
	void Start () {
        // The material asset is shared, so its alpha is reset at start.
        SecretMat.SetColor("_Color", new Color(1, 1, 1, 1));    //sets the secret wall material to visible
        _player = FindObjectOfType<SFPlayer>();                 //gets the player for knowing ragdoll mode
    }
	
	// Update is called once per frame
	void Update () {
        // At rate 10 per second, the alpha covers most of the gap in about a quarter second.
        _currentAlpha = Mathf.Lerp(_currentAlpha, _alpha, Time.deltaTime * 10f);  //lerps the alpha var
        SecretMat.SetColor("_Color", new Color(1, 1, 1, _currentAlpha));  //sets the new fading color for the secret wall
	}
    void OnTriggerEnter2D()
    {
        _alpha = 0.0f;      //sets the alpha to fade out the wall
        if (!_secretFound)
        {
            _secretFound = true;            //if we didnt find the secret already mark it found
            Aud.PlayOneShot(SecretJingle);  //and play the riff jingle song
        }
    }
    void OnTriggerExit2D()
    {
        // A static player body means ragdoll mode, and then the wall stays open.
        if (_player.Rig.bodyType != RigidbodyType2D.Static)   //if we're not in ragdoll mode 
        {
            _alpha = 1.0f;      //set the wall back to visible
        }
    }
}
