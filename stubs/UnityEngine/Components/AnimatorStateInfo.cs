// Stands in for UnityEngine.AnimatorStateInfo: a snapshot of an Animator layer's state.
namespace UnityEngine
{
	/// <summary>
	/// Unity's struct also has IsName, IsTag, loop and further hashes.
	/// </summary>
	public struct AnimatorStateInfo
	{
		private int m_iNameHash;
		private int m_iTagHash;
		private float m_fNormalizedTime;
		private float m_fLength;

		internal AnimatorStateInfo(int iNameHash, int iTagHash, float fNormalizedTime, float fLength)
		{
			m_iNameHash = iNameHash;
			m_iTagHash = iTagHash;
			m_fNormalizedTime = fNormalizedTime;
			m_fLength = fLength;
		}

		public int nameHash { get { return m_iNameHash; } }
		public int tagHash { get { return m_iTagHash; } }
		public float normalizedTime { get { return m_fNormalizedTime; } }
		public float length { get { return m_fLength; } }
	}
}
