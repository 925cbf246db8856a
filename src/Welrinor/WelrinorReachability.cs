/*
 * Tells whether Unity reports any network, by carrier or local area; IsOffline is the opposite.
 */
using UnityEngine;

namespace Welrinor
{
	public class WelrinorReachability : WelrinorSingleton<WelrinorReachability>
	{
		public bool IsReachable
		{
			get { return Application.internetReachability != NetworkReachability.NotReachable; }
		}

		public bool IsOffline
		{
			get { return !IsReachable; }
		}
	}
}
