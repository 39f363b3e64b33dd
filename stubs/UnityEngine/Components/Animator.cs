// Stands in for UnityEngine.Animator (mecanim): keeps the parameters and the state last played; the state's time
// advances with the frames. There is no controller graph headless, so parameters do not change the state.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private Dictionary<string, float> m_dicFloat = new Dictionary<string, float>();
		private Dictionary<string, int> m_dicInteger = new Dictionary<string, int>();
		private Dictionary<int, float> m_dicLayerWeight = new Dictionary<int, float>();
		private int m_iNameHash;
		private int m_iTagHash;
		private float m_fStateTime;
		private float m_fStateLength = 1f;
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
			m_dicInteger[name] = value;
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
			m_iNameHash = stateNameHash;
			m_iTagHash = 0;
			m_fStateTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime * m_fStateLength;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(m_iNameHash, m_iTagHash, m_fStateTime / m_fStateLength, m_fStateLength);
		}

		// No transition is ever under way headless, so the next state is empty, as in Unity between transitions.
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}

		private void Update()
		{
			m_fStateTime += Time.deltaTime * speed;
		}
	}
}
