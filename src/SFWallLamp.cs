/*
 * Gives each lamp's animator random Speed (0.8 to 1.2) and Offset (0 to 1) values at startup.
 */
using UnityEngine;

public class SFWallLamp : MonoBehaviour {

    public Animator Anim;
	// Use this for initialization
	void Start () {
        Anim.SetFloat("Speed", Random.Range(0.8f, 1.2f));
        Anim.SetFloat("Offset", Random.Range(0f, 1f));
    }
}
