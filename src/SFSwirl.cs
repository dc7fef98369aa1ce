using UnityEngine;

/// <summary>
/// A door that a firefly on layer 9 blows open once.
/// </summary>
public class SFSwirl : MonoBehaviour {
    public Animator Door;                       //animator for the door to open straight away
    public ParticleSystem[] Psystems;           //the particle systems to turn off
    public Light ligh;                          //the flashing light to turn off
    public Transform BlowEffect;                //effect for when blowing door open
    private bool _destroyed;                    //debounce bool just in case
    void OnTriggerEnter2D(Collider2D collision) //open door on firefly hit
    {
        if (collision.gameObject.layer == 9 && !_destroyed)
        {
            _destroyed = true;
            Destroy(collision.gameObject);
            ligh.enabled = false;
            Door.SetBool("Open", true);
            SFCamera.Shake = 0.5f;
            Transform Blow = Instantiate(BlowEffect, transform.position, transform.rotation);
            Destroy(Blow.gameObject, 4f);
            SFPlayer player = FindObjectOfType<SFPlayer>();
            // The player looks happy for 3 s.
            player._happy = Time.time + 3f;

            foreach (ParticleSystem P in Psystems)
            {
                P.enableEmission = false;
            }
        }
    }
}
