// Stands in for UnityEngine.Animation (legacy): named states that play for their clip's length as the frames pass.
// Headless there are no clip assets: every state has the length of the blank default clip.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		internal Dictionary<string, float> m_dicSpeed = new Dictionary<string, float>();
		internal Dictionary<string, float> m_dicTime = new Dictionary<string, float>();
		private List<string> m_listQueue = new List<string>();
		private string m_strPlaying;

		public AnimationClip clip { get; set; } = new AnimationClip();

		public AnimationState this[string name]
		{
			get { return new AnimationState(this, name); }
		}

		public bool Play(string animation)
		{
			m_listQueue.Clear();
			m_strPlaying = animation;
			m_dicTime[animation] = 0f;
			return true;
		}

		// Plays the state after the current one ends (at once if none plays).
		public void PlayQueued(string animation)
		{
			if (m_strPlaying == null)
			{
				Play(animation);
				return;
			}
			m_listQueue.Add(animation);
		}

		public void Stop(string name)
		{
			m_dicTime[name] = 0f;
			if (m_strPlaying == name)
			{
				m_strPlaying = null;
			}
		}

		public bool IsPlaying(string name)
		{
			return m_strPlaying == name;
		}

		public void Rewind(string name)
		{
			m_dicTime[name] = 0f;
		}

		// The states used so far.
		public IEnumerator GetEnumerator()
		{
			List<AnimationState> listState = new List<AnimationState>();
			foreach (string strName in m_dicTime.Keys)
			{
				listState.Add(new AnimationState(this, strName));
			}
			return listState.GetEnumerator();
		}

		private void Update()
		{
			if (m_strPlaying == null)
			{
				return;
			}
			AnimationState state = this[m_strPlaying];
			state.time += Time.deltaTime * state.speed;
			if (state.time < state.length)
			{
				return;
			}
			state.time = 0f;
			m_strPlaying = null;
			if (m_listQueue.Count > 0)
			{
				string strNext = m_listQueue[0];
				m_listQueue.RemoveAt(0);
				Play(strNext);
			}
		}
	}
}
