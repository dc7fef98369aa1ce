/*
 * Forwards a mood number to the SpiritAnim integer parameter Mood.
 */
using UnityEngine;

public class SFSpiritMood : MonoBehaviour {
    public Animator SpiritAnim;

    public void SetSpiritMood(int md)
    {
        SpiritAnim.SetInteger("Mood", md);
    }
}
