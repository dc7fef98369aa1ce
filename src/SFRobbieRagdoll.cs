using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Death sequence: restores time scale, fades out, reloads the scene and keeps a ghost.
/// </summary>
public class SFRobbieRagdoll : MonoBehaviour {
    private float _startTime;       //time when the doll was killed
    public AudioSource VoiceAud;    //audio source for the voice rq
    public AudioClip[] VoiceDie;    //the randomized deathvoice sounds
    public Rigidbody2D TorsoRig;    //the main part of the doll the core
    public Transform Orb;           //the secret orb (optional)
    public Transform[] PreservedParts; //parts that transfer to the ghost
    public Transform[] Outlines;    //parts that do not transfer to ghost
    public Material[] GhostMats;    //material to use on ghost parts
    public Renderer[] GhostParts;   //ghost parts to use the materials on

	// Use this for initialization
	void Start () {
        _startTime = Time.time;
        VoiceAud.PlayOneShot(VoiceDie[Random.Range(0, VoiceDie.Length)]);
    }
	// For time slow, fade to black, reload and then create ghost
	void Update () {
		// After 0.1 s any slow-motion is undone.
		if (_startTime < Time.time-0.1f && Time.timeScale < 1f)
        {
            Time.timeScale = 1f;
        }
        if (_startTime < Time.time - 2f)
        {
            FindObjectOfType<SFCamera>().FadeOut();
        }
        // After 4 s the scene reloads once: the doll stops updating, so only one ghost is made.
        if (_startTime < Time.time - 4f)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            // The scene load finishes at the end of the frame, so the ghost built here is made
            // before it and carried over by DontDestroyOnLoad.
            CreateGhost();
            enabled = false;
        }
	}
    //Activates the Orb for the ending of a stage
    public void ActivateOrb()
    {
        Orb.gameObject.SetActive(true);
        Orb.parent = null;
    }
    //Creates the ghost for the new level
    public void CreateGhost()
    {
        //sets new materials
        for (int i = 0; i < GhostMats.Length; i++)
        {
            // GhostParts needs at least as many entries as GhostMats.
            GhostParts[i].material = GhostMats[i];
        }
        //creates new object for the ghost
        GameObject Ghost = new GameObject("Ghost");
        Ghost.transform.position = transform.position;
        Ghost.tag = "Ghost";
        // Parts reparented under Ghost survive the reload along with it.
        DontDestroyOnLoad(Ghost);
        //puts the preserved parts into the ghost
        foreach (Transform P in PreservedParts)
        {
            P.parent = Ghost.transform;
        }
        //destroys the parts that don't transfer over
        foreach (Transform P in Outlines)
        {
            Destroy(P.gameObject);
        }
        //destroys the blood spatters
        SFBloodProjector[] SProj = FindObjectsOfType<SFBloodProjector>();
        
        // Projectors marked NotDestroy survive one ghost creation only, because the flag is
        // cleared here.
        foreach (SFBloodProjector S in SProj)
        {
            if (!S.NotDestroy)
            {
                Destroy(S.gameObject);
            }
            else
            {
                S.NotDestroy = false;
            }
        }
    }
}
