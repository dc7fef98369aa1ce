/*
 * Trigger that kills a layer-8 player in the ways set by FallingBlockRig, IsBlade and StickParts,
 * and is removed by a Spinner-tagged object when IsDestructible. The three player checks are
 * independent, so each set flag calls Die again.
 */
using UnityEngine;

public class SFHazard : MonoBehaviour {
    public Rigidbody2D FallingBlockRig;
    public Transform HitEffect;
    public bool IsBlade;
    public bool StickParts;
    public Rigidbody2D StickRig;
    public Transform DestructibleTarget;
    public bool IsDestructible = true;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer==8)
        {
            // Player

            if (FallingBlockRig)
            {
                // Clearing the constraints stops SFFallingBlock from landing the block as static.
                FallingBlockRig.constraints = RigidbodyConstraints2D.None;
                // The effect takes the player's x and z but the hazard's own height.
                if (HitEffect) Instantiate(HitEffect, new Vector3(collision.transform.position.x, transform.position.y, collision.transform.position.z), Quaternion.identity);
                SFCamera.Shake = 0.2f;
                SFPlayer p = collision.gameObject.GetComponent<SFPlayer>();
                p.Die(true, false);
            }

            if (IsBlade)
            {
                SFPlayer p = collision.gameObject.GetComponent<SFPlayer>();
                p.Die(false, true);
                if (HitEffect) Instantiate(HitEffect, new Vector3(collision.transform.position.x, transform.position.y, collision.transform.position.z), Quaternion.identity);

            }

            if (StickParts)
            {
                SFPlayer p = collision.gameObject.GetComponent<SFPlayer>();
                p.Die(true, false);
                if (HitEffect) Instantiate(HitEffect, new Vector3(collision.transform.position.x, transform.position.y, collision.transform.position.z), Quaternion.identity);
            }
        }
        else if (collision.gameObject.tag=="Spinner" && IsDestructible)
        {
            // Spinner
            SFCamera.Shake = 0.5f;
            // A DestructibleTarget, when set, is destroyed instead of the hazard itself.
            if (DestructibleTarget)
            {
                Destroy(DestructibleTarget.gameObject);
            }
            else
            {
                Destroy(gameObject);
            }


        }
    }
}
