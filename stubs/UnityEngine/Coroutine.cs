// Stands in for UnityEngine's YieldInstruction, WaitForSeconds, WaitForEndOfFrame, Coroutine and AsyncOperation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_fSeconds;

		public WaitForSeconds(float seconds)
		{
			m_fSeconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// A running coroutine: its stack of nested enumerators and what it waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_strName;
		internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_iFrame;
		internal bool m_bYieldedAtEnd;
		internal double m_dUntil;
		internal bool m_bDone;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string strName)
		{
			m_Owner = owner;
			m_strName = strName;
			m_stack.Push(routine);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}
