/*
 * Flickers a light by adding Perlin noise times Amount to its starting intensity; the random
 * offset keeps several lights from flickering in step.
 */
using UnityEngine;

public class SFLightNoise : MonoBehaviour {
	public float Amount = 0;
	public float Speed = 0;
	private float offset;
	public Light ligh;
	private float _intencity = 0;

	private void Start () {
		_intencity = ligh.intensity;
		offset = Random.Range( 0, 10000 );
	}
	
	private void Update () {
		ligh.intensity = _intencity + Mathf.PerlinNoise( Time.time * Speed + offset, Time.time * Speed * 2 + offset) * Amount;
	}
}
