using UnityEngine;

/// <summary>
/// Holds the talking animator for the cutscene and has no behaviour of its own.
/// </summary>
public class SFRobbieCutscene : MonoBehaviour {

    public Animator Anim; //animator for robbie cutscene animation to talk
	// Use this for initialization
	void Start () {
		
	}
	
	
}
