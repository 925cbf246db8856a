/*
 * Each time this object is enabled, sends an app-view hit named after the GameObject.
 */
using UnityEngine;
using Welrinor;

public class AnalyticsMono : MonoBehaviour
{
	void OnEnable ()
	{
		GoogleAnalytics.Client.CreateHit(GoogleAnalyticsHitType.APPVIEW);
		GoogleAnalytics.Client.SetScreenName(gameObject.name);
		GoogleAnalytics.Client.Send();
	}
}
