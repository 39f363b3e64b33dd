// Stands in for UnityEngine.AnimationState: one named state of a legacy Animation (its values live in the Animation).
namespace UnityEngine
{
	public class AnimationState
	{
		private Animation m_Animation;
		private string m_strName;

		internal AnimationState(Animation animation, string strName)
		{
			m_Animation = animation;
			m_strName = strName;
		}

		public string name { get { return m_strName; } }

		public float length { get { return m_Animation.clip != null ? m_Animation.clip.length : 0f; } }

		public float speed
		{
			get
			{
				float fSpeed;
				return m_Animation.m_dicSpeed.TryGetValue(m_strName, out fSpeed) ? fSpeed : 1f;
			}
			set { m_Animation.m_dicSpeed[m_strName] = value; }
		}

		public float time
		{
			get
			{
				float fTime;
				return m_Animation.m_dicTime.TryGetValue(m_strName, out fTime) ? fTime : 0f;
			}
			set { m_Animation.m_dicTime[m_strName] = value; }
		}
	}
}
