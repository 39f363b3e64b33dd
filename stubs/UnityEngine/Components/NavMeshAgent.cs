// Stands in for UnityEngine.NavMeshAgent: headless the navigation mesh is open ground, so the agent walks
// straight to its destination at its speed, turning to face the way it goes, and stops at the stopping distance.
namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		private Vector3 m_vDestination;
		private bool m_bHasPath;
		private bool m_bStopped;

		public float speed { get; set; } = 3.5f;
		public float acceleration { get; set; } = 8f;
		public float angularSpeed { get; set; } = 120f;
		public float stoppingDistance { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;

		public Vector3 destination
		{
			get { return m_bHasPath ? m_vDestination : transform.position; }
			set { SetDestination(value); }
		}

		public bool SetDestination(Vector3 target)
		{
			m_vDestination = target;
			m_bHasPath = true;
			return true;
		}

		// Holds the agent where it is until Resume.
		public void Stop()
		{
			m_bStopped = true;
		}

		public void Resume()
		{
			m_bStopped = false;
		}

		private void Update()
		{
			if (!m_bHasPath || m_bStopped)
			{
				return;
			}
			Vector3 vToTarget = m_vDestination - transform.position;
			float fDistance = vToTarget.magnitude;
			if (fDistance <= stoppingDistance || fDistance < 1E-04f)
			{
				return;
			}
			float fStep = Mathf.Min(speed * Time.deltaTime, fDistance - stoppingDistance);
			Vector3 vDirection = vToTarget / fDistance;
			transform.position = transform.position + vDirection * fStep;
			Vector3 vFlat = new Vector3(vDirection.x, 0f, vDirection.z);
			if (vFlat.sqrMagnitude > 1E-06f)
			{
				transform.rotation = Quaternion.LookRotation(vFlat);
			}
		}
	}
}
