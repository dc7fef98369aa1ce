using UnityEngine;

/// <summary>
/// A ragdoll limb that bleeds once and sticks to blade or sticky hazards.
/// </summary>
public class SFRagdollPart : MonoBehaviour {
    public Rigidbody2D Rig;         //rigidbody for the part
    private bool _stuck;            //if this part is stuck in a hazard
    private Collider2D coll;        //collider for the part
    public Transform BloodSpatter;  //blood spray for when stuck on hazard
    public Texture BloodDecalTex;   //texture that makes ragoll more bloody
    public Renderer Rend;           //renderer that uses the blood texture
    private FixedJoint2D joint;     //joint if the part got stuck with its joint, used for destroying the joint later
    private bool _blood = true;     //debounce for blood spray

	// Use this for initialization
	void Start () {
		
	}

    void Update()
    {
        // When the hazard's collider is disabled, the limb is released and its drag is restored.
        if (coll && !coll.enabled)
        {
            _stuck = false;
            Rig.drag = 0;
            Rig.angularDrag = 0.1f;
            if (joint)
            {
                Destroy(joint);
            }
        }
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        SFHazard haz = collision.GetComponent<SFHazard>();
        // _blood makes the spatter and decal happen only on the first hazard hit.
        if (haz && _blood)
        {
            Instantiate(BloodSpatter, transform.position, Quaternion.identity);
            Rend.material.SetTexture("_DetailMask",BloodDecalTex);
            _blood = false;
        }
        // Blades pin the limb with very high drag. The !_stuck check keeps one hazard from
        // re-sticking it.
        if (haz && haz.IsBlade && !_stuck)
        {
            coll = collision.GetComponent<Collider2D>();
            _stuck = true;
            Rig.drag = 2000;
            Rig.angularDrag = 2000;
        }
        // _stuck was already set by a blade above, so a hazard that is both a blade and sticky
        // gets drag but no joint.
        if (haz && haz.StickParts && !_stuck)
        {
            coll = collision.GetComponent<Collider2D>();
            joint = gameObject.AddComponent<FixedJoint2D>();
            joint.connectedBody = collision.GetComponent<SFHazard>().StickRig;
            joint.autoConfigureConnectedAnchor = false;
            _stuck = true;
        }
    }
}
