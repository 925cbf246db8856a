/*
 * Button hidden on enable while login is disabled; a click opens the achievements screen when
 * connected, otherwise it starts a login.
 */
using UnityEngine;
using Welrinor;

public class AchievementsButton : WelrinorButtonBase
{
	void OnEnable()
	{
		base.OnEnable();

		if(!LoginManager.Instance.IsEnabled)
		{
			gameObject.SetActive(false);
		}
	}

	protected override void OnClick()
	{
		base.OnClick();

		if(LoginManager.Instance.IsConnected)
			UM_GameServiceManager.Instance.ShowAchievementsUI();
		else
			LoginManager.Instance.Connect();
	}
}
