/*
 * Block that waits until a layer-8 body is below it, plays an Activate animation, then falls as a
 * dynamic body with its Hazard child switched on, and settles when it lands on layer 0. Fall
 * performs the release, and the Hazard is kept off while the block is inactive.
 */
using UnityEngine;

public class SFFallingBlock : MonoBehaviour {
    public Rigidbody2D Rig;
    public BoxCollider2D BigColl;
    public Animator Anim;
    public ParticleSystem Psys;

    public Transform Hazard;
    bool _active = false;
    public LayerMask Mask;
    public AudioSource Aud;
    public AudioClip[] HitSound;

	void FixedUpdate () {
        if (!_active && Hazard.gameObject.activeSelf)
        {
            Hazard.gameObject.SetActive(false);
        }
        // Up to three 4-unit downward rays from 0.6 above the block, at x offsets 0, -0.5 and
        // +0.5, each tried only when the previous one did not hit layer 8.
        RaycastHit2D Ray = Physics2D.Raycast(transform.position+new Vector3(0,0.6f,0), Vector2.down, 4, Mask);
        if (!Ray || Ray.collider.gameObject.layer!=8) Ray = Physics2D.Raycast(transform.position + new Vector3(-0.5f, 0.6f, 0), Vector2.down, 4, Mask);
        if (!Ray || Ray.collider.gameObject.layer != 8) Ray = Physics2D.Raycast(transform.position + new Vector3(+0.5f, 0.6f, 0), Vector2.down, 4, Mask);
        if (Ray && Ray.collider.gameObject.layer==8 && !_active)
        {
            Anim.SetTrigger("Activate");
            _active = true;
            Debug.Log("Falling Block Activated");
        }

	}
    public void Fall()
    {
        BigColl.enabled = false;
        Rig.simulated = true;
        Rig.bodyType = RigidbodyType2D.Dynamic;
        Hazard.gameObject.SetActive(true);
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        // Lands only while constraints are exactly FreezePositionX and FreezeRotation; SFHazard
        // clears them when the block kills the player, and the block then no longer settles.
        if (collision.collider.gameObject.layer == 0 && _active && Rig.constraints == (RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation))
        {
            // A mostly vertical normal pointing up means the block came down on top of the
            // surface.
            if (Mathf.Abs(collision.contacts[0].normal.x)<0.5f)
            {
                if (collision.contacts[0].normal.y>0)
                {
                    Aud.PlayOneShot(HitSound[Random.Range(0, HitSound.Length)]);
                    // Snaps to the nearest half unit, e.g. x 3.74 becomes round(7.48) / 2 = 3.5.
                    transform.position = new Vector3(Mathf.Round(transform.position.x * 2) / 2, Mathf.Round(transform.position.y * 2) / 2, transform.position.z);
                    Rig.bodyType = RigidbodyType2D.Static;
                    SFCamera.Shake = 0.2f;
                    Psys.Emit(20);
                    Hazard.gameObject.SetActive(false);
                    BigColl.enabled = true;
                }
            }
        }
    }
}
