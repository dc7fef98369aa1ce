using UnityEngine;

public class SFSecretCoin : MonoBehaviour {
    public Transform CollectEffect;     //effect that plays when coin is grabbed
    void OnTriggerEnter2D(Collider2D collision)
    {
        // Layer 8 is matched by number. The hitting object has to carry SFPlayer.
        if (collision.gameObject.layer == 8)       //if the player hits the secret coin then perform all the cool stuff
        {
            Instantiate(CollectEffect, transform.position, transform.rotation);
            Destroy(gameObject);
            SFPlayer player = collision.gameObject.GetComponent<SFPlayer>();
            // The player looks happy for 2 s.
            player._happySecret = Time.time + 2f;
        }
    }
}
