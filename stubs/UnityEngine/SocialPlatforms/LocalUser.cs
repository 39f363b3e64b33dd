// Stands in for the local platform's user: signing in makes a guest user authenticated.
using System;

namespace UnityEngine.SocialPlatforms
{
	public class LocalUser : ILocalUser
	{
		private bool m_bAuthenticated;

		public bool authenticated { get { return m_bAuthenticated; } }

		public void Authenticate(Action<bool> callback)
		{
			m_bAuthenticated = true;
			if (callback != null)
			{
				callback(true);
			}
		}
	}
}
