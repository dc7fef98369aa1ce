/*
 * Breakable block: a trigger contact with a Spinner-tagged object destroys it with an effect and
 * camera shake, while a Secret block hit by a layer-9 body starts SecretDestroy, which spreads
 * through AdjascentSecrets at 0.3-second steps.
 */
using UnityEngine;
using System.Collections;

public class SFDestructible : MonoBehaviour {
    public bool Secret;
    public SFDestructible[] AdjascentSecrets;
    public Transform DestroyEffect;

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag=="Spinner")
        {
            SFCamera.Shake = 0.5f;
            Instantiate(DestroyEffect, transform.position+new Vector3(0,0,0.2f), Quaternion.identity);
            Destroy(gameObject);
        }
    }
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (Secret && coll.gameObject.layer==9)
        {
            StartCoroutine(SecretDestroy(0.0f));
        }
    }
    public IEnumerator SecretDestroy(float delay)
    {
        yield return new WaitForSeconds(delay);
        SFCamera.Shake = 0.5f;
        Instantiate(DestroyEffect, transform.position + new Vector3(0, 0, 0.2f), Quaternion.identity);
        Destroy(gameObject);

        // Destroy takes effect at the end of the frame, so this loop still runs; neighbours
        // already destroyed test false and are skipped.
        for (int i = 0; i < AdjascentSecrets.Length; i++)
        {
            if (AdjascentSecrets[i])
            {
                // Started on the neighbour itself, so the coroutine outlives this object being
                // destroyed.
                AdjascentSecrets[i].StartCoroutine(AdjascentSecrets[i].SecretDestroy(0.3f));
            }
        }
    }
}
