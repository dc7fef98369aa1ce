using UnityEngine;

/// <summary>
/// Fires the fall animation on a fixed cycle after an initial Offset.
/// </summary>
public class SFWallSword : MonoBehaviour {
    public float Offset;            //offset for first attack
    public Animator Anim;           //animator to fall
    private float _nextAttack;      //next attack time
    public float Pause = 1f;        //pause between attacks
	// Use this for initialization
	void Start () {
        _nextAttack = Time.time + Offset;
    }
	
	// Update is called once per frame
	void FixedUpdate () {
		if (Time.time > _nextAttack)
        {
            // The 1.5 s added assumes the fall animation length, so the cycle is Pause + 1.5 s;
            // e.g. 2.5 s by default.
            _nextAttack = Time.time + Pause + 1.5f;
            Anim.SetTrigger("Activate");
        }
	}
}
