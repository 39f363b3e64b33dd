// Stands in for UnityEngine.NavMeshAgent: headless the navigation mesh is open ground, so the agent walks
// straight to its destination at its speed, turning to face the way it goes, and stops at the stopping distance.
namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		private Vector3 m_vDestination;
		private bool m_bHasPath;
		private bool m_bStopped;
		private Vector3 m_vVelocity;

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

		public float remainingDistance
		{
			get { return m_bHasPath ? Vector3.Distance(transform.position, m_vDestination) : 0f; }
		}

		public Vector3 velocity
		{
			get { return m_vVelocity; }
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
			m_vVelocity = Vector3.zero;
		}

		public void Resume()
		{
			m_bStopped = false;
		}

		private void Update()
		{
			m_vVelocity = Vector3.zero;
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
			if (Time.deltaTime > 0f)
			{
				m_vVelocity = vDirection * (fStep / Time.deltaTime);
			}
			Vector3 vFlat = new Vector3(vDirection.x, 0f, vDirection.z);
			if (vFlat.sqrMagnitude > 1E-06f)
			{
				transform.rotation = Quaternion.LookRotation(vFlat);
			}
		}
	}
}
