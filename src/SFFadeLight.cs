using UnityEngine;

/// <summary>
/// Lowers the light's intensity by FadeAmount per second.
/// </summary>
public class SFFadeLight : MonoBehaviour {
    public Light ligh;
    public float FadeAmount = 1.0f;

    // Update is called once per frame
    void Update () {
        ligh.intensity-=FadeAmount*Time.deltaTime;

    }
}
