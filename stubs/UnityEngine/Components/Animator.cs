// Stands in for UnityEngine.Animator (mecanim): keeps the parameters and the current state; the state's time
// advances with the frames. The game's controller asset is not here, so the stand-in plays a controller of the
// plain shape the code expects: its states are named and tagged "<value>.<name>" (the strings the code hashes
// through StringToHash), an integer parameter set to a new value moves to the state of that value, the state of
// value 0 is the entry state, and a state whose clip (1 s) ends while the parameter no longer holds its value
// goes back to the entry state. Play(hash) makes that state current. The transition into a state a parameter
// moved to lasts its first 0.1 s: meanwhile it is also the next state (GetNextAnimatorStateInfo).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		// The hash of each "<value>.<name>" string the code has hashed, by value: the controller's states.
		private static Dictionary<int, int> s_dicStateHash = new Dictionary<int, int>();

		private Dictionary<string, float> m_dicFloat = new Dictionary<string, float>();
		private Dictionary<string, int> m_dicInteger = new Dictionary<string, int>();
		private Dictionary<int, float> m_dicLayerWeight = new Dictionary<int, float>();
		private int m_iNameHash;
		private int m_iTagHash;
		private int m_iStateValue = -1;
		private float m_fStateTime;
		private float m_fStateLength = 1f;
		private const float TRANSITION_TIME = 0.1f;
		private bool m_bTransition;
		private float m_fLookAtWeight;
		private Vector3 m_vLookAtPosition;

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public Avatar avatar { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public int layerCount { get { return 1; } }

		// A stable 32-bit hash of the name (FNV-1a).
		public static int StringToHash(string name)
		{
			uint uHash = 2166136261;
			foreach (char c in name)
			{
				uHash = (uHash ^ c) * 16777619;
			}
			int iDot = name.IndexOf('.');
			int iValue;
			if (iDot > 0 && int.TryParse(name.Substring(0, iDot), out iValue) && !s_dicStateHash.ContainsKey(iValue))
			{
				s_dicStateHash[iValue] = (int)uHash;
			}
			return (int)uHash;
		}

		public void SetFloat(string name, float value)
		{
			m_dicFloat[name] = value;
		}

		public float GetFloat(string name)
		{
			float fValue;
			return m_dicFloat.TryGetValue(name, out fValue) ? fValue : 0f;
		}

		public void SetInteger(string name, int value)
		{
			int iOld = GetInteger(name);
			m_dicInteger[name] = value;
			EnterEntryState();
			if (value != iOld && value != 0 && s_dicStateHash.ContainsKey(value))
			{
				EnterState(value);
				m_bTransition = true;
			}
		}

		public int GetInteger(string name)
		{
			int iValue;
			return m_dicInteger.TryGetValue(name, out iValue) ? iValue : 0;
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			m_dicLayerWeight[layerIndex] = weight;
		}

		public void SetLookAtWeight(float weight)
		{
			m_fLookAtWeight = weight;
		}

		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight)
		{
			m_fLookAtWeight = weight;
		}

		public void SetLookAtPosition(Vector3 lookAtPosition)
		{
			m_vLookAtPosition = lookAtPosition;
		}

		// Makes the state named by the hash current, from normalizedTime of its length.
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			m_iStateValue = -1;
			foreach (KeyValuePair<int, int> pair in s_dicStateHash)
			{
				if (pair.Value == stateNameHash)
					m_iStateValue = pair.Key;
			}
			m_iNameHash = stateNameHash;
			m_iTagHash = m_iStateValue < 0 ? 0 : stateNameHash;
			m_bTransition = false;
			m_fStateTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime * m_fStateLength;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			EnterEntryState();
			return new AnimatorStateInfo(m_iNameHash, m_iTagHash, m_fStateTime / m_fStateLength, m_fStateLength);
		}

		// The state being moved to while its transition lasts, else empty, as in Unity between transitions.
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			if (m_bTransition && m_fStateTime < TRANSITION_TIME)
				return new AnimatorStateInfo(m_iNameHash, m_iTagHash, m_fStateTime / m_fStateLength, m_fStateLength);
			return new AnimatorStateInfo();
		}

		private void EnterState(int iValue)
		{
			m_iStateValue = iValue;
			m_iNameHash = m_iTagHash = s_dicStateHash[iValue];
			m_fStateTime = 0f;
			m_bTransition = false;
		}

		// The controller starts in its entry state once its states are known.
		private void EnterEntryState()
		{
			if (m_iNameHash == 0 && s_dicStateHash.ContainsKey(0))
			{
				EnterState(0);
			}
		}

		private void Update()
		{
			EnterEntryState();
			m_fStateTime += Time.deltaTime * speed;
			if (m_fStateTime >= m_fStateLength && m_iStateValue > 0 && !m_dicInteger.ContainsValue(m_iStateValue) && s_dicStateHash.ContainsKey(0))
			{
				EnterState(0);
			}
		}
	}
}
