// Stand-in for Unity: UnityEngine.Animator and AnimationCurve. The animator keeps its parameters, its
// current state (set by Play/CrossFade; normalizedTime runs with game time and speed) and its settings;
// no clip is played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo
	{
		internal string m_name;
		internal float m_time;

		public bool IsName(string name) => m_name == name || m_name != null && m_name.EndsWith("." + name);
		public int shortNameHash => Animator.StringToHash(m_name != null ? m_name.Substring(m_name.LastIndexOf('.') + 1) : "");
		public int fullPathHash => Animator.StringToHash(m_name ?? "");
		public int nameHash => fullPathHash;
		public float normalizedTime => m_time;
		public float length => 1f;
		public float speed => 1f;
		public bool loop => false;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
		readonly Dictionary<int, float> m_weights = new Dictionary<int, float>();
		string m_state;
		float m_stateStart;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public int layerCount => 1;

		static readonly Dictionary<int, string> s_hashes = new Dictionary<int, string>();

		// A stable hash (not Unity's CRC): the name is remembered so that a state played by hash keeps its name.
		public static int StringToHash(string name)
		{
			if (name == null) return 0;
			int h = 0;
			foreach (char c in name) h = h * 31 + c;
			s_hashes[h] = name;
			return h;
		}
		static string NameOf(int hash) => s_hashes.TryGetValue(hash, out string n) ? n : hash.ToString();

		T Get<T>(string name) => m_params.TryGetValue(name, out object v) && v is T t ? t : default;
		public void SetBool(string name, bool value) { m_params[name] = value; }
		public bool GetBool(string name) => Get<bool>(name);
		public void SetFloat(string name, float value) { m_params[name] = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { m_params[name] = value; }
		public float GetFloat(string name) => Get<float>(name);
		public void SetInteger(string name, int value) { m_params[name] = value; }
		public int GetInteger(string name) => Get<int>(name);
		public void SetTrigger(string name) { m_params[name] = true; }
		public void ResetTrigger(string name) { m_params[name] = false; }

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			m_state = stateName;
			m_stateStart = Time.time - normalizedTime / (speed != 0f ? speed : 1f);
		}
		public void Play(int stateNameHash) { Play(NameOf(stateNameHash)); }
		public void CrossFade(int stateNameHash, float transitionDuration) { Play(NameOf(stateNameHash)); }
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
			=> new AnimatorStateInfo { m_name = m_state, m_time = (Time.time - m_stateStart) * speed };
		public bool IsInTransition(int layerIndex) => false;
		public void SetLayerWeight(int layerIndex, float weight) { m_weights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) => m_weights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1f : 0f;
		public void Rebind() { m_params.Clear(); m_state = null; }
		public void Update(float deltaTime) { }
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public struct Keyframe
	{
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	// Evaluates as a cubic Hermite curve through its keys (clamped before the first and after the last).
	public class AnimationCurve
	{
		readonly List<Keyframe> m_keys = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys) { m_keys.AddRange(keys); m_keys.Sort((a, b) => a.time.CompareTo(b.time)); }

		public Keyframe[] keys { get { return m_keys.ToArray(); } set { m_keys.Clear(); m_keys.AddRange(value); } }
		public int length => m_keys.Count;
		public Keyframe this[int index] => m_keys[index];
		public WrapMode preWrapMode { get; set; }
		public WrapMode postWrapMode { get; set; }

		public int AddKey(float time, float value)
		{
			Keyframe k = new Keyframe(time, value);
			int i = m_keys.FindIndex(x => x.time > time);
			if (i < 0) i = m_keys.Count;
			m_keys.Insert(i, k);
			return i;
		}

		public float Evaluate(float time)
		{
			if (m_keys.Count == 0) return 0f;
			if (time <= m_keys[0].time) return m_keys[0].value;
			Keyframe last = m_keys[m_keys.Count - 1];
			if (time >= last.time) return last.value;
			int i = 1;
			while (m_keys[i].time < time) i++;
			Keyframe a = m_keys[i - 1], b = m_keys[i];
			float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float s = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
		}
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
			=> new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
	}
}
