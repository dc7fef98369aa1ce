// Stand-in for the Unity engine's audio mixer, not the engine: it keeps its exposed floats and
// finds its groups by name.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio {
	public class AudioMixerGroup : Object { }

	public class AudioMixer : Object {
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
		readonly AudioMixerGroup[] _groups;
		// The engine loads a mixer as an asset; here the host makes one with its groups.
		public AudioMixer(params string[] groups) { _groups = groups.Select(g => new AudioMixerGroup { name = g }).ToArray(); }
		public bool SetFloat(string name, float value) { _floats[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return _floats.TryGetValue(name, out value); }
		public AudioMixerGroup[] FindMatchingGroups(string subPath) { return _groups.Where(g => g.name.Contains(subPath)).ToArray(); }
	}
}
