/*
 * Button hidden on enable while login is disabled; a click opens the high-score leaderboard when
 * connected, otherwise it starts a login.
 */
using UnityEngine;
using Welrinor;

public class LeaderboardButton : WelrinorButtonInteractable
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
			GameServiceManager.Instance.ShowLeaderboardHighScoreUI();
		else
			LoginManager.Instance.Connect();
	}
}
