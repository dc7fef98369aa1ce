using UnityEngine;

/// <summary>
/// A blood decal. It outlasts the reload after a death; SFRobbieRagdoll.CreateGhost keeps the ones
/// still marked NotDestroy once and clears the mark.
/// </summary>
public class SFBloodProjector : MonoBehaviour {
	public bool NotDestroy = true;      //kept by the next ghost creation

	void Awake () {
		DontDestroyOnLoad( gameObject );
	}
}
