// Stand-in for the Unity engine, not the engine: animation, sound, particles, lights and render
// assets. Nothing is drawn or heard: each keeps the state the scripts set, for the host to read.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine {
	// Keeps its parameters, speed and layer weights; it plays no clips, so the host sends the
	// animation events.
	public class Animator : Behaviour {
		readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
		readonly Dictionary<int, float> _weights = new Dictionary<int, float>();
		public float speed = 1;
		public void SetBool(string name, bool value) { _parameters[name] = value; }
		public bool GetBool(string name) { return _parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetTrigger(string name) { _parameters[name] = true; }
		public void ResetTrigger(string name) { _parameters[name] = false; }
		public void SetFloat(string name, float value) { _parameters[name] = value; }
		public float GetFloat(string name) { return _parameters.TryGetValue(name, out object v) && v is float f ? f : 0; }
		public void SetInteger(string name, int value) { _parameters[name] = value; }
		public int GetInteger(string name) { return _parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
		public void SetLayerWeight(int layerIndex, float weight) { _weights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) { return _weights.TryGetValue(layerIndex, out float w) ? w : 0; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public float time;
		public AudioMixerGroup outputAudioMixerGroup;
		public bool isPlaying { get; private set; }
		// Every clip this source was asked to play, oldest first: the host's record of the sound.
		public readonly List<AudioClip> played = new List<AudioClip>();
		public void Play() { isPlaying = true; played.Add(clip); }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) { played.Add(clip); }
	}

	public class AudioClip : Object {
		AudioClip() { }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name }; }
	}

	// Counts what it emits; the rates and the emission flag are only kept.
	public class ParticleSystem : Component {
		public float emissionRate = 10;
		public bool enableEmission = true;
		public int particleCount { get; private set; }
		public void Emit(int count) { particleCount += count; }
	}

	public class Light : Behaviour {
		public float intensity = 1;
	}

	public class Renderer : Component {
		public Material material;
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Mesh : Object {
		Vector3[] _vertices = new Vector3[0];
		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
	}

	public class Shader : Object {
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object {
		readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
		public Material(Shader shader) { name = shader.name; }
		public void SetColor(string name, Color value) { _properties[name] = value; }
		public Color GetColor(string name) { return _properties.TryGetValue(name, out object v) ? (Color)v : new Color(0, 0, 0, 0); }
		public void SetTexture(string name, Texture value) { _properties[name] = value; }
		public Texture GetTexture(string name) { return _properties.TryGetValue(name, out object v) ? (Texture)v : null; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { }
	}

	public class TextAsset : Object {
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}
}
