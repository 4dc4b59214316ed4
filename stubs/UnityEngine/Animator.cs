// Stand-in for Unity: UnityEngine.Animator and AnimationCurve. The animator keeps its parameters, layer
// weights, speed and current state (set by CrossFade; a short name is taken as in "Base Layer"); no clip
// is played. State hashes are the CRC-32 of the full state name, as Unity's.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal int m_hash;
		internal float m_time;

		public int nameHash => m_hash;
		public int fullPathHash => m_hash;
		public float normalizedTime => m_time;
		public bool IsName(string name) => Animator.StringToHash(name) == m_hash || Animator.StringToHash("Base Layer." + name) == m_hash;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
		readonly Dictionary<int, float> m_weights = new Dictionary<int, float>();
		int m_state;
		float m_stateStart;

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		T Get<T>(string name) => m_params.TryGetValue(name, out object v) && v is T t ? t : default;
		public void SetBool(string name, bool value) { m_params[name] = value; }
		public bool GetBool(string name) => Get<bool>(name);
		public void SetFloat(string name, float value) { m_params[name] = value; }
		public float GetFloat(string name) => Get<float>(name);
		public void SetLayerWeight(int layerIndex, float weight) { m_weights[layerIndex] = weight; }

		public void CrossFade(string stateName, float transitionDuration)
		{
			CrossFade(StringToHash(stateName.Contains(".") ? stateName : "Base Layer." + stateName), transitionDuration);
		}
		public void CrossFade(int stateHashName, float transitionDuration)
		{
			m_state = stateHashName;
			m_stateStart = Time.time;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
			=> new AnimatorStateInfo { m_hash = m_state, m_time = (Time.time - m_stateStart) * speed };
	}

	public struct Keyframe
	{
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
		public float time { get; set; }
		public float value { get; set; }
	}

	// Evaluates as Unity does for keys with flat tangents: a smooth step between neighbouring keys,
	// clamped before the first and after the last.
	public class AnimationCurve
	{
		readonly List<Keyframe> m_keys = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys) { m_keys.AddRange(keys); m_keys.Sort((a, b) => a.time.CompareTo(b.time)); }

		public float Evaluate(float time)
		{
			if (m_keys.Count == 0) return 0f;
			if (time <= m_keys[0].time) return m_keys[0].value;
			Keyframe last = m_keys[m_keys.Count - 1];
			if (time >= last.time) return last.value;
			int i = 1;
			while (m_keys[i].time < time) i++;
			Keyframe a = m_keys[i - 1], b = m_keys[i];
			float t = (time - a.time) / (b.time - a.time);
			return a.value + (b.value - a.value) * t * t * (3f - 2f * t);
		}
	}
}
